/*
 * Custom interaction that tells a click from a drag by how far the pointer moved since the button
 * went down. On a fresh press it records the pointer position from the input service and starts,
 * unless the pointer is over UI and starting there is not allowed. In CancelOnPointerMove mode it
 * performs on release if the pointer stayed within moveThreshold and cancels otherwise. In
 * RequirePointerMove mode it performs and stays performed once the pointer has moved at least
 * moveThreshold while held, and cancels on release.
 */
using Framework;
using Framework.Services;
using Service.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace Service.Input.Interactions
{
    public class PointerMovedInteraction : BaseInteraction
    {
        [InjectService]
        private IInputService inputService;

        [InjectService]
        private IUIService uiService;

        public PointerMoveInteractionMode mode = PointerMoveInteractionMode.CancelOnPointerMove;
        public float moveThreshold;

        public float pressPoint = 0;

        public bool allowStartOverUI = false;

        private bool isPressed;
        private float moveDistance;
        private Vector2 pointerStartPos;

        private float pressPointOrDefault => pressPoint > 0 ? pressPoint : InputSystem.settings.defaultButtonPressPoint;

        public PointerMovedInteraction ()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        public override void OnProcess ()
        {
            CheckStartAndCancel();

            if (mode == PointerMoveInteractionMode.CancelOnPointerMove)
            {
                // Example with moveThreshold 10: pressing, moving 4 pixels and releasing performs;
                // moving 25 pixels before release cancels.
                if (context.phase == InputActionPhase.Performed || context.phase == InputActionPhase.Started)
                {
                    TrackMoveDelta();
                    if (isPressed == false)
                    {
                        if (IsPerformAllowed())
                        {
                            context.Performed();
                        }
                        else
                        {
                            context.Canceled();
                        }
                    }
                }
            }
            else if (mode == PointerMoveInteractionMode.RequirePointerMove)
            {
                if (context.phase == InputActionPhase.Performed || context.phase == InputActionPhase.Started)
                {
                    // Release ends a drag gesture with a cancel, whether or not it was performed.
                    if (isPressed == false)
                    {
                        context.Canceled();
                        return;
                    }

                    // The check uses the distance from the previous call, because the distance is
                    // only updated after a failed check; with moveThreshold 0 it performs on the
                    // first call, as 0 >= 0.
                    if (IsPerformAllowed())
                    {
                        context.PerformedAndStayPerformed();
                    }
                    else
                    {
                        TrackMoveDelta();
                    }
                }
            }
        }

        private void CheckStartAndCancel ()
        {
            if (context.phase == InputActionPhase.Waiting && Pressed())
            {
                isPressed = true;
                var inputState = inputService.GetCurrentInputState();

                // isPressed is still set, so the release is tracked, but the interaction stays
                // waiting and is never started for this press.
                if (uiService.IsPointerOverUI() && !allowStartOverUI)
                    return;

                pointerStartPos = inputState.pointerPosition;
                moveDistance = 0;
                context.Started();
            }

            if (Released())
            {
                isPressed = false;
            }
        }

        /// <summary>
        /// Non-button controls never count as pressed or released, so only button bindings can
        /// start this interaction.
        /// </summary>
        private bool Pressed ()
        {
            return isPressed == false && context.control is ButtonControl && context.control.IsActuated(pressPointOrDefault);
        }

        private bool Released ()
        {
            return isPressed && context.control is ButtonControl && context.control.IsActuated(pressPointOrDefault) == false;
        }

        private void TrackMoveDelta ()
        {
            var inputState = inputService.GetCurrentInputState();
            moveDistance = Vector2.Distance(pointerStartPos, inputState.pointerPosition);
        }

        private bool IsPerformAllowed ()
        {
            if (mode == PointerMoveInteractionMode.CancelOnPointerMove)
                return moveDistance <= moveThreshold;

            return moveDistance >= moveThreshold;
        }

        public override void Reset ()
        {
            base.Reset();
        }

        [RuntimeInitializeOnLoadMethod]
        private static void RegisterInteraction ()
        {
            InputSystem.RegisterInteraction<PointerMovedInteraction>("PointerMoved");
        }

        public enum PointerMoveInteractionMode
        {
            CancelOnPointerMove,
            RequirePointerMove,
        }
    }
}
