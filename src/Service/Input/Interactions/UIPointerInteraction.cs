/*
 * Custom interaction for held pointer buttons that ignores presses that began over UI. A press
 * records whether the pointer was over UI and starts the interaction. While the button is held it
 * performs and stays performed, unless the press began over UI and allowStartOverUI is false, in
 * which case it stays started; releasing a button control cancels it.
 */
using Framework;
using Framework.Services;
using Service.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace Service.Input.Interactions
{
    public class UIPointerInteraction : BaseInteraction
    {
        [InjectService]
        private IUIService uiService;

        public bool allowStartOverUI = false;

        private bool wasStartedOverUI = false;

        public UIPointerInteraction ()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        public override void OnProcess ()
        {
            bool isPointerOverUI = uiService.IsPointerOverUI();
            if (context.phase == InputActionPhase.Waiting)
            {
                if (context.ControlIsActuated())
                {
                    wasStartedOverUI = isPointerOverUI;
                    context.Started();
                }
            }

            if (context.phase == InputActionPhase.Performed || context.phase == InputActionPhase.Started)
            {
                if (context.control is ButtonControl control && control.IsActuated() == false)
                {
                    context.Canceled();
                    return;
                }

                // The UI check uses the value captured at the press, so moving onto or off UI
                // while the button is held changes nothing.
                if (allowStartOverUI == false && wasStartedOverUI)
                    return;

                context.PerformedAndStayPerformed();
            }
        }

        public override void Reset ()
        {
            base.Reset();
            // Cleared so the next press captures its own UI state.
            wasStartedOverUI = false;
        }

        [RuntimeInitializeOnLoadMethod]
        private static void RegisterInteraction ()
        {
            InputSystem.RegisterInteraction<UIPointerInteraction>("PointerOverUI");
        }
    }
}
