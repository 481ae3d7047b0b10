/*
 * Drives the gameplay camera from player input, entity following and external setter calls. A
 * CameraRuntimeData object holds target and smoothed values for position, yaw, tilt and normalized
 * zoom. Tick clamps the targets, eases the smoothed values toward them, places a dolly transform
 * from those values, and puts the main camera behind the dolly at the zoom distance. A fixed mode,
 * active while fixedCameraData is non-null, skips input and smoothing. Input is also ignored while
 * the camera animation service runs. The audio listener, the ambient sounds and the zone under the
 * dolly follow the dolly. InitializeAsync must run first, and InitializeAfterMapGeneration must
 * run before clamping to terrain gives useful bounds.
 */
using Components;
using Framework.Services;
using GentlyUI;
using Leopotam.EcsLite;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Service.Expedition;

using System;
using System.Linq;
using System.Threading.Tasks;
using Service.Input;
using Service.Audio;
using Service.Terrain;
using Service.Zone;
using Service.CameraAnimation;
using Service.Options;
using Service.Data;
using Service.EntityManager;
using Service.UI;
using Service.CameraView;
using UserInterface;
using Utils;

namespace Service.GameplayCamera
{
	public class GameplayCameraServiceImpl : IGameplayCameraService
	{
		[InjectService] private IInputService           inputService;
		[InjectService] private IAudioService           audioService;
		[InjectService] private ITerrainService         terrainService;
        [InjectService] private IZoneService            zoneService;
        [InjectService] private ICameraViewService		cameraViewService;
		[InjectService] private IExpeditionService      expeditionService;
		[InjectService] private IDataService            dataService;
		[InjectService] private IEntityManagerService   entityManagerService;
		[InjectService] private ICameraAnimationService cameraAnimationService;
		[InjectService] private IUIService				uiService;
		[InjectService] private IOptionsService			optionsService;

		/// <summary>
		/// Cached once in InitializeAsync; MoveCamera and RotateAndTiltCamera read their speed
		/// multipliers from this copy, while edge scrolling reads the options service on every
		/// call.
		/// </summary>
		private IOptionsService.GameOptions gameOptions;

		private Transform				cameraTransform;
		private Camera					camera;
		/// <summary>
		/// An empty GameObject created by CreateCameraObject that marks the point the camera
		/// orbits; the main camera is positioned relative to it each update, not parented to it.
		/// </summary>
		private Transform				cameraDolly;
		/// <summary>
		/// The shared state: targets written by input and setters, smoothed values read for
		/// rendering, plus shake and viewport-offset state.
		/// </summary>
		private CameraRuntimeData		cameraRuntimeData;
        /// <summary>
        /// Non-null only while a shake is active; StopCameraShake clears it when the shake duration
        /// elapses.
        /// </summary>
        private CameraShakeData			cameraShakeRuntimeData;
        /// <summary>
        /// Non-null means the camera is in fixed mode (see IsCameraFixed); ReleaseFixedCamera sets
        /// it back to null, at once or when its release animation finishes.
        /// </summary>
        private FixedCameraData			fixedCameraData;
		/// <summary>
		/// Static, so every instance shares the asset; several methods read _cameraSettings
		/// directly and rely on Settings having been read at least once before, which
		/// InitializeAsync does.
		/// </summary>
		private static CameraSettings   _cameraSettings;
        public static CameraSettings    Settings
        {
            get
            {
                // If the asset is not found, the field stays null and the load is attempted again
                // on the next access.
                if (_cameraSettings == null)
                {
                    _cameraSettings = Resources.Load<CameraSettings>("Settings/CameraSettings");
                }
                return _cameraSettings;
            }
        }

        /// <summary>
        /// Camera distance from the dolly at normalized zoom 0; taken from Settings.zoomRange.x and
        /// replaceable through SetMaxZoom.
        /// </summary>
        private float maxZoomOut;
        /// <summary>
        /// Camera distance from the dolly at normalized zoom 1; taken from Settings.zoomRange.y.
        /// </summary>
        private float maxZoomIn;
        /// <summary>
        /// Lower limit for the dolly height in ClampPositionToBounds; 0 until SetCameraMinYPos is
        /// called.
        /// </summary>
        private float currentMinYPos;
        /// <summary>
        /// When set, the dolly is kept inside this circle instead of the terrain rectangle.
        /// </summary>
        private CameraRadiusBounds? currentCameraRadiusBounds;

        private object data;

        /// <summary>
        /// Half the terrain extents, so the rectangle runs from -half to +half on X and Z; both
        /// stay 0 until InitializeAfterMapGeneration runs, which pins the dolly to the origin in X
        /// and Z.
        /// </summary>
        private float terrainSizeX_half;
        private float terrainSizeZ_half;

        private bool expeditionModeActive;

        /// <summary>
        /// Entity whose position the dolly snaps to at the start of every Tick; cleared by any
        /// non-zero manual move.
        /// </summary>
        private int? followEntity;

        /// <summary>
        /// Scratch rays and hits that ClampTiltToTerrain overwrites on every tick.
        /// </summary>
        private Ray        rayLowerLeft;
        private Ray        rayLowerCenter;
        private Ray        rayLowerRight;
        private RaycastHit rayLowerLeftHit;
        private RaycastHit rayLowerCenterHit;
        private RaycastHit rayLowerRightHit;
        private float      distance;

        /// <summary>
        /// Both speed properties switch to the expedition settings while expedition mode is on;
        /// callers blend between them by smoothed zoom.
        /// </summary>
        private float MoveSpeedZoomedIn => expeditionModeActive ? Settings.expMovedSpeedZoomedIn : Settings.moveSpeedZoomedIn;

        private float MoveSpeedZoomedOut => expeditionModeActive ? Settings.expMovedSpeedZoomedOut : Settings.moveSpeedZoomedOut;

		public async Task InitializeAsync()
		{
            data = new object();
            await Task.Yield();
            // zoomRange.x is the zoomed-out distance and zoomRange.y the zoomed-in one.
            maxZoomOut         = Settings.zoomRange.x;
            maxZoomIn          = Settings.zoomRange.y;
            gameOptions        = optionsService.GetGameOptions();
            // The runtime data has to exist before the camera object is built, because later ticks
            // read it.
            CreateCameraDefaultRuntimeData();
            CreateCameraObject();
		}

        /// <summary>
        /// Resets the camera state to the defaults and rebuilds the dolly for a fresh session,
        /// discarding any previous dolly.
        /// </summary>
        public void OnNewSession()
        {
            CreateCameraDefaultRuntimeData();
            CreateCameraObject();
		}

