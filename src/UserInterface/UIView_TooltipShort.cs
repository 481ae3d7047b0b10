/*
 * Short tooltip that shows localized text for an ITooltipShort. Both opening the view and
 * broadcasting data to it go through one handler. That handler localizes the item's hash into the
 * text component, rebuilds the layout at once and repositions the view. The view is also
 * repositioned every tick.
 */
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service;
using Service.Input;
using Service.Localization;
using UnityEngine;

namespace UserInterface
{
    public partial class UIView_TooltipShort : UIView, IUITickable
    {
        public override string ViewType => "tooltip_short";

        [SerializeField] UITextComponent textOutput;
        [Framework.Services.InjectService] InputServiceImpl inputService;
        [Framework.Services.InjectService] ILocalizationService localizationService;

        float ScaleFactor => uiRoot.Canvas.scaleFactor;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The text's visual element is initialized once, when the view itself initializes.
            textOutput.GetComponent<GMVisualElement>().Initialize();
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            OnDataReceived(data);
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);
            OnDataReceived(data);
        }

        void OnDataReceived(object data)
        {
            // Data that is not ITooltipShort is ignored, leaving the previous text in place.
            if(data is ITooltipShort shortTip)
            {
                localizationService.Localize(shortTip.GetLocaHash(), textOutput);
                // Rebuilding immediately applies the new text's size before UpdatePosition,
                // instead of waiting for the next layout pass.
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransform);
                UpdatePosition();
            }
        }

        /// <summary>
        /// Repositioning every frame keeps the tooltip placed while it stays open.
        /// </summary>
        public void Tick(float unscaledDeltaTime)
        {
            UpdatePosition();
        }
    }
}
