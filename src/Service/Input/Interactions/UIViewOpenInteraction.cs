/*
 * Custom interaction that acts on a button press only when the configured view is not open on the
 * configured canvas. A press while the view is open cancels at once. Otherwise it starts, then
 * performs and stays started while the button is held, and cancels on release.
 */
using System.Collections.Generic;
using Framework;
using Framework.Services;
using Service.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UserInterface;

namespace Service.Input.Interactions
{
    public class UIViewOpenInteraction : BaseInteraction
    {
        public enum ViewType
        {
            Ingame_HUD,
        }

        [InjectService]
        private IUIService uiService;

        public CanvasType canvasType;
        public ViewType viewType;

        /// <summary>
        /// Maps each ViewType to the view name passed to IsViewOpen; a value missing here makes the
        /// lookup throw KeyNotFoundException on every process call.
        /// </summary>
        private Dictionary<ViewType, string> viewTypeLUT = new Dictionary<ViewType, string>
        {
            { ViewType.Ingame_HUD, "HUD" },
        };

        public UIViewOpenInteraction ()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        public override void OnProcess ()
        {
            bool isViewOpen = uiService.IsViewOpen(canvasType, viewTypeLUT[viewType]);
            // Non-button controls count as never actuated, so they never start this interaction.
            bool isActuated = context.control is ButtonControl control && control.IsActuated();

            if (context.phase == InputActionPhase.Waiting && isActuated)
            {
                if (isViewOpen)
                    context.Canceled();
                else
                    context.Started();
            }

            if (context.phase == InputActionPhase.Started)
            {
                if (isActuated == false)
                    context.Canceled();
                else
                    context.PerformedAndStayStarted();
            }
        }

        public override void Reset ()
        {
            base.Reset();
        }

        [RuntimeInitializeOnLoadMethod]
        private static void RegisterInteraction ()
        {
            InputSystem.RegisterInteraction<UIViewOpenInteraction>("UIViewOpen");
        }
    }
}
