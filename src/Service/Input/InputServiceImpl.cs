/*
 * Wraps Unity's Input System so game code can poll input once per frame instead of subscribing to
 * callbacks. InitializeAsync loads the action asset and wraps each named action from the Ingame,
 * Camera and Globals maps in a ButtonState or AxisState, which listens to the action's callbacks
 * and stores flags; the Ingame map is left disabled. Each Tick clears the per-frame flags, samples
 * pointer and UI-hover data, then runs InputSystem.Update so the callbacks raised during it refill
 * them. Callers read the result through GetCurrentInputState, whose struct holds references to the
 * shared state objects, and map enabling is toggled through the Activate/Deactivate methods.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Services.GamestateService;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Utils;
using Object = UnityEngine.Object;

namespace Service.Input
{
    public class InputServiceImpl : IInputService
    {
        /// <summary>
        /// Base for polled action wrappers: the constructor enables the action, subscribes to the
        /// three phase callbacks and adds itself to the shared list so ResetCurrentState can reset
        /// it every Tick. An action name not found in its map yields null, and the constructor then
        /// throws on Enable.
        /// </summary>
        public abstract class InputActionState
        {
            private InputAction action;
            public InputAction Action => action;

            public InputActionState (InputAction action, ref List<InputActionState> cache)
            {
                this.action = action;
                action.Enable();
                action.performed += OnPerformed;
                action.started += OnStarted;
                action.canceled += OnCanceled;
                cache.Add(this);
            }

            protected abstract void OnPerformed (InputAction.CallbackContext context);
            protected abstract void OnCanceled (InputAction.CallbackContext context);
            protected abstract void OnStarted (InputAction.CallbackContext context);
            /// <summary>
            /// Called once per Tick before the input update; the base does nothing.
            /// </summary>
            public virtual void ResetState () { }
        }

        /// <summary>
        /// Tracks a button across phases. A typical press raises started (started=true), then
        /// performed (performed=true, held=IsPressed). The next Tick clears started and performed
        /// but leaves held true while the action stays enabled, and release raises canceled, which
        /// clears all three.
        /// </summary>
        public class ButtonState : InputActionState
        {
            public bool performed = false;
            public bool started = false;
            public bool held = false;

            public ButtonState(InputAction action, ref List<InputActionState> cache) : base(action, ref cache) { }

            protected override void OnPerformed (InputAction.CallbackContext context)
            {
                started = false;
                // held reflects whether the control is still down when performed fires, so a tap
                // that has already been released reports held=false.
                held = Action.IsPressed();
                performed = true;
            }

            protected override void OnStarted (InputAction.CallbackContext context)
            {
                started = true;
                held = false;
                performed = false;
            }

            protected override void OnCanceled (InputAction.CallbackContext context)
            {
                ResetState();
                held = false;
            }

            /// <summary>
            /// Per-frame flags are cleared here; held survives across ticks so a long press stays
            /// visible, and this method clears it only when the action is disabled.
            /// </summary>
            public override void ResetState ()
            {
                base.ResetState();
                started = false;
                performed = false;
                if (!Action.enabled)
                    held = false;
            }
        }

        /// <summary>
        /// Tracks a Vector2 action: delta keeps the last performed value across ticks until the
        /// action is canceled, so a held input keeps reporting its direction each frame; it is also
        /// zeroed when the action is disabled.
        /// </summary>
        public class AxisState : InputActionState
        {
            public Vector2 delta = Vector2.zero;
            public bool isActive = false;

            public AxisState (InputAction action, ref List<InputActionState> cache) : base(action, ref cache) { }

            protected override void OnPerformed (InputAction.CallbackContext context)
            {
                delta = context.ReadValue<Vector2>();
                isActive = true;
            }

            protected override void OnStarted (InputAction.CallbackContext context) { }

            protected override void OnCanceled (InputAction.CallbackContext context)
            {
                delta = Vector2.zero;
                isActive = false;
            }

            public override void ResetState ()
            {
                base.ResetState();
                if (!Action.enabled)
                {
                    delta = Vector2.zero;
                    isActive = false;
                }
            }
        }
        
        /// <summary>
        /// Snapshot handed out by GetCurrentInputState. Being a struct, it is copied on return, but
        /// the ButtonState and AxisState fields are class references, so flags read through any
        /// copy come from the live shared objects, and a ResetEscapeInput call is seen by every
        /// reader.
        /// </summary>
        public struct CurrentInputState
        {
            public ButtonState selectEntity;
            [Tooltip("Button action to select multiple entities by dragging a selection area on the screen.")]
            public ButtonState selectEntities;
            public ButtonState place;
            public ButtonState rotate;
            public ButtonState rotateInverse;
            public ButtonState cancelMode;
            [Tooltip("If you do something once escape was performed make sure to reset the escape button using ResetEscapeInput(); to avoid esc-racing.")]
            public ButtonState escape;
            public ButtonState shift;
            public ButtonState submit;
            public ButtonState control;
            public ButtonState unitOrder;
            public ButtonState focus;
            public ButtonState feedback;
            public ButtonState openBuildMenu;
            public ButtonState openVehicleMenu;
            public ButtonState openRoadsMenu;
            public ButtonState debugMenu;
            public ButtonState gamespeedPause;
            public ButtonState gamespeedDefault;
            public ButtonState gamespeedFast;
            public ButtonState gamespeedFastest;
            public ButtonState hideUI;

            public AxisState cameraMove;
            public AxisState cameraMoveMouse;
            public AxisState cameraZoom;
            public AxisState cameraRotateAndTilt;

            /// <summary>
            /// These three plain values are copied on return, so a returned snapshot keeps the
            /// values they had at the time of the call.
            /// </summary>
            public bool isPointerOverUI;
            public bool anyKeyPressed;
            public Vector2 pointerPosition;
        }

        private object data;
        public object InputSytem { get; private set; }
        private InputActionAsset inputAsset;
        private InputActionMap actionMapIngame, actionMapCamera, actionMapGlobals;

        private List<InputActionState> inputActionStates;
        private bool wasAnyButtonPressed;
        /// <summary>
        /// Holds references to every state object; the same objects are also listed in
        /// inputActionStates for resetting.
        /// </summary>
        private CurrentInputState currentState;

        public InputServiceImpl ()
        {
            IInputService.instance = this;
        }

        public async Task InitializeAsync ()
        {
            data = new object();

            // CallOnce fires a single time; Tick re-arms it after consuming the flag so
            // anyKeyPressed can report later presses.
            InputSystem.onAnyButtonPress.CallOnce(OnAnyButtonPressed);

            inputAsset = Resources.Load<InputActionAsset>("Settings/Main");
            // Enables the whole asset; each wrapper constructor below also enables its own action.
            ActivateInput();

            actionMapIngame = inputAsset.FindActionMap("Ingame");
            actionMapCamera = inputAsset.FindActionMap("Camera");
            actionMapGlobals = inputAsset.FindActionMap("Globals");

            // Every wrapper created below adds itself to this list through its constructor.
            inputActionStates = new List<InputActionState>();

            currentState.selectEntity = new ButtonState(FindAction(actionMapIngame, "SelectEntity"), ref inputActionStates);
            currentState.selectEntities = new ButtonState(FindAction(actionMapIngame, "SelectEntities"), ref inputActionStates);
            currentState.place = new ButtonState(FindAction(actionMapIngame, "Place"), ref inputActionStates);
            currentState.rotate = new ButtonState(FindAction(actionMapIngame, "Rotate"), ref inputActionStates);
            currentState.rotateInverse = new ButtonState(FindAction(actionMapIngame, "RotateInverse"), ref inputActionStates);
            currentState.cancelMode = new ButtonState(FindAction(actionMapIngame, "CancelMode"), ref inputActionStates);
            currentState.unitOrder = new ButtonState(FindAction(actionMapIngame, "UnitOrder"), ref inputActionStates);
            currentState.focus = new ButtonState(FindAction(actionMapIngame, "FocusTownCenter"), ref inputActionStates);

            currentState.openBuildMenu = new ButtonState(FindAction(actionMapIngame, "OpenBuildMenu"), ref inputActionStates);
            currentState.openVehicleMenu = new ButtonState(FindAction(actionMapIngame, "OpenVehicleMenu"), ref inputActionStates);
            currentState.openRoadsMenu = new ButtonState(FindAction(actionMapIngame, "OpenRoadsMenu"), ref inputActionStates);

            currentState.gamespeedPause = new ButtonState(FindAction(actionMapIngame, "GameSpeed_Pause"), ref inputActionStates);
            currentState.gamespeedDefault = new ButtonState(FindAction(actionMapIngame, "GameSpeed_Default"), ref inputActionStates);
            currentState.gamespeedFast = new ButtonState(FindAction(actionMapIngame, "GameSpeed_Fast"), ref inputActionStates);
            currentState.gamespeedFastest = new ButtonState(FindAction(actionMapIngame, "GameSpeed_Fastest"), ref inputActionStates);

            currentState.hideUI = new ButtonState(FindAction(actionMapIngame, "HideUI"), ref inputActionStates);

            currentState.submit = new ButtonState(FindAction(actionMapGlobals, "Submit"), ref inputActionStates);
            currentState.escape = new ButtonState(FindAction(actionMapGlobals, "Escape"), ref inputActionStates);
            currentState.shift = new ButtonState(FindAction(actionMapGlobals, "Shift"), ref inputActionStates);
            currentState.control = new ButtonState(FindAction(actionMapGlobals, "Control"), ref inputActionStates);
            currentState.debugMenu = new ButtonState(FindAction(actionMapGlobals, "DebugMenu"), ref inputActionStates);
            currentState.feedback = new ButtonState(FindAction(actionMapGlobals, "Feedback"), ref inputActionStates);

            currentState.cameraMove = new AxisState(FindAction(actionMapCamera, "CameraMove"), ref inputActionStates);
            currentState.cameraMoveMouse = new AxisState(FindAction(actionMapCamera, "CameraMoveMouse"), ref inputActionStates);
            currentState.cameraZoom = new AxisState(FindAction(actionMapCamera, "CameraZoom"), ref inputActionStates);
            currentState.cameraRotateAndTilt = new AxisState(FindAction(actionMapCamera, "CameraRotateAndTilt"), ref inputActionStates);

            // Ingame actions stay off after initialization until ActivateIngameInputMap is called;
            // the Camera and Globals maps remain enabled.
            DeactivateIngameInputMap();

            await Task.Yield();
        }

        public void ActivateIngameInputMap ()
        {
            actionMapIngame.Enable();
        }

        public void DeactivateIngameInputMap ()
        {
            actionMapIngame.Disable();
        }

        public bool IsIngameInputMapActive ()
        {
            return actionMapIngame.enabled;
        }

        public void ActivateCameraInputMap ()
        {
            actionMapCamera.Enable();
        }

        public void DeactivateCameraInputMap ()
        {
            actionMapCamera.Disable();
        }

        public bool IsCameraInputMapActive ()
        {
            return actionMapCamera.enabled;
        }

        public void ActivateGlobalInputMap ()
        {
            actionMapGlobals.Enable();
        }

        public void DeactivateGlobalInputMap ()
        {
            actionMapGlobals.Disable();
        }

        public void ActivateInput()
        {
            inputAsset.Enable();
        }

        public void DeactivateInput()
        {
            inputAsset.Disable();
        }

        private InputAction FindAction(InputActionMap actionMap, string action)
        {
            return actionMap.FindAction(action);
        }

        public void OnNewSession ()
        {
        }

        public async Task OnSaveGameLoaded ()
        {
            await Task.Yield();
        }
        
        private void OnAnyButtonPressed(InputControl control)
        {
            wasAnyButtonPressed = true;
        }

        /// <summary>
        /// Order matters: last frame's flags are cleared first, pointer data is sampled, and only
        /// then does InputSystem.Update run, so callbacks raised during it set this frame's flags,
        /// which stay readable until the next Tick. While the application is unfocused the method
        /// returns right after the reset, so all per-frame flags stay false and no update is run
        /// from here.
        /// </summary>
        public void Tick (float deltaTime)
        {
            ResetCurrentState();

            if (!Application.isFocused)
                return;

            // The one-shot listener fired since the last Tick: report the press for this frame and
            // register again for the next one.
            if (wasAnyButtonPressed)
            {
                currentState.anyKeyPressed = true;
                InputSystem.onAnyButtonPress.CallOnce(OnAnyButtonPressed);
                wasAnyButtonPressed = false;
            }

            // With no EventSystem the previous isPointerOverUI value is kept, because the reset
            // does not clear it.
            if (EventSystem.current != null)
                currentState.isPointerOverUI = EventSystem.current.IsPointerOverGameObject();

            currentState.pointerPosition = Mouse.current.position.ReadValue();

            InputSystem.Update();
        }

        /// <summary>
        /// Resets every registered wrapper; held flags and axis values persist while their action
        /// is enabled.
        /// </summary>
        private void ResetCurrentState()
        {
            for (int i = 0; i < inputActionStates.Count; i++)
            {
                inputActionStates[i].ResetState();
            }

            currentState.anyKeyPressed = false;
        }

        /// <summary>
        /// Clears escape.started and escape.performed mid-frame so later readers in the same frame
        /// do not act on the same Escape press again, as CancelModeInteraction does after handling
        /// it.
        /// </summary>
        public void ResetEscapeInput ()
        {
            currentState.escape.ResetState();
        }

        public CurrentInputState GetCurrentInputState ()
        {
            return currentState;
        }

        /// <summary>
        /// Bounds are inclusive: on a 1920x1080 screen, (1920, 0) counts as on-screen while (-1,
        /// 500) and (100, 1081) do not.
        /// </summary>
        public bool IsPointerOnMainScreen()
        {
            Vector2 pointerPos = currentState.pointerPosition;
            return pointerPos.x >= 0 && pointerPos.x <= Screen.width && pointerPos.y >= 0 && pointerPos.y <= Screen.height;
        }

        public void OnQuit ()
        {
        }

        public void OnExitSession ()
        {
        }
    }
}