		public async Task OnSaveGameLoaded()
		{
			// Replaces the runtime data with the loaded copy; the dolly and camera are not
			// rebuilt, so the next Tick moves the camera to the loaded smoothed values.
			cameraRuntimeData = dataService.Get<CameraRuntimeData>();
			await Task.Yield();
		}

        public void InitializeAfterMapGeneration()
        {
            // The terrain size is a 2D value whose y component is the world Z extent; halving it
            // gives the clamp range around the origin.
            terrainSizeX_half = terrainService.GetTerrainSize().x * 0.5f;
            terrainSizeZ_half = terrainService.GetTerrainSize().y * 0.5f;
            zoneService.UpdateCurrentZoneUnderDolly();
        }
		
        /// <summary>
        /// One frame of camera logic, using unscaled time so it keeps working while game time is
        /// paused. Order: follow snap, input, the fixed-camera branch, clamping, smoothing, pose,
        /// field of view, terrain tilt correction, listener.
        /// </summary>
        public void Tick(float unscaledDeltaTime)
        {
            // Nothing runs until CreateCameraObject has built the dolly.
            if (cameraDolly == null) return;

            if (followEntity.HasValue)
            {
                // Snaps both target and smoothed position, so a followed entity is tracked without
                // smoothing lag.
                var transformComponent = followEntity.Value.GetTransformComponent();
                SetCameraDollyPosition(transformComponent._position);
            }
            
            if (IsInteractionAllowed())
            {
				var inputState = inputService.GetCurrentInputState();
				
				if (IsMoveAllowed())
				{
					// Priority order: gamepad or keyboard move, then mouse drag, then edge
					// scrolling; edge scrolling is checked only when both deltas are zero.
					var moveDelta = inputState.cameraMove.delta;
					if (moveDelta.sqrMagnitude != 0)
					{
						MoveCamera(moveDelta);
					}
					else
					{
						moveDelta = inputState.cameraMoveMouse.delta;
						if (moveDelta.sqrMagnitude != 0)
						{
							MoveCamera(moveDelta);
						}
						else
						{
							CheckEdgeScrolling(unscaledDeltaTime);
						}
					}
				}

				if (IsZoomAllowed())
				{
					var zoomDelta = inputState.cameraZoom.delta;
					if (zoomDelta.sqrMagnitude != 0)
					{
						ZoomCamera(zoomDelta.y);
					}
				}

				// Rotate and tilt have no view check, so they stay available in views where move
				// and zoom are blocked.
				var rotateAndTiltDelta = inputState.cameraRotateAndTilt.delta;
				if (rotateAndTiltDelta.sqrMagnitude != 0)
				{
					RotateAndTiltCamera(rotateAndTiltDelta);
				}
			}

            // Fixed mode skips clamping, smoothing and dolly placement; the camera transform is
            // left where it was set and only zoom, field of view and the listener are derived from
            // it.
            if (IsCameraFixed())
            {
                UpdateFixedCamera();
                return;
            }

            ClampToBounds();
            UpdateCameraValues(unscaledDeltaTime);
            UpdateCamera();
            UpdateFieldOfView();

            ClampTiltToTerrain();
            
			UpdateAudioListener();
		}

        /// <summary>
        /// Derives zoom and listener placement from wherever the camera transform currently sits
        /// instead of from the runtime data.
        /// </summary>
        private void UpdateFixedCamera()
        {
            (Vector3 position, float distanceToGround) = DistanceToGroundPosition(camera.transform.position, camera.transform.rotation);
            if (fixedCameraData.isReleasing)
            {
                // While releasing, the smoothed zoom is blended toward the target by the animation
                // service's current value, so it reaches the target as that value reaches 1.
                cameraRuntimeData.smoothedZoom = Mathf.Lerp(cameraRuntimeData.smoothedZoom, cameraRuntimeData.normalizedTargetZoom, cameraAnimationService.GetCurrentAnimationValue());
            }
            else
            {
                // Maps the ground distance back to normalized zoom; for example, with maxZoomOut
                // 60 and maxZoomIn 10, a distance of 35 gives 0.5, and anything beyond the range
                // clamps to 0 or 1.
                cameraRuntimeData.smoothedZoom = Mathf.InverseLerp(maxZoomOut, maxZoomIn, distanceToGround);
            }

            UpdateFieldOfView();
            var distance =
                Mathf.Lerp(expeditionModeActive
                               ? _cameraSettings.expAudioListenerZoomedOutDistanceToDolly
                               : _cameraSettings.audioListenerZoomedOutDistanceToDolly,
                           _cameraSettings.audioListenerZoomedInDistanceToDolly,
                           distanceToGround);
            // The listener is placed above the point where the view ray meets the ground, not
            // above the dolly.
            audioService.AudioListener.transform.position = position + Vector3.up * distance;
            audioService.AudioListener.transform.rotation = cameraTransform.rotation;
        }

        /// <summary>
        /// Intersects the forward ray with the plane y = 0. Example: from (0,10,0) looking 45
        /// degrees down, forward is (0,-0.707,0.707), the scale is 10/-0.707 = -14.14, so the
        /// ground point is (0,0,10) at distance 14.14. A downward-facing forward vector is needed
        /// for the point to lie ahead of the camera.
        /// </summary>
        private (Vector3 position, float distanceToGround) DistanceToGroundPosition(Vector3 position, Quaternion rotation)
        {
            var rotationMatrix  = Matrix4x4.Rotate(rotation);
            var forwardVector   = rotationMatrix.MultiplyVector(Vector3.forward);
			var groundPosition = position - (position.y / forwardVector.y) * forwardVector;
			return (groundPosition, Vector3.Distance(position, groundPosition));
		}

