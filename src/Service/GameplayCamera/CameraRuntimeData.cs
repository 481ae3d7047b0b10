/*
 * Holds a camera's target pose and the smoothed pose that trails it, plus shake state and viewport
 * offsets. Set snaps targets and smoothed values together, so smoothing starts from the given
 * pose.
 */
using UnityEngine;

namespace Service.GameplayCamera
{
	public class CameraRuntimeData
	{
		public Vector3 targetPosition;
		public float targetRotation;
		public float targetTilt;
		public float normalizedTargetZoom;
		public Vector3 smoothedPosition;
		public float smoothedRotation;
		public float smoothedTilt;
		public float smoothedZoom;
		public float currentMovementSpeed;
		public float shakeTimer;
		public float currentShakeStrength;
		public Vector3 currentShakeOffset;
		public Vector3 targetShakeOffset;
		public float currentShakeRotation;
		public float targetShakeRotation;
		public Vector2 currentViewportOffset;
		public Vector2 smoothedViewportOffset;
		/// <summary>
		/// Writes each value to both its target and smoothed field, so the camera begins at rest.
		/// It also zeroes movement speed and all shake state.
		/// </summary>
		public void Set(Vector3 targetPosition, float targetRotation, float targetTilt, float normalizedTargetZoom)
		{
			this.targetPosition = smoothedPosition = targetPosition;
			this.targetRotation = smoothedRotation = targetRotation;
			this.targetTilt = smoothedTilt = targetTilt;
			this.normalizedTargetZoom = smoothedZoom = normalizedTargetZoom;
			currentMovementSpeed = 0.0f;
			shakeTimer = 0.0f;
			// Vector2.zero converts implicitly to a Vector3 of zeros.
			currentShakeOffset = targetShakeOffset = Vector2.zero;
			currentShakeRotation = targetShakeRotation = 0.0f;
			currentShakeStrength = 0.0f;
			// Both offsets become (0.5, 0.5), the centre of the viewport.
			currentViewportOffset = smoothedViewportOffset = Vector2.one * 0.5f;
		}
	}
}
