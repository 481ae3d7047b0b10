/*
 * Builds a new game session from the session options; it is a game state that runs before
 * SessionGS. PreEnter calls OnNewSession on every registered service and hands the options to the
 * session options service. OnEnterAsync then seeds the random generator and generates the map and
 * terrain. It goes on to create the ECS worlds and their coarse grids, initialize services in a
 * fixed order, spawn resource slots and, unless disabled, ruins, scrap and trees, and build the
 * navmesh. Finally it places the bus and applies the optional session settings. PostEnter aims the
 * camera at the stored bus position and switches to SessionGS, while startup progress is reported
 * to the map generation service as a sequence of steps ending with Complete on exit.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using Framework.Services;
using Service.Asset;
using SharedData.Data.RuinSets;
using Leopotam.EcsLite;
using Service.Terrain;
using Service.GameDirector;
using Service.Worker;
using Service.UITutorial;
using Service.Settler;
using Service.Expedition;
using Service.Technology;
using Utils;
using Service.MapGeneration;
using Service.GameplayCamera;

using Service.POI;
using Components;
using static Service.POI.POIServiceData;
using Service.ZoneState;
using Service.GraphLogic;
using Service.CoarseGrid;
using Stopwatch = System.Diagnostics.Stopwatch;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using UnityEngine.InputSystem;

/// <summary>
/// Loads all required data and prepares the world for a new simulation
/// </summary>
namespace Gamestate
{
    public partial class CreateSessionGS : EZ2GameState<Data.SessionOptions>
    {
        // Services
        [InjectService]
        private Service.EntityManager.IEntityManagerService entityManager;
        [InjectService]
        private Service.Asset.IAssetService assetService;
        [InjectService]
        private Service.Data.IDataService dataService;
        [InjectService]
        Service.ZoneInventory.IZoneInventoryService zoneInventory;
        [InjectService]
        private Service.Terrain.ITerrainService terrainService;
        [InjectService]
        private Service.POI.IPOIService poiService;
        [InjectService]
        private Service.Zone.IZoneService zoneService;
        [InjectService]
        private Service.Sector.ISectorService sectorService;
        [InjectService]
        private Service.CustomizableUI.ICustomizableUIService customizableUIService;
        [InjectService]
        private Service.Pathfinding.IPathfindingService pathfindingService;
        [InjectService]
        private Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
        [InjectService]
        private Service.GraphLogic.IGraphLogicService graphLogicService;
        [InjectService]
        private Service.EventService.IEventService eventService;
        [InjectService]
        private Service.FluffRequest.IFluffRequestService fluffRequestService;
        [InjectService]
        private Service.ZoneState.IZoneStateService zoneStateService;
        [InjectService]
        private Service.CoarseGrid.ICoarseGridService coarseGridService;
        [InjectService]
        private Service.ZoneConsumption.IZoneConsumptionService zoneConsumptionService;
        [InjectService]
        private Service.ResourceShortage.IResourceShortageService resourceShortageService;
        [InjectService]
        private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;
        [InjectService]
        private Service.ZoneSpecialization.IZoneSpecializationService zoneSpecializationService;
        [InjectService]
        private Service.Settler.ISettlerService settlerService;
        [InjectService]
        private Service.ECSFilter.IECSFilterService ecsFilterService;
        [InjectService]
        private Service.MapGeneration.IMapGenerationService mapGenerationService;
        [InjectService]
        private Service.GameDirector.IGameDirectorService gameDirectorService;
        [InjectService]
        private Service.VisualEffects.IVisualEffectsService visualEffectsService;
        [InjectService]
        private Service.Radiation.IRadiationService radiationService;
        [InjectService]
        private Service.ZoneHappiness.IZoneHappinessService zoneHappinessService;
        [InjectService]
        private Service.ZoneHealth.IZoneHealthService zoneHealthService;
        [InjectService]
        private Service.Grid.IGridService gridService;
        [InjectService]
        private Service.Worker.IWorkerService workerService;
        [InjectService]
        private Service.Expedition.IExpeditionService expeditionService;
        [InjectService]
        private Service.Audio.IAudioService audioService;
        [InjectService]
        private Service.Technology.ITechnologyService technologyService;
        [InjectService]
        private Service.AutoSave.IAutoSaveService autoSaveService;
        [InjectService]
        private Service.GlobalNotifications.IGlobalNotificationService globalNotificationService;
        [InjectService]
        private Service.UITutorial.IUITutorialService uiTutorialService;
        [InjectService]
        private Service.SessionOptions.ISessionOptionsService sessionOptionsService;
        [InjectService]
        private Service.FogOfWar.IFogOfWarService fogOfWarService;
        [InjectService]
        private Service.Statistics.IStatisticsService statisticsService;

        /// <summary>
        /// World position of the bus, read back from its transform in OnEnterAsync. PostEnter uses
        /// it to place the camera dolly, so it only holds a meaningful value after OnEnterAsync has
        /// run.
        /// </summary>
        private Vector3 busPosition;
        /// <summary>
        /// When true, OnEnterAsync skips CreateEntities entirely. That leaves out the zone ruin
        /// sets, intermediate ruin sets and bridges as well as scrap and trees, but fluff is still
        /// spawned.
        /// </summary>
        internal bool dontSpawnTreesAndScrub;

        public override void PreEnter()
        {
            base.PreEnter();
            // Marks the first startup step before any service is reset, so progress reporting
            // starts from Initialization.
            mapGenerationService.SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps.Initialization);
            TriggerOnNewSessionCall();
        }

        public override async Task OnEnterAsync()
        {
            await base.OnEnterAsync();
            Framework.Logger.Log("Entering " + this);

            audioService.EnterMusicMode(Service.Audio.IAudioService.MusicMode.Menu);

            // Seeds Unity's global random generator from the map seed. Later UnityEngine.Random
            // calls in this state, such as the extra vehicle's offset and rotation, then follow
            // the same sequence for the same seed and call order.
            Random.InitState(context.mapSeed);

            // Tutorials are skipped exactly when help texts are turned off in the options.
            uiTutorialService.ToggleSkipTutorials(!context.showHelpTexts);

            mapGenerationService.SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps.GenerateMapLayout);

            // Generates the full map layout on a 4096 by 4096 area. The result feeds terrain
            // creation, the zone metadata conversion and later the player start positions and the
            // map size used for the fog reveal.
            var generationResult = await mapGenerationService.GenerateMapLayout(assetService, new Vector2(4096, 4096), IMapGenerationService.GenerationSteps.All);

            // The terrain must exist before the zone count is read and before any zone center,
            // zone size or terrain size lookup below.
            await terrainService.CreateTerrain(generationResult);
            mapGenerationService.SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps.Services1);

            zoneInventory.InitZoneInventories();
            zoneProfessionService.InitZoneProfessionData();
            statisticsService.InitStatistics();

            // The zone count drives most of the per-zone setup below. The entity worlds are
            // created from it here, and the world loop that follows depends on those worlds
            // existing.
            var zoneCount = zoneService.GetZoneCount();
            entityManager.CreateWorldsAndZoneData(zoneCount);

            zoneStateService.InitZones(zoneCount);
            // Initializes zone metadata from the generated zones by index, so generated zone i
            // maps to zone ID i.
            ConvertZoneDefinitionMetaData(generationResult.zones);

            // Resource slots are spawned from the zone metadata, so this must follow the
            // conversion above.
            CreateResourceSlots();

            // Collects one grid setup per ECS world in world order, so the list order matches the
            // order of EcsWorld.worlds.
            List<GridSetupData> allGridSetupData = new List<GridSetupData>();
            for (int i = 0; i < EcsWorld.worlds.Length; ++i)
            {
                var entry = EcsWorld.worlds[i];
                // The loop stops at the first null slot, so only worlds packed at the front of the
                // array get a grid; a world of any other type in that range adds no entry.
                if (entry is null)
                    break;


                // Zone and vegetation worlds get a grid centered on their zone, with 16 cells per
                // axis and a side of twice the half zone size rounded up. For example,
                // halfZoneSize 100.3 gives 200.6 and a grid size of 201.
                if (entry is EZEcsWorld zoneEntry)
                {
                    GridSetupData zoneGridSetupData = new GridSetupData();
                    zoneGridSetupData.cellCountPerAxis = GridSetupData.CellCountPerAxis._16;
                    var zoneCenterPosition = zoneService.GetZoneCenterPosition(zoneEntry.ZoneID);
                    zoneGridSetupData.gridOrigin = new GridSetupData.Origin(zoneCenterPosition.x, zoneCenterPosition.z);
                    zoneGridSetupData.gridSize = Mathf.CeilToInt(terrainService.GetTerrainData().zoneData[zoneEntry.ZoneID].halfZoneSize * 2);
                    allGridSetupData.Add(zoneGridSetupData);
                }
                else if (entry is EZVegetationWorld vegetationEntry)
                {
                    GridSetupData zoneGridSetupData = new GridSetupData();
                    zoneGridSetupData.cellCountPerAxis = GridSetupData.CellCountPerAxis._16;
                    var zoneCenterPosition = zoneService.GetZoneCenterPosition(vegetationEntry.ZoneID);
                    zoneGridSetupData.gridOrigin = new GridSetupData.Origin(zoneCenterPosition.x, zoneCenterPosition.z);
                    zoneGridSetupData.gridSize = Mathf.CeilToInt(terrainService.GetTerrainData().zoneData[vegetationEntry.ZoneID].halfZoneSize * 2);
                    allGridSetupData.Add(zoneGridSetupData);
                }
                else if (entry is EZInterWorld interEntry)
                {
                    // Inter and misc worlds span the whole terrain from origin 0,0, using the
                    // larger of the terrain's x and y size rounded up. A 4096 by 3000 terrain
                    // gives a grid size of 4096.
                    GridSetupData interGridSetupData = new GridSetupData();
                    interGridSetupData.cellCountPerAxis = GridSetupData.CellCountPerAxis._16;
                    interGridSetupData.gridOrigin = new GridSetupData.Origin(0, 0);
                    Vector4 terrainSize = terrainService.GetTerrainSize();
                    interGridSetupData.gridSize = Mathf.CeilToInt(Mathf.Max(terrainSize.x, terrainSize.y));
                    allGridSetupData.Add(interGridSetupData);
                }
                else if (entry is EZMiscWorld miscEntry)
                {
                    GridSetupData miscGridSetupData = new GridSetupData();
                    miscGridSetupData.cellCountPerAxis = GridSetupData.CellCountPerAxis._16;
                    miscGridSetupData.gridOrigin = new GridSetupData.Origin(0, 0);
                    Vector4 terrainSize = terrainService.GetTerrainSize();
                    miscGridSetupData.gridSize = Mathf.CeilToInt(Mathf.Max(terrainSize.x, terrainSize.y));
                    allGridSetupData.Add(miscGridSetupData);
                }
            }


            // Grids are set up once every world has its entry, before any entity is spawned into
            // those worlds.
            coarseGridService.Setup(allGridSetupData);

            fluffRequestService.Setup(zoneCount);

            zoneSpecializationService.Setup(zoneCount);

            workerService.InitializeAfterMapGeneration();

            gameplayCameraService.InitializeAfterMapGeneration();

            ecsFilterService.Setup();

            gridService.Setup();
            roadsService.InitializeZones();

            // Technology and seed unlock flags come straight from the options and are applied
            // before any entity is spawned.
            technologyService.UnlockBaseLineTechnologies(context.unlockAllTechnologies, context.unlockAllSeeds);

            globalNotificationService.InitGlobalNotificationsData();

            // These world references are used by CreateEntities, the bus spawn and
            // EvaluateSessionOptions, so they must be fetched before any of them.
            interWorld = entityManager.GetInterWorld();
            miscWorld = entityManager.GetMiscWorld();


            mapGenerationService.SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps.SpawnEntities);

            if (!dontSpawnTreesAndScrub)
                await CreateEntities();

            // Fluff is spawned whether or not CreateEntities ran.
            await terrainService.SpawnFluff();

            mapGenerationService.SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps.CreateNavmeshes);

            var terrainData = terrainService.GetTerrainData();
            // The navmesh is built from the terrain height map and data map after the static
            // entities are placed. Only the x component of the terrain size is passed as its
            // extent.
            await pathfindingService.SetupNavMesh(terrainData.heightmap, terrainData.Datamap, (int)terrainData.terrainSize.x, terrainData.maxHeight, false);


            // spawn bus
            generationResult.GeneratePlayerStartPositions();
            // The bus takes the first generated start position and rotation, and its height comes
            // from the terrain at that XZ point.
            var busStartPosition = generationResult.playerStartPositions[0];
            Vector3 busStartAbsolutePosition = busStartPosition.ToVector3XZ(terrainService.GetHeight(busStartPosition));
            var busStartRotation = generationResult.playerStartYRotations[0];
            // Within this state the bus is the only unit created with addStartResources set, so it
            // alone receives the difficulty-dependent start resources.
            int busEntity = CreateUnit(assetService.GetSettings().units.busID, assetService, entityManager, interWorld, context, busStartAbsolutePosition, busStartRotation, true);

            var busTransformComponent = interWorld.GetTransformComponent(busEntity);

            // The position is read back from the transform rather than taken from the requested
            // position, and is kept for PostEnter.
            busPosition = busTransformComponent._position;


            mapGenerationService.SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps.Services2);
            // One helper instance is shared by every TryBreathe call in this sequence, so whatever
            // state it keeps carries over from one step to the next.
            TimedYieldHelper yieldHelper = new TimedYieldHelper(500);


            zoneConsumptionService.InitZones();
            await yieldHelper.TryBreathe();

            resourceShortageService.InitZones();
            await yieldHelper.TryBreathe();

            radiationService.InitZones(zoneCount);
            await yieldHelper.TryBreathe();

            zoneHealthService.InitZones(zoneCount);
            await yieldHelper.TryBreathe();

            zoneHappinessService.InitZones(zoneCount);
            await yieldHelper.TryBreathe();

            settlerService.InitSettlerLifeCycleTimers(zoneCount);
            await yieldHelper.TryBreathe();

            // The sector count comes from the terrain data's sector zone list and is passed
            // together with the zone count.
            int sectorCount = terrainService.GetTerrainData().sectorZones.Count;
            gameDirectorService.InitServiceData(sectorCount, zoneCount);

            await yieldHelper.TryBreathe();


            graphLogicService.InitData(); // Create worlds before this service
            await yieldHelper.TryBreathe();


            eventService.InitData();
            // Initial events fire right after the event data is set up, before rendering, effects
            // and UI are initialized.
            eventService.TriggerInitialEvents();
            await yieldHelper.TryBreathe();

            terrainService.ApplyDetailMeshIDs();
            await yieldHelper.TryBreathe();

            renderService.PassMapDataToRenderer();
            await yieldHelper.TryBreathe();

            visualEffectsService.Init(sectorCount, zoneCount);
            await yieldHelper.TryBreathe();

            customizableUIService.InitCustomUIs();
            await yieldHelper.TryBreathe();

            terrainService.RecalculateGroundTypeBlocks();
            await yieldHelper.TryBreathe();

            audioService.Setup();
            await yieldHelper.TryBreathe();

            autoSaveService.CancelAutoSave();

            coarseGridService.RefreshGridTransformPtrs();
            await yieldHelper.TryBreathe();


            // Session options are applied last, once every service is initialized and the bus
            // exists, because the fog, POI, drought and bridge changes act on that state.
            EvaluateSessionOptions(busStartPosition, busStartRotation, busEntity, generationResult.runtimeSettings.mapSize);

        }

        /// <summary>
        /// Applies the optional settings in a fixed order: an extra vehicle near the bus, a full
        /// fog of war reveal, a permanent drought, and repaired bridges. The initial tech points
        /// are applied last and in every case.
        /// </summary>
        private void EvaluateSessionOptions(Vector2 busStartPosition, float busStartRotation, int busEntity, Vector2 mapSize)
        {
            if (context.spawnAdditionalVehicle)
            {
                // Builds the bus's forward direction on the XZ plane from its Y rotation, plus a
                // vector perpendicular to it.
                var busForwardVec = (Quaternion.Euler(0, busStartRotation, 0) * Vector3.forward).XZ();
                var busLeftVec = Vector2.Perpendicular(busForwardVec);
                float sideDistance = Random.Range(-1f, 1f);
                // A roll of exactly zero is replaced by a fixed positive value, so the sign used
                // below is well defined.
                if (sideDistance == 0)
                    sideDistance = 0.4436f;
                // Maps the roll from -1..1 to a distance of 10 to 15 on either side while keeping
                // its sign. A roll of 0.5 gives 2.5 + 10 = 12.5, and a roll of -0.5 gives -12.5.
                sideDistance = sideDistance * 5 + Mathf.Sign(sideDistance) * 10;
                float frontDistance = Random.Range(-0.5f, 0.5f);
                // The direction is the forward vector plus up to half a unit of sideways skew and
                // is not normalized. With sideDistance 12.5, frontDistance 0.2 and forward (0,1),
                // the perpendicular is (-1,0), the direction is (-0.2,1) and the offset is
                // (-2.5,12.5). A positive distance therefore places the buggy ahead of the bus and
                // a negative one behind it.
                Vector2 buggyDirVec = busForwardVec + busLeftVec * frontDistance;

                Vector2 buggyPositionXZ = busStartPosition + buggyDirVec * sideDistance;
                Vector3 buggyStartAbsolutePosition = buggyPositionXZ.ToVector3XZ(terrainService.GetHeight(buggyPositionXZ));
                // The buggy faces within 15 degrees of the bus's heading and gets no start
                // resources.
                float buggyStartRotation = busStartRotation + Random.Range(-15f, 15f);
                CreateUnit(assetService.GetSettings().units.buggyID, assetService, entityManager, interWorld, context, buggyStartAbsolutePosition, buggyStartRotation);
            }

            if (context.removeFogOfWar)
            {
                // The reveal radius is the map diagonal, centered on the world origin; a 4096 by
                // 4096 map gives about 5792.6.
                float mapDiagonalSize = Mathf.Sqrt(Vector2.Dot(mapSize, mapSize));
                fogOfWarService._RemoveFogOfWarForCircle(Vector3.zero, mapDiagonalSize, 0.01f);

                // Sets each zone's fog-removed flag after the global reveal, without firing discovery events.
                for (int i = 0, zoneCount = this.zoneService.GetZoneCount(); i < zoneCount; i++)
                {
                    zoneService.GetZoneMetaData(i).SetFogOfWarRemoved(false);
                }

                // Only POIs still in the undiscovered state are passed to OnPOIDiscovered, and all
                // others keep their current state.
                foreach ((int entity, var _) in ecsFilterService.GetPOIs())
                {
                    ref var poiComponent = ref interWorld.GetPOIComponent(entity);
                    if (poiComponent.poiState == SharedData.Data.POIs.POIState.UNDISCOVERED)
                        poiService.OnPOIDiscovered(entity, ref poiComponent);
                }
            }

            if (context.permanentDrought)
            {
                for (int i = 0, zoneCount = this.zoneService.GetZoneCount(); i < zoneCount; i++)
                {
                    // Every zone gets an active drought with 0 as the second argument, and the
                    // catastrophe global variable is set to 1.
                    zoneStateService.GetZoneStateData(i).SetDroughtActive(active: true, 0f);
                    eventService.SetGlobalVariable("ACatastropheIsActive", 1);
                }
            }

            if (context.bridgesAreRepaired)
            {
                // All bridges are completed with the bus entity passed along.
                poiService.AutoCompleteAllBridges(busEntity);
            }

            technologyService.ChangeTechpoints(context.initialTechPoints);
        }

        public override void PostEnter()
        {
            base.PostEnter();

            // Places the camera at the bus with rotation 22.5 and tilt 20 above their defaults and
            // zoom at 0, then passes control to SessionGS with a default context.
            gameplayCameraService.SetCameraDollyPosition(busPosition);
            gameplayCameraService.SetCameraDollyRotation(GameplayCameraServiceImpl.Settings.defaultRotation + 22.5f);
            gameplayCameraService.SetCameraTilt(GameplayCameraServiceImpl.Settings.defaultTilt + 20f);
            gameplayCameraService.SetCameraZoom(0.0f);

            gamestateService.SwitchTo<SessionGS>(default(SessionGS.Context));
        }
        public override async Task OnExitAsync()
        {
            await base.OnExitAsync();

            // Startup is marked complete only after the base exit has finished.
            mapGenerationService.SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps.Complete);
        }


        /// <summary>
        /// Spawns a unit from an entity definition into the given inter world, sets its position
        /// and a rotation about Y only, and returns the entity. If the entity has a slot based
        /// inventory, the inventory is initialized whether or not start resources are requested.
        /// When addStartResources is set, the resource set for the chosen difficulty is added slot
        /// by slot from index 0.
        /// </summary>
        public static int CreateUnit(int entityDefinitionID, IAssetService assetService, Service.EntityManager.IEntityManagerService entityManager, Components.EZInterWorld interWorld, Data.SessionOptions sessionOptions, Vector3 position, float yRotation, bool addStartResources = false)
        {
            EntityDefinition entityDefinition = assetService.GetEntityDefinition(entityDefinitionID);
            int unitEntity = entityManager.CreateEntityFromAsset(interWorld, entityDefinition, true);
            ref var transform = ref interWorld.GetTransformComponent(unitEntity);
            transform.SetPosition(unitEntity, position, interWorld);
            transform.SetRotation(unitEntity, Quaternion.Euler(0, yRotation, 0), interWorld);

            if (interWorld.HasSlotBasedInventoryComponent(unitEntity))
            {
                ref var inventory = ref interWorld.GetSlotBasedInventoryComponent(unitEntity);
                inventory.Init();

                if (addStartResources)
                {
                    Data.ResourceAmount[] startResources;

                    switch (sessionOptions.difficultyStartResources)
                    {
                        case Data.Difficulty.Easy:
                            {
                                startResources = assetService.GetSettings().resources.startResourcesEasy;
                                break;
                            }
                        case Data.Difficulty.Hard:
                            {
                                startResources = assetService.GetSettings().resources.startResourcesHard;
                                break;
                            }
                        // Medium shares the default branch, so any difficulty value not listed
                        // also gets the medium resource set.
                        case Data.Difficulty.Medium:
                        default:
                            {
                                startResources = assetService.GetSettings().resources.startResourcesMedium;
                                break;
                            }
                    }

                    // Fills slot i with start resource i and stops when either the slots or the
                    // resources run out. With 5 slots and 3 resources, slots 0 to 2 are filled and
                    // slots 3 and 4 stay as initialized; with 2 slots and 3 resources, the third
                    // resource is dropped.
                    for (int i = 0, slotCount = inventory.slotCount; i < slotCount; ++i)
                    {
                        if (i >= startResources.Length)
                            break;

                        inventory.AddToSlot(i, startResources[i]);
                    }

                }
            }
            return unitEntity;
        }

        /// <summary>
        /// Hands each zone's metadata to the generated zone with the same index for initialization.
        /// The zones array must hold at least as many entries as the zone service reports.
        /// </summary>
        private void ConvertZoneDefinitionMetaData(Service.Terrain.Zone[] zones)
        {
            var zoneCount = zoneService.GetZoneCount();
            for (int i = 0; i < zoneCount; i++)
            {
                var zoneMetaData = zoneService.GetZoneMetaData(i);
                zones[i].InitializeZoneMetaData(zoneMetaData);
            }
        }

        /// <summary>
        /// Spawns one entity per resource slot of each zone into that zone's world, placed at the
        /// slot's XZ position raised to the terrain height. Slots whose resource ID has no resource
        /// slot entity definition are skipped.
        /// </summary>
        void CreateResourceSlots()
        {
            var zoneCount = zoneService.GetZoneCount();
            for (int zoneID = 0; zoneID < zoneCount; ++zoneID)
            {
                var resourceSlots = zoneService.GetZoneMetaData(zoneID).resourceSlots;
                for (int i = 0, slotCount = resourceSlots.Length; i < slotCount; ++i)
                {
                    var slotData = resourceSlots[i];
                    var entityDef = assetService.GetResourceSlotEntityDefForResourceID(slotData.resourceID);
                    if (entityDef != null)
                    {
                        Vector2 slotPositionXZ = slotData.position;
                        float slotHeightOffsetBasedOnTerrain = terrainService.GetHeight(slotPositionXZ);
                        Vector3 slotAbsolutePosition = slotPositionXZ.ToVector3XZ(slotHeightOffsetBasedOnTerrain);
                        var zoneWorld = entityManager.GetZoneWorld(zoneID);
                        var entity = entityManager.CreateEntityFromAsset(zoneWorld, entityDef);
                        zoneWorld.GetTransformComponent(entity).SetPosition(entity, slotAbsolutePosition, zoneWorld);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the static map content in order: zone ruin sets, then intermediate area ruin
        /// sets, then bridge ruin sets, timing each part, and after that scrap and trees zone by
        /// zone. The logged overhead is the total time minus the three timed parts.
        /// </summary>
        private async Task CreateEntities()
        {
            Stopwatch stopWatch = new Stopwatch();
            Stopwatch stopWatch2 = new Stopwatch();
            stopWatch.Start();
            stopWatch2.Start();


            TimedYieldHelper yieldHelper = new TimedYieldHelper(500);


            await PlaceZoneRuinSets();

            stopWatch2.Stop();
            var ingameRuinSpawnTime = stopWatch2.ElapsedMilliseconds;
            stopWatch2.Restart();

            // Intermediate area ruin sets go into the inter world, using the helper shared with
            // the bridge spawn below.
            await poiService.SpawnRuinSets(interWorld, poiService.GetIntermediateAreaRuinSets(), yieldHelper);

            stopWatch2.Stop();
            var intermediateRuinSetsSpawnTime = stopWatch2.ElapsedMilliseconds;
            stopWatch2.Restart();

            // Bridge POIs from the river data are spawned at the bridge height taken from the
            // river settings.
            await poiService.SpawnRuinSets(interWorld, mapGenerationService.GetServiceData().riverData.bridgePOIs, mapGenerationService.GetSettings().riverSettings.GetBridgeHeight(), yieldHelper);


            stopWatch2.Stop();
            var bridgeSpawnTime = stopWatch2.ElapsedMilliseconds;
            stopWatch.Stop();
            var totalRuinTime = stopWatch.ElapsedMilliseconds;
            Debug.Log($"Ruinsets spawning took {stopWatch.ElapsedMilliseconds} ms (zone: {ingameRuinSpawnTime}, inter*: {intermediateRuinSetsSpawnTime}, bridges: {bridgeSpawnTime}, overhead: {totalRuinTime - bridgeSpawnTime - intermediateRuinSetsSpawnTime - ingameRuinSpawnTime})");


            var numZones = zoneService.GetZoneCount();
            for (int zoneID = 0; zoneID < numZones; zoneID++)
            {
                var zoneSize = zoneService.GetZoneSize(zoneID);
                // The water height depends on the zone's size and serves as the lower height bound
                // for both scrap and trees in that zone.
                var waterHeight = mapGenerationService.GetSettings().GetWaterPlaneHeight(zoneSize);

                await PlaceScrap(zoneID, waterHeight);
                await PlaceTreesAndPlants(zoneID, waterHeight);
            }

            // Allow other tasks to continue before returning
            await Task.Yield();
        }


        /// <summary>
        /// Places random scrap in the zone's vegetation world at each initial scrap position that
        /// is at or above the water height and passes the ground check with this flag set; any
        /// other position is skipped. It yields after a placement whose index is a multiple of
        /// 2000, and once more at the end.
        /// </summary>
        async Task PlaceScrap(int zoneID, float waterHeight)
        {
            HashSet<int> ScrapGroundFlags = new HashSet<int>()
            {
                (int)TerrainPatchGround.Forest,
                (int)TerrainPatchGround.FirstClassGround,
                (int) TerrainPatchGround.Lake,
                (int) TerrainPatchGround.Steep
            };

            var vegetationWorld = entityManager.GetVegetationWorld(zoneID);
            Vector2[] positionsOnTerrain = zoneService.GetInitialScrapPositions(zoneID);

            for (int i = 0; i < positionsOnTerrain.Length; i++)
            {
                Vector3 position = terrainService.GetPosition(positionsOnTerrain[i]);

                if (position.y >= waterHeight
                    && terrainService.IsGroundValid(position, ScrapGroundFlags))
                {
                    entityManager.CreateRandomScrap(vegetationWorld, position);

                    if (i % 2000 == 0)
                        await Task.Yield();
                }
            }

            await Task.Yield();
        }


        /// <summary>
        /// Uses the same filtering as PlaceScrap but with only the forest and steep flags. It
        /// creates a random tree at each accepted position and gives it the complex mesh rendering
        /// and auto destroy tags together in one combined value.
        /// </summary>
        async Task PlaceTreesAndPlants(int zoneID, float waterHeight)
        {
            HashSet<int> _TerrainGroundFlagsForPineTrees = new HashSet<int>()
            {
                (int)TerrainPatchGround.Forest,
                (int)TerrainPatchGround.Steep
            };

            var vegetationWorld = entityManager.GetVegetationWorld(zoneID);
            Vector2[] initialTreePositions = zoneService.GetInitialTreePositions(zoneID);

            for (int i = 0; i < initialTreePositions.Length; i++)
            {
                Vector3 position = terrainService.GetPosition(initialTreePositions[i]);

                if (position.y >= waterHeight
                    && terrainService.IsGroundValid(position, _TerrainGroundFlagsForPineTrees))
                {

                    int playerTree = entityManager.CreateRandomTree(vegetationWorld, position);
                    vegetationWorld.AddTag(playerTree, EzEcsTags.ComplexMeshRenderingTag | EzEcsTags.AutoDestroyTreeTag);

                    if (i % 2000 == 0)
                        await Task.Yield();
                }
            }
            // Allow other tasks to continue before returning
            await Task.Yield();
        }

        /// <summary>
        /// Runs only when largeRuinsOnZones is set. It fills each ruin set slot of every zone that
        /// has scrap with a concrete ruin set of the slot's size, then spawns those sets into the
        /// zone's vegetation world. Candidates are the ruin sets without POIs that may spawn on
        /// zones, sorted into lists by size and shuffled with the map generation's serialized RNG.
        /// </summary>
        async Task PlaceZoneRuinSets()
        {
            if (context.largeRuinsOnZones)
            {

                var rng = mapGenerationService.GetServiceData().serializedDataRNG;
                var ruinSets = assetService.GetAllRuinSets();
                List<IngameRuinSet> MIXSmallRuinSetList = new List<IngameRuinSet>();
                List<IngameRuinSet> MIXMediumRuinSetList = new List<IngameRuinSet>();
                List<IngameRuinSet> MIXLargeRuinSetList = new List<IngameRuinSet>();

                // put all usable Ingameruinsets into list by Size
                for (int i = 0, count = ruinSets.Count; i < count; i++)
                {
                    IngameRuinSet ruinSet = ruinSets[i];
                    if (!ruinSet.HasPOIs && ruinSet.CanSpawnOnZone)
                    {

                        // Each set goes into the list for its size, and sets of any other size are
                        // not used.
                        if (ruinSet.size is IngameRuinSet.RuinSetSize.S)
                            MIXSmallRuinSetList.Add(ruinSet);

                        if (ruinSet.size is IngameRuinSet.RuinSetSize.M)
                            MIXMediumRuinSetList.Add(ruinSet);

                        if (ruinSet.size is IngameRuinSet.RuinSetSize.L)
                            MIXLargeRuinSetList.Add(ruinSet);
                    }
                }
                //mix the lists
                Utils.ShuffleList.Shuffle(MIXSmallRuinSetList, rng);
                Utils.ShuffleList.Shuffle(MIXMediumRuinSetList, rng);
                Utils.ShuffleList.Shuffle(MIXLargeRuinSetList, rng);

                // counters for loop
                int SRC = 0;
                int MRC = 0;
                int LRC = 0;


                // The three read positions above are shared by all zones, so picks continue
                // through each shuffled list from one zone to the next instead of restarting.
                int zoneCount = zoneService.GetZoneCount();
                for (int zoneID = 0; zoneID < zoneCount; zoneID++)
                {
                    Service.Zone.IZoneService.ZoneMetaData metaData = zoneService.GetZoneMetaData(zoneID);
                    if (metaData.HasScrap())
                    {
                        List<RuinSetEntry> ruinSetEntries = new List<RuinSetEntry>();
                        // spawn the IngameRuinsets of the zone
                        for (int i = 0, count = metaData.ruinSets.Length; i < count; i++)
                        {
                            RuinSetEntry entry = metaData.ruinSets[i];
                            IngameRuinSet ruinSet;

                            // Each size takes the next set from its list and wraps to the start at
                            // the end. With 3 small sets, SRC goes 0, 1, 2, reaches 3 after the
                            // third pick and wraps back to 0. An empty list skips the slot and
                            // leaves its entry unchanged.
                            switch (entry.size)
                            {
                                case IngameRuinSet.RuinSetSize.S:
                                    if (MIXSmallRuinSetList.Count == 0) { continue; }
                                    ruinSet = MIXSmallRuinSetList[SRC++];
                                    if (SRC >= MIXSmallRuinSetList.Count) { SRC -= MIXSmallRuinSetList.Count; }
                                    break;

                                case IngameRuinSet.RuinSetSize.M:
                                    if (MIXMediumRuinSetList.Count == 0) { continue; }
                                    ruinSet = MIXMediumRuinSetList[MRC++];
                                    if (MRC >= MIXMediumRuinSetList.Count) { MRC -= MIXMediumRuinSetList.Count; }
                                    break;

                                case IngameRuinSet.RuinSetSize.L:
                                    if (MIXLargeRuinSetList.Count == 0) { continue; }
                                    ruinSet = MIXLargeRuinSetList[LRC++];
                                    if (LRC >= MIXLargeRuinSetList.Count) { LRC -= MIXLargeRuinSetList.Count; };
                                    break;

                                default:
                                    Debug.LogError("RuinSet of unknown size");
                                    continue;

                            }

                            // Fills in the chosen set's ID and radius, the zone's sector and a
                            // random rotation in 90 degree steps, then marks the entry valid.
                            entry.id = ruinSet.id;
                            entry.radius = ruinSet.radius;
                            entry.sectorId = metaData.SectorId;
                            entry.yRotation = rng.Range(0, 4) * 90;
                            entry.valid = true;

                            // The edited entry is stored back in the zone metadata and also
                            // collected for spawning.
                            metaData.ruinSets[i] = entry;
                            ruinSetEntries.Add(entry);
                        }
                        // A zone whose slots were all skipped spawns nothing.
                        if (ruinSetEntries.Count > 0)
                        {
                            await poiService.SpawnRuinSets(entityManager.GetVegetationWorld(zoneID), ruinSetEntries.ToArray(), new Utils.TimedYieldHelper(500)); // ingame spawning must come first
                        }
                    }
                }
                await Task.Yield();
            }
        }

        /// <summary>
        /// Resets services for a new session in a fixed order: the data service first, then the
        /// session options service, which then receives the options, and only then every other
        /// registered service. The loop skips those two by reference so neither runs OnNewSession
        /// twice, and the options are in place before any other service's OnNewSession runs.
        /// </summary>
        private void TriggerOnNewSessionCall()
        {
            dataService.OnNewSession();
            sessionOptionsService.OnNewSession();
            sessionOptionsService.SetSessionOptions(context);

            List<IService> services = Framework.Core.GetInstance().GetServices();
            for (int i = 0, count = services.Count; i < count; i++)
            {
                IService service = services[i];
                if (!ReferenceEquals(service, dataService) && !ReferenceEquals(service, sessionOptionsService))
                    service.OnNewSession();
            }
        }
    }
}
