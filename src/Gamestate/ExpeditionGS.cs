/*
 * Two game states run an expedition to a ruin site on the shared inter-world. ExpeditionGS plays
 * an expedition passed in its context. On entry it pauses game time, starts the expedition, builds
 * two ECS system groups and then starts the input and pathfinding services, in that order. Each
 * tick it ticks its services, runs the general systems and resets changed-flag filters. On exit it
 * cleans up, runs one last tick and restores speed, camera and music. ExpeditionSandboxGS instead
 * builds its own scene: dummy terrain, nav mesh, inter-world, coarse grid, one POI set and a
 * vehicle, which PostEnter hands to the expedition service.
 */
namespace Gamestate
{
    using System;
    using System.Threading.Tasks;
    using Components;
    using Framework;
    using Framework.Services;
    using Leopotam.EcsLite;
    using Service.Expedition;
    using Service.POI;
    using Service.Pathfinding;
    using Service.GameTime;
    using Service.UITutorial;
    using Service.SelectEntity;
    using Service.ExpeditionInput;
    using Service.ExpeditionPathfinding;
    using Service.CameraAnimation;
    using Service.GameplayCamera;
    using Service.Audio;
    using Service.FogOfWar;
    using Service.Asset;
    using Service.EntityManager;
    using Service.Terrain;
    using Service.MapGeneration;

    /// <summary>
    /// generalSystems and preSystems stay null until OnEnterAsync builds them, so PostEnter, OnTick
    /// and OnExitAsync depend on that method having completed first.
    /// </summary>
    public class ExpeditionGS : EZ2GameState<ExpeditionGS.Context>
    {
        [InjectService]
        private IExpeditionService expeditionService;
        [InjectService]
        private IExpeditionInputService expeditionInputService;
        [InjectService]
        private IEntityManagerService entityManager;
        [InjectService]
        private ISelectEntityService selectEntityService;
        [InjectService]
        private IGameplayCameraService gameplayCameraService;
        [InjectService]
        private ICameraAnimationService cameraAnimationService;
        [InjectService]
        private IPathfindingService pathfindingService;
        [InjectService]
        private ITerrainService terrainService;
        [InjectService]
        private IPOIService poiService;
        [InjectService]
        private IExpeditionPathfindingService expeditionPathfindingService;
        [InjectService]
        private IAudioService audioService;
        [InjectService]
        private IFogOfWarService fogOfWarService;
        [InjectService]
        private IGameTimeService gameTimeService;
        [InjectService]
        private IMapGenerationService mapGenerationService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private Service.Achievement.IAchievementService achievementService;
        [InjectService]
        private IUITutorialService uiTutorialService;

        /// <summary>
        /// expeditionMetaData supplies the entity whose height sets the camera floor, plus the ruin
        /// set id, POI set and graph data. explorerEntities[0] is selected on entry, so the list
        /// must hold at least one explorer.
        /// </summary>
        public struct Context
        {
            public ActiveExpedition activeExpedition;

            public Context(ActiveExpedition activeExpedition)
            {
                this.activeExpedition = activeExpedition;
            }
        }

        /// <summary>
        /// The full per-tick pipeline, run from OnTick with the unscaled delta.
        /// </summary>
        private EcsSystems generalSystems;
        /// <summary>
        /// Holds only pathfinding init and vehicle physics, and is run with zero delta once in
        /// PostEnter and once at the start of OnExitAsync.
        /// </summary>
        private EcsSystems preSystems;

        /// <summary>
        /// Saved before the expedition pauses time and restored in PostExit.
        /// </summary>
        private GameSpeedEnum previousGameSpeed;