        /// <summary>
        /// Width in pixels of the screen border that triggers edge scrolling.
        /// </summary>
        private const float PAN_BORDER_THICKNESS = 10f;
        /// <summary>
        /// The last edge-scroll vector; reset to zero each time edge scrolling is checked and read
        /// through GetCurrentPanVector.
        /// </summary>
        private Vector2     panVector;
        private void CheckEdgeScrolling(float unscaledDeltaTime)
        { 
            // Cleared before any early return, so a disabled option or an unfocused window reports
            // no pan.
            panVector = Vector2.zero;
            
            if (!optionsService.GetGameOptions().AllowEdgeScroll.Value)
                return;
            

            // Edge scrolling only applies while the game window has focus, an in-game or
            // expedition HUD view is open, and the in-game input map is active.
            if (Application.isFocused && AreEdgeScrollViewsOpen() && inputService.IsIngameInputMapActive())
            {
                var pointerPosition = inputService.GetCurrentInputState().pointerPosition;
                var panSpeedFactorToUse = expeditionModeActive ? _cameraSettings.expPanSpeedFactor : _cameraSettings.panSpeedFactor;
                // Speed blends from the zoomed-out to the zoomed-in move speed by smoothed zoom,
                // then is scaled by the pan factor for the current mode.
                var panSpeed        = Mathf.Lerp(MoveSpeedZoomedOut, MoveSpeedZoomedIn, cameraRuntimeData.smoothedZoom) * panSpeedFactorToUse;

                // Pointer bands are bounded on both sides, so a pointer outside the window does
                // not scroll. Example: with a height of 1080, y from 1070 to 1080 pans forward and
                // y from 0 to 10 pans back.
                if (pointerPosition.y >= Screen.height - PAN_BORDER_THICKNESS && pointerPosition.y <= Screen.height)
                {
                    panVector.y = unscaledDeltaTime * panSpeed;
                }
                else if (pointerPosition.y <= PAN_BORDER_THICKNESS && pointerPosition.y >= 0f)
                {
                    panVector.y = unscaledDeltaTime * -panSpeed;
                }

                if (pointerPosition.x >= Screen.width - PAN_BORDER_THICKNESS && pointerPosition.x <= Screen.width)
                {
                    panVector.x = unscaledDeltaTime * panSpeed;
                }
                else if (pointerPosition.x <= PAN_BORDER_THICKNESS && pointerPosition.x >= 0f)
                {
                    panVector.x = unscaledDeltaTime * -panSpeed;
                }
                // Passes false so edge scrolling does not cancel an entity follow; the vector may
                // be zero here, which moves nothing but still refreshes the audio data.
                MoveCamera(panVector, false);
            }
        }

        /// <summary>
        /// Returns true only while the most recent edge-scroll check produced movement.
        /// </summary>
        public bool GetCurrentPanVector(out Vector2 panVector)
        {
            panVector = this.panVector;
            if (panVector.sqrMagnitude != 0) return true;
            return false;
        }

        private bool AreEdgeScrollViewsOpen() =>
            uiService.IsViewOpen(CanvasType.Ingame, "HUD") || uiService.IsViewOpen(CanvasType.Expedition, "HUD");

		private bool IsInteractionAllowed()
		{
			return !cameraAnimationService.IsCameraAnimationRunning() && !IsCameraFixed();
		}

		private bool IsZoomAllowed()
		{
			// Zoom requires exactly the default view, while movement allows any view ordered
			// before ThirdPerson in the enum.
			return cameraViewService.GetCurrentView().Value == CameraView.CameraView.DefaultView;
		}

		private bool IsMoveAllowed()
		{
			return cameraViewService.GetCurrentView().Value < CameraView.CameraView.ThirdPerson;
		}

		public Ray CreateRay(Vector2 screenPos)
		{
			return camera.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
		}
		
		public Ray CreateRayAtPointer()
		{
            return CreateRay(inputService.GetCurrentInputState().pointerPosition);
        }

		/// <summary>
		/// Input axes are mapped onto world X/Z, scaled by the speed blended in UpdateCameraValues
		/// and the player's speed option, then rotated by the smoothed yaw so that "up" moves away
		/// from the camera. currentMovementSpeed is negative when movement is inverted, which
		/// reverses the direction.
		/// </summary>
		private void MoveCamera(Vector2 moveDelta, bool stopFollowing = true)
		{
            // Any real manual move ends entity following; a zero delta leaves it alone.
            if(stopFollowing && moveDelta.sqrMagnitude != 0)
                StopFollowEntity();

			var movement = new Vector3(moveDelta.x, 0, moveDelta.y) * (cameraRuntimeData.currentMovementSpeed * gameOptions.CameraMoveSpeed.Value);
            // Only the target changes here; UpdateCameraValues eases the smoothed position toward
            // it on later ticks.
            cameraRuntimeData.targetPosition	 += Quaternion.AngleAxis(cameraRuntimeData.smoothedRotation, Vector3.up) * movement;

			UpdateAudioData();
        }

        private void RotateAndTiltCamera(Vector2 rotateAndTiltDelta)
        {
            // The X delta changes yaw and the Y delta changes tilt, each flipped by its invert
            // flag. Tilt is clamped to tiltRange later in ClampToBounds; yaw is not bounded.
            rotateAndTiltDelta                     *= Settings.rotateAndTiltSpeed * gameOptions.RotationSpeed.Value;
            cameraRuntimeData.targetRotation       += Settings.invertCameraRotation ? -rotateAndTiltDelta.x : rotateAndTiltDelta.x;
            cameraRuntimeData.targetTilt           += Settings.invertCameraTilt ? rotateAndTiltDelta.y : -rotateAndTiltDelta.y;

			if(!expeditionService.IsInSandboxMode())
				audioService.UpdateAmbientSounds(audioService.AudioListener.transform); //NOT Sandbox
        }

        private void ZoomCamera(float zoomDelta)
        {
            zoomDelta *= Settings.zoomSpeed;
            // The target may leave 0..1 here; ClampToBounds and UpdateCameraValues clamp it back
            // before it is used.
            var zoomBasedOnInput = Settings.invertCameraZoom ? -zoomDelta : zoomDelta;

            cameraRuntimeData.normalizedTargetZoom += zoomBasedOnInput;

            if (!expeditionService.IsInSandboxMode())
                audioService.UpdateAmbientSounds(audioService.AudioListener.transform); //NOT Sandbox
        }

        /// <summary>
        /// Moves the dolly onto the entity and follows it when it can move. In the inter-world it
        /// follows units not tagged for unit removal; in other worlds it follows entities with a
        /// pathfinder. The earlier StopFollowEntity means that an entity without a transform ends
        /// any current follow without moving the camera.
        /// </summary>
        public void FocusEntityWithCamera(int entity)
        {
            if (!entity.IsEntityValid()) return;

            var world = EcsWorld.GetPackedWorld(entity);
            StopFollowEntity();
            
            if (world is EZInterWorld interWorld)
            {
                if (interWorld.HasTransformComponent(entity, out var transformComponent))
                {
                    SetCameraDollyPosition(transformComponent._position);
                    if (interWorld.HasUnitComponent(entity) && !interWorld.HasTagAll(entity, TagManager.UNIT_COMPONENT_REMOVE))
                    {
                        FollowEntity(entity);
                    }
                }
            }
            else
            {
                if (entity.HasTransformComponent(out var transformComponent))
                {
                    SetCameraDollyPosition(transformComponent._position);
                    if (entity.HasPathfinderComponent()) FollowEntity(entity);
                }
            }
        }

