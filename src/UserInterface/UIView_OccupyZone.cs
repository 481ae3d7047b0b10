/*
 * Shows the zone-occupation header with a cancel button, plus a character dialog that explains the
 * mode. Opening closes the tutorial DIRECTIONS view and shows the header. Once the open finishes,
 * it opens the Events view with a dialog whose message and character depend on tutorial state.
 * Closing hides the header and the Events view, and DIRECTIONS is reopened only after the close
 * has finished. Cancelling hands control back to the occupation service.
 */
#region

using Data.Technology;
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Events;
using Service.Asset;
using Service.GameDirector;
using Service.Localization;
using Service.ZoneOccupation;
using Service.Zone;

#endregion

namespace UserInterface
{
    public class UIView_OccupyZone : UIView
    {
        [InjectService] private IZoneOccupationService zoneOccupationService;
        [InjectService] private ILocalizationService localizationService;
        [InjectService] private IGameDirectorService gameDirectorService;
        [InjectService] private IZoneService zoneService;
        [InjectService] private IAssetService assetService;

        [SerializeField] private UITextComponent title;
        [SerializeField] private GMButton cancelButton;

        [Header("Containers")]
        [SerializeField]
        private GMAnimatedContainer headerContainer;

        public override string ViewType => "OccupyZone";

        protected override void OnInitialize()
        {
            base.OnInitialize();
            ((UIBase) headerContainer).Initialize();
            title.SetTextByLocaHash(-170833744);

            // Hidden instantly so that the first open animates the header in from a hidden state.
            headerContainer.HideContainer(true);

            cancelButton.OnClick.AddListener(Cancel);
        }

        private void Cancel()
        {
            // Only asks the service to leave occupation mode; this method does not close the view
            // itself.
            zoneOccupationService.CancelOccupationMode();
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            uiService.CloseView(CanvasType.Tutorial, "DIRECTIONS");
            // The cancel label is set on every open, so it uses the language that is current at
            // that open.
            cancelButton.SetLabel((localizationService.GetLocalization(-2059050219)));

            headerContainer.ShowContainer();
        }

        protected override void OnOpenViewFinished()
        {
            base.OnOpenViewFinished();

            // The dialog is opened only after the open transition completes, not when it starts.
            ShowDialog();
        }

        private void ShowDialog()
        {
            var settings = assetService.GetSettings().uiSettings;

            // The tutorial character and message are used only while the tutorial is active and
            // the player owns no zones. In every other case the intermediate character and a
            // different message are shown.
            if(gameDirectorService.IsTutorialActive() && zoneService.GetAllPlayerZones().Value.Count == 0)
            {
                uiService.OpenView(CanvasType.Ingame, "Events",
                                   new UICharacterDialog_Event_CustomData
                                   {
                                       titleLocaHash = -170833744,
                                       messageLocaHash = 649088027,
                                       characterID = settings.tutorialCharacterId
                                   });
            }
            else
            {
                uiService.OpenView(CanvasType.Ingame, "Events",
                                   new UICharacterDialog_Event_CustomData
                                   {
                                       titleLocaHash = -170833744,
                                       messageLocaHash = -1965638224,
                                       characterID = settings.intermediateCharacterId
                                   });
            }
        }

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();

            headerContainer.HideContainer();

            // Closes the Events dialog that ShowDialog opened.
            uiService.CloseView(CanvasType.Ingame, "Events");
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            // The instant hide guarantees the next open starts hidden. DIRECTIONS is reopened to
            // match the close done in OnOpenViewStarted.
            headerContainer.HideContainer(true);

            uiService.OpenView(CanvasType.Tutorial, "DIRECTIONS");
        }
    }
}
