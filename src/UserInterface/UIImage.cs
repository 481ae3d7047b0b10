/*
 * Styled selectable that shows an optional icon with an optional tint and returns a stored tooltip
 * for the ITooltip interface.
 */
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIImage : GMSelectableStyled, ITooltip
    {
        private TooltipData tooltipData = null;
        public void Setup(Sprite icon, Color? color = null, TooltipData tooltipData = null)
        {
            // A null icon hides the icon output instead of clearing it. Without a color, the
            // previous default tint is kept.
            if (icon != null) {
                SetIcon(icon);
                ToggleIconOutput(true);
            } else {
                ToggleIconOutput(false);
            }

            this.tooltipData = tooltipData;

            if(color.HasValue) {
                IconVisualElement.SetDefaultColor(color.Value);
            }
        }

        public TooltipData GetTooltipData()
        {
            return tooltipData;
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            tooltipData = null;
        }
    }
}