        private void FollowEntity(int entity)
        {
            StopFollowEntity();
            followEntity = entity;
        }

        public void StopFollowEntity()
        {
            followEntity = null;
        }

        /// <summary>
        /// A circular area given by a centre and a radius; SetCameraRadiusBounds stores it and
        /// ClampPositionToBounds keeps the dolly inside it.
        /// </summary>
        public struct CameraRadiusBounds
        {
            public Vector3 center;
            public float   radius;
        }

        /// <summary>
        /// Clamps the targets in place: position to the bounds, normalized zoom to 0..1, and tilt
        /// to Settings.tiltRange.
        /// </summary>
        private void ClampToBounds()
        {
            ClampPositionToBounds(ref cameraRuntimeData.targetPosition);
            cameraRuntimeData.normalizedTargetZoom = Mathf.Clamp01(cameraRuntimeData.normalizedTargetZoom);
            cameraRuntimeData.targetTilt = Mathf.Clamp(cameraRuntimeData.targetTilt, Settings.tiltRange.x, Settings.tiltRange.y);
        }

        /// <summary>
        /// Clamps X/Z to the radius bounds or the terrain rectangle, then sets Y from the terrain
        /// height. Example: with centre (0,0,0) and radius 50, (60,0,80) has length 100 and is
        /// scaled to (30,0,40).
        /// </summary>
        private void ClampPositionToBounds(ref Vector3 position)
        {
            if (currentCameraRadiusBounds.HasValue)
            {
                var newPosition = position - currentCameraRadiusBounds.Value.center;
                newPosition   = Vector3.ClampMagnitude(newPosition, currentCameraRadiusBounds.Value.radius);
                position = currentCameraRadiusBounds.Value.center + newPosition;
            }
            else
            {
                position.x = Mathf.Clamp(position.x, -terrainSizeX_half, terrainSizeX_half);
                position.z = Mathf.Clamp(position.z, -terrainSizeZ_half, terrainSizeZ_half);
            }

            // Any incoming Y is discarded and replaced with the terrain height plus
            // dollyHeightAboveGround, limited to the range currentMinYPos..dollyMaxY.
            var newPositionHeight =
                Mathf.Clamp(terrainService.GetPosition(new Vector2(position.x, position.z)).y + Settings.dollyHeightAboveGround,
                            currentMinYPos,
                            _cameraSettings.dollyMaxY);
            // Rounds to two decimals; for example 12.3456 becomes 12.35.
            newPositionHeight = Mathf.Round(newPositionHeight * 100f) / 100f;

            position.y = newPositionHeight;
        }

        /// <summary>
        /// Casts rays through the bottom-left, bottom-centre and bottom-right of the viewport. The
        /// correction runs only when all three hit something; if any ray misses, later rays are
        /// skipped and nothing changes.
        /// </summary>
        private void ClampTiltToTerrain()
        {
            rayLowerLeft      = camera.ViewportPointToRay(Vector3.zero);
            rayLowerCenter    = camera.ViewportPointToRay(Vector3.right * 0.5f);
            rayLowerRight     = camera.ViewportPointToRay(Vector3.right);
            if (Physics.Raycast(rayLowerLeft, out rayLowerLeftHit) &&
                Physics.Raycast(rayLowerCenter, out rayLowerCenterHit) &&
                Physics.Raycast(rayLowerRight, out rayLowerRightHit))
            {
                var distance = Mathf.Min(rayLowerLeftHit.distance, rayLowerCenterHit.distance, rayLowerRightHit.distance);
                // When the nearest hit is closer than 5 units, each tick tilts down 0.25 degrees
                // and zooms out 0.01. The steps repeat on later ticks until the nearest hit is 5
                // units or more away.
                if (distance < 5)
                {
                    SetCameraTilt(GetCurrentCameraTilt() + 0.25f);
                    SetCameraZoom(GetCurrentZoom() - 0.01f);
                }
            }
        }

