/*
 * Chooses the mouse cursor graphic on every Tick from input, UI hover, camera and game-mode state.
 * The first matching rule wins, in this order: UI, camera animation, override, camera drag, edge
 * scroll, session build modes, default. SetCursor applies a graphic only when the type changes.
 * InitializeAsync has to run first, because reading Settings there loads the CursorSettings asset
 * that SetCursor reads directly.
 */
using System;
using Framework.Services;
using Framework.Services.GamestateService;
using Gamestate;
using Service.Input;
using Service.Building;
using Service.Roads;
using UnityEngine;
using Service.IngameUI;
using System.Threading.Tasks;
using Service.GameplayCamera;
using Service.ZoneInventory;
using Service.ZoneOccupation;
using Service.CameraAnimation;
using GentlyUI;
using GentlyUI.UIElements;


namespace Service.Cursor
{
    public class CursorServiceImpl : ICursorService
    {
        [InjectService]
        private IInputService inputService;

        [InjectService]
        private IBuildingService buildingService;

        [InjectService]
        private IRoadsService roadsService;

        [InjectService]
        private IGamestateService gamestateService;

        [InjectService]
        private IIngameUIService ingameUIservice;

        [InjectService]
        private IGameplayCameraService gameplayCameraService;

        [InjectService]
        private IZoneInventoryService zoneInventoryService;

        [InjectService]
        private IZoneOccupationService zoneOccupationService;

        [InjectService]
        private ICameraAnimationService cameraAnimationService;


        /// <summary>
        /// Temp Data refs used each tick
        /// </summary>
        BuildingModeData buildingModeData;
        /// <summary>
        /// Refreshed from the roads service on each session tick before it is read.
        /// </summary>
        RoadsServiceImpl.BuildMode roadBuildMode;
        private static CursorSettings _cursorSettings;

        public static CursorSettings Settings
        {
            get
            {
                if (_cursorSettings == null)
                    _cursorSettings = Resources.Load<CursorSettings>(CursorSettings.EXPECTED_PATH);
                return _cursorSettings;
            }
        }

        /// <summary>
        /// Starts as None, so the first real cursor type always gets applied.
        /// </summary>
        private EZ2EnumPool.CursorEnum currentCursor = EZ2EnumPool.CursorEnum.None;
        /// <summary>
        /// None means no override. Any other value takes precedence over camera and build-mode
        /// cursors, but not over UI or camera animation.
        /// </summary>
        private EZ2EnumPool.CursorEnum overrideCursor = EZ2EnumPool.CursorEnum.None;


        public async Task InitializeAsync()
        {
            Settings.Initialize();
            SetCursor(EZ2EnumPool.CursorEnum.DefaultClick);
            await Task.Yield();
        }

        public void SetOverrideCursor(EZ2EnumPool.CursorEnum cursorType)
        {
            overrideCursor = cursorType;
        }

        public void ClearOverrideCursor()
        {
            overrideCursor = EZ2EnumPool.CursorEnum.None;
        }

