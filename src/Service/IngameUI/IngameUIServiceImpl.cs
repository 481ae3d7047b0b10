/*
 * Runs the in-game UI layer. Each Tick it picks the zone shown in the HUD and moves the placement
 * grid to follow the building preview, the cell-production span or the pointer. World overlays
 * (field of influence, buff area, grid, ground-type area and ground-type view) are created from
 * Resources prefabs on first access and destroyed when the session exits. Per-session ServiceData
 * comes from OnNewSession or OnSaveGameLoaded and holds minimap pings, the transfer-amount index
 * and tutorial zone restrictions, so those methods need one of those calls first. It also formats
 * numbers and rich-text strings for views, searches for landing-stage positions and keeps a single
 * preview entity for them, and picks the highest-priority building warning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Assets;
using Components;
using Data;
using Framework.Services;
using Framework.Services.GamestateService;
using Gamestate;
using GentlyUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Modsettings;
using Service.AnalyticsView;
using Service.Asset;
using Service.Building;
using Service.Data;
using Service.ECSFilter;
using Service.EntityManager;
using Service.EventService;
using Service.Expedition;
using Service.FieldOfInfluence;
using Service.GameDirector;
using Service.GameplayCamera;
using Service.Grid;
using Service.Input;
using Service.InventoryTransfer;
using Service.Localization;
using Service.Options;
using Service.POI;
using Service.Render;
using Service.Roads;
using Service.SelectEntity;
using Service.Terrain;
using Service.UI;
using Service.UIData;
using Service.Zone;
using Service.ZoneOccupation;
using Service.ZoneQuery;
using Service.ZoneState;
using Systems;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UserInterface;
using static UserInterface.UIResourceDrag;

namespace Service.IngameUI
{
    public class IngameUIServiceImpl : IIngameUIService
    {
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IZoneQueryService zoneQueryService;
        [InjectService]
        private IZoneOccupationService zoneOccupationService;
        [InjectService]
        private IGameplayCameraService gameplayCamera;
        [InjectService]
        private IGridService gridService;
        [InjectService]
        private IBuildingService buildingService;
        [InjectService]
        private IRoadsService roadsService;
        [InjectService]
        private IUIService uiService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private ISelectEntityService selectEntityService;
        [InjectService]
        private IInventoryTransferService inventoryTransferService;
        [InjectService]
        private IInputService inputService;
        [InjectService]
        private ILocalizationService localizationService;
        [InjectService]
        private IDataService dataService;
        [InjectService]
        private IEntityManagerService entityManagerService;
        [InjectService]
        private IRenderService renderService;
        [InjectService]
        private IFieldOfInfluenceService foiService;
        [InjectService]
        private IAnalyticsViewService analyticsViewService;
        [InjectService]
        private IGamestateService gamestateService;
        [InjectService]
        private IOptionsService optionsService;
        [InjectService]
        private IPOIService poiService;
        [InjectService]
        private IGameDirectorService gameDirectorService;
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private IECSFilterService ecsFilterService;
        [InjectService]
        private IExpeditionService expeditionService;
        [InjectService]
        private ITerrainService terrainService;
        [InjectService]
        private IUIDataService uiDataService;

        /// <summary>
        /// True while ToggleUI has hidden the HUD or the expedition UI. It flips only when ToggleUI
        /// actually opens or closes views.
        /// </summary>
        private bool isUIHidden;
        /// <summary>
        /// Checked first in Tick; while it is true, Tick does nothing at all.
        /// </summary>
        private bool isQuitting;

        /// <summary>
        /// Resources folder prefix for every lazily loaded overlay prefab, joined with Path.Join,
        /// for example UI plus FieldOfInfluence.
        /// </summary>
        public const string UI_PATH = "UI";
        /// <summary>
        /// Length of each search ray in the landing-stage scan. It is also the radius within which
        /// an existing preview is kept when a new search fails.
        /// </summary>
        private const float SETTLE_CHECK_DISTANCE = 75f;
        /// <summary>
        /// Degrees between search rays, so 360 / 30 gives 12 rays around the snapped point.
        /// </summary>
        private const int ANGLE_STEP = 30;

        /// <summary>
        /// Instantiated on first access from the UI/FieldOfInfluence prefab. Every show and hide
        /// call goes through this property, so even HideFieldOfInfluence creates the renderer if it
        /// does not exist yet.
        /// </summary>
        private FieldOfInfluenceRenderer FieldOfInfluence
        {
            get
            {
                if (fieldOfInfluence == null)
                {
                    GameObject fieldOfInfluencePrefab = Resources.Load<GameObject>(Path.Join(UI_PATH,"FieldOfInfluence"));
                    fieldOfInfluence = GameObject.Instantiate(fieldOfInfluencePrefab).GetComponent<FieldOfInfluenceRenderer>();
                }
                return fieldOfInfluence;
            }
        }
        private FieldOfInfluenceRenderer fieldOfInfluence;

        /// <summary>
        /// Created lazily the same way from the UI/BuffArea prefab the first time a buff area is
        /// shown or hidden.
        /// </summary>
        private BuffAreaRenderer BuffArea
        {
            get
            {
                if (buffArea == null)
                {
                    GameObject buffAreaPrefab = Resources.Load<GameObject>(Path.Join(UI_PATH,"BuffArea"));
                    buffArea = GameObject.Instantiate(buffAreaPrefab).GetComponent<BuffAreaRenderer>();
                }
                return buffArea;
            }
        }
        private BuffAreaRenderer buffArea;
        
        /// <summary>
        /// Besides instantiating the prefab, it sets the grid's cell size once from the grid
        /// service. Tick reads this property every frame, so the grid object is created on the
        /// first Tick and again after ClearObjects.
        /// </summary>
        private UIGridRenderer UIGrid
        {
            get
            {
                if (uiGrid == null)
                {
                    GameObject uiGridPrefab = Resources.Load<GameObject>(Path.Join(UI_PATH,"UIGrid"));
                    uiGrid = GameObject.Instantiate(uiGridPrefab).GetComponent<UIGridRenderer>();
                    uiGrid.Setup(gridService.CellSize());
                }
                return uiGrid;
            }
        }
        private UIGridRenderer uiGrid;

        /// <summary>
        /// Loads the prefab by its component type, so Instantiate returns the renderer directly
        /// without a GetComponent lookup.
        /// </summary>
        private GroundTypeAreaRenderer GroundTypeArea
        {
            get
            {
                if (groundTypeArea == null)
                {
                    GroundTypeAreaRenderer groundTypeAreaPrefab = Resources.Load<GroundTypeAreaRenderer>(Path.Join(UI_PATH,"GroundTypeArea"));
                    groundTypeArea = GameObject.Instantiate(groundTypeAreaPrefab);
                }
                return groundTypeArea;
            }
        }
        private GroundTypeAreaRenderer groundTypeArea;

        private Canvas GroundTypeView
        {
            get
            {
                if (groundTypeView == null)
                {
                    Canvas groundTypeViewPrefab = Resources.Load<Canvas>(Path.Join(UI_PATH, "GroundTypeView"));
                    groundTypeView = GameObject.Instantiate(groundTypeViewPrefab);
                }
                return groundTypeView;
            }
        }
        private Canvas groundTypeView;
        
        /// <summary>
        /// Reused buffers that the building service fills by ref on each query. Their contents are
        /// meaningful only when the matching Get call returned true.
        /// </summary>
        private BuildingModeData bModeData;
        private CellProductionModeData cellProductionModeData;
        /// <summary>
        /// Session data from the data service. It is null until OnNewSession or OnSaveGameLoaded
        /// runs, and every ping, transfer-index and zones-to-occupy method dereferences it.
        /// </summary>
        private ServiceData serviceData;
        /// <summary>
        /// Last factor passed to ScaleUI; it starts at 1, which maps to the 1920x1080 reference
        /// resolution.
        /// </summary>
        private float currentUIScaleFactor = 1f;
        /// <summary>
        /// Selectable transfer amounts, indexed by the stored transfer index. The last entry,
        /// int.MaxValue, is printed as an infinity sign by FormatNumberToString.
        /// </summary>
        private int[] transferAmountLUT = new int[] { 1, 10, int.MaxValue };
        /// <summary>
        /// Shared result list filled by GetEntitiesInRadius. It is reused between calls, so its
        /// contents only reflect the most recent query.
        /// </summary>
        private List<int> entitiesInRadius = new List<int>();
        private ObservableData<bool> groundTypeViewActive = new();
        /// <summary>
        /// Zone the HUD currently shows; it starts at 0 and is only changed through
        /// SetCurrentZoneForHUD.
        /// </summary>
        private ObservableData<int> currentZoneInHUD = new(0);
        /// <summary>
        /// Canvas names looked up through UIManager in ScaleUI. A listed canvas that is missing or
        /// has no CanvasScaler is skipped.
        /// </summary>
        private string[] canvasesToScale = new[]
        {
            CanvasType.Ingame.ToString(),
            CanvasType.IngameWorld.ToString(),
            CanvasType.Tooltip.ToString(),
            CanvasType.Dialog.ToString(),
            CanvasType.Expedition.ToString(),
            CanvasType.Debug.ToString(),
            CanvasType.MainMenu.ToString(),
            CanvasType.Tutorial.ToString()
        };

        /// <summary>
        /// Must run before any landing-stage preview is shown, because
        /// ShowLandingStagePreviewAtPosition builds the preview from the definition cached here.
        /// </summary>
        public async Task InitializeAsync()
        {
            // Subscriber added directly to avoid the need to deregister it in OnQuit;
            optionsService.GetGameOptions().UIScaleFactor.SubscribeTo(this,(float uiScale)=>{ScaleUI(uiScale);},true);
            // This is the only call to SetupUICamera. If either camera is missing at this point,
            // the UI camera stays unparented.
            SetupUICamera();
            
            landingStageDefinition = assetService.GetEntityDefinition(ModIndexAccess.building_landingStage);
            await Task.Yield();
        }

        public void Tick(float deltaTime)
        {
            if (isQuitting) return;
            
            InputServiceImpl.CurrentInputState currentInput = inputService.GetCurrentInputState();

            // In building mode the HUD follows the zone under the pointer. Otherwise, including
            // while zone occupation mode is active, it follows the zone under the camera dolly.
            // Negative IDs are ignored downstream, so the HUD keeps its last zone when no valid
            // zone is found.
            if (!zoneOccupationService.IsZoneOccupationModeActive() && buildingService.GetBuildingModeActiveObservable().Value)
            {
                int zoneID = zoneService.GetZoneAtPointer();
                SetCurrentZoneForHUD(zoneID);
            }
            else
            {
                int zoneID = zoneService.GetZoneAtPosition(gameplayCamera.GetCurrentCameraDollyPosition());
                SetCurrentZoneForHUD(zoneID);
            }

            // Reading UIGrid here instantiates the grid prefab on the first Tick, even if the grid
            // is never shown.
            if (UIGrid.IsActive)
            {
                // In building mode the grid tracks the preview entity's position and yaw. It takes
                // its size from the entity's GridSizeComponent when present, overriding the size
                // ShowGrid started with.
                if (buildingService.GetBuildingModeData(ref bModeData))
                {
                    // While the place input is held, the grid is not moved this frame, so it stays
                    // where placement began.
                    if (currentInput.place.held)
                    {
                        return;
                    }
                    
                    var world = bModeData.entity.GetMiscWorld();
                    ref TransformComponent tc = ref world.GetTransformComponent(bModeData.entity);
                    // Only the Y euler angle is passed, so any pitch or roll of the entity does
                    // not tilt the grid.
                    UIGrid.SetPositionAndRotation(tc._position, tc._rotation.eulerAngles.y);
                    
                    if (world.HasGridSizeComponent(bModeData.entity))
                    {
                        ref GridSizeComponent gridSize = ref world.GetGridSizeComponent(bModeData.entity);
                        UIGrid.SetGridSize(gridSize.cellSize);
                    }
                }
                else if (buildingService.GetCellProductionModeData(ref cellProductionModeData))
                {
                    // In cell production mode the grid is centred halfway between start and end
                    // and sized by cellCount, without grid snapping. For example, start (0,0,0)
                    // and end (10,0,4) give (5,0,2).
                    Vector3 position = Vector3.Lerp(cellProductionModeData.startPoint, cellProductionModeData.endPoint, 0.5f);
                    UIGrid.SetPositionWithoutSnapping(position);
                    UIGrid.SetGridSize(cellProductionModeData.cellCount);
                }
                else
                {
                    if (currentInput.place.held)
                    {
                        return;
                    }
                    
                    // With no mode data, the grid follows the pointer projected at the plateau
                    // height of the HUD zone.
                    UIGrid.SetPosition(GetPointerPositionAtPlateauHeightOfCurrentZoneInHUD());
                }
            }
        }
        
        /// <summary>
        /// Uses the HUD zone chosen by Tick, which outside building mode is the zone under the
        /// camera rather than under the pointer.
        /// </summary>
        public Vector3 GetPointerPositionAtPlateauHeightOfCurrentZoneInHUD()
        {
            return zoneService.GetPointerPositionAtPlateauHeight(currentZoneInHUD.Value);
        }

        /// <summary>
        /// Hides or restores whichever UI set is current, expedition or ingame, by asking the
        /// expedition service on each call.
        /// </summary>
        public void ToggleUI()
        {
            if (isUIHidden)
            {
                if(expeditionService.IsExpeditionActive().Value)
                {
                    OpenExpeditionUI();
                }
                else
                {
                    OpenIngameUI();
                }
            }
            else
            {
                if (expeditionService.IsExpeditionActive().Value)
                {
                    CloseExpeditionUI();
                }
                else
                {
                    // When neither HUD view is open, hiding returns before the flip below.
                    // isUIHidden then stays false, and the next toggle tries to hide again.
                    if (!uiService.IsViewOpen(CanvasType.Ingame, "HUD") && !uiService.IsViewOpen(CanvasType.IngameWorld, "HUD")) return;
                    CloseIngameUI();
                }
            }

            isUIHidden = !isUIHidden;
        }

        /// <summary>
        /// Camera focus priority: first the first selected interzone unit, then the currently
        /// selected entity, then the town center of the HUD zone.
        /// </summary>
        public void Focus()
        {
            var units = ecsFilterService.GetInterzoneSelectedUnitsFilter();

            if (units.GetEntitiesCount() > 0)
            {
                // Only the first entity in the filter's raw storage is focused, even when several
                // units are selected.
                gameplayCamera.FocusEntityWithCamera(units.GetRawEntities()[0]);
                return;
            }

            if (selectEntityService.GetCurrentSelectedEntity(out int entity))
            {
                gameplayCamera.FocusEntityWithCamera(entity);
                return;
            }

            FocusTownCenter(currentZoneInHUD.Value);
        }

        public void FocusTownCenter(int zoneID)
        {
            // Any negative zoneID, such as -1, means the HUD zone. If the zone has no town center,
            // the camera does not move.
            if (zoneID < 0 )
            {
                zoneID = currentZoneInHUD.Value;
            }
            
            int tc = 0;
            if (zoneService.GetTowncenter(zoneID, ref tc))
            {
                gameplayCamera.FocusEntityWithCamera(tc);
            }
        }

        /// <summary>
        /// Parents the UI camera to the main camera with zero local offset and rotation and copies
        /// field of view and far clip. This makes world-space UI drawn by the UI camera share the
        /// scene's viewpoint. Later changes to the main camera's field of view are not copied.
        /// </summary>
        private void SetupUICamera()
        {
            if (Camera.main == null || UIManager.UICamera == null) return;
            UIManager.UICamera.fieldOfView = Camera.main.fieldOfView;
            UIManager.UICamera.farClipPlane = Camera.main.farClipPlane;
            UIManager.UICamera.transform.SetParent(Camera.main.transform);
            UIManager.UICamera.transform.localPosition = Vector3.zero;
            UIManager.UICamera.transform.localRotation = Quaternion.identity;
        }
        
        /// <summary>
        /// Resolves which world the entity belongs to. In an EZEcsWorld the component is read from
        /// the entity itself; in an EZMiscWorld it comes from the entity's definition plus its live
        /// transform. In neither world, or when the component is absent, the overlay is hidden.
        /// </summary>
        public void ShowFieldOfInfluenceForEntity(int entity)
        {
            var world = entity.IdentifyWorldByEntityOrWorldID(true) as EZEcsWorld;
            if (world != null)
            {
                if (world.HasFieldOfInfluenceComponent(entity))
                {
                    FieldOfInfluence.Setup(entity, world.GetFieldOfInfluenceComponent(entity));
                }
                else 
                {
                    HideFieldOfInfluence();
                }
                return;
            }
            
            var miscWorld = entity.IdentifyWorldByEntityOrWorldID(true) as EZMiscWorld;
            if (miscWorld != null)
            {
                var defID = miscWorld.GetEntityDefinitionComponent(entity).entityDefinitionID;
                var ed = assetService.GetEntityDefinition(defID);
                if (ed.HasComponent<FieldOfInfluenceComponent>())
                {
                    ed.GetComponent(out FieldOfInfluenceComponent fieldOfInfluence);
                    var transformComponent = miscWorld.GetTransformComponent(entity);
                    FieldOfInfluence.Setup(entity, transformComponent, fieldOfInfluence);
                }
                else
                {
                    HideFieldOfInfluence();
                }
                return;
            }
            
            HideFieldOfInfluence();
        }
        
        public void ShowFieldOfInfluence(Vector3 initialWorldPosition, float radius)
        {
            FieldOfInfluence.Setup(initialWorldPosition, radius);
        }

        public void SetFieldOfInfluencePosition(Vector3 worldPosition)
        {
            FieldOfInfluence.UpdatePosition(worldPosition);
        }

        public void HideFieldOfInfluence()
        {
            FieldOfInfluence.Hide();
        }

        /// <summary>
        /// Unlike the parameterless overload, this passes the entity on to the renderer's Hide
        /// instead of hiding unconditionally.
        /// </summary>
        public void HideFieldOfInfluence(int entity)
        {
            FieldOfInfluence.Hide(entity);
        }

        public ObservableData<Vector3> GetFieldOfInfluencePositionObservable()
        {
            return FieldOfInfluence.FieldOfInfluencePosition;
        }
        
        /// <summary>
        /// Starts the grid at 2x2 in building mode and 1x1 otherwise; Tick then resizes it every
        /// frame from the mode data. The ground-type view is shown together with the grid, and
        /// HideGrid hides both.
        /// </summary>
        public void ShowGrid()
        {
            if(buildingService.GetBuildingModeData(ref bModeData))
            {
                UIGrid.Show(Vector2.one * 2);
            }
            else
            {
                UIGrid.Show(Vector2.one);
            }
            ToggleGroundTypeView(true);
        }

        public void HideGrid()
        {
            UIGrid.Hide();
            ToggleGroundTypeView(false);
        }

        /// <summary>
        /// Treats firerate as seconds between attacks: damage 10 with firerate 0.5 gives 1 / 0.5 *
        /// 10 = 20. A firerate of 0 yields infinity, because float division does not throw.
        /// </summary>
        public float CalculateDamagePerSecond(int damagePerAttack, float firerate)
        {
            return 1 / firerate * damagePerAttack;
        }

        /// <summary>
        /// Queries with the FOI component's center and radius and returns the count of the shared
        /// list the query filled. The 0 argument is passed through unchanged.
        /// </summary>
        public int GetEntitiesInRadius(uint entityTypeToCheckFor, FieldOfInfluenceComponent foiComponent, int zoneID)
        {
            zoneQueryService.GetStaticEntitiesInRadius(zoneID, foiComponent.center, foiComponent.radius, entityTypeToCheckFor, 0, entitiesInRadius);
            return entitiesInRadius.Count;
        }

        public void SetCurrentZoneForHUD(int zoneID)
        {
            // A negative ID leaves the HUD zone unchanged. Setting the same zone again also does
            // nothing, so the change handler only runs on a real change.
            if (zoneID < 0) return;
            
            if (currentZoneInHUD.Value != zoneID)
            {
                // The value is updated before OnCurrentZoneForHUDChanged runs, so the handler's
                // calls already see the new zone.
                currentZoneInHUD.Value = zoneID;
                OnCurrentZoneForHUDChanged();
            }
        }

        /// <summary>
        /// On a zone switch, the first active placement mode is stopped without reopening UI. The
        /// inspector closes only when the selected entity belongs to a zone world (EZEcsWorld), so
        /// interzone selections stay inspected.
        /// </summary>
        private void OnCurrentZoneForHUDChanged()
        {
            TryStopAllModes(false);
            
            if (selectEntityService.GetCurrentSelectedEntity(out int entity))
            {
                var world = entity.IdentifyWorldByEntityOrWorldID(true) as EZEcsWorld;
                if (world != null)
                {
                    uiService.CloseInspector();
                }
            }
        }

        /// <summary>
        /// Checks modes in a fixed order: building, cell production, roads, moving the field of
        /// influence. It stops only the first active one and returns true; a second active mode
        /// needs another call. Nothing is stopped while zone occupation mode is active, and
        /// forceHardStop reaches only the roads service.
        /// </summary>
        public bool TryStopAllModes(bool openUI, bool forceHardStop = true)
        {
            if (!zoneOccupationService.IsZoneOccupationModeActive())
            {
                if (buildingService.GetBuildingModeActiveObservable().Value)
                {
                    buildingService.StopBuildingMode(openUI);
                    return true;
                }
                if(buildingService.IsCellProductionModeActive())
                {
                    buildingService.StopCellProductionMode();
                    return true;
                }
                if (roadsService.GetBuildingModeActiveObservable().Value)
                {
                    roadsService.StopBuildMode(openUI, forceHardStop);
                    return true;
                }
                if(foiService.IsMoveFieldOfInfluenceModeActive())
                {
                    foiService.StopMoveFieldOfInfluenceMode();
                    return true;
                }
            }
            return false;
        }

        public ModZoneCustomization.ZoneColorPair GetRandomZoneColorPair()
        {
            ModZoneCustomization.ZoneColorPair[] zoneColorPairs = assetService.GetSettings().zoneCustomization.zoneColorPairs;
            // Random.Range with int bounds excludes the maximum, so indices 0 to Length-1 can be
            // picked. An empty array makes Range return 0, and the index then throws.
            return zoneColorPairs[UnityEngine.Random.Range(0, zoneColorPairs.Length)];
        }

        public int GetRandomZoneIconID()
        {
            var icons = assetService.GetAllZoneIcons();
            // Picks a uniformly random icon ID from the asset service's list, with the same
            // exclusive upper bound as above.
            return icons[UnityEngine.Random.Range(0, icons.Count)];
        }

        public void ScaleUI(float scaleFactor)
        {
            currentUIScaleFactor = scaleFactor;
            // Interpolates the reference resolution from 3840x2160 at factor 0 to 1920x1080 at
            // factor 1; Vector2.Lerp clamps the factor. For example, 0.5 gives 2880x1620, and the
            // same resolution is applied to every listed canvas that has a scaler.
            Vector2 newRefRes = Vector2.Lerp(new Vector2(3840, 2160), new Vector2(1920, 1080), scaleFactor);
            for (int i = 0; i < canvasesToScale.Length; i++)
            {
                string canvasType = canvasesToScale[i];
                Canvas canvas = UIManager.Instance.GetCanvas(canvasType);
                if (canvas != null && canvas.TryGetComponent(out CanvasScaler scaler))
                {
                    scaler.referenceResolution = newRefRes;
                }
            }
        }

        public float GetCurrentUIScale()
        {
            return currentUIScaleFactor;
        }

        public void ShowBuffArea(Vector3 worldPosition, List<BuffAreaData> data)
        {
            BuffArea.ShowBuffArea(worldPosition, data);
        }

        public void HideBuffArea()
        {
            BuffArea.Hide();
        }

        public void HighlightGroundTypeArea(int zoneID, IZoneService.ZoneMetaData.SoilArea soilArea)
        {
            GroundTypeArea.ShowGroundArea(zoneID, soilArea);
        }

        /// <summary>
        /// SetActive is called only when the state actually changes, but the observable is assigned
        /// every time. Reading GroundTypeView instantiates the canvas if needed, even when hiding
        /// it.
        /// </summary>
        public void ToggleGroundTypeView(bool showView)
        {
            if (GroundTypeView.gameObject.activeSelf != showView)
            {
                GroundTypeView.gameObject.SetActive(showView);
            }
            groundTypeViewActive.Value = showView;
        }

        public ObservableData<bool> GetGroundTypeActiveObservable()
        {
            return groundTypeViewActive;
        }

        /// <summary>
        /// Returns the amount produced per minute; a higher buffFactor shortens the production
        /// time. Example: time 30 s, amount 2, buff 1.5 gives 20 s, which is 1/3 minute, so 6. A
        /// buff of 0 returns 0, while a production time of 0 with a nonzero buff yields infinity.
        /// </summary>
        public float CalculateRPMValue(float productionTime, float productionAmount, float buffFactor = 1f)
        {
            if(buffFactor == 0)
            {
                return 0;
            }

            productionTime /= buffFactor;
            float productionTimeInMinutes = productionTime / 60;
            return productionAmount / productionTimeInMinutes;
        }

        public string FormatNumberToString(int number, bool addPlusToPositiveValues = false, bool shortenLargeNumbers = false)
        {
            // The int is converted to float, so ints above 2^24 lose precision, and int.MaxValue
            // becomes the infinity marker checked below.
            return FormatNumberToString((float)number, addPlusToPositiveValues, shortenLargeNumbers);
        }
        
        public string FormatNumberToString(float number, bool addPlusToPositiveValues = false, bool shortenLargeNumbers = false)
        {
            // Returning early matters because the # pattern below writes nothing for zero and
            // would give an empty string.
            if (number == 0)
            {
                //special case for rpm calculations with divison by zero
                return "0";
            }
            
            // int.MaxValue converts to 2147483648f, the largest transfer amount. Any float equal
            // to it is shown as an enlarged infinity sign.
            if(number == (float)int.MaxValue)
            {
                return "<size=150%>∞</size>";
            }
            
            // Only positive values above 9999 are shortened; large negative values are formatted
            // in full.
            if (number > 9999 && shortenLargeNumbers)
            {
                return UINumberFormatter.NFormatter(number);
            }
            
            // The pattern groups thousands and keeps at most two decimals with the current
            // culture's separators. For example, 1234.567 gives 1,234.57 in an English culture,
            // and 0.5 gives .5.
            string output = number.ToString("###,###,###.##",CultureInfo.CurrentCulture);
            // Values strictly between -1 and 1 lose their leading zero, so .5 becomes 0.5 and -.25
            // becomes -0.25 by inserting after the sign.
            if (number > -1 && number < 1) 
            {
                //small hack because it seems that the formatting does not add '0' correctly in this edge case
                if (output.StartsWith("-"))
                {
                    output = output.Insert(1,"0");
                }
                else
                {
                    output = output.Insert(0, "0");
                }
            }

            // The plus sign is added only to values above 0, giving for example +1,234.
            if (addPlusToPositiveValues && number > 0)
            {
                output = output.Insert(0, "+");
            }
            return output;
        }

        /// <summary>
        /// With simplifyValue, magnitudes under 1 become a "&lt;1" form and others are rounded to
        /// whole numbers, so 3.6 gives +4. Otherwise one decimal is kept, so 3.46 gives +3.5. A
        /// localized unit is appended after a slash, and the negative "&lt;1" form ignores
        /// addPlusToPositiveValues.
        /// </summary>
        public string FormatRPMToString(float rpm, bool addPlusToPositiveValues = true, bool simplifyValue = false)
        {
            string output;
            if (simplifyValue)
            {
                if (rpm < 1 && rpm > 0)
                {
                    if (addPlusToPositiveValues)
                    {
                        output = "+<1";
                    }
                    else
                    {
                        output = "<1";
                    }
                }
                else if (rpm > -1 && rpm < 0)
                {
                    output = "-<1";
                }
                else
                {
                    output = FormatNumberToString(Mathf.RoundToInt(rpm), addPlusToPositiveValues);
                }
            }
            else
            {
                // Rounding rpm * 10 and dividing by 10 keeps one decimal. The format pattern then
                // drops a trailing .0, so 2.0 prints as 2.
                output = FormatNumberToString(Mathf.Round(rpm * 10) / 10.0f, addPlusToPositiveValues);
            }
            return output + "/" + localizationService.GetLocalization(1497458091, null);
        }

        /// <summary>
        /// Floors rather than rounds, so 0.257 gives 25% and 0.999 gives 99%. A NaN or infinite
        /// input makes the decimal cast throw OverflowException.
        /// </summary>
        public string FormatNormalizedValueToPercentage(float normalizedValue)
        {
            int percentage = (int)System.Math.Floor((decimal)normalizedValue * 100);
            return FormatPercentageValue(percentage);
        }

        public string FormatNormalizedBuffValueToPercentage(float normalizedBuffValue)
        {
            // Floors to a tenth of a percent: 0.1234 gives FloorToInt(123.4) = 123, then 12.3,
            // shown as +12.3%. Floor moves negatives away from zero, so -0.0512 gives -52, then
            // -5.2%; zero gets no sign.
            string percentage = FormatPercentageValue(Mathf.FloorToInt(normalizedBuffValue * 1000) / 10.0f);
            if (normalizedBuffValue > 0)
            {
                percentage = "+" + percentage;
            }
            return percentage;
        }

        public string FormatMalusValueToMultiplier(float malus)
        {
            // Shows the reciprocal of the malus rounded to one decimal: 0.5 gives x2, and 3 gives
            // round(3.33) = 3, then x0.3. It uses the default float ToString, so there is no
            // grouping and no plus sign.
            float multiplier = Mathf.Round(10.0f/malus) /10.0f;
            return "x" + multiplier.ToString();
        }

        public string FormatPercentageValue(float percentage)
        {
            // Appends % to the default float text, so 12.3 gives 12.3% and 25 gives 25%.
            return percentage.ToString() + "%";
        }

        public string FormatSecondsToTimeOutput(float seconds)
        {
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            // Only the Minutes and Seconds parts of the TimeSpan are printed, so whole hours are
            // dropped: 3725 s is 1 h 2 min 5 s and prints 02:05.
            string time = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
            return time;
        }

        public string FormatSecondsToMinWithSuffix(float seconds, bool ceil)
        {
            // 90 s is 1.5 min, which becomes 2 with ceil and 1 without. Exactly 1 uses one
            // localization key, and every other count, including 0, uses the other.
            float mins = seconds / 60;
            if (ceil)
            {
                mins = Mathf.CeilToInt(mins);
            }
            else
            {
                mins = Mathf.FloorToInt(mins);
            }

            if (mins != 1)
            {
                return mins.ToString() + " " + localizationService.GetLocalization(-1331032065, null);
            }

            return mins.ToString() + " " + localizationService.GetLocalization(1421848317, null);
        }

        public string PutStringIntoQuotes(string str, Color? color = null)
        {
            // With a color, the text is wrapped in a color tag built from the RGB hex of the
            // color, so alpha is dropped. Without one it gets the Quote style tag; no quote
            // characters are inserted by this method.
            if (color != null)
            {
                string colorString = ColorUtility.ToHtmlStringRGB((Color)color);
                StringBuilder sb = new StringBuilder();
                sb.Append(str);
                sb.Insert(0, "<color=#"+colorString+">");
                sb.Append("</color>");
                return sb.ToString();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(str);
                sb.Insert(0, "<style=Quote>");
                sb.Append("</style>");
                return sb.ToString();
            }
        }

        public string AddLinkToString(string str, string linkID)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(str);
            // linkID is inserted as-is between double quotes inside the opening link tag.
            sb.Insert(0, "<link=\""+linkID+"\">");
            sb.Append("</link>");
            return sb.ToString();
        }

        public string AddBulletPoint(string str)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(str);
            // Wraps the text in the BulletPoint style tag; no bullet character is added here.
            sb.Insert(0, "<style=BulletPoint>");
            sb.Append("</style>");
            return sb.ToString();
        }

        public ObservableData<int> GetCurrentZoneForHUD()
        {
            return currentZoneInHUD;
        }

        /// <summary>
        /// Returns the stored zone name when the candidate is null, empty or whitespace; otherwise
        /// the candidate is returned untrimmed. The metadata lookup runs either way, so zoneID must
        /// be valid even when a name is supplied.
        /// </summary>
        public string ValidateZoneName(string zoneName, int zoneID)
        {
            string validZoneName = zoneService.GetZoneMetaData(zoneID).ZoneName;
            if (!string.IsNullOrWhiteSpace(zoneName))
            {
                validZoneName = zoneName;
            }

            return validZoneName;
        }

        public void OnNewSession()
        {
            // Must run before any ping, transfer-amount or zones-to-occupy method, since all of
            // them dereference serviceData.
            serviceData = dataService.Get<ServiceData>(true);
        }

        /// <summary>
        /// Releases both static GraphicsBuffers and nulls them, so a repeated OnQuit skips them.
        /// Being static, they are shared by every instance of this class.
        /// </summary>
        public void OnQuit()
        {
            if (groundTypeToColorBuffer != null)
            {
                groundTypeToColorBuffer.Release();
                groundTypeToColorBuffer.Dispose();
                groundTypeToColorBuffer = null;
            }
            
            if (meshIDtoGroundTypeBuffer != null)
            {
                meshIDtoGroundTypeBuffer.Release();
                meshIDtoGroundTypeBuffer.Dispose();
                meshIDtoGroundTypeBuffer = null;
            }
        }

        /// <summary>
        /// Destroys the overlay objects without nulling the fields. Unity's overloaded null check
        /// treats destroyed objects as null, so each lazy property instantiates a new object on its
        /// next access.
        /// </summary>
        private void ClearObjects()
        {
            if (uiGrid != null)
            {
                GameObject.Destroy(uiGrid.gameObject);
            }

            if (buffArea != null)
            {
                GameObject.Destroy(buffArea.gameObject);
            }

            if (fieldOfInfluence != null)
            {
                GameObject.Destroy(fieldOfInfluence.gameObject);
            }

            if (groundTypeView != null)
            {
                GameObject.Destroy(groundTypeView.gameObject);
            }

            if (groundTypeArea != null)
            {
                GameObject.Destroy(groundTypeArea.gameObject);
            }
        }

        public async Task OnSaveGameLoaded()
        {
            // Like OnNewSession this replaces serviceData. It then fills in collections that may
            // be absent in loaded data, so later Add, Clear and TryGetValue calls do not hit null.
            serviceData = dataService.Get<ServiceData>(true);
            
            // hotfix for existing savegames
            if (serviceData.minimapPingPositions == null)
            {
                serviceData.minimapPingPositions = new Dictionary<string, List<Vector3>>();
            }

            if (serviceData.specificZonesToOccupy == null)
            {
                serviceData.specificZonesToOccupy = new List<int>();
            }
            
            await Task.Yield();
        }

        public void OnExitSession()
        {
            ClearObjects();
            // Resetting the HUD zone to 0 runs the zone-change handler when the previous zone
            // differed. That stops the first active placement mode and may close the inspector.
            SetCurrentZoneForHUD(0);
        }

        /// <summary>
        /// Does nothing unless the inter-world entity has both visuals and render components. The
        /// animation UID is mapped to an index in the mesh's animation data, and the index of the
        /// settings' default idle animation is passed as the last argument.
        /// </summary>
        public void PlayAnimationFromUI(int entity, int animationID)
        {
            var world = entityManagerService.GetInterWorld();
            if (world.HasVisualsComponent(entity, out var vc) && world.HasRenderComponent(entity, out var rc))
            {
                var settings = assetService.GetSettings();
                var meshData = assetService.GetMesh(vc.meshAssetID);
                var animData = meshData.animationData;
                var animIndex = animData.GetAnimationIndexForUID(animationID);
                renderService.PlayInstanceAnimation(rc.renderInstanceID, animIndex, false, animData.GetAnimationIndexForUID(settings.animations.defaultIdle));
            }
        }

        public void StartResourceTransferToEntity(int vehicleEntity, int otherEntity)
        {
            // Both transfer starters open the same TransferResources view on the Ingame canvas.
            // They differ only in the data object passed: an entity pair here, a vehicle plus zone
            // below.
            UIView_TransferResources_SlotInventoryData slotInventoryWrapper = new()
            {
                vehicleEntity = vehicleEntity, 
                otherEntity = otherEntity
            };
            uiService.OpenView(CanvasType.Ingame, "TransferResources", slotInventoryWrapper, false);
        }

        public void StartResourceTransferToZone(int vehicleEntity, int zoneID)
        {
            UIView_TransferResources_ZoneData zoneWrapper = new()
            {
                vehicleEntity = vehicleEntity, 
                zoneID = zoneID
            };
            uiService.OpenView(CanvasType.Ingame, "TransferResources", zoneWrapper, false);
        }
        
        /// <summary>
        /// Drops dragged resources onto the entity under the pointer. The target must live in the
        /// inter world and have a slot inventory with a usable slot, only slot-to-slot drags are
        /// handled, and source and target must be at most 50 units apart. On success, the whole
        /// dragged amount is moved and the drag origin is set at the target.
        /// </summary>
        public void ProcessDragDataInWorld(ResourceDragDataBase resourceDragData)
        {
            if (selectEntityService.EntityBelowPointer(out int entity))
            {
                EZInterWorld endZoneWorld = EcsUtils.GetGlobalEcsWorld(entity) as EZInterWorld;
                if (endZoneWorld != null && endZoneWorld.HasSlotBasedInventoryComponent(entity))
                {
                    SlotBasedInventoryComponent slotBasedInventoryComponent = endZoneWorld.GetSlotBasedInventoryComponent(entity);
                    int slotToPutInto = GetFirstResourceOrEmptySlot(resourceDragData.resourceAmount.ResourceID, in slotBasedInventoryComponent);

                    if (slotToPutInto > -1)
                    {
                        if (resourceDragData is ResourceDragData_FromSlot fromSlotData)
                        {
                            TransformComponent outGoingInvTC = endZoneWorld.GetTransformComponent(fromSlotData.fromEntity);
                            TransformComponent newInvTC = endZoneWorld.GetTransformComponent(entity);
                            
                            if (Vector3.Distance(outGoingInvTC._position, newInvTC._position) <= 50)
                            {
                                inventoryTransferService.SlotToSlot(fromSlotData.fromEntity, fromSlotData.fromSlot, entity, slotToPutInto, resourceDragData.resourceAmount.Amount);
                                CreateWorldDrop(newInvTC._position);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the first slot already holding the same resource below its per-slot maximum,
        /// then the first empty slot, otherwise -1. Example with slots [wood 5/10, empty, wood
        /// 10/10]: wood returns 0 and stone returns 1. The loop stops as soon as both kinds have
        /// been found.
        /// </summary>
        private int GetFirstResourceOrEmptySlot(int resourceID, in SlotBasedInventoryComponent slotBasedInventoryComponent)
        {
            int firstMatchingResourceSlot = -1;
            int firstEmptySlot = -1;

            for (int i = 0, iMax = slotBasedInventoryComponent.slotCount; i < iMax; i++)
            {
                ResourceAmount slotData = slotBasedInventoryComponent.GetSlotData(i);
                IngameResource resource = assetService.GetResourceByRandomID(resourceID);
                if (slotData.Amount == 0)
                {
                    if (firstEmptySlot < 0)
                    {
                        firstEmptySlot = i;
                    }
                }
                else if (firstMatchingResourceSlot < 0 && slotData.ResourceID == resourceID && slotData.Amount < resource.maxAmountPerInventorySlot)
                {
                    firstMatchingResourceSlot = i;
                }
                
                if (firstEmptySlot >= 0 && firstMatchingResourceSlot >= 0) break;
            }

            return firstMatchingResourceSlot < 0 ? firstEmptySlot : firstMatchingResourceSlot;
        }

        /// <summary>
        /// Converts the target's world position to a screen point through the UI camera, then to a
        /// local point on the Ingame canvas. A temporary RectTransform placed there is handed to
        /// the current drag object's SetOrigin and queued for destruction, which Unity carries out
        /// after the current update. A drag must be in progress, since
        /// GMDraggable.currentDraggedElement is read.
        /// </summary>
        private void CreateWorldDrop(Vector3 worldPosition)
        {
            //!!HACK!!: Create a fake drag drop target so that new slot contents can be moved
            Vector3 screenPointForDrop = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, worldPosition);
            //In case of ScreenSpace-Camera dragging has to be converted to local space
            RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetCanvas(CanvasType.Ingame.ToString()).transform as RectTransform, screenPointForDrop, UIManager.UICamera, out Vector2 localPointForDrop);
            RectTransform fakeDropTransform = new GameObject("FakeDrop", typeof(RectTransform)).transform as RectTransform;
            fakeDropTransform.SetParent(UIManager.Instance.GetCanvas(CanvasType.Ingame.ToString()).transform as RectTransform);
            fakeDropTransform.localScale = Vector3.one;
            fakeDropTransform.localRotation = Quaternion.Euler(Vector3.zero);
            fakeDropTransform.transform.localPosition = localPointForDrop;
            GMDraggable.currentDraggedElement.CurrentDragObject.SetOrigin(fakeDropTransform);
            GameObject.Destroy(fakeDropTransform.gameObject);
        }

        /// <summary>
        /// Pushes the pause game state and closes analytics views. ClosePauseMenu pops one state
        /// and reopens the last analytics view, so the two calls must be paired.
        /// </summary>
        public void OpenPauseMenu(bool sessionRunning = true)
        {
            gamestateService.PushGamestate<PauseMenuGS>(new PauseMenuGS.Context()
            {
                isSessionRunning = sessionRunning
            });
            analyticsViewService.CloseAllAnalyticViews(false);
        }

        public void ClosePauseMenu()
        {
            gamestateService.PopGamestate();
            analyticsViewService.OpenLastAnalyticsView();
        }
        
        /// <summary>
        /// Enables the ingame and camera input maps before opening the HUD views; CloseIngameUI
        /// leaves these maps enabled.
        /// </summary>
        public void OpenIngameUI()
        {
            inputService.ActivateIngameInputMap();
            inputService.ActivateCameraInputMap();
            analyticsViewService.OpenLastAnalyticsView();
            uiService.OpenView(CanvasType.Ingame, "HUD");
            uiService.OpenView(CanvasType.IngameWorld, "HUD");
            uiService.OpenView(CanvasType.Tutorial, "DIRECTIONS");
        }

        /// <summary>
        /// Also closes the Hub view and deselects entities; OpenIngameUI reopens neither.
        /// </summary>
        public void CloseIngameUI()
        {
            uiService.CloseView(CanvasType.Ingame, "HUD");
            uiService.CloseView(CanvasType.IngameWorld, "HUD");
            uiService.CloseView(CanvasType.Ingame, "Hub");
            analyticsViewService.CloseAllAnalyticViews(false);
            selectEntityService.DeselectEntities();
        }
        public void OpenExpeditionUI()
        {
            uiService.OpenView(CanvasType.Expedition, "HUD");
            uiService.OpenView(CanvasType.IngameWorld, "FlyUps");
            uiService.OpenView(CanvasType.IngameWorld, "SelectedUnits");
        }

        /// <summary>
        /// Closes every view on the Expedition and IngameWorld canvases, not only the three that
        /// OpenExpeditionUI opens.
        /// </summary>
        public void CloseExpeditionUI()
        {
            uiService.CloseAllViews(CanvasType.Expedition);
            uiService.CloseAllViews(CanvasType.IngameWorld);
        }

        public bool IsUIHidden()
        {
            return isUIHidden;
        }

        /// <summary>
        /// Stores pings per view name, where empty or whitespace means Minimap. It then forwards
        /// the same data to that view on the Ingame canvas and opens the Tutorial DIRECTIONS view.
        /// </summary>
        public void BroadcastMinimapPingData(MinimapPingData pingData, string viewType = "")
        {
            if(string.IsNullOrWhiteSpace(viewType))
            {
                viewType = "Minimap";
            }

            if (pingData.addPings != null)
            {
                if(!serviceData.minimapPingPositions.ContainsKey(viewType))
                {
                    // For a new view name the caller's addPings list itself is stored, so later
                    // changes the caller makes to that list also change the stored pings.
                    serviceData.minimapPingPositions.Add(viewType, pingData.addPings);
                }
                else
                {
                    for (int i = 0, iMax = pingData.addPings.Count; i < iMax; i++)
                    {
                        Vector3 ping = pingData.addPings[i];
                        // List.Contains compares Vector3 values by exact component equality, so
                        // positions that differ by a rounding error are added as separate pings.
                        if (!serviceData.minimapPingPositions[viewType].Contains(ping))
                        {
                            serviceData.minimapPingPositions[viewType].Add(ping);
                        }
                    }
                }
            }

            if (pingData.removePings != null)
            {
                // Removals for a view name with no stored entry are skipped, and Remove deletes
                // only the first matching occurrence.
                if(serviceData.minimapPingPositions.TryGetValue(viewType, out var minimapPings))
                {
                    for (int i = 0, iMax = pingData.removePings.Count; i < iMax; i++)
                    {
                        Vector3 ping = pingData.removePings[i];
                        if (minimapPings.Contains(ping))
                        {
                            minimapPings.Remove(ping);
                        }
                    }
                }
            }

            uiService.BroadcastDataToView(CanvasType.Ingame, viewType, pingData);
            uiService.OpenView(CanvasType.Tutorial, "DIRECTIONS", null, true);
        }

        public List<Vector3> GetCurrentMinimapPingPosition(string viewType = "")
        {
            if (string.IsNullOrWhiteSpace(viewType))
            {
                viewType = "Minimap";
            }
            
            // Returns the stored list itself rather than a copy, or null when nothing was ever
            // stored for that view.
            if (serviceData.minimapPingPositions.TryGetValue(viewType, out var positions))
            {
                return positions;
            }
            return null;
        }

        public bool IsBridgePOI(int poiEntity, POIComponent poiComponent)
        {
            // Only POIs with metadata can be bridges; the ruin set referenced by the POI's
            // metadata decides.
            if (poiComponent.hasMetadata)
            {
                var metadata = poiService.GetPOI(poiEntity);
                return assetService.GetRuinSet(metadata.ruinSetId).IsBridge;
            }

            return false;
        }

        public void SetTransferAmountIndex(int index)
        {
            // The index is not range-checked here. GetTransferAmountForIndex indexes the
            // three-entry table directly, so a stored value outside 0 to 2 throws
            // IndexOutOfRangeException when read.
            serviceData.currentTransferAmountIndex = index;
        }

        public int GetTransferAmountForIndex(int index)
        {
            return transferAmountLUT[index];
        }

        public int GetCurrentTransferAmountIndex()
        {
            return serviceData.currentTransferAmountIndex;
        }
        
        public int[] GetTransferAmounts()
        {
            return transferAmountLUT;
        }

        public int GetCurrentTransferAmount()
        {
            return GetTransferAmountForIndex(serviceData.currentTransferAmountIndex);
        }

        /// <summary>
        /// Static, so shared across all instances and sessions; OnQuit releases them.
        /// </summary>
        public static GraphicsBuffer meshIDtoGroundTypeBuffer,groundTypeToColorBuffer;

        /// <summary>
        /// ID of the single landing-stage preview in the misc world, with 0 meaning no preview. It
        /// is static, so every instance sees the same preview.
        /// </summary>
        public static int landingStagePreviewEntity;
        private EntityDefinition landingStageDefinition;

        /// <summary>
        /// Requires an existing preview and no tutorial lock, then checks each selected interzone
        /// unit. A unit within 93.75 units of the preview that carries the claim-zone costs makes
        /// this return true with that unit. On false, unitToStartFrom holds the last in-range unit
        /// checked, or 0 when none was in range.
        /// </summary>
        public bool CanZoneOccupationBeStarted(out int unitToStartFrom)
        {
            unitToStartFrom = 0;
            if (landingStagePreviewEntity == 0)
            {
                return false;
            }

            if (IsZoneOccupationLockedByTutorial())
            {
                return false;
            }
            
            var world = entityManagerService.GetInterWorld();
            var entityTransform = entityManagerService.GetMiscWorld().GetTransformComponent(landingStagePreviewEntity)._position;
            foreach (var (ent, filterTransform) in ecsFilterService.GetInterzoneSelectedUnitsFilter())
            {
                var tc = world.GetTransformComponent(ent);
                var dist = Vector3.Distance(tc._position, entityTransform);
                if (dist <= 93.75f)
                {
                    unitToStartFrom = ent;
                    if (HasResourcesToStartZoneOccupation(ent))
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Checks each claim cost by subtracting every slot holding that resource. A cost of 20
        /// with wood slots of 15 and 10 gives 20 - 15 = 5, then 5 - 10 = -5, so the cost is met.
        /// The first unmet cost returns false, and an empty cost list returns true. The same
        /// resource listed twice is checked against the full inventory both times.
        /// </summary>
        private bool HasResourcesToStartZoneOccupation(int unit)
        {
            Queue<ResourceAmount> wantedResources = new();
            var claimZoneCosts = assetService.GetSettings().resources.claimZoneCosts;
            for (int i = 0, iMax = claimZoneCosts.Length; i < iMax; i++)
            {
                wantedResources.Enqueue(claimZoneCosts[i]);
            }

            var slotInventory = entityManagerService.GetInterWorld().GetSlotBasedInventoryComponent(unit);
            while (wantedResources.Count > 0)
            {
                var claimResource = wantedResources.Dequeue();
                int claimAmount = claimResource.Amount;
                for (int j = 0, jMax = slotInventory.slotCount; j < jMax; j++)
                {
                    var slotData = slotInventory.GetSlotData(j);
                    if(slotData.ResourceID == claimResource.ResourceID)
                    {
                        claimAmount -= slotData.Amount;
                        if (claimAmount <= 0)
                        {
                            break;
                        }
                    }
                }

                if (claimAmount > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// If a fresh search around the position finds a placement, the preview moves there.
        /// Otherwise an existing preview within 75 units of the position is kept and true is
        /// returned; anything else destroys the preview. A negative zone ID, a living zone or one
        /// that already has a landing stage always destroys it.
        /// </summary>
        public bool CanSettle(int zoneID, Vector3 position)
        {
            if (IsSettlingPossible(zoneID))
            {
                if(CanSettle(zoneID, position, out var previewData))
                {
                    ShowLandingStagePreviewAtPosition(previewData.position, previewData.rotation);
                    return true;
                }
                
                if (landingStagePreviewEntity != 0)
                {
                    var tc = entityManagerService.GetMiscWorld().GetTransformComponent(landingStagePreviewEntity);
                    if (Vector3.Distance(tc._position, position) <= SETTLE_CHECK_DISTANCE)
                    {
                        return true;
                    }
                }
            }            
            DestroyLandingStagePreview();
            return false;
        }

        /// <summary>
        /// Tries positions in order and moves the preview to the first that yields a placement.
        /// Unlike the single-position overload, a failure destroys the preview even when it is
        /// close.
        /// </summary>
        public bool CanSettle(int zoneID, List<Vector3> positions)
        {
            if (IsSettlingPossible(zoneID))
            {
                for (int i = 0, iMax = positions.Count; i < iMax; i++)
                {
                    if (CanSettle(zoneID, positions[i], out var previewData))
                    {
                        ShowLandingStagePreviewAtPosition(previewData.position, previewData.rotation);
                        return true;
                    }
                }
            }

            DestroyLandingStagePreview();
            return false;
        }

        /// <summary>
        /// Settling needs a non-negative zone ID, zone metadata that is not alive, and no
        /// constructed landing stage in that zone.
        /// </summary>
        private bool IsSettlingPossible(int zoneID)
        {
            return zoneID >= 0 && !zoneService.GetZoneMetaData(zoneID).IsAlive() && zoneQueryService.GetConstructedBuildingAmount(zoneID, ModIndexAccess.building_landingStage) == 0;
        }

        /// <summary>
        /// Casts 12 rays, 30 degrees apart and 75 units long, from the grid-snapped position,
        /// sampling ground type every 1.5 cells. Ground of a type ordered before Bio ends a ray.
        /// None or Desert samples are counted, and once three are counted the next sample becomes a
        /// candidate. The candidate closest to the start over all rays is then placement-checked at
        /// the zone's plateau height.
        /// </summary>
        private bool CanSettle(int zoneID, Vector3 position, out ( Vector3 position, Quaternion rotation ) previewData)
        {
            int gridSize = gridService.CellSize();
            position = gridService.SnapToGrid(position);
            Vector3 checkDirection = Vector3.forward;
            float distToZoneCenter = SETTLE_CHECK_DISTANCE;
            // With a cell size of 5 the step is 7.5. A ray then samples offsets 0, 7.5, ... up to
            // 75, eleven points, before distToZoneCenter reaches 0 and the next ray starts.
            float checkStep = gridSize * 1.5f;
            int angle = 0;

            GroundType groundTypeAtPoint;
            Vector3 currentPos = position, bestCheckPos = Vector3.zero, bestCheckDirection = Vector3.zero;
            float minDist = float.MaxValue;

            // Counts None and Desert samples on the current ray. It is reset only when a new ray
            // starts, not by valid ground in between.
            int invalidPositionsInARow = 0;
            
            // Debug rays are editor visualization only and do not affect the result.
            Debug.DrawRay(position, checkDirection * distToZoneCenter, UnityEngine.Color.red);
            
            while (angle < 360)
            {
                //the searching algorithm
                if(invalidPositionsInARow < 3)
                {
                    groundTypeAtPoint = terrainService.GetGroundTypeAtPoint(currentPos);
                    if (groundTypeAtPoint == GroundType.None ||
                        groundTypeAtPoint == GroundType.Desert)
                    {
                        invalidPositionsInARow++;
                    }
                    else if (groundTypeAtPoint < GroundType.Bio)
                    {
                        distToZoneCenter = 0;
                    }
                }
                else
                {
                    // A candidate closer than the best so far is stored and ends the ray. One that
                    // is not closer lets the ray keep walking, but later samples on it are even
                    // farther away, so each ray contributes at most its first candidate.
                    float dist = Vector3.Distance(currentPos, position);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        bestCheckPos = currentPos;
                        bestCheckDirection = checkDirection;
                        distToZoneCenter = 0;
                    }
                }

                //scanning logic
                if (distToZoneCenter <= 0f)
                {
                    // Returning to the start and rotating the direction by 30 degrees begins the
                    // next ray; the loop ends once the twelfth ray brings angle to 360.
                    distToZoneCenter = SETTLE_CHECK_DISTANCE;
                    currentPos = position;
                    angle += ANGLE_STEP;
                    checkDirection = Quaternion.AngleAxis(ANGLE_STEP, Vector3.up) * checkDirection;
                    invalidPositionsInARow = 0;
                    Debug.DrawRay(position, checkDirection * distToZoneCenter, UnityEngine.Color.red);
                }
                else
                {
                    currentPos += checkDirection * checkStep;
                    distToZoneCenter -= checkStep;
                }
            }

            // minDist stays at float.MaxValue when no ray collected three None or Desert samples;
            // the method then returns false with a zero preview.
            if (minDist < float.MaxValue)
            {
                bestCheckPos.y = zoneService.GetZonePlateauHeight(zoneID);
                if (DoLandingStagePlacementCheck(bestCheckPos, bestCheckDirection, checkStep, out var previewData_))
                {
                    previewData = previewData_;
                    return true;
                }
            }

            previewData = (Vector3.zero, Quaternion.identity);
            return false;
        }

        /// <summary>
        /// Steps back one step from the candidate and tries up to three points along the ray, at
        /// -1, 0 and +1 steps. The building service snaps the landing stage using its ground
        /// requirement component. The first point keeps the caller's plateau height, later points
        /// take the terrain height, and the first successful snap is returned.
        /// </summary>
        private bool DoLandingStagePlacementCheck(Vector3 currentPos, Vector3 checkDirection, float step, out ( Vector3 position, Quaternion rotation ) previewData)
        {
            assetService.GetEntityDefinition(ModIndexAccess.building_landingStage).GetComponent<GroundRequirmentComponent>(out var grreq);
            currentPos -= checkDirection * step;

            for (int i = 0, iMax = 3; i < iMax; i++)
            {
                if (buildingService.TrySnapBuildingToValidPlacementPosition(currentPos, Quaternion.identity, grreq, out var previewdataTemp))
                {
                    Debug.DrawRay(currentPos,Vector3.up * 10, UnityEngine.Color.green);
                    Debug.DrawRay(currentPos,previewdataTemp.rotation * Vector3.forward, UnityEngine.Color.green);
                    previewData = previewdataTemp;
                    return true;
                }

                currentPos += checkDirection * step;
                currentPos.y = terrainService.GetHeight(new Vector2(currentPos.x, currentPos.z));
            }
            previewData = (Vector3.zero, Quaternion.identity);
            return false;
        }

        /// <summary>
        /// Creates the preview once from the cached definition, copying only its transform,
        /// visuals, definition, info and grid-size components into a five-slot array. It then adds
        /// allied highlighting and a building mode component marked as a landing-stage preview. On
        /// every call, new or existing, the position and rotation are set through
        /// TransformComponent with the misc world.
        /// </summary>
        void ShowLandingStagePreviewAtPosition(Vector3 position, Quaternion rotation)
        {
            var miscWorld = entityManagerService.GetMiscWorld();
            if (landingStagePreviewEntity == 0)
            {
                var components = new object[5];
                int index = 0;
                foreach (var component in landingStageDefinition.Components)
                {
                    var t = component.GetType();
                    if (t == typeof(TransformComponent) ||
                        t == typeof(VisualsComponent) ||
                        t == typeof(EntityDefinitionComponent) ||
                        t == typeof(EntityInfoComponent) ||
                        t == typeof(GridSizeComponent))
                    {
                        components[index] = component;
                        index++;
                    }
                }

                landingStagePreviewEntity = entityManagerService.CreateEntityFromComponents(miscWorld, components, 4ul, false);
                ref var hc = ref miscWorld.AddHighlightingComponent(landingStagePreviewEntity);
                hc.alpha = 1f;
                hc.color = HighlightingComponent.HighlightingColor.Allied;
                ref var bmc = ref miscWorld.AddBuildingModeComponent(landingStagePreviewEntity);
                bmc.isLandingStagePreview = true;
            }
                
            ref TransformComponent tc = ref miscWorld.GetTransformComponent(landingStagePreviewEntity);
            tc.SetPosition(landingStagePreviewEntity, position, miscWorld);
            tc.SetRotation(landingStagePreviewEntity, rotation, miscWorld);
        }

        /// <summary>
        /// Marks the entity for destruction instead of deleting it immediately and clears the ID at
        /// once, so the next show creates a fresh preview.
        /// </summary>
        public void DestroyLandingStagePreview()
        {
            if(landingStagePreviewEntity != 0)
            {
                var miscWorld = entityManagerService.GetMiscWorld();
                entityManagerService.MarkEntityForDestruction(miscWorld, landingStagePreviewEntity);
                landingStagePreviewEntity = 0;
            }
        }

        /// <summary>
        /// Empties the previous list, which also empties it for anyone holding it from
        /// GetSpecificZonesToOccupy. The caller's list is then stored by reference, so passing the
        /// list already stored leaves it empty.
        /// </summary>
        public void SetSpecificZonesToOccupy(List<int> zones)
        {
            ClearSpecificZonesToOccupy();
            serviceData.specificZonesToOccupy = zones;
        }

        public List<int> GetSpecificZonesToOccupy()
        {
            return serviceData.specificZonesToOccupy;
        }

        public void ClearSpecificZonesToOccupy()
        {
            // Needs serviceData and its list to exist; OnSaveGameLoaded creates the list when
            // loaded data lacks one.
            serviceData.specificZonesToOccupy.Clear();
        }

        /// <summary>
        /// Applies only during the tutorial. Occupation is locked when the preview stands in a zone
        /// outside a non-empty list of zones to occupy, or when the LockZoneOccupation global
        /// variable equals 1. A null or empty list places no zone restriction.
        /// </summary>
        public bool IsZoneOccupationLockedByTutorial()
        {
            if (gameDirectorService.IsTutorialActive())
            {
                if (landingStagePreviewEntity != 0)
                {
                    var landingStagePosition = entityManagerService.GetMiscWorld().GetTransformComponent(landingStagePreviewEntity)._position;
                    var zoneID = zoneService.GetZoneAtPosition(landingStagePosition);
                    var specificZonesToOccupy = GetSpecificZonesToOccupy();
                    if(specificZonesToOccupy != null && specificZonesToOccupy.Count > 0)
                    {
                        if (!specificZonesToOccupy.Contains(zoneID))
                        {
                            return true;
                        }
                    }
                }

                if (eventService.GetGlobalVariable("LockZoneOccupation") == 1)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsLockedByTutorial(string globalVariable)
        {
            // The same rule for any global variable: locked only while the tutorial is active and
            // the variable equals exactly 1.
            return gameDirectorService.IsTutorialActive() && eventService.GetGlobalVariable(globalVariable) == 1;
        }

        /// <summary>
        /// Returns the first match in a fixed priority: missing workers, then the zone states
        /// drought, sickness, sandstorm and sanded, then missing requirements, then limit reached.
        /// It returns null when none applies, and tag checks choose the icon and text variants for
        /// the worker and requirement cases.
        /// </summary>
        public UIWarningData? GetMostImportantWarning(EZEcsWorld zoneWorld, int entity, BuildingWarningComponent warningComponent)
        {
            if (warningComponent.HasNoWorkers())
            {
                if (zoneWorld.HasTagAll(entity, 140737488355329ul))
                {
                    return new(UserInterface.UIData.UIIcons.GetIconSprite("noBuilders"), false, -1765230747, -686857385);
                }
                return new (UserInterface.UIData.UIIcons.GetIconSprite("noWorkers"), false, -1501021812, -1998308668);
            }
            
            if (warningComponent.HasZoneStateDrought())
            {
                // Zone-state warnings take their icon and text hashes from the UI data for that
                // enum value. The second argument is true for drought, sickness and sandstorm and
                // false for sanded.
                var ewi = uiDataService.GetUIDataForEnum<ZoneState.ZoneState>((uint)ZoneState.ZoneState.Drought);
                return new (assetService.GetSprite(ewi.iconHash), true, ewi.nameLocaHash, ewi.descriptionLocaHash);
            }
            if (warningComponent.HasZoneStateSickness())
            {
                var ewi = uiDataService.GetUIDataForEnum<ZoneState.ZoneState>((uint)ZoneState.ZoneState.Sickness);
                return new (assetService.GetSprite(ewi.iconHash), true, ewi.nameLocaHash, ewi.descriptionLocaHash);
            }
            if (warningComponent.HasZoneStateSandstorm())
            {
                var ewi = uiDataService.GetUIDataForEnum<ZoneState.ZoneState>((uint)ZoneState.ZoneState.Sandstorm);
                return new (assetService.GetSprite(ewi.iconHash), true, ewi.nameLocaHash, ewi.descriptionLocaHash);
            }
            if (warningComponent.HasZoneStateSanded())
            {
                var ewi = uiDataService.GetUIDataForEnum<ZoneState.ZoneState>((uint)ZoneState.ZoneState.Sanded);
                return new (assetService.GetSprite(ewi.iconHash), false, ewi.nameLocaHash, ewi.descriptionLocaHash);
            }            
            
            if (warningComponent.HasMissingRequirements())
            {
                if (zoneWorld.HasTagAll(entity, 70368744177665ul))
                {
                    return new (UserInterface.UIData.UIIcons.GetIconSprite("limitReached"), false, -1814792180, -1378240932);
                }
                if (zoneWorld.HasTagAll(entity, 17592186044417ul))
                {
                    // For this tag, a recipe with a single corpse input produces no
                    // missing-requirements warning here, and evaluation falls through to the
                    // limit-reached check below.
                    bool isCorpseCleaner = false;
                    if (zoneWorld.HasConvertResourcesComponent(entity, out var convertResComp))
                    {
                        if (convertResComp.currentRecipe.inputResources.Length == 1 && convertResComp.currentRecipe.inputResources[0].ResourceID.IsCorpse())
                        {
                            isCorpseCleaner = true;
                        }
                    }

                    if(!isCorpseCleaner)
                    {
                        return new (UserInterface.UIData.UIIcons.GetIconSprite("missingRequirements"), false, -550507849, -1272802307);
                    }
                }
                else if (zoneWorld.HasTagAll(entity, 35184372088833ul))
                {
                    // For this tag, an entity with a SpawnEntityComponent reports limit reached
                    // instead of an empty work area.
                    if(zoneWorld.HasSpawnEntityComponent(entity))
                    {
                        return new (UserInterface.UIData.UIIcons.GetIconSprite("limitReached"), false, -1814792180, -1378240932);
                    }
                    return new (UserInterface.UIData.UIIcons.GetIconSprite("emptyWorkArea"), false, 645992719, -116751347);
                }
                else
                {
                    return new (UserInterface.UIData.UIIcons.GetIconSprite("missingRequirements"), false, -278572862, -1984776822);
                }
            }
            if (warningComponent.HasLimitReached())
            {
                return new (UserInterface.UIData.UIIcons.GetIconSprite("limitReached"), false, -2041284133, 1044610057);
            }

            return null;
        }
    }
}