        /// <summary>
        /// Eases each smoothed value toward its target by deltaTime times the smoothness rate, but
        /// only while the gap exceeds its threshold: 0.1 for position, yaw and tilt, and 0.015 for
        /// zoom. Inside the threshold the value stops short of the target. Everything here is
        /// skipped while a camera animation runs.
        /// </summary>
        private void UpdateCameraValues(float deltaTime)
        {
            if (!cameraAnimationService.IsCameraAnimationRunning())
            {
                if (Vector3.Distance(cameraRuntimeData.smoothedPosition, cameraRuntimeData.targetPosition) > 0.1f)
                {
                    cameraRuntimeData.smoothedPosition = Vector3.Lerp(cameraRuntimeData.smoothedPosition,
                                                                      cameraRuntimeData.targetPosition,
                                                                      deltaTime * GetSmoothnessManipulator(Settings.cameraSmoothness));
                }

                if (Mathf.Abs(cameraRuntimeData.smoothedRotation - cameraRuntimeData.targetRotation) > 0.1f)
                {
                    cameraRuntimeData.smoothedRotation = Mathf.LerpAngle(cameraRuntimeData.smoothedRotation,
                                                                         cameraRuntimeData.targetRotation,
                                                                         deltaTime * GetSmoothnessManipulator(Settings.cameraSmoothness));
                }

                if (Mathf.Abs(cameraRuntimeData.smoothedTilt - cameraRuntimeData.targetTilt) > 0.1f)
                {
                    cameraRuntimeData.smoothedTilt = Mathf.Lerp(cameraRuntimeData.smoothedTilt,
                                                                cameraRuntimeData.targetTilt,
                                                                deltaTime * GetSmoothnessManipulator(Settings.cameraSmoothness));
                }

                cameraRuntimeData.normalizedTargetZoom = Mathf.Clamp01(cameraRuntimeData.normalizedTargetZoom);
                if (Mathf.Abs(cameraRuntimeData.smoothedZoom - cameraRuntimeData.normalizedTargetZoom) > 0.015f)
                {
                    cameraRuntimeData.smoothedZoom = Mathf.Lerp(cameraRuntimeData.smoothedZoom,
                                                                cameraRuntimeData.normalizedTargetZoom,
                                                                deltaTime * GetSmoothnessManipulator(Settings.cameraSmoothness));
                }

                // Recomputed every tick, so MoveCamera's speed always matches the current smoothed
                // zoom.
                var movementSpeed = Mathf.Lerp(MoveSpeedZoomedOut, MoveSpeedZoomedIn, cameraRuntimeData.smoothedZoom);
                cameraRuntimeData.currentMovementSpeed = Settings.invertCameraMovement
                                                             ? -movementSpeed
                                                             : movementSpeed;

                if (cameraShakeRuntimeData != null)
                {
                    // shakeTimer counts up from its current value. ShakeCamera does not reset it,
                    // so a shake started while another runs continues from the old timer.
                    if (cameraRuntimeData.shakeTimer < cameraShakeRuntimeData.shakeDuration)
                    {
                        UpdateCameraShakeStrength();
                        
                        // Both shake values are eased toward their targets and then multiplied by
                        // the strength, so a strength below 1 also shrinks the values carried into
                        // the next tick.
                        cameraRuntimeData.currentShakeRotation = Mathf.LerpAngle(cameraRuntimeData.currentShakeRotation,
                                                                                 cameraRuntimeData.targetShakeRotation,
                                                                                 deltaTime * cameraShakeRuntimeData.shakeRoughness) * cameraRuntimeData.currentShakeStrength;
                        cameraRuntimeData.currentShakeOffset = Vector3.Lerp(cameraRuntimeData.currentShakeOffset,
                                                                            cameraRuntimeData.targetShakeOffset,
                                                                            deltaTime * cameraShakeRuntimeData.shakeRoughness) * cameraRuntimeData.currentShakeStrength;
                        
                        // Once the current offset and rotation are both within 0.1 of their
                        // targets, new targets are picked: an offset inside the unit sphere and a
                        // roll between -shakeMagnitude and +shakeMagnitude.
                        if (Vector3.Distance(cameraRuntimeData.currentShakeOffset, cameraRuntimeData.targetShakeOffset) <= 0.1f &&
                            Mathf.Abs(cameraRuntimeData.currentShakeRotation - cameraRuntimeData.targetShakeRotation) <= 0.1f)
                        {
                            cameraRuntimeData.targetShakeOffset = UnityEngine.Random.insideUnitSphere;
                            cameraRuntimeData.targetShakeRotation = UnityEngine.Random.Range(-cameraShakeRuntimeData.shakeMagnitude,
                                                                                             cameraShakeRuntimeData.shakeMagnitude);
                        }

                        cameraRuntimeData.shakeTimer += deltaTime;
                    }
                    else
                    {
                        StopCameraShake();
                    }
                }

                // Moves at most deltaTime per tick, which is one viewport unit per second.
                cameraRuntimeData.smoothedViewportOffset = Vector2.MoveTowards(cameraRuntimeData.smoothedViewportOffset, cameraRuntimeData.currentViewportOffset, deltaTime);
            }
        }

        /// <summary>
        /// Strength rises linearly during fade-in, holds at 1, then falls linearly during fade-out.
        /// Example: fade-in 0.5 at timer 0.25 gives 0.5; duration 3 with fade-out 1 at timer 2.5
        /// gives 1 - 0.5 = 0.5. A zero fade-in time never enters the first branch, since the timer
        /// is never below 0.
        /// </summary>
        private void UpdateCameraShakeStrength()
        {
            if (cameraRuntimeData.shakeTimer < cameraShakeRuntimeData.shakeFadeInTime)
            {
                var remainingFadeInTime = cameraRuntimeData.shakeTimer / cameraShakeRuntimeData.shakeFadeInTime;
                cameraRuntimeData.currentShakeStrength = remainingFadeInTime;
            }
            else if (cameraRuntimeData.shakeTimer >= cameraShakeRuntimeData.shakeDuration - cameraShakeRuntimeData.shakeFadeOutTime)
            {
                var progress = Mathf.InverseLerp(cameraShakeRuntimeData.shakeDuration - cameraShakeRuntimeData.shakeFadeOutTime,
                                                 cameraShakeRuntimeData.shakeDuration,
                                                 cameraRuntimeData.shakeTimer);
                cameraRuntimeData.currentShakeStrength = 1 - progress;
            }
            else
            {
                cameraRuntimeData.currentShakeStrength = 1;
            }

            // With an origin set, strength is scaled down past minDistanceToOrigin and reaches 0
            // at maxDistanceToOrigin. InverseLerp with max first returns 1 at the min distance and
            // 0 at the max.
            if (cameraShakeRuntimeData.shakeOrigin.HasValue)
            {
                var distance = Vector3.Distance(cameraTransform.position, cameraShakeRuntimeData.shakeOrigin.Value);
                if (distance > Settings.minDistanceToOrigin)
                {
                    var distanceStrength = Mathf.InverseLerp(Settings.maxDistanceToOrigin, Settings.minDistanceToOrigin, distance);
                    cameraRuntimeData.currentShakeStrength *= distanceStrength;
                }

            }
        }

        /// <summary>
        /// Writes the smoothed values to the dolly. It then places the camera at the zoom distance
        /// along the dolly's backward axis, adds the viewport offset and the shake offset, and adds
        /// the shake roll about Z.
        /// </summary>
        private void UpdateCamera()
        {
            if (IsCameraFixed()) return;
            
            cameraDolly.transform.position = cameraRuntimeData.smoothedPosition;
            cameraDolly.transform.rotation = Quaternion.Euler(new Vector3(cameraRuntimeData.smoothedTilt, cameraRuntimeData.smoothedRotation, 0));

            // The zoom curve reshapes normalized zoom before it becomes a distance. Example: with
            // a range of 60 to 10 and a curve output of 0.5, the camera sits 35 units behind the
            // dolly.
            var evaluatedZoom = Settings.zoomCurve.Evaluate(cameraRuntimeData.smoothedZoom);
            var actualZoom    = Mathf.Lerp(maxZoomOut, maxZoomIn, evaluatedZoom);

            cameraTransform.transform.rotation = cameraDolly.rotation;
            cameraTransform.transform.position = cameraDolly.position + (-cameraTransform.forward * actualZoom);
            
            // Must run after the camera has its dolly-based pose, because the offset ray is cast
            // from the camera's current transform.
            Vector3 strafeCameraPos = CalculateViewportOffsetCameraPosition();
            cameraTransform.transform.position += strafeCameraPos + cameraRuntimeData.currentShakeOffset;
            
            cameraTransform.transform.rotation = Quaternion.Euler(cameraTransform.transform.rotation.eulerAngles + Vector3.forward * cameraRuntimeData.currentShakeRotation);
		}
		