        public void Tick()
        {
            Input.InputServiceImpl.CurrentInputState currentInputState = inputService.GetCurrentInputState();

            // over ui
            if (currentInputState.isPointerOverUI)
            {
                // A hovered input field gets the text cursor before edge scrolling is checked.
                if (UIManager.Instance.GetCurrentHoveredSelectable() is GMInputField)
                {
                    SetCursor(EZ2EnumPool.CursorEnum.Text);
                    return;
                }

                // edge scroll cursor
                if (ShowEdgeScrollCursor())
                    return;

                SetCursor(EZ2EnumPool.CursorEnum.DefaultClick);
                return;
            }
            else if (cameraAnimationService.IsCameraAnimationRunning())
            {
                SetCursor(EZ2EnumPool.CursorEnum.DefaultClick);
                return;
            }

            // if there is an override use that
            if (overrideCursor != EZ2EnumPool.CursorEnum.None)
            {
                SetCursor(overrideCursor);
                return;
            }

            // panning
            if (currentInputState.cameraMove.isActive || currentInputState.cameraMoveMouse.isActive)
            {
                SetCursor(EZ2EnumPool.CursorEnum.Pan);
                return;
            }
            // rotate tilt
            else if (currentInputState.cameraRotateAndTilt.isActive)
            {
                SetCursor(EZ2EnumPool.CursorEnum.RotateTilt);
                return;
            }

            // edge scroll cursor
            if (ShowEdgeScrollCursor())
                return;

            // session has some pecularities
            if (gamestateService.Current is SessionGS)
            {
                // The observable's current value is read on each tick instead of being subscribed
                // to.
                roadBuildMode = roadsService.GetBuildModeChangedObservable().Value;

                if (zoneOccupationService.IsZoneOccupationModeActive())
                {
                    SetCursor(EZ2EnumPool.CursorEnum.Build);
                }
                // building mode
                else if (buildingService.GetBuildingModeData(ref buildingModeData))
                {
                    SetCursor(EZ2EnumPool.CursorEnum.Build);
                }
                // road build mode
                else if (roadBuildMode.isActive.Value)
                {
                    // if no resources, show no res cursor
                    if (zoneInventoryService.HasAllResources(ingameUIservice.GetCurrentZoneForHUD().Value, roadBuildMode.currentCosts))
                    {
                        SetCursor(EZ2EnumPool.CursorEnum.Automation);
                    }
                    else
                    {
                        SetCursor(EZ2EnumPool.CursorEnum.DefaultClickNoWorker);
                    }
                }
                // cell production mode
                else if (buildingService.IsCellProductionModeActive())
                {
                    SetCursor(EZ2EnumPool.CursorEnum.Automation);
                }
                // regular
                else
                {
                    SetCursor(EZ2EnumPool.CursorEnum.DefaultClick);
                }
            }
            // regular default in intro or empty vessel
            else
            {
                SetCursor(EZ2EnumPool.CursorEnum.DefaultClick);
            }
        }

        /// <summary>
        /// Diagonals are tested before single axes. For example, a pan vector of (1, -0.5) gives
        /// ArrowDownRight and (0, 2) gives ArrowUp. A zero vector, or no active pan, returns false
        /// so the caller keeps evaluating.
        /// </summary>
        bool ShowEdgeScrollCursor()
        {
            if (gameplayCameraService.GetCurrentPanVector(out Vector2 panVector))
            {
                if (panVector.x > 0.0f && panVector.y > 0.0f)
                {
                    SetCursor(EZ2EnumPool.CursorEnum.ArrowUpRight);
                    return true;
                }
                else if (panVector.x > 0.0f && panVector.y < 0.0f)
                {
                    SetCursor(EZ2EnumPool.CursorEnum.ArrowDownRight);
                    return true;
                }
                else if (panVector.x < 0.0f && panVector.y > 0.0f)
                {
                    SetCursor(EZ2EnumPool.CursorEnum.ArrowUpLeft);
                    return true;
                }
                else if (panVector.x < 0.0f && panVector.y < 0.0f)
                {
                    SetCursor(EZ2EnumPool.CursorEnum.ArrowDownLeft);
                    return true;
                }
                else if (panVector.x > 0.0f)
                {
                    SetCursor(EZ2EnumPool.CursorEnum.ArrowRight);
                    return true;
                }
                else if (panVector.x < 0.0f)
                {
                    SetCursor(EZ2EnumPool.CursorEnum.ArrowLeft);
                    return true;
                }
                else if (panVector.y > 0.0f)
                {
                    SetCursor(EZ2EnumPool.CursorEnum.ArrowUp);
                    return true;
                }
                else if (panVector.y < 0.0f)
                {
                    SetCursor(EZ2EnumPool.CursorEnum.ArrowDown);
                    return true;
                }
            }

            return false;
        }

        private void SetCursor(EZ2EnumPool.CursorEnum cursorType)
        {
            // Skipping a type that is already applied avoids calling Unity's SetCursor on every
            // tick. None is never applied.
            if (currentCursor == cursorType || cursorType == EZ2EnumPool.CursorEnum.None)
                return;

            currentCursor = cursorType;
            // _cursorSettings is read directly, so it must already have been loaded through
            // Settings.
            CursorSettings.CursorData data = _cursorSettings.GetDataForCursorType(cursorType);
            UnityEngine.Cursor.SetCursor(data.Graphic, data.Hotspot, CursorMode.Auto);
        }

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
