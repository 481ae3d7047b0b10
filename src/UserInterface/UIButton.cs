/*
 * Button that carries tooltip data for the tooltip system and exposes its label as a
 * UITextComponent. Services are injected at construction when a Core instance exists. The tooltip
 * is cleared on pool reset so that reused buttons don't show stale data.
 */
using Framework;
using GentlyUI;
using GentlyUI.UIElements;

namespace UserInterface
{
    public partial class UIButton : GMButton, ITooltip
    {
        private UITextComponent localizableLabelOutput;
        /// <summary>
        /// The cast result is cached on first success. If the base label isn't a UITextComponent,
        /// the getter returns null and retries on every access.
        /// </summary>
        public UITextComponent LabelOutput
        {
            get
            {
                if (localizableLabelOutput == null)
                    localizableLabelOutput = base.LabelOutput as UITextComponent;

                return localizableLabelOutput;
            }
        }

        private TooltipData tooltipData;

        public UIButton()
        {
            Core core = Core.GetInstance();
            core?.InjectServicesFor(this);
        }

        public void SetTooltipData(TooltipData tooltipData)
        {
            this.tooltipData = tooltipData;
        }

        public TooltipData GetTooltipData()
        {
            return this.tooltipData;
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            this.tooltipData = null;
        }
    }
}
