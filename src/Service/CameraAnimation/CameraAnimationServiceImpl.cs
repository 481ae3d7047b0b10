/*
 * Runs camera moves one at a time from a first-in-first-out queue. The two Start methods enqueue a
 * move and begin it at once when nothing is running. Beginning a move captures its start values
 * from the live camera and switches off the in-game and camera input maps. Tick is called each
 * frame and handles the escape skip. It interpolates every property by the eased progress and then
 * advances the timer. When the timer completes, the data calls EndCurrentCameraAnimation, which
 * snaps to the targets, runs onFinish, re-enables input unless a new move began, and starts the
 * next queued move.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Services;
using Service.Input;
using Service.GameplayCamera;
using UnityEngine;

namespace Service.CameraAnimation
{
    public class CameraAnimationServiceImpl : ICameraAnimationService
    {
        #region injected services
        [InjectService] IInputService inputService;
        [InjectService] IGameplayCameraService gameplayCameraService;
        #endregion
        /// <summary>
        /// Pending moves, built with targets only; start values are filled when dequeued.
        /// </summary>
        Queue<CameraAnimationBaseData> cameraAnimationQueue = new Queue<CameraAnimationBaseData>();
        /// <summary>
        /// Null means idle; it is the only state that says whether a move is running.
        /// </summary>
        CameraAnimationBaseData currentAnimationData;


        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void Tick(float unscaledDeltaTime)
        {
            if (currentAnimationData == null)
                return;

            #region Skip Feature
            // Escape skips the move: targets are applied and all pending moves are dropped. The
            // escape input is then reset so the next tick does not see it again.
            if (inputService.GetCurrentInputState().escape.performed)
            {
                EndCurrentCameraAnimation(true, true);
                inputService.ResetEscapeInput();
                return;
            }
            #endregion

            #region In-process animation updates
            float allowedMaxDeltaTime = 1f / 30.0f;
            // The step uses Time.unscaledDeltaTime capped at 1/30 s, not the passed value. At 10
            // fps (0.1 s per frame), a 0.5 s move advances only 0.033 s per frame and takes 15
            // frames.
            unscaledDeltaTime = Mathf.Min(allowedMaxDeltaTime, Time.unscaledDeltaTime);

            // Read before the timer advances, so each frame applies the progress from the previous
            // step; the final frame's exact targets come from the forced end.
            float animationValue = currentAnimationData.AnimationValue;

            if (currentAnimationData is CameraAnimationData disData)
            {
                gameplayCameraService.SetCameraDollyPosition(Vector3.Lerp(disData.StartPosition, disData.targetPosition, animationValue));
                // LerpAngle takes the shortest way round; for example, 350° to 10° passes through
                // 0°, covering 20°.
                gameplayCameraService.SetCameraDollyRotation(Mathf.LerpAngle(disData.StartRotation, disData.targetRotation, animationValue));
                gameplayCameraService.SetCameraTilt(Mathf.LerpAngle(disData.StartTilt, disData.targetTilt, animationValue));
                gameplayCameraService.SetCameraZoom(Mathf.Lerp(disData.StartZoomFactor, disData.targetZoomFactor, animationValue));
                gameplayCameraService.SetMaxZoom(Mathf.Lerp(disData.StartAbsoluteMaxZoomedInValue, disData.targetAbsoluteMaxZoomedInValue, animationValue),
                    Mathf.Lerp(disData.StartAbsoluteMaxZoomedOutValue, disData.targetAbsoluteMaxZoomedOutValue, animationValue));
                // Called after all dolly values are set, so the gameplay camera updates from the
                // new values.
                gameplayCameraService.UpdateForCameraAnimation();
            }
            else if (currentAnimationData is FreeCameraAnimationData freeCamAnim)
            {
                // Free moves bypass the gameplay camera service and write the main camera's
                // transform.
                Camera.main.transform.position = Vector3.Lerp(freeCamAnim.StartPosition, freeCamAnim.targetPosition, animationValue);
                Camera.main.transform.rotation = Quaternion.Lerp(freeCamAnim.StartRotation, freeCamAnim.targetRotation, animationValue);
            }
            // Both kinds of move interpolate the viewport offset; the Vector2 values pass through
            // Vector3.Lerp by implicit conversion.
            gameplayCameraService.SetCameraViewportOffset(Vector3.Lerp(currentAnimationData.StartViewportOffset, currentAnimationData.targetViewportOffset, animationValue), false);
            #endregion

            // May end the move inside this call when progress reaches 1.
            currentAnimationData.IncrementAnimationTimer(unscaledDeltaTime);
        }

        /// <summary>
        /// Returns 1 while idle, the same value as a finished move.
        /// </summary>
        public float GetCurrentAnimationValue()
        {
            if (currentAnimationData != null)
                return currentAnimationData.AnimationValue;
            else
                return 1;
        }

        /// <summary>
        /// forceEndValues applies the targets immediately; clearQueue drops pending moves instead
        /// of starting the next one.
        /// </summary>
        public void EndCurrentCameraAnimation(bool forceEndValues = false, bool clearQueue = false)
        {
            if (currentAnimationData != null)
            {
                if (forceEndValues)
                {
                    if (currentAnimationData is CameraAnimationData castData)
                    {
                        gameplayCameraService.SetMaxZoom(castData.targetAbsoluteMaxZoomedInValue, castData.targetAbsoluteMaxZoomedOutValue);
                        gameplayCameraService.SetCameraDollyPosition(castData.targetPosition);
                        gameplayCameraService.SetCameraDollyRotation(castData.targetRotation);
                        gameplayCameraService.SetCameraTilt(castData.targetTilt);
                        gameplayCameraService.SetCameraZoom(castData.targetZoomFactor);
                    }
                    else if (currentAnimationData is FreeCameraAnimationData freeCamAnim)
                    {
                        Camera.main.transform.SetPositionAndRotation(freeCamAnim.targetPosition, freeCamAnim.targetRotation);
                    }
                    gameplayCameraService.SetCameraViewportOffset(currentAnimationData.targetViewportOffset, false);
                }

                #region Animation ending cleanup
                // The callback is stored and the current move cleared before invoking it. A
                // callback that starts another move therefore finds the service idle and begins
                // that move at once.
                var callback = currentAnimationData.onFinish;
                currentAnimationData = null;
                callback?.Invoke();
                // Input is turned back on after the callback, so the callback cannot leave it off,
                // unless the callback started another move.
                if (currentAnimationData == null)
                {
                    inputService.ActivateIngameInputMap();
                    inputService.ActivateCameraInputMap();
                }
                #endregion
            }
            // When the callback already began a move, currentAnimationData is set and no second
            // move is started here.
            if (clearQueue)
                cameraAnimationQueue.Clear();
            else if (currentAnimationData == null)
                TryStartNextCameraAnimation();
        }

        /// <summary>
        /// Shift values of -1 keep the current zoom limits; the viewport offset defaults to the
        /// current one.
        /// </summary>
        public void StartCameraAnimation(Vector3 targetWorldPosition, float targetZoomFactor,
            float targetRotation, float targetTilt, float animationDuration, Action onFinish = null, float shiftAbsoluteMaxZoomedInValue = -1f, float shiftAbsoluteMaxZoomedOutValue = -1f, Vector2? viewportOffset = null)
        {
            CameraAnimationData animation = new CameraAnimationData(targetWorldPosition, targetZoomFactor, targetRotation,
                targetTilt, animationDuration, onFinish, viewportOffset);
            (float currentAbsoluteMaxZoomedInValue, float currentAbsoluteMaxZoomedOutValue) = gameplayCameraService.GetMaxZoom();
            animation.SetupMaxZoomedInValueShift(currentAbsoluteMaxZoomedInValue, shiftAbsoluteMaxZoomedInValue);
            animation.SetupMaxZoomedOutValueShift(currentAbsoluteMaxZoomedOutValue, shiftAbsoluteMaxZoomedOutValue);

            cameraAnimationQueue.Enqueue(animation);

            // if there is no animation -> begin new one
            if (currentAnimationData == null)
                TryStartNextCameraAnimation();
        }

        public void StartFreeCameraAnimation(Vector3 targetPosition, Quaternion targetRotation,
        float animationDuration, Action onFinish = null, Vector2? viewportOffset = null)
        {
            var animation = new FreeCameraAnimationData(targetPosition, targetRotation, animationDuration, viewportOffset, onFinish);
            cameraAnimationQueue.Enqueue(animation);
            if (currentAnimationData == null)
                TryStartNextCameraAnimation();
        }

        /// <summary>
        /// Does nothing when the queue is empty, leaving the service idle and input as it was.
        /// </summary>
        void TryStartNextCameraAnimation()
        {
            if (cameraAnimationQueue.Count == 0)
                return;

            var newAnimationData = cameraAnimationQueue.Dequeue();

            // Start values are captured here, not at enqueue, so chained moves continue from where
            // the previous one ended.
            newAnimationData.SetStartValuesToCurrentValues();

            currentAnimationData = newAnimationData;

            // Input stays off for the whole move and is turned back on only when the service
            // becomes idle.
            inputService.DeactivateIngameInputMap();
            inputService.DeactivateCameraInputMap();
        }

        public bool IsCameraAnimationRunning()
        {
            return currentAnimationData != null;
        }

        /// <summary>
        /// The session hooks do nothing, so the queue and a running move survive session changes.
        /// </summary>
        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }
    }
}
