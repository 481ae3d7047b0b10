/*
 * Shows a normalized value as an icon, a percentage label and a progress bar, with a tooltip
 * supplied by the caller. Services are injected in the constructor whenever a core instance
 * exists.
 */
using GentlyUI;
using GentlyUI.UIElements;
using UnityEngine;
using Framework.Services;
using IngameUIService = Service.IngameUI.IIngameUIService;

namespace UserInterface
{
    public class UIPercentageOutput : GMButton, ITooltip
    {
        // ------------------------------------------------------------ //
        // INJECTED SERVICES ------------------------------------------ //
        // ------------------------------------------------------------ //
        [InjectService]
        private IngameUIService ingameUIService;

        // ------------------------------------------------------------ //
        // SERIALIZED AUTOPROPERTIES ---------------------------------- //
        // ------------------------------------------------------------ //
        [SerializeField] private UIProgressBar percentageOutput;

        // ------------------------------------------------------------ //
        // PRIVATE AUTOPROPERTIES ------------------------------------- //
        // ------------------------------------------------------------ //
        private TooltipData tooltipData;

        public UIPercentageOutput()
        {
            var core = Framework.Core.GetInstance();
            core?.InjectServicesFor(this);
        }
        
        // ------------------------------------------------------------ //
        // PUBLIC METHODS --------------------------------------------- //
        // ------------------------------------------------------------ //
        public void Setup(Sprite icon, float percentage, TooltipData tooltipData)
        {
            this.tooltipData = tooltipData;

            SetIcon(icon);
            SetLabel(ingameUIService.FormatNormalizedValueToPercentage(percentage));
            percentageOutput.SetProgress(percentage);
        }

        public TooltipData GetTooltipData()
        {
            return tooltipData;
        }
    }
}
