/*
 * Declares the camera contract used during play. It is ticked with unscaled delta time,
 * initialized after map generation, then driven through dolly position, rotation, tilt and zoom
 * setters, each with a matching getter. Entity following, radius bounds, shake, expedition mode
 * and fixed views sit on top of that free camera; fixed views are ended with ReleaseFixedCamera,
 * and IsCameraFixed reports the state. Ray, frustum and position queries let other code relate
 * screen points and world positions to the camera.
 */
using System;
using Framework.Services;
using Generator;
using UnityEngine;
using Components;
namespace Service.GameplayCamera
{
    [EZService]
    public interface IGameplayCameraService: IService
    {
        void Tick(float unscaledDeltaTime);
        void InitializeAfterMapGeneration();

        void SetCameraDollyPosition(Vector3 position);
        void SetCameraDollyPosition(Vector2 position);
        void SetCameraDollyRotation(float rotation);
        void SetCameraTilt(float tilt);
        void SetCameraZoom(float zoomFactor);
        void SetCameraViewportOffset(Vector2 viewportOffset, bool smoothTransition=false);
        void ResetCameraViewportOffset(bool smoothTransition = false);

        /// <summary>
        /// Takes the zoom-in and zoom-out limits as two floats; GetMaxZoom returns them as a named
        /// (min, max) tuple.
        /// </summary>
        void SetMaxZoom(float maxZoomIn, float maxZoomOut);
        (float min, float max) GetMaxZoom();

        Vector3 GetCurrentCameraDollyPosition();
        float GetCurrentZoom();
        float GetCurrentCameraDollyRotation();
        float GetCurrentCameraTilt();

        void FocusEntityWithCamera(int entity);
        void StopFollowEntity();

        void SetCameraRadiusBounds(GameplayCameraServiceImpl.CameraRadiusBounds bounds);
        void ClearCameraRadiusBounds();

        void ShakeCamera(CameraShakeData shakeData);
        void StopCameraShake();

        void UpdateForCameraAnimation();

        Ray CreateRay(Vector2 screenPos);

        Ray CreateRayAtPointer();

        Vector3 GetPosition();

        Plane[] GetFrustum();

        CameraRuntimeData GetCameraRuntimeDataSnapshot();

        void SetFarClipPlane(float distance);
        void ToggleExpeditionMode(bool activate, Action onCameraAnimationFinished = null);
        void SetFixedCameraView(Vector3 position, Vector3 rotation, bool animate);
        /// <summary>
        /// The fixed-view overloads differ only in how an offset is given: none, a
        /// TransformComponent, or a plain Quaternion rotation.
        /// </summary>
        void SetFixedCameraView(TransformComponent offsetTransform, Vector3 position, Vector3 rotation, bool animate);
        void SetFixedCameraView(Quaternion offsetRotation, Vector3 position, Vector3 rotation, bool animate);
        /// <summary>
        /// animate defaults to true here, and focusPosition is a nullable Vector3 that defaults to
        /// null.
        /// </summary>
        void ReleaseFixedCamera(bool animate = true, Vector3? focusPosition = null);
        bool IsCameraFixed();
        void SetCameraMinYPos(float minHeight);
        bool IsPositionInCamera(Vector3 position);
        /// <summary>
        /// Returns a bool alongside the out pan vector, so callers check the result before using
        /// panVector.
        /// </summary>
        bool GetCurrentPanVector(out Vector2 panVector);
    }

}