		/// <summary>
		/// Lets the animation service apply the runtime data it changes, without the clamping and
		/// smoothing of Tick.
		/// </summary>
		public void UpdateForCameraAnimation()
		{
			UpdateCamera();
			UpdateFieldOfView();
			UpdateAudioListener();
		}

		/// <summary>
		/// Reused plane that CalculateViewportOffsetCameraPosition moves to the dolly's height on
		/// each call.
		/// </summary>
		private Plane horizontalPlane = new Plane(Vector3.up, Vector3.zero);
		
		/// <summary>
		/// Casts a ray through the smoothed viewport offset and intersects it with a horizontal
		/// plane at the dolly's height; the returned offset is the hit point minus the dolly
		/// position. At the default (0.5,0.5) the ray passes near the dolly, so the offset is near
		/// zero. Returns zero when the ray does not hit the plane.
		/// </summary>
		private Vector3 CalculateViewportOffsetCameraPosition()
		{
			var positionOffset = Vector3.zero;
			var distance       = 0f;

			var offsetRay = camera.ViewportPointToRay((Vector3)cameraRuntimeData.smoothedViewportOffset);
			horizontalPlane.SetNormalAndPosition(Vector3.up, Vector3.up * cameraDolly.transform.position.y);
            if (horizontalPlane.Raycast(offsetRay, out distance))
            {
                var point = offsetRay.GetPoint(distance);
                positionOffset = point - cameraDolly.transform.position;
            }
            
            return positionOffset;
		}

		/// <summary>
		/// The UI camera gets the same field of view as the gameplay camera. Expedition mode uses a
		/// constant; otherwise the value follows a curve over smoothed zoom.
		/// </summary>
		private void UpdateFieldOfView()
        {
            if (expeditionModeActive)
            {
                UIManager.UICamera.fieldOfView = camera.fieldOfView = Settings.expeditionFieldOfView;
                return;
            }
            
			UIManager.UICamera.fieldOfView = camera.fieldOfView = Settings.fieldOfViewCurve.Evaluate(cameraRuntimeData.smoothedZoom);
		}

		/// <summary>
		/// Returns a rate from 50 at cameraSmoothness 0 to 5 at 1. Example: at 0.5 the rate is
		/// 27.5, so a 16 ms frame moves about 44% of the remaining gap.
		/// </summary>
		private float GetSmoothnessManipulator(float smoothness)
        {
            return Mathf.Lerp(50, 5, Settings.cameraSmoothness);
        }

        private void CreateCameraDefaultRuntimeData()
        {
            // Fetches the runtime data from the data service and overwrites it with the default
            // pose from Settings.
            cameraRuntimeData = dataService.Get<CameraRuntimeData>(true);
            cameraRuntimeData.Set(Settings.defaultPosition, Settings.defaultRotation, Settings.defaultTilt, 
                                  Settings.defaultZoomNormalized);
        }

        private void CreateCameraObject()
        {
			// Destroys any earlier dolly so that repeated calls, such as one per new session,
			// leave only one dolly.
			if (cameraDolly != null)
			{
				UnityEngine.Object.Destroy(cameraDolly.gameObject);
				cameraTransform = null;
				cameraDolly       = null;
			}
            var cameraDollyObject = new GameObject("GameplayCameraDolly");
            cameraDolly = cameraDollyObject.transform;
            cameraDolly.rotation = Quaternion.identity;

            // Uses whichever camera Unity reports as main at this moment, so the main camera must
            // exist before initialization.
            camera = UnityEngine.Camera.main;
            cameraTransform = camera.transform;
            camera.nearClipPlane    = Settings.nearClipPlane;
            camera.farClipPlane     = Settings.farClipPlane;
            // The UI layer is cleared from the mask, so calling this on a camera where UI is
            // already off leaves it off.
            camera.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
        }

        public void SetCameraRadiusBounds(CameraRadiusBounds bounds)
        {
            currentCameraRadiusBounds = bounds;
        }

        /// <summary>
        /// Replaces the zoom distances used for normalized zoom until the next call; the argument
        /// order is zoomed-in first.
        /// </summary>
        public void SetMaxZoom(float maxZoomIn, float maxZoomOut)
		{
			this.maxZoomIn  = maxZoomIn;
			this.maxZoomOut = maxZoomOut;
		}

		/// <summary>
		/// Returns the pair in the same order SetMaxZoom takes it: zoomed in, then zoomed out.
		/// </summary>
		public (float, float) GetMaxZoom()
		{
			return (maxZoomIn, maxZoomOut);
		}

		public void ClearCameraRadiusBounds()
        {
            currentCameraRadiusBounds = null;
        }

        /// <summary>
        /// A negative duration together with non-positive fade times stops any shake instead of
        /// starting one. Otherwise the data is stored and UpdateCameraValues plays it until the
        /// timer reaches its duration.
        /// </summary>
        public void ShakeCamera(CameraShakeData shakeData)
        {
            if (shakeData.shakeDuration < 0 && shakeData.shakeFadeInTime <= 0 && shakeData.shakeFadeOutTime <= 0)
            {
                StopCameraShake();
                return;
            }
            cameraShakeRuntimeData = shakeData;
        }

		/// <summary>
		/// Places the listener above the dolly at a height blended by smoothed zoom from the
		/// zoomed-out distance (the expedition value in expedition mode) to the zoomed-in distance,
		/// and gives it the camera's rotation.
		/// </summary>
		private void UpdateAudioListener()
		{
			var distance = expeditionModeActive ? _cameraSettings.expAudioListenerZoomedOutDistanceToDolly : _cameraSettings.audioListenerZoomedOutDistanceToDolly;
			audioService.AudioListener.transform.position = new Vector3(cameraDolly.transform.position.x, 
			                                                            cameraDolly.transform.position.y + Mathf.Lerp(distance,
			                                                                                                          _cameraSettings.audioListenerZoomedInDistanceToDolly,
			                                                                                                          cameraRuntimeData.smoothedZoom),
			                                                            cameraDolly.transform.position.z);
			audioService.AudioListener.transform.rotation = cameraTransform.rotation;
		}

		/// <summary>
		/// Returns every shake value to neutral, including strength 1, so a later shake starts from
		/// a zero timer.
		/// </summary>
		public void StopCameraShake()
        {
            cameraShakeRuntimeData                     = null;
            cameraRuntimeData.shakeTimer               = 0;
            cameraRuntimeData.currentShakeStrength     = 1f;
            cameraRuntimeData.currentShakeOffset       = Vector3.zero;
            cameraRuntimeData.targetShakeOffset        = Vector3.zero;
            cameraRuntimeData.currentShakeRotation     = 0f;
            cameraRuntimeData.targetShakeRotation      = 0f;
        }

