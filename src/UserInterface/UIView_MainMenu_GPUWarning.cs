/*
 * Shows a graphics hardware warning over a blurred background. The message is filled from a
 * localization hash with the graphics service's replacements, and the accept button opens the Main
 * view.
 */
using TMPro;
using UnityEngine;
using GentlyUI;
using Service.GraphicsQuality;

namespace UserInterface
{
    public class UIView_MainMenu_GPUWarning : UIView_MainMenuBase
    {
        [SerializeField] private UITextComponent message;
        [SerializeField] private UIButton acceptButton;

        protected override bool ShouldBlurBackground => true;
        public override string ViewType => "GPUWarning";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            SetMessage();

            // Clearing the listeners first keeps repeated openings from stacking click handlers.
            acceptButton.OnClick.RemoveAllListeners();
            acceptButton.OnClick.AddListener(CloseOrAcceptButtonClicked);
        }

        private void SetMessage()
        {
            message.SetTextByLocaHash(1013152071, IGraphicsQualityService.GraphicReplacements); 
        }

        private void CloseOrAcceptButtonClicked()
        {
            uiService.OpenView(CanvasType.MainMenu, "Main");
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
        }
    }
}
