/*
 * A selectable zone-state display with a localized label, a progress fill and a simple tooltip,
 * each set through its own method.
 */
using GentlyUI;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIZoneStateOutput : GMSelectableStyled, ITooltip
    {
        [SerializeField]
        private GMSlicedFilledImage progressOutput;

        private TooltipData tooltipData;

        /// <summary>
        /// The cast yields null if the label is not a UITextComponent, so SetLocalizedLabel needs a
        /// label of that type.
        /// </summary>
        protected UITextComponent UITextComponent => LabelOutput as UITextComponent;

        public void SetLocalizedLabel(int locaHash)
        {
            UITextComponent.SetTextByLocaHash(locaHash);
        }

        public void SetTooltip(UIDef_SimpleTooltipData simpleTooltipData)
        {
            // Each call replaces the tooltip; until the first call, GetTooltipData returns null.
            tooltipData = new TooltipData(RectTransform, typeof(UIDef_SimpleTooltip), simpleTooltipData);
        }

        public TooltipData GetTooltipData() { return tooltipData; }

        public void SetProgress(float progress) { progressOutput.fillAmount = progress; }
    }
}
