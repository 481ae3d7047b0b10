/*
 * A fader view whose animated container is shown for a fade-in and hidden for a fade-out. While it
 * ticks, an escape press skips every running UI transition.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Service.Data;
using Service.GameTime;
using Service.Input;
using UnityEngine;

namespace UserInterface
{
    public class UIView_BlackFade : UIView, IUITickable {
        [InjectService] IInputService inputService;

        public static bool FadeIn {
            get { return true; }
        }

        public static bool FadeOut {
            get { return false; }
        }

        /// <summary>
        /// The type is fixed here, so the setter inherited from UIView has no effect on it.
        /// </summary>
        public override string ViewType {
            get { return "Fader"; }
        }

        #region View Logic
        protected override void OnOpenViewStarted(object data = null) {
            base.OnOpenViewStarted(data);
            animatedContainer.ShowContainer(true);
        }
        #endregion

        /// <summary>
        /// FadeIn is true and FadeOut is false, so passing true shows the container and passing
        /// false hides it.
        /// </summary>
        public void StartFade(bool fadeType) {
            if(fadeType == FadeIn)
                animatedContainer.ShowContainer(false);
            else if(fadeType == FadeOut)
                animatedContainer.HideContainer();
        }
        
        #region Animation Logic
        
        public void Tick(float unscaledDeltaTime) {
            // The escape input is reset after the skip, so a single press triggers it only once.
            if(inputService.GetCurrentInputState().escape.performed) {
                uiService.SkipAllRunningTransitions();
                inputService.ResetEscapeInput();
            }
        }

        #endregion
    }
}
