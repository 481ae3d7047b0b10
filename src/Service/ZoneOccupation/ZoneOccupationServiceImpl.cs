/*
 * Drives the flow of occupying a zone with a unit. StartZoneOccupationMode places a landing stage
 * at the preview position, hides the HUD, pauses the game and animates the camera toward the zone;
 * when the animation ends, the camera is bounded to the zone, the occupy view opens, town-center
 * building mode starts and finished buildings are watched. A finished building with a
 * TownCenterComponent ends the mode successfully, registering the zone for the player and moving
 * the unit's inventory into it, while CancelOccupationMode destroys the landing stage and ends the
 * mode unsuccessfully. A zone the player holds that is not alive gets the inventory at once and
 * skips the rest.
 */
using System.Threading.Tasks;
using Systems;
using UserInterface;
using Leopotam.EcsLite;
using Framework.Services;
using Service.Building;
using Service.Asset;
using Service.EntityManager;
using System;
using Service.Terrain;
using Service.IngameUI;
using Service.Zone;
using Service.InventoryTransfer;
using Service.EventService;
using Service.Data;
using Service.GameplayCamera;
using Service.CameraAnimation;
using Service.GameTime;
using Service.UI;

namespace Service.ZoneOccupation
{
    [global::Generator.EZService]
    public partial class ZoneOccupationServiceImpl : IZoneOccupationService
    {
        private object data;

        [InjectService] private ITerrainService terrainService;
        [InjectService] private IGameplayCameraService gameplayCameraService;
        [InjectService] private ICameraAnimationService cameraAnimationService;
        [InjectService] private IGameTimeService gametimeService;
        [InjectService] private IUIService uiService;
        [InjectService] private IBuildingService buildingService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IZoneService zoneService;
        [InjectService] private IInventoryTransferService inventoryTransfer;
        [InjectService] private IEventService eventService;
        [InjectService] private IDataService dataService;

        private int unitEntity;
        private int currentZoneID;

        private TerrainData.ZoneData zoneData;
        /// <summary>
        /// The camera bound radius is halfZoneSize times this factor; a halfZoneSize of 100 gives a
        /// radius of 90.
        /// </summary>
        private const float radiusFactor = 0.9f;

        /// <summary>
        /// Guards against a second start, a late camera callback and a cancel with nothing running.
        /// </summary>
        private bool isZoneOccupationModeActive = false;

        private int landingStageEntity;

        /// <summary>
        /// Ending the mode restores the player's speed only if the game was running when the mode
        /// began.
        /// </summary>
        private bool wasPausedWhenStarted;

        public async Task InitializeAsync()
        {
            data = new object();
            await Task.Yield();
        }

        public void StartZoneOccupationMode(int zoneID, int fromEntity)
        {
            if (isZoneOccupationModeActive)
            {
                return;
            }

            // The new stage takes its position and rotation from the landing-stage preview entity
            // in the misc world.
            var landingStage = entityManager.GetMiscWorld().GetTransformComponent(IngameUIServiceImpl.landingStagePreviewEntity);

            isZoneOccupationModeActive = true;
            unitEntity = fromEntity;

            currentZoneID = zoneID;
            world = entityManager.GetZoneWorld(currentZoneID);

            buildingService.CreateBuilding(
                world,
                global::Data.ModIndexAccess.building_landingStage,
                landingStage._position,
                landingStage._rotation,
                doUX: false);

            var zoneMetaData = zoneService.GetZoneMetaData(zoneID);
            // In this case the unit's inventory goes straight to the zone and the mode ends
            // unsuccessfully, before the camera step or the pause.
            if (zoneMetaData.IsZoneOccupiedByPlayer() && !zoneMetaData.IsAlive())
            {
                TransferResourcesFromUnitToZone();
                OnEndZoneOccupationMode(successful: false);
                return;
            }

            zoneData = terrainService.GetTerrainData().zoneData[currentZoneID];

            // t is 1 - 0.8 = 0.2, so the target lies a fifth of the way from the dolly to the zone
            // centre: a dolly at (0,0,0) and a centre of (100,50) give (20,0,10).
            var targetPosition = UnityEngine.Vector3.Lerp(
                gameplayCameraService.GetCurrentCameraDollyPosition(),
                new UnityEngine.Vector3(zoneData.center.x, 0, zoneData.center.y),
                1 - 0.8f);

            uiService.CloseView(CanvasType.Ingame, "HUD");
            // Rotation and tilt stay as they are; the callback gets the zone data captured here.
            cameraAnimationService.StartCameraAnimation(
                targetPosition,
                0f,
                gameplayCameraService.GetCurrentCameraDollyRotation(),
                gameplayCameraService.GetCurrentCameraTilt(),
                1f,
                () => OnCameraAnimationFinished(zoneData));

            // Pausing happens after the animation starts; an already paused game is left alone,
            // and that fact is recorded.
            var currentGameSpeed = gametimeService.GetGameSpeed();
            if (currentGameSpeed == GameTime.GameSpeedEnum.Paused)
            {
                wasPausedWhenStarted = true;
            }
            else
            {
                gametimeService.SetGameSpeed(GameTime.GameSpeedEnum.Paused, false);
                wasPausedWhenStarted = false;
            }
        }