		/// <summary>
		/// Returns the smoothed position, which can lag behind the target set by input.
		/// </summary>
		public Vector3 GetCurrentCameraDollyPosition()
        {
            return cameraRuntimeData.smoothedPosition;
        }

        public float GetCurrentZoom()
        {
            return cameraRuntimeData.smoothedZoom;
        }

        public float GetCurrentCameraDollyRotation()
        {
            return cameraRuntimeData.smoothedRotation;
        }

        public float GetCurrentCameraTilt()
        {
            return cameraRuntimeData.smoothedTilt;
        }

        /// <summary>
        /// Snaps target and smoothed position together so there is no easing, then updates the pose
        /// and the audio at once. The position is clamped first, so the Y passed in is always
        /// replaced by the terrain-based height.
        /// </summary>
        public void SetCameraDollyPosition(Vector3 position)
        {
            ClampPositionToBounds(ref position);
            cameraRuntimeData.smoothedPosition = cameraRuntimeData.targetPosition = position;
            UpdateCamera();

			UpdateAudioData();
        }

        /// <summary>
        /// The 2D value is read as world X and Z; Y comes from the terrain during clamping.
        /// </summary>
        public void SetCameraDollyPosition(Vector2 position)
		{
			var clampedPositions = new Vector3(position.x, 0, position.y);
			ClampPositionToBounds(ref clampedPositions);
			cameraRuntimeData.smoothedPosition = cameraRuntimeData.targetPosition = clampedPositions;
			UpdateCamera();

			UpdateAudioData();
		}

        private void UpdateAudioData()
        {
			// Ambient sound and zone tracking are skipped in sandbox mode.
			if (!expeditionService.IsInSandboxMode())
			{
				zoneService.UpdateCurrentZoneUnderDolly();
				audioService.UpdateAmbientSounds(audioService.AudioListener.transform);
			}
        }

        /// <summary>
        /// Snaps target and smoothed yaw together; ambient sounds follow the new listener
        /// orientation outside sandbox mode.
        /// </summary>
        public void SetCameraDollyRotation(float rotation)
		{
			cameraRuntimeData.smoothedRotation = cameraRuntimeData.targetRotation = rotation;

			if (!expeditionService.IsInSandboxMode())
				audioService.UpdateAmbientSounds(audioService.AudioListener.transform);
		}

		/// <summary>
		/// Not clamped here; ClampToBounds limits the target on the next Tick.
		/// </summary>
		public void SetCameraTilt(float tilt)
		{
			cameraRuntimeData.smoothedTilt = cameraRuntimeData.targetTilt = tilt;
		}

		/// <summary>
		/// Not clamped here; the next Tick clamps the target to 0..1 before it is used.
		/// </summary>
		public void SetCameraZoom(float zoom)
		{
			cameraRuntimeData.smoothedZoom = cameraRuntimeData.normalizedTargetZoom = zoom;
		}

		/// <summary>
		/// Viewport coordinates where (0.5,0.5) is the centre. With smoothTransition the offset
		/// eases there at one unit per second; without it, the offset jumps at once.
		/// </summary>
		public void SetCameraViewportOffset(Vector2 viewportOffset, bool smoothTransition = false)
		{
			cameraRuntimeData.currentViewportOffset = viewportOffset;
			if (!smoothTransition)
            {
                cameraRuntimeData.smoothedViewportOffset = viewportOffset;
            }
		}

		public void ResetCameraViewportOffset(bool smoothTransition = false)
		{
			// The viewport centre, which gives no offset in CalculateViewportOffsetCameraPosition.
			cameraRuntimeData.currentViewportOffset = Vector2.one * 0.5f;
			if (!smoothTransition)
            {
                cameraRuntimeData.smoothedViewportOffset = Vector2.one * 0.5f;
            }
		}

        public void OnQuit()
        {
        }
        
        public CameraRuntimeData GetCameraRuntimeDataSnapshot()
        {
            return cameraRuntimeData;
		}

		public void OnExitSession()
		{
		}

		public Vector3 GetPosition()
		{
			return cameraTransform.position;
		}

		/// <summary>
		/// Computed from the live camera on each call, so it reflects the pose set by the latest
		/// update.
		/// </summary>
		public Plane[] GetFrustum()
		{
			return GeometryUtility.CalculateFrustumPlanes(camera);
		}

		public void SetFarClipPlane(float distance)
		{
			camera.farClipPlane = distance;
		}

		/// <summary>
		/// Ends any running animation, sets the camera to a start pose on the explorer (entering)
		/// or on the vehicle (leaving), then animates over 2 seconds to the end zoom, the entity's
		/// yaw and the lowest tilt. The start yaw is offset from the entity's yaw by the enter or
		/// exit setting, so the animation turns the camera back onto the entity's heading.
		/// </summary>
		public void ToggleExpeditionMode(bool activate, Action onCameraAnimationFinished = null)
        {
            expeditionModeActive = activate;
            var interWorld = entityManagerService.GetInterWorld();
            var expeditionData = expeditionService.GetActiveExpedition();

            cameraAnimationService.EndCurrentCameraAnimation(true);
            if (activate)
            {
                // Entering centres on the first explorer entity of the active expedition.
                var explorer = interWorld.GetTransformComponent(expeditionData.explorerEntities[0]);
                var position = explorer._position;

                SetCameraDollyPosition(position);
                SetCameraZoom(Settings.expEnterZoomLevelStart);
                SetCameraDollyRotation(explorer._rotation.eulerAngles.y - Settings.expEnterRotationOffset);
                cameraAnimationService.StartCameraAnimation(position,
                                                            Settings.expEnterZoomLevelEnd,
                                                            explorer._rotation.eulerAngles.y,
                                                            Settings.tiltRange.x,
                                                            2f,
                                                            onCameraAnimationFinished,
                                                            Settings.expZoomRange.y,
                                                            Settings.expZoomRange.x);
            }
            else
            {
                // Leaving first drops any fixed view without animation, so the following snap and
                // animation apply to the free camera.
                ReleaseFixedCamera(false);
                var vehicleData = interWorld.GetTransformComponent(expeditionData.vehicle);
                // The target is 1.5 units above the terrain under the vehicle.
                var position = vehicleData._position.SetY(terrainService.GetPosition(vehicleData._position).y + 1.5f);
            
                SetCameraDollyPosition(position);
                SetCameraZoom(Settings.expExitZoomLevelStart);
                SetCameraDollyRotation(vehicleData._rotation.eulerAngles.y - Settings.expExitRotationOffset);
                cameraAnimationService.StartCameraAnimation(position,
                                                            Settings.expExitZoomLevelEnd,
                                                            vehicleData._rotation.eulerAngles.y,
                                                            Settings.tiltRange.x,
                                                            2f,
                                                            onCameraAnimationFinished,
                                                            Settings.zoomRange.y,
                                                            Settings.zoomRange.x);
            
                // In sandbox mode the exit animation just started is ended again at once.
                if (expeditionData.sandboxMode)
                {
                    cameraAnimationService.EndCurrentCameraAnimation(true);
                }
            }
        }

