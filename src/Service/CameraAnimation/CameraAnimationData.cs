/*
 * Describes a move of the gameplay dolly camera, adding zoom factor, dolly rotation, tilt and the
 * zoom-in and zoom-out limits to the base position and viewport offset. The service constructs it,
 * then calls both Setup…Shift methods with the current zoom limits and the requested limits. So
 * the limit start values come from enqueue time. Position, zoom, rotation, tilt and offset start
 * values are read from the gameplay camera only when the move is dequeued through
 * SetStartValuesToCurrentValues.
 */
using System;
using UnityEngine;

namespace Service.CameraAnimation
{
    public class CameraAnimationData : CameraAnimationBaseData
    {
        private float startZoomFactor;
        private float startRotation;
        private float startTilt;
        private float startAboluteMaxZoomedInValue;
        private float startAbsoluteMaxZoomedOutValue;

        public float targetZoomFactor;
        public float targetRotation;
        public float targetTilt;
        public float targetAbsoluteMaxZoomedInValue;
        public float targetAbsoluteMaxZoomedOutValue;

        public float StartZoomFactor => startZoomFactor;
        public float StartRotation => startRotation;
        public float StartTilt => startTilt;
        public float StartAbsoluteMaxZoomedInValue => startAboluteMaxZoomedInValue;
        public float StartAbsoluteMaxZoomedOutValue => startAbsoluteMaxZoomedOutValue;

        /// <summary>
        /// A target of -1 means keep the current limit. For example, current 5 and target -1 give
        /// start 5 and target 5, so interpolation holds the limit constant. Current 5 and target 20
        /// widen it gradually.
        /// </summary>
        public void SetupMaxZoomedInValueShift(float currentMaxZoomedIn, float targetMaxZoomedIn)
        {
            startAboluteMaxZoomedInValue = currentMaxZoomedIn;
            if (targetMaxZoomedIn == -1)
            {
                targetAbsoluteMaxZoomedInValue = currentMaxZoomedIn;
                return;
            }
            targetAbsoluteMaxZoomedInValue = targetMaxZoomedIn;
        }

        /// <summary>
        /// Same -1 rule as the zoom-in limit. For example, current 40 and target 60 move the
        /// zoom-out limit from 40 to 60 over the move.
        /// </summary>
        public void SetupMaxZoomedOutValueShift(float currentMaxZoomedOut, float targetMaxZoomedOut)
        {
            startAbsoluteMaxZoomedOutValue = currentMaxZoomedOut;
            if (targetMaxZoomedOut == -1)
            {
                targetAbsoluteMaxZoomedOutValue = currentMaxZoomedOut;
                return;
            }
            targetAbsoluteMaxZoomedOutValue = targetMaxZoomedOut;
        }

        public CameraAnimationData(
            Vector3 targetPosition, 
            float targetZoomFactor,
            float targetRotation,
            float targetTilt,
            float animationDuration,
            Action onFinish = null,
            Vector2? targetViewportOffset = null) : base(targetPosition, animationDuration, onFinish)
        {
            this.targetZoomFactor = targetZoomFactor;
            this.targetRotation = targetRotation;
            this.targetTilt = targetTilt;
            // Without an explicit offset, the target stays at the current viewport offset.
            if (targetViewportOffset != null)
            {
                this.targetViewportOffset = targetViewportOffset.Value;
            }
            else
            {
                this.targetViewportOffset = gameplayCameraService.GetCameraRuntimeDataSnapshot().currentViewportOffset;
            }
        }

        /// <summary>
        /// Captures the dolly position, zoom, dolly rotation, tilt and smoothed viewport offset at
        /// the moment the move becomes current.
        /// </summary>
        public override void SetStartValuesToCurrentValues()
        {
            SetStartValues(
                gameplayCameraService.GetCurrentCameraDollyPosition(),
                gameplayCameraService.GetCurrentZoom(), 
                gameplayCameraService.GetCurrentCameraDollyRotation(), 
                gameplayCameraService.GetCurrentCameraTilt(),
                gameplayCameraService.GetCameraRuntimeDataSnapshot().smoothedViewportOffset
            );
        }

        /// <summary>
        /// Sets only these five start values; the zoom limit starts come from the Setup…Shift
        /// methods.
        /// </summary>
        public void SetStartValues(Vector3 startWorldPosition, float startZoomFactor, float startRotation, float startTilt, Vector2 startViewportOffset)
        {
            this.startPosition = startWorldPosition;
            this.startZoomFactor = startZoomFactor;
            this.startRotation = startRotation;
            this.startTilt = startTilt;
            this.startViewportOffset = startViewportOffset;
        }
    }
}
