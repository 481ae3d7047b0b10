/*
 * Represents one savegame as a toggle in a list. Setup writes the title, season and date, marks
 * the entry valid or invalid with an overlay and a warning tooltip, and stores a data index for
 * the caller. A double-click callback fires only for valid entries, after the normal toggle click
 * handling.
 */
using GentlyUI.Core;
using Service.Localization;
using System;
using Framework.Services;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UserInterface
{
    public class UISavegameEntry : UIToggle
    {
        public int DataIndex { get => dataIndex; }


        [SerializeField] private UITextComponent seasonsOutput = null;
        [SerializeField] private UITextComponent timeOutput = null;
        [InjectService] private ILocalizationService localizationService = null;
        [SerializeField] private UIButton invalidButton = null;
        [SerializeField] private RectTransform invalidOverlay = null;
        
        private Action onDoubleClick = null;
        private int dataIndex = 0;
        private bool isValid = false;


        /// <summary>
        /// Services are injected only when a core instance already exists. Without one,
        /// localizationService stays null and Setup would fail at the season text.
        /// </summary>
        public UISavegameEntry()
        {
            Framework.Core core = Framework.Core.GetInstance();
            if (core is not null) core.InjectServicesFor(this);
        }

        
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);

            // The base click always runs first, so even invalid entries toggle. Only valid entries
            // react to a double click.
            if (isValid && eventData.clickCount > 1)
            {
                onDoubleClick?.Invoke();
            }
        }

        public void SetDoubleClickCallback(Action onDoubleClick) => this.onDoubleClick = onDoubleClick;

        public void Setup(string title, DateTime date, int season, int dataIndex, bool isValid)
        {
            SetLabel(title);
            this.isValid = isValid;

            // A valid entry disables the warning button and hides the overlay. An invalid entry
            // enables both and sets a warning tooltip on the button.
            if (isValid)
            {
                invalidButton.Disable();
                invalidOverlay.gameObject.SetActive(false);
            } 
            else
            {
                invalidButton.Enable();
                invalidOverlay.gameObject.SetActive(true);
                invalidButton.SetTooltipData(
                    new TooltipData(invalidButton.transform as RectTransform, typeof(UIDef_SimpleTooltip), 
                    new UIDef_SimpleTooltipData() 
                    { 
                        title = 1252235491, 
                        description = 391414094,
                        icon = UIData.UIIcons.GetIconSprite("warnings")
                    })
                );
            }

            seasonsOutput.SetText($"{localizationService.GetLocalization(1059002309)} {season}");
            // DateTime.ToString without arguments uses the current culture's format.
            timeOutput.SetText(date.ToString());

            // Kept so the caller can map this entry back to its savegame through DataIndex.
            this.dataIndex = dataIndex;
        }
    }
}