        /// <summary>
        /// Enters fixed mode by storing the pose. With animate it animates there over 2 seconds;
        /// otherwise it places the main camera at once and derives zoom, field of view and listener
        /// from that pose.
        /// </summary>
        public void SetFixedCameraView(Vector3 position, Vector3 rotation, bool animate)
        {
            fixedCameraData = new FixedCameraData
            {
                cameraPosition = position,
                cameraRotation = Quaternion.Euler(rotation)
            };

            if(animate)
            {
                cameraAnimationService.StartFreeCameraAnimation(fixedCameraData.cameraPosition,
                                                                fixedCameraData.cameraRotation,
                                                                2f);
            }
            else
            {
                UnityEngine.Camera.main.transform.SetPositionAndRotation(fixedCameraData.cameraPosition, fixedCameraData.cameraRotation);
                UpdateFixedCamera();
            }
        }

		/// <summary>
		/// Converts a pose given relative to a transform into world space: the local position is
		/// rotated by the transform's rotation and added to its position, and the transform's yaw
		/// is added to the Y angle modulo 360. Example: yaw 90 with rotation Y 300 gives 390 % 360
		/// = 30.
		/// </summary>
		public void SetFixedCameraView(TransformComponent offsetTransform, Vector3 position, Vector3 rotation, bool animate)
		{
			var finalPosition = offsetTransform._rotation * position + offsetTransform._position;
			var finalRotation = rotation;
			finalRotation.y        = (finalRotation.y + offsetTransform._rotation.eulerAngles.y) % 360;
			SetFixedCameraView(finalPosition, finalRotation, animate);
		}

		/// <summary>
		/// Like the transform overload but without a translation: the position is only rotated,
		/// around the world origin.
		/// </summary>
		public void SetFixedCameraView(Quaternion offsetRotation, Vector3 position, Vector3 rotation, bool animate)
		{
			var finalPosition = offsetRotation * position;
			var finalRotation = rotation;
			finalRotation.y        = (finalRotation.y + offsetRotation.eulerAngles.y) % 360;
			SetFixedCameraView(finalPosition, finalRotation, animate);
		}
        
        /// <summary>
        /// Returns to free mode and keeps the current view: the dolly yaw takes the camera's yaw,
        /// and the target zoom is derived from the camera's distance to the ground. isReleasing
        /// makes UpdateFixedCamera blend zoom toward that target while the release animation runs.
        /// With a focus position, the dolly moves there, or halfway there when animating.
        /// </summary>
        public void ReleaseFixedCamera(bool animate, Vector3? focusPosition = null)
        {
            if (!IsCameraFixed()) return;
            
            fixedCameraData.isReleasing = true;

            cameraAnimationService.EndCurrentCameraAnimation();

            var dollyPosition = GetCurrentCameraDollyPosition();
            if (focusPosition != null)
            {
                if (animate)
                {
                    dollyPosition = Vector3.Lerp(dollyPosition, focusPosition.Value, 0.5f);
                }
                else
                {
                    dollyPosition = focusPosition.Value;
                }
            }

            // These calls happen while still in fixed mode; UpdateCamera returns early, so only
            // the runtime data and audio change here.
            SetCameraDollyPosition(dollyPosition);
            SetCameraDollyRotation(cameraTransform.rotation.eulerAngles.y);

            (Vector3 position, Quaternion rotation) = CalculateFreeCameraPositionRelativeToPosition(dollyPosition);

            var distance = DistanceToGroundPosition(position, rotation).distanceToGround;
            cameraRuntimeData.normalizedTargetZoom = Mathf.InverseLerp(maxZoomOut, maxZoomIn, distance);
            
            if (animate)
            {
                cameraAnimationService.StartFreeCameraAnimation(position,
                                                                rotation,
                                                                0.5f,
                                                                () =>
                                                                {
                                                                    // Fixed mode ends only when the 0.5 second animation
                                                                    // completes, so input stays blocked until then.
                                                                    fixedCameraData = null;
                                                                });
            }
            else
            {
                cameraTransform.position = position;
                cameraTransform.rotation = rotation;
                fixedCameraData          = null;
            }
        }

		/// <summary>
		/// Builds the free-camera pose for a dolly position: rotation from target tilt and yaw,
		/// placed at the zoom distance behind the dolly. The distance uses smoothed zoom without
		/// the zoom curve that UpdateCamera applies.
		/// </summary>
		private (Vector3 position, Quaternion rotation) CalculateFreeCameraPositionRelativeToPosition(Vector3 position)
		{
			var rotation           = Quaternion.Euler(cameraRuntimeData.targetTilt, cameraRuntimeData.targetRotation, 0);
			var actualZoom         = Mathf.Lerp(maxZoomOut, maxZoomIn, cameraRuntimeData.smoothedZoom);
			var calculatedPosition = (rotation * Vector3.back).normalized * actualZoom;
			
			return (position + calculatedPosition, rotation);
		}

		/// <summary>
		/// True only when the point projects inside the viewport rectangle and lies in front of the
		/// camera (positive depth).
		/// </summary>
		public bool IsPositionInCamera(Vector3 position)
		{
			var viewportPos = camera.WorldToViewportPoint(position);
			return viewportPos.x >= 0 && viewportPos.x <= 1 && viewportPos.y >= 0 && viewportPos.y <= 1 && viewportPos.z > 0;
		}
		
		public bool IsCameraFixed()
		{
			return fixedCameraData != null;
		}
		
		/// <summary>
		/// Raises or lowers the floor for the dolly height in ClampPositionToBounds; it applies
		/// from the next clamp onward.
		/// </summary>
		public void SetCameraMinYPos(float minYPos)
		{
			currentMinYPos = minYPos;
		}
	}
}
