/*
 * Custom tap interaction that cancels whichever placement or editing mode is active, but only
 * while the game state is a session. A press past the press point starts it and records the time.
 * Releasing below the release point within the tap time performs it and runs CancelCurrentMode,
 * while a slower release cancels the interaction. Mode cancelling checks building, roads,
 * field-of-influence and cell-production modes in that order and stops at most one.
 */
using Framework;
using Framework.Services;
using Framework.Services.GamestateService;
using Gamestate;
using Service.Building;
using Service.FieldOfInfluence;
using Service.Roads;
using Service.ZoneOccupation;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Service.Input.Interactions
{
    public class CancelModeInteraction : IInputInteraction
    {
        [InjectService]
        private IBuildingService buildingService;

        [InjectService]
        private IZoneOccupationService zoneOccupationService;

        [InjectService]
        private IFieldOfInfluenceService fieldOfInfluenceService;

        [InjectService]
        private IRoadsService roadsService;

        [InjectService]
        private IGamestateService gamestateService;
        
        [InjectService]
        private IInputService inputService;

        public float tapTime = 0;
        public float pressPoint = 0;

        private double tapStartTime;

        public CancelModeInteraction () 
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        /// <summary>
        /// Zero or negative fields fall back to the Input System's global settings.
        /// </summary>
        private float tapTimeOrDefault => tapTime > 0 ? tapTime : InputSystem.settings.defaultTapTime;

        private float pressPointOrDefault => pressPoint > 0 ? pressPoint : InputSystem.settings.defaultButtonPressPoint;

        /// <summary>
        /// The release point sits below the press point, e.g. a press point of 0.5 and a release
        /// threshold of 0.75 give 0.375, so small jitter around the press point does not end the
        /// press.
        /// </summary>
        private float releasePointOrDefault => pressPointOrDefault * InputSystem.settings.buttonReleaseThreshold;

        public void Process (ref InputInteractionContext context)
        {
            if (gamestateService.Current is SessionGS)
            {
                if (context.isWaiting && context.ControlIsActuated(pressPointOrDefault))
                {
                    tapStartTime = context.time;
                    context.Started();
                }
                else if (context.isStarted && !context.ControlIsActuated(releasePointOrDefault))
                {
                    if (context.time - tapStartTime <= tapTimeOrDefault)
                    {
                        context.Performed();
                        // Escape is recognised by the control's display name; presses from any
                        // other binding cancel a mode without the escape check.
                        CancelCurrentMode(context.control.displayName == "Esc");
                    }
                    else
                    {
                        context.Canceled();
                    }
                }
            }
        }

        private void CancelCurrentMode (bool isEscape)
        {
            // For Escape, the polled escape button must report performed; if another handler has
            // already reset it, nothing is cancelled.
            if (isEscape && inputService.GetCurrentInputState().escape.performed == false)
                return;

            BuildingModeData buildingData = default(BuildingModeData);

            bool canceled = false;

            // Building mode is stopped only when zone occupation mode is not active; otherwise the
            // roads, field-of-influence and cell-production checks run instead.
            if (buildingService.GetBuildingModeData(ref buildingData) && zoneOccupationService.IsZoneOccupationModeActive() == false)
            {
                buildingService.StopBuildingMode(true);
                canceled = true;
            }
            else if (roadsService.GetBuildingModeActiveObservable().Value)
            {
                roadsService.StopBuildMode(true, false);
                canceled = true;
            }
            else if (fieldOfInfluenceService.IsMoveFieldOfInfluenceModeActive())
            {
                fieldOfInfluenceService.StopMoveFieldOfInfluenceMode();
                canceled = true;
            }
            else if (buildingService.IsCellProductionModeActive())
            {
                buildingService.StopCellProductionMode();
                canceled = true;
            }

            if (canceled && isEscape)
            {
                // if other mode has also handled an escape, this one must be reset now to avoid handling events roaring around.
                inputService.ResetEscapeInput();
            }
        }

        public void Reset ()
        {
        }

        /// <summary>
        /// Registered at runtime load without an explicit name.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void RegisterInteraction ()
        {
            InputSystem.RegisterInteraction<CancelModeInteraction>();
        }
    }
}