        /// <summary>
        /// Systems are added in run order: init systems, coarse grid, expedition orders and POI
        /// systems, pathfinding and preview, animation and rendering, finish and cleanup steps,
        /// destruction, and finally the per-tick tag clear. As a side effect it fills
        /// setupRendererSystem and pathfindingSystemInit, which CreatePreSystems and OnExitAsync
        /// use.
        /// </summary>
        private EcsSystems CreateGeneralSystems(EZInterWorld world)
        {
            var systems = new EcsSystems(world);

            systems.Add(new Systems.TransformSystem_Init(world));
            // Kept in a field so OnExitAsync can run this one step on its own after highlighting
            // is removed.
            setupRendererSystem = new Systems.SetupRendererSystem(world);
            systems.Add(setupRendererSystem);
            systems.Add(new Systems.ColliderSystem_Init(world));

            // This same instance is added to preSystems too, so CreatePreSystems must be called
            // after this method or it would add a null system.
            pathfindingSystemInit = new Systems.PathfindingSystem_Init(world);

            systems.Add(pathfindingSystemInit);

            systems.Add(new Systems.SlotBasedInventorySystem_Init(world));
            systems.Add(new Systems.HealthSystem_Init(world));
            systems.Add(new Systems.CoarseGridSystem2_Init(world, world.WorldArrayIdx));
            systems.Add(new Systems.CoarseGridSystem2(world, world.WorldArrayIdx));

            systems.Add(new Systems.ExpeditionUnitOrderSystem(world));
            systems.Add(new Systems.Expeditions.POIInteractableSystem(world));
            systems.Add(new Systems.Expeditions.POIInteractableMovementSystem(world));
            systems.Add(new Systems.Expeditions.POITriggerAreaSystem(world));
            // Clears the iteration tag partway through the pipeline, after the POI systems. The
            // matching clear for the tick tag runs last.
            systems.Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnIteration));
            systems.Add(new Systems.NavGraphCutSystem(world));
            // Path processing is limited to entities carrying the explorer tag.
            systems.Add(new Systems.Expeditions.ExpeditionPathfindingSystem.ExpeditionPathfindingSystem_Process(world, ComponentTags.Explorer));
            systems.Add(new Systems.ExpeditionPathPreviewSystem(world));
            systems.Add(new Systems.ExpeditionHighlightingSystem(world));
            systems.Add(new Systems.AnimationSystem(world));
            systems.Add(new Systems.LightsSystem(world));
            systems.Add(new Systems.EffectSystem(world));
            systems.Add(new Systems.RenderSystem(world, 0, false));
            systems.Add(new Systems.TransformChangedSystem_Finish(world));
            systems.Add(new Systems.ColliderSystem_Process(world));
            systems.Add(new Systems.HealthSystem_Process(world));
            systems.Add(new Systems.CoarseGridSystem2_Finish(world, world.WorldArrayIdx));
            systems.Add(new Systems.ColliderSystem_Cleanup(world));

            systems.Add(new Systems.DestroyRendererSystem(world));

            systems.Add(new Systems.DataWatchSystem(world));
            systems.Add(new Systems.DestroyEntitySystem(world));
            systems.Add(new Systems.PathVisualizationSystem(world));

