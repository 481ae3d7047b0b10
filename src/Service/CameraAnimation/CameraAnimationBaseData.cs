/*
 * Holds the shared state of one queued camera move: target position and viewport offset, duration,
 * finish callback, and a timer that turns elapsed time into linear 0..1 progress, eased through a
 * curve from the gameplay camera settings. Subclasses capture their start values in
 * SetStartValuesToCurrentValues. The animation service calls it when the move is dequeued, not
 * when the move is built. Each tick the service first reads AnimationValue to interpolate, then
 * calls IncrementAnimationTimer. Once progress reaches 1, the data asks the service to end the
 * current animation with forced end values.
 */
using System;
using Framework;
using Framework.Services;
using UnityEngine;
using UnityEngine.Assertions;

namespace Service.CameraAnimation
{
    public abstract class CameraAnimationBaseData
    {
        /// <summary>
        /// Used only to end the running animation once the timer completes.
        /// </summary>
        [InjectService] protected ICameraAnimationService cameraAnimationService;
        [InjectService] protected Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
        /// <summary>
        /// Zero until a subclass's SetStartValuesToCurrentValues fills it at dequeue time.
        /// </summary>
        protected Vector3 startPosition;
        protected Vector2 startViewportOffset;

        public Vector3 StartPosition { get => startPosition; }

        /// <summary>
        /// Smoothed normalized viewport offset in (-1...1) range. 
        /// (0,0) - visible geometry in the middle of the screen, 
        /// (1,0) - visible geometry will be to the right of the screen center.
        /// </summary>
        public Vector2 StartViewportOffset { get => startViewportOffset; }
        public Vector3 targetPosition;

        public Vector2 targetViewportOffset;

        /// <summary>
        /// Divisor for progress. With a duration of 0 and a positive delta, the division gives
        /// infinity, which Clamp01 turns into 1, so the move ends on its first tick.
        /// </summary>
        public float animationDuration;
        public Action onFinish;

        /// <summary>
        /// Seconds accumulated so far; animationValue is the clamped linear progress before easing.
        /// </summary>
        float animationTimer;
        float animationValue;

        /// <summary>
        /// Do not set the actual values, just the start value (ie from camera)
        /// This is needed for delayed animation!
        /// </summary>
        public abstract void SetStartValuesToCurrentValues();

        public float AnimationTimer { get => animationTimer; }

        public CameraAnimationBaseData(Vector3 targetPosition,
            float animationDuration, Action onFinish = null)
        {
            // Runs before the subclass constructor bodies, which already call
            // gameplayCameraService.
            Core.GetInstance().InjectServicesFor(this, true);

            this.targetPosition = targetPosition;
            this.animationDuration = animationDuration;
            this.onFinish = onFinish;

            this.animationTimer = 0f;
            this.animationValue = 0f;
        }

        /// <summary>
        /// Eases on every read. For example, duration 2 s and timer 0.5 s give linear 0.25, and the
        /// curve is evaluated at 0.25.
        /// </summary>
        public float AnimationValue { get => GameplayCamera.GameplayCameraServiceImpl.Settings.cameraAnimationEase.Evaluate(animationValue); }

        public void IncrementAnimationTimer(float unscaledDeltaTime)
        {
            animationTimer += unscaledDeltaTime;
            // For example, duration 0.5 s, timer 0.4 s plus delta 0.033 s gives 0.866; a later
            // tick that passes 0.5 s clamps to 1 and ends the move.
            animationValue = Mathf.Clamp01(animationTimer / animationDuration);
            if (animationValue >= 1f)
                EndAnimation();
        }

        void EndAnimation()
        {
            // The service snaps to the targets, clears the current move, runs onFinish and may
            // start the next queued move.
            cameraAnimationService.EndCurrentCameraAnimation(forceEndValues: true);
        }
    }

    /// <summary>
    /// A move that writes Camera.main's transform directly instead of the gameplay camera dolly.
    /// </summary>
    public class FreeCameraAnimationData : CameraAnimationBaseData
    {
        public Quaternion startRotation;
        public Quaternion targetRotation;
        public Quaternion StartRotation { get => startRotation; }

        public FreeCameraAnimationData(Vector3 targetPosition, Quaternion targetRotation,
        float animationDuration, Vector2? targetViewportOffset = null, Action onFinish = null) : base(targetPosition, animationDuration, onFinish)
        {
            this.targetRotation = targetRotation;
            // Without an explicit offset, the target is the camera's current viewport offset, so
            // the offset only settles from its smoothed value toward it.
            if (targetViewportOffset != null)
                this.targetViewportOffset = targetViewportOffset.Value;
            else
                this.targetViewportOffset = gameplayCameraService.GetCameraRuntimeDataSnapshot().currentViewportOffset;
        }

        public override void SetStartValuesToCurrentValues()
        {
            // Read when the move is dequeued, so a queued move starts from where the previous one
            // left the camera.
            startPosition = Camera.main.transform.position;
            startRotation = Camera.main.transform.rotation;
            startViewportOffset = gameplayCameraService.GetCameraRuntimeDataSnapshot().smoothedViewportOffset;
        }
    }
}