        private void OnCameraAnimationFinished(TerrainData.ZoneData zoneData)
        {
            // The mode may have been cancelled while the camera moved; in that case nothing is set
            // up.
            if (!isZoneOccupationModeActive)
            {
                return;
            }
            gameplayCameraService.SetCameraRadiusBounds(
                new GameplayCamera.GameplayCameraServiceImpl.CameraRadiusBounds
                {
                    center = new UnityEngine.Vector3(zoneData.center.x, 0, zoneData.center.y),
                    radius = zoneData.halfZoneSize * radiusFactor
                });

            uiService.OpenView(CanvasType.Ingame, "OccupyZone");
            buildingService.StartBuildingMode(global::Data.ModIndexAccess.building_townCenter);
            
            buildingService.GetNearestBuildingInWorld(world, global::Data.ModIndexAccess.building_landingStage, zoneData.center, out landingStageEntity);

            // Subscribe after OccupyZone is open to ensure we close OccupyZone before HUD gets opened
            buildingService.GetNewBuildingFinishedObservable().SubscribeTo(this, OnBuildingFinished);
        }

        /// <summary>
        /// Called for every finished building while subscribed; only a building whose definition
        /// has a TownCenterComponent ends the mode, and others are ignored.
        /// </summary>
        private void OnBuildingFinished(int buildingEntity)
        {
            // The world is taken from the packed entity itself rather than from the stored world
            // field.
            var world = EcsWorld.GetPackedWorld(buildingEntity) as global::Components.EZEcsWorld;
            var entityDefinitionID = world.GetEntityDefinitionComponent(buildingEntity).entityDefinitionID;
            var entityDefinition = assetService.GetEntityDefinition(entityDefinitionID);

            if (entityDefinition.HasComponent<Components.TownCenterComponent>())
            {
                OnEndZoneOccupationMode(true);
            }
        }

        public bool IsZoneOccupationModeActive()
        {
            return isZoneOccupationModeActive;
        }

        private void OnEndZoneOccupationMode(bool successful)
        {
            // Drops the building-finished subscription made with this service as owner, so later
            // buildings no longer end the mode.
            dataService.UnsubscribeAll(this);

            // Success handling runs before the occupy view closes and building mode stops.
            if (successful)
            {
                OnSuccessfullOccupation(currentZoneID);
            }

            uiService.EscapeView(CanvasType.Ingame, "OccupyZone");
            buildingService.StopBuildingMode();
            gameplayCameraService.ClearCameraRadiusBounds();

            isZoneOccupationModeActive = false;

            if (!wasPausedWhenStarted)
            {
                gametimeService.ResetToLastPlayerSetGameSpeed();
            }
        }

        public void CancelOccupationMode()
        {
            if (!IsZoneOccupationModeActive())
            {
                return;
            }

            // The stage created for this session is looked up as the nearest landing stage to the
            // zone centre and destroyed.
            buildingService.GetNearestBuildingInWorld(world, global::Data.ModIndexAccess.building_landingStage, zoneData.center, out landingStageEntity);
            entityManager.MarkEntityForDestruction(world, landingStageEntity);

            OnEndZoneOccupationMode(successful: false);
        }

        /// <summary>
        /// The zone is added to the player zone list only if it is missing, and MarkDirty is called
        /// only then, so this step adds no duplicates.
        /// </summary>
        private void OnSuccessfullOccupation(int zoneID)
        {
            var allPlayerZones = zoneService.GetAllPlayerZones();
            if (!allPlayerZones.Value.Contains(zoneID))
            {
                allPlayerZones.ValueRef.Add(zoneID);
                allPlayerZones.MarkDirty();
            }

            var zoneMetaData = zoneService.GetZoneMetaData(zoneID);
            zoneMetaData.SetZoneAsOccupiedByPlayer(true);

            // Only the first unlock event chain is triggered, and none when the array is empty.
            if (zoneMetaData.unlockEventData.Length > 0)
            {
                eventService.TriggerZoneEventChain(zoneMetaData.unlockEventData[0].zoneUnlockEvent, zoneID);
            }

            TransferResourcesFromUnitToZone();

            var notificationHighlightData = new UserInterface.UIView_NotificationHighlightData
            {
                titleLocaKey = -1078764975,
                audioHash = 763331449
            };
            uiService.OpenView(CanvasType.Ingame, "NotificationHighlight", notificationHighlightData);
        }

        /// <summary>
        /// Moves every slot with a positive amount into currentZoneID with statistics written, so
        /// currentZoneID and unitEntity must be set first, as StartZoneOccupationMode does.
        /// </summary>
        private void TransferResourcesFromUnitToZone()
        {
            unitWorld = EcsWorld.GetPackedWorld(unitEntity) as global::Components.EZInterWorld;
            var inventoryComponent = unitWorld.GetSlotBasedInventoryComponent(unitEntity);
            var count = inventoryComponent.slotCount;
            var writeToStatistics = true;
            for (var slot = 0; slot < count; slot++)
            {
                var resource = inventoryComponent.GetSlotData(slot);

                if (resource.Amount > 0)
                {
                    inventoryTransfer.SlotToZone(unitEntity, slot, currentZoneID, resource.Amount, writeToStatistics);
                }
            }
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

        /// <summary>
        /// Nothing about occupation mode is restored from a save here.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }
    }
}
