/*
 * Switches between camera views by queuing camera moves. Leaving the default view snapshots the
 * gameplay camera's runtime data so a later return can animate back to the stored target position.
 * Zone view frames the HUD's current zone and uses the zone's half-size and the field of view as
 * the zoom-out limit. Any other view animates back to the cached position with the default tilt
 * and re-opens the in-game UI. The current view is published as observable data.
 */
using Service.Terrain;
using Service.CameraAnimation;
using Framework.Services;
using Service.GameplayCamera;
using Service.Input;
using UnityEngine;
using System;
using System.Threading.Tasks;
using Service.Data;
using Service.IngameUI;
using Service.UI;

namespace Service.CameraView
{
    public class CameraViewServiceImpl : ICameraViewService
    {
        [InjectService] IGameplayCameraService gameplayCameraService;
        [InjectService] ICameraAnimationService cameraAnimationService;
        [InjectService] IIngameUIService ingameUIService;
        [InjectService] IUIService uiService;
        [InjectService] ITerrainService terrainService;
        
        object data;
        /// <summary>
        /// Filled only when leaving DefaultView, so moving between two other views keeps the first
        /// snapshot.
        /// </summary>
        GameplayCamera.CameraRuntimeData cameraRuntimeDataCache;
        /// <summary>
        /// Captured at initialization and restored by the view moves' finish callbacks.
        /// </summary>
        float defaultFarClipPlane;
        const float TransitionTime = 0.5f;

        int cameraViewCount;

        public async Task InitializeAsync()
        {
            data = new object();
            defaultFarClipPlane = Camera.main.farClipPlane;
            // Number of CameraView enum values.
            cameraViewCount = Enum.GetValues(typeof(CameraView)).Length;
            await Task.Yield();
        }

        #region Camera exports
        ObservableData<CameraView> currentView = new ObservableData<CameraView>(CameraView.DefaultView);

        public void SetCameraView(CameraView cameraView)
        {
            // Selecting the current view again queues nothing.
            if(currentView.Value == cameraView){
                return;
            }

            if (currentView.Value == CameraView.DefaultView)
            {
                cameraRuntimeDataCache = gameplayCameraService.GetCameraRuntimeDataSnapshot();
            }
            currentView.Value = cameraView;

            if(currentView.Value == CameraView.ZoneView){
                // The HUD's current zone indexes the terrain's zone data.
                int zone = ingameUIService.GetCurrentZoneForHUD().Value;
                var zoneData = terrainService.GetTerrainData().zoneData[zone];

                // The target sits 100 units from the zone centre against the camera's right
                // vector, on the ground plane.
                Vector3 direction = Camera.main.transform.right * 100.0f;
                // Distance at which the half-size fills half the vertical field of view, d = h /
                // tan(fov/2). For example, a half-size of 50 with fov 60° gives 50 / 0.577 ≈ 86.6.
                // It becomes the zoom-out limit.
                float distanceNeeded = zoneData.halfZoneSize / Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
                cameraAnimationService.StartCameraAnimation(
                    new Vector3(zoneData.center.x, 0.0f, zoneData.center.y) - direction,
                    0.0f,
                    gameplayCameraService.GetCurrentCameraDollyRotation(),
                    80.0f,
                    TransitionTime,
                    () => {
                        Camera.main.farClipPlane = defaultFarClipPlane;
                    },
                    /*shiftAbsoluteMaxZoomedInValue*/ -1,
                    /*shiftAbsoluteMaxZoomedOutValue*/ distanceNeeded,
                    new Vector2(0.35f, 0.5f)
                );
                // Zone view returns here, so the in-game UI is opened only on the other path.
                return;
            }

            // Every view except ZoneView, including the default, returns to the cached target
            // position with the default tilt and the zoomRange.x zoom-out limit.
            cameraAnimationService.StartCameraAnimation(
                cameraRuntimeDataCache.targetPosition,
                0.0f,
                gameplayCameraService.GetCurrentCameraDollyRotation(),
                GameplayCameraServiceImpl.Settings.defaultTilt,
                TransitionTime,
                () => {
                    Camera.main.farClipPlane = defaultFarClipPlane;
                },
                /*shiftAbsoluteMaxZoomedInValue*/ -1,
                /*shiftAbsoluteMaxZoomedOutValue*/ GameplayCameraServiceImpl.Settings.zoomRange.x,
                Vector2.one * 0.5f
            );
            
            ingameUIService.OpenIngameUI();
        }
        
        /// <summary>
        /// Frames the whole terrain from above at the origin with tilt 90.
        /// </summary>
        void FocusWholeMap(Vector2 viewportOffset){
            float terrainSize = terrainService.GetTerrainSize().x;
            // The diagonal covers the square terrain at any rotation. For example, a terrain 1000
            // wide gives 1414.2.
            float terrainSize45 = terrainSize * Mathf.Sqrt(2.0f); // to handle all rotations
            float horizontalSize = terrainSize45 / Camera.main.aspect * 0.5f;
            // For example, 1414.2 / (16/9) × 0.5 ≈ 397.7, then divided by tan 30° gives about
            // 688.9 for a 60° field of view.
            float distanceNeeded = horizontalSize / Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
            
            cameraAnimationService.StartCameraAnimation(
                Vector3.zero,
                0.0f, // use automatic zooming here
                gameplayCameraService.GetCurrentCameraDollyRotation(),
                90.0f,
                TransitionTime,
                /*onFinish*/ null,
                -1,
                distanceNeeded,
                viewportOffset
            );

            // Set immediately, not at the end of the move; this call passes no callback, so it
            // does not restore the far plane.
            Camera.main.farClipPlane = 10000.0f;
        }

        /// <summary>
        /// Returns the same observable instance each time, so subscribers see later view changes.
        /// </summary>
        ObservableData<CameraView> ICameraViewService.GetCurrentView()
        {
            return currentView;
        }

        public int GetCameraViewCount() 
        {
            return cameraViewCount;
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

        public void OnExitSession()
        {
        }
        #endregion
    }
}
