using System;
using Framework.Services;
using Generator;
using UnityEngine;

namespace Service.CameraAnimation;

[EZService]
public interface ICameraAnimationService : IService
{
    /// <summary>
    /// Expects unscaled delta time, so animations keep their speed when Time.timeScale changes or
    /// is 0.
    /// </summary>
    void Tick(float unscaledDeltaTime);

    void StartFreeCameraAnimation(Vector3 targetPosition, Quaternion targetRotation, float animationDuration, Action onFinish = null, Vector2? viewportOffset = null);

    void StartCameraAnimation(
        Vector3 targetWorldPosition,
        float targetZoomFactor, float targetRotation,
        float targetTilt, float animationDuration,
        Action onFinish = null, float shiftAbsoluteMaxZoomedInValue = -1,
        float shiftAbsoluteMaxZoomedOutValue = -1,
        Vector2? viewportOffset = null);

    /// <summary>
    /// Both flags default to false, so a plain call neither forces the end value nor clears queued
    /// animations.
    /// </summary>
    void EndCurrentCameraAnimation(bool forceEndValues = false, bool clearQueue = false);

    bool IsCameraAnimationRunning();

    /// <summary>
    /// Returns the current value of the camera animation. Returns 1 if there is no camera animation running.
    /// </summary>
    /// <returns>The current value of the camera animation.</returns>
    float GetCurrentAnimationValue();
}