            systems.Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnTick));

            return systems;
        }

        private Systems.SetupRendererSystem setupRendererSystem;
        private Systems.PathfindingSystem_Init pathfindingSystemInit;

        /// <summary>
        /// Reads pathfindingSystemInit from the field set by CreateGeneralSystems rather than
        /// creating a new one.
        /// </summary>
        private EcsSystems CreatePreSystems(EZInterWorld world)
        {
            var systems = new EcsSystems(world);

            systems.Add(pathfindingSystemInit);

            systems.Add(new Systems.VehiclePhysicsSystem(world));

            return systems;
        }

        /// <summary>
        /// Stops 3D sounds left over from the previous state before switching to expedition music.
        /// </summary>
        public override void PreEnter()
        {
            base.PreEnter();

            audioService.StopAllSound3D();
            audioService.EnterMusicMode(IAudioService.MusicMode.IngameExpedition);
        }

        public override void PostEnter() {
            base.PostEnter();
            // The camera floor follows the expedition entity's height. For bridge ruin sets it is
            // 5 higher, so y = 12 gives a floor of 17 instead of 12.
            TransformComponent tc = entityManager.GetInterWorld().GetTransformComponent(context.activeExpedition.expeditionMetaData.entity);
            if (assetService.GetRuinSet(context.activeExpedition.expeditionMetaData.ruinSetId).IsBridge)
            {
                gameplayCameraService.SetCameraMinYPos(tc._position.y + 5);
            }
            else
            {
                gameplayCameraService.SetCameraMinYPos(tc._position.y);
            }

            // Changed flags are cleared before the single zero-delta run of preSystems, so that
            // run starts from a clean flag state.
            entityManager.ResetAllFiltersFromChangedFlags_InterWorldOnly();
            preSystems.Run(0);
        }

        public override async Task OnEnterAsync()
        {
            Framework.Logger.Log($"Entering {this} with POI {context.activeExpedition.expeditionMetaData.ingamePOISet.assetName}");

            await base.OnEnterAsync();

            // Speed is read before pausing; reading it afterwards would store Paused and PostExit
            // would leave the game paused.
            previousGameSpeed = gameTimeService.GetGameSpeed();
            gameTimeService.SetGameSpeed(GameSpeedEnum.Paused);

            // Shader time keeps advancing at default speed while game time is paused. PostExit
            // switches this off again.
            gameTimeService.SetAdvanceShaderTimeOnPause(true, GameSpeedEnum.Default);

            EZInterWorld world = entityManager.GetInterWorld();

            // The POI graph is added before the expedition starts, so it is in place when the
            // expedition creates its entities.
            expeditionPathfindingService.OnExpeditionEnter();
            expeditionPathfindingService.AddExpeditionPOIGraph(context.activeExpedition.expeditionMetaData);


            //Start expedition needs to be called before initSystems because we create new entities during it
            expeditionService.StartCurrentExpedition(world);

            //Systems need to be created after we set current expedition because the created systems use the active expedition data
            generalSystems = CreateGeneralSystems(world);
            generalSystems.Init();

            preSystems = CreatePreSystems(world);
            preSystems.Init();
            

            //Services need to be started after initSystems because they can easily set dirty flags
            expeditionInputService.ExpeditionStart(context.activeExpedition);

            // Cuts and node links are spawned only after the input service has started, and the
            // walkable interactable graphs are loaded last.
            expeditionPathfindingService.SpawnSubNavMeshCuts(context.activeExpedition);
            expeditionPathfindingService.SpawnNodeLinks(context.activeExpedition);

            expeditionPathfindingService.LoadAllWalkableInteractableGraphs(context.activeExpedition);

            // Index 0 assumes the expedition has at least one explorer; an empty list throws here.
            expeditionInputService.SelectEntity(context.activeExpedition.explorerEntities[0], false);

            // Yields once so the task completes asynchronously after all setup has been done.
            await Task.Yield();
        }

        /// <summary>
        /// The expedition services are cleaned up first. A full OnTick(0) then lets the systems
        /// process what the cleanup changed. Highlighting is removed afterwards, and only the
        /// renderer setup step is run once more.
        /// </summary>
        public override Task OnExitAsync()
        {
            // Runs pathfinding init and vehicle physics one last time before the services tear the
            // expedition down.
            preSystems.Run(0);

            expeditionInputService.ExpeditionEndCleanup();
            expeditionPathfindingService.OnExpeditionExit(context.activeExpedition.expeditionMetaData);

            expeditionService.ExpeditionEndCleanup();

            audioService.StopVoice();

            // A zero-delta tick, so time-based systems advance nothing while still handling
            // pending changes.
            OnTick(0);
            CleanupHighlighting();

            // Runs only this system against the general group, without repeating the rest of the
            // pipeline.
            setupRendererSystem.Run(generalSystems, 0);
             

            return base.OnExitAsync();
        }

        /// <summary>
        /// Undoes OnEnterAsync and PostEnter: restores the saved speed, stops shader time on pause,
        /// drops the camera bounds and floor, stops 3D sound and returns to normal in-game music.
        /// </summary>
        public override void PostExit()
        {
            base.PostExit();

            gameTimeService.SetGameSpeed(previousGameSpeed);
            gameTimeService.SetAdvanceShaderTimeOnPause(false, GameSpeedEnum.Default);

            gameplayCameraService.ClearCameraRadiusBounds();
            
            audioService.StopAllSound3D();

            // Resets the floor raised in PostEnter back to 0.
            gameplayCameraService.SetCameraMinYPos(0);
            audioService.EnterMusicMode(IAudioService.MusicMode.Ingame);
            cursorService.ClearOverrideCursor();
        }

        /// <summary>
        /// Services tick first, in a fixed order, then the ECS systems run. Changed flags are reset
        /// last, so the next tick sees only changes made after this point.
        /// </summary>
        protected override void OnTick(float unscaledDeltaTime)
        {
            inputService.Tick(unscaledDeltaTime);
            expeditionInputService.Tick(unscaledDeltaTime);
            uiService.Tick(unscaledDeltaTime);
            uiInputService.Tick();
            uiTutorialService.Tick();
            gameplayCameraService.Tick(unscaledDeltaTime);
            cameraAnimationService.Tick(unscaledDeltaTime);
            selectEntityService.Tick();
            pathfindingService.Tick(unscaledDeltaTime);
            terrainService.Tick(unscaledDeltaTime);
            audioService.Tick(unscaledDeltaTime);
            fogOfWarService.Tick();
            renderService.Tick(unscaledDeltaTime);
            gameTimeService.Tick(unscaledDeltaTime);

            // Achievement progress is not ticked in sandbox mode.
            if(!context.activeExpedition.sandboxMode)
                achievementService.ActiveSessionTick(unscaledDeltaTime);

            generalSystems.Run(unscaledDeltaTime);

            entityManager.ResetAllFiltersFromChangedFlags_InterWorldOnly();
        }

        /// <summary>
        /// Removes highlighting from POI interactables that also render, so no highlight survives
        /// the exit.
        /// </summary>
        private void CleanupHighlighting()
        {
            EZInterWorld interWorld = entityManager.GetInterWorld();

            foreach (var x in interWorld.Filter<POIInteractableComponent>().Inc<HighlightingComponent>().Inc<RenderComponent>().End())
            {
                // Item1 of each filter result is the entity index.
                var entity = x.Item1;
                interWorld.DelHighlightingComponent(entity);
            }
        }
    }


    public partial class ExpeditionSandboxGS : EZ2GameState<ExpeditionSandboxGS.Context>
    {
        /// <summary>
        /// vehicleLocation is passed to InitExpedition, and spawnAllRandomLoot to the POI visual
        /// spawn.
        /// </summary>
        public struct Context
        {
            public SharedData.Data.RuinSets.IngameRuinSet ruinSet;
            public SharedData.Data.POIs.IngamePOISet poiSet;
            public Graph.POIGraph.EventContainer eventContainer;
            public Graph.POIGraph.VehicleLocation vehicleLocation;
            public bool spawnAllRandomLoot;
        }

        [InjectService]
        private Service.EntityManager.IEntityManagerService entityManager;
        [InjectService]
        private Service.Asset.IAssetService assetService;
        [InjectService]
        private Service.Data.IDataService dataService;
        [InjectService]
        private Service.Pathfinding.IPathfindingService pathfindingService;
        [InjectService]
        private Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
        [InjectService]
        private Service.CoarseGrid.ICoarseGridService coarseGridService;
        [InjectService]
        private Service.POI.IPOIService poiService;
        [InjectService]
        private Service.Expedition.IExpeditionService expeditionService;
        [InjectService]
        private Service.Terrain.ITerrainService terrainService;
        [InjectService]
        private Service.ECSFilter.IECSFilterService ecsFilterService;
        [InjectService]
        private Service.Lighting.ILightingService lightingService;
        [InjectService]
        private Service.FogOfWar.IFogOfWarService fogOfWarService;
        [InjectService]
        private Service.Audio.IAudioService audioService;
        [InjectService]
        private Service.SessionOptions.ISessionOptionsService sessionOptionsService;


        /// <summary>
        /// Set by SpawnPOISet and read in PostEnter to look up the POI.
        /// </summary>
        private int spawnedPoiEntity;
        /// <summary>
        /// Set in OnEnterAsync and passed to InitExpedition in PostEnter.
        /// </summary>
        private int expeditionVehicleEntity;
        /// <summary>
        /// Extra distance added to the ruin radius when placing the vehicle; at 0 the radius alone
        /// is used.
        /// </summary>
        private const float VEHICLE_OFFSET = 0;

        /// <summary>
        /// Every service is told about the new session before the sandbox scene is built.
        /// </summary>
        public override void PreEnter()
        {
            base.PreEnter();
            TriggerOnNewSessionCall();
            audioService.EnterMusicMode(IAudioService.MusicMode.IngameExpedition);
        }

        public override async Task OnEnterAsync()
        {
            await base.OnEnterAsync();

            Framework.Logger.Log($"Entering {this}");

            // The sandbox has no generated map, so a flat 512 by 512 dummy terrain is used.
            await terrainService.CreateDummyTerrain(new UnityEngine.Vector2(512, 512));
            var terrainData = terrainService.GetTerrainData();            

            // Only terrainSize.x is passed as the size, which matches the square dummy terrain.
            await pathfindingService.SetupNavMesh(terrainData.heightmap, terrainData.Datamap, (int)terrainData.terrainSize.x, terrainData.maxHeight, false);
            entityManager.CreateInterWorld();

            System.Collections.Generic.List<Service.CoarseGrid.GridSetupData> gridSetupList = new System.Collections.Generic.List<Service.CoarseGrid.GridSetupData>();
            // Walks the global world array until the first null slot and adds one grid setup for
            // each EZInterWorld found, so the inter-world must be created first.
            for(int i = 0; i < Leopotam.EcsLite.EcsWorld.worlds.Length; i++)
            {
                var world = Leopotam.EcsLite.EcsWorld.worlds[i];
                if (world == null) break;
                if(world is Components.EZInterWorld)
                {
                    Service.CoarseGrid.GridSetupData coarseGridSetup = new Service.CoarseGrid.GridSetupData();
                    coarseGridSetup.cellCountPerAxis = Service.CoarseGrid.GridSetupData.CellCountPerAxis._16;
                    coarseGridSetup.gridOrigin = new Service.CoarseGrid.GridSetupData.Origin(0, 0);
                    var terrainSize = terrainService.GetTerrainSize();
                    // The grid covers the larger terrain side, rounded up: 512 by 512 gives a
                    // gridSize of 512 split into 16 cells per axis.
                    coarseGridSetup.gridSize = UnityEngine.Mathf.CeilToInt(UnityEngine.Mathf.Max(terrainSize.x, terrainSize.y));
                    gridSetupList.Add(coarseGridSetup);
                }
            }
            coarseGridService.Setup(gridSetupList);

            interWorld = entityManager.GetInterWorld();

            // Bridge ruin sets sit 5 units higher, matching the camera floor offset in
            // ExpeditionGS.
            var yOffset = context.ruinSet.IsBridge ? 5 : 0;

            // The integer Range overload excludes its maximum, so x and z are whole numbers from 0
            // to 149.
            UnityEngine.Vector3 spawnPos = new UnityEngine.Vector3(
                UnityEngine.Random.Range(0, 150),
                yOffset,
                UnityEngine.Random.Range(0, 150));

            var rotation = UnityEngine.Random.Range(0, 360f);

            await SpawnPOISet(context.ruinSet, context.poiSet, spawnPos, rotation);

            // The vehicle is offset by the radius on both x and z, at height 0. A spawn of (40, 0,
            // 100) with radius 30 puts it at (70, 0, 130), about 42.4 units away diagonally.
            var distanceToPos = context.ruinSet.radius + VEHICLE_OFFSET;

            expeditionVehicleEntity = CreateSessionGS.CreateUnit(assetService.GetSettings().units.busID, assetService, entityManager, interWorld, sessionOptionsService.GetSessionOptions(),
                new UnityEngine.Vector3(spawnPos.x + distanceToPos, 0, spawnPos.z + distanceToPos), 0, false);

            // Filters are set up only after the POI and vehicle entities exist.
            ecsFilterService.Setup();

            // The camera is placed at the world origin with default rotation, tilt and zoom, not
            // at the spawned POI.
            gameplayCameraService.SetCameraDollyPosition(UnityEngine.Vector3.zero);
            gameplayCameraService.SetCameraDollyRotation(GameplayCameraServiceImpl.Settings.defaultRotation);
            gameplayCameraService.SetCameraTilt(GameplayCameraServiceImpl.Settings.defaultTilt);
            gameplayCameraService.SetCameraZoom(GameplayCameraServiceImpl.Settings.defaultZoomNormalized);

            // Fixes lighting at the midpoint of the normalized day.
            lightingService.SetNormalizedTimeOfDay(0.5f);

            // Clears fog over the ruin's radius around the spawn point.
            fogOfWarService._RemoveFogOfWarForCircle(spawnPos, context.ruinSet.radius, 1);

            await Task.Yield();
        }


        /// <summary>
        /// Runs after OnEnterAsync has filled expeditionVehicleEntity and spawnedPoiEntity.
        /// </summary>
        public override void PostEnter()
        {
            base.PostEnter();

            expeditionService.InitExpedition(
                expeditionVehicleEntity,
                poiService.GetPOI(spawnedPoiEntity),
                context.vehicleLocation,
                false,
                true,
                true);
        }

        /// <summary>
        /// Creates POI metadata, spawns its visuals at worldPos turned by yRotation about the Y
        /// axis, then writes the root pose, visual entities and placement back into the metadata.
        /// It spawns the general effects and records the POI entity for PostEnter.
        /// </summary>
        private async Task SpawnPOISet(SharedData.Data.RuinSets.IngameRuinSet ruinSet,
            SharedData.Data.POIs.IngamePOISet poiSet,
            UnityEngine.Vector3 worldPos,
            float yRotation)
        {
            var rot = UnityEngine.Quaternion.Euler(0, yRotation, 0);

            var poiMetaData = poiService.CreatePOI(ruinSet, 0, poiSet);

            var visualEntities = poiService.SpawnPOIVisuals(
                poiSet.poiVisuals,
                worldPos,
                rot,
                poiMetaData,
                interWorld,
                context.spawnAllRandomLoot
                );

            poiService.UpdatePOIMetadata(poiMetaData.entity,
                poiSet.rootPosition,
                poiSet.rootRotation,
                visualEntities,
                yRotation,
                worldPos);

            poiService.SpawnGeneralPOIEffects(poiSet, poiMetaData);

            spawnedPoiEntity = poiMetaData.entity;

            await Task.Yield();
        }

        /// <summary>
        /// The data service is notified first. The loop skips it by reference comparison so it is
        /// not notified twice, and every other registered service is called in list order.
        /// </summary>
        private void TriggerOnNewSessionCall()
        {
            dataService.OnNewSession();

            var allServices = Framework.Core.GetInstance().GetServices();

            for (int i = 0, cnt = allServices.Count; i < cnt; ++i)
            {
                var s = allServices[i];
                if (s != (object)dataService)
                {
                    s.OnNewSession();
                }
            }
        }

        /// <summary>
        /// Adds terrain, audio and fog ticks to the base tick; none of the expedition ECS systems
        /// run here.
        /// </summary>
        protected override void OnTick(float unscaledDeltaTime)
        {
            base.OnTick(unscaledDeltaTime);

            terrainService.Tick(unscaledDeltaTime);
            audioService.Tick(unscaledDeltaTime);
            fogOfWarService.Tick();
        }
    }
}
