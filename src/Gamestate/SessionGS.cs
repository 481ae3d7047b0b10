/*
 * Runs the in-game session state. On entry it builds one ECS system pipeline for each zone world
 * and each vegetation world, plus one each for the inter-world and misc worlds, then initializes
 * them and runs a first tick that is spread across frames. Each frame OnTick turns the unscaled
 * delta into world time through the game-time service and runs the zone under the camera dolly
 * plus one other zone chosen round-robin. It then runs the inter-world and misc pipelines and
 * ticks the injected services in a fixed order. Zones that are not run still collect world time in
 * zoneDeltaTimes, so a skipped zone receives its whole backlog the next time it runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Audio;
using Service.Data;
using Service.EntityManager;
using Service.EventService;
using Service.Statistics;
using Service.FogOfWar;
using Service.GameDirector;
using Service.GameTime;
using Service.IngameUI;
using Service.Pathfinding;
using Service.SelectEntity;
using Service.Terrain;
using Service.Zone;
using Service.ZoneConsumption;
using Service.ZoneOccupation;
using UnityEngine;
using Utils;
using DisplayHelper;
using Service.Asset;
using Service.CameraAnimation;
using Service.GameOver;
using Service.Lighting;
using Service.Roads;
using Service.MapGeneration;
using Service.ZoneState;
using Service.GameplayCamera;
using Service.CoarseGrid;
using Service.ResourceShortage;
using Service.FieldOfInfluence;
using Service.AutoSave;
using Service.Backend;
using Service.Achievement;
using Service.Highlighting;
using Service.Radiation;
using Service.ZoneNotifications;
using Service.GlobalNotifications;
using Service.UIBuildingAreaQuery;
using Service.VisualEffects;
using Service.Technology;
using Service.UITutorial;
using Service.ZoneHappiness;
using Service.ZoneHealth;
using Systems.POIs;
using UnityEngine.Rendering;

namespace Gamestate {
    
    /// <summary>
    /// Game state for an active session; its Context type carries the options passed in when the
    /// state is entered.
    /// </summary>
    public class SessionGS : EZ2GameState<SessionGS.Context> {
        /// <summary>
        /// Options for entering the session, read in PostEnter through the base class's context.
        /// </summary>
        public struct Context {
            /// <summary>
            /// When true, PostEnter skips the camera fly-in animation and opens the in-game UI at
            /// once.
            /// </summary>
            public bool preventCameraFlyIn;
        }
        
        /// <summary>
        /// The services below are supplied through the InjectService attribute; nothing in this
        /// class assigns them.
        /// </summary>
        [InjectService]
        readonly IGameTimeService gametimeService; 

        [InjectService]
        readonly IEntityManagerService entityManager; 
        
        [InjectService]
        readonly IIngameUIService ingameUIService;
        
        [InjectService]
        readonly IGameplayCameraService gameplayCamera;

        [InjectService]
        readonly ICameraAnimationService cameraAnimation;
        
        [InjectService]
        readonly IEventService eventService;
        
        [InjectService]
        readonly IDataService dataService;
        
        [InjectService]
        readonly ITerrainService terrainService;
        
        [InjectService]
        readonly ISelectEntityService selectEntityService;
        
        [InjectService]
        readonly IZoneService zoneService;
        
        [InjectService]
        readonly IZoneConsumptionService zoneConsumptionService;
        
        [InjectService]
        readonly IZoneOccupationService zoneOccupationService;

        [InjectService]
        readonly IPathfindingService pathfindingService;

        [InjectService] readonly IRoadsService roadsService;
        
        [InjectService] 
        readonly IFieldOfInfluenceService fieldOfInfluenceService;

        [InjectService] 
        readonly IMapGenerationService mapGenerationService;
        [InjectService] 
        readonly IZoneStateService zoneStateService;
        
        [InjectService] 
        readonly ICoarseGridService coarseGridService;
        
        [InjectService] 
        readonly IResourceShortageService resourceShortageService;
        [InjectService] 
        readonly IAssetService assetService;

        [InjectService] 
        readonly IGameOverService gameOverService;

        [InjectService] 
        readonly IAudioService audioService;
        
        [InjectService] 
        readonly ILightingService lightingService;
        
        [InjectService] 
        readonly IAutoSaveService autoSaveService;

        [InjectService]
        readonly IGameDirectorService gameDirectorService;
        
        [InjectService]
        readonly IFogOfWarService fogOfWarService;
        
        [InjectService]
        readonly IBackendService backendService;
        
        [InjectService]
        readonly IAchievementService achievementService;
        
        [InjectService]
        readonly IHighlightingService highlightingService;
        
        [InjectService]
        readonly IZoneNotificationsService zoneNotificationService;
        
        [InjectService]
        readonly IGlobalNotificationService globalNotificationService;
        
        [InjectService] 
        readonly IVisualEffectsService visualEffectsService;

        [InjectService] 
        readonly IUIBuildingAreaQueryService buildingAreaQueryService;

        [InjectService] 
        readonly ITechnologyService technologyService;
        
        [InjectService]
        readonly IRadiationService radiationService;
        
        [InjectService]
        readonly IZoneHappinessService zoneHappinessService;

        [InjectService]
        readonly IZoneHealthService zoneHealthService;
        
        [InjectService]
        readonly IUITutorialService uiTutorialService;

        [InjectService]
        readonly IStatisticsService statisticsService;

        /// <summary>
        /// Pipelines in a fixed layout that TickZoneSystems relies on: for zone i, index 2*i holds
        /// the zone-world systems and 2*i+1 the vegetation systems, followed by the inter-world
        /// systems and, last, the misc systems. Example with three zones: indices 0 to 5 are zone
        /// and vegetation pipelines, 6 is inter-world and 7 is misc.
        /// </summary>
        List<EcsSystems> systems;
        /// <summary>
        /// Also held separately so OnTick can run them every frame without looking them up in the
        /// list.
        /// </summary>
        EcsSystems  interWorldSystems, miscWorldSystems;
        /// <summary>
        /// Gates the zone consumption and resource shortage ticks to the interval from the settlers
        /// settings; created at the end of OnEnterAsync.
        /// </summary>
        AccumulatedTimer consumptionTimer;
        AccumulatedTimer gameDirectorTimer;
        /// <summary>
        /// World time collected per zone since that zone's pipelines last ran; TickZoneSystems
        /// takes it and resets it to zero.
        /// </summary>
        float[] zoneDeltaTimes;
        /// <summary>
        /// Zone index read from the observable each frame; -1 means no zone is under the dolly, and
        /// then only the round-robin zone runs.
        /// </summary>
        int currentZone;
        /// <summary>
        /// Round-robin cursor for the zone that runs in addition to the current zone; it wraps to 0
        /// when it reaches zoneWorldAmount.
        /// </summary>
        int nextZoneToTick;
        /// <summary>
        /// Set in PostEnter; OnTick reads its Value every frame, so it has to be assigned before
        /// the first tick.
        /// </summary>
        ObservableData<Int32> currentZoneObservable;
        /// <summary>
        /// Count of zone worlds at entry; it is also the length of zoneDeltaTimes and half the
        /// number of zone plus vegetation entries in systems.
        /// </summary>
        int zoneWorldAmount;
        GameObject nearestEntityDebugGO;
        /// <summary>
        /// Wraps a world in EZEcsSystems so every factory below returns the same pipeline type.
        /// </summary>
        static EcsSystems CreateECSSystems(EcsWorld world) {
            EcsSystems systems = new EZEcsSystems(world);
            return systems;
        }
        
        /// <summary>
        /// Builds the pipeline for one zone world, whose systems run in the order added. Setup and
        /// _Init systems come first, then requirement checks, then the _Start, _Process and _Finish
        /// stages of construction, destruction, upgrade, production, spawning and consumption.
        /// Pathfinding, visuals and rendering follow, then storage, buffs, colliders and
        /// bookkeeping, and finally entity destruction and tag clearing. Moving a system to another
        /// stage changes what state later systems see within the same run.
        /// </summary>
        public static EcsSystems CreateZoneSystems(Components.EZEcsWorld world, int zoneRadius, Vector3 zoneOrigin) {
            var zoneSystems = CreateECSSystems(world);
            // tag_ClearOnIteration is cleared in the middle, after the lifecycle finish systems
            // and before NavGraphCutSystem. The tick, changed, world-tick and logic-tick tags are
            // cleared only after DestroyEntitySystem.
            zoneSystems
                //Init Systems (Empty)
                .Add(new Systems.EntityInitializationSystem(world))
                .Add(new Systems.TimerSystem(world))
                .Add(new Systems.BuildingUpgradeSystem_Finish(world)) //Lifecylce!
                .Add(new Systems.TransformSystem_Init(world))
                .Add(new Systems.DebuffComponentSystem_Init(world))
                .Add(new Systems.CellProductionSystem_Init(world))
                .Add(new Systems.SetupRendererSystem(world, 0, 0))
                .Add(new Systems.ColliderSystem_Init(world))
                .Add(new Systems.ConvertResourcesSystem_Init(world))
                .Add(new Systems.SpawnEntitySystem_Init(world))
                .Add(new Systems.ConsumeEntitySystem_Init(world))
                .Add(new Systems.PathfindingSystem_Init(world))
                .Add(new Systems.SettlerVisualsSystem_Init(world))
                .Add(new Systems.FluffRequestSystem_Init(world))
                .Add(new Systems.CoarseGridSystem2_Init(world, world.WorldArrayIdx))
                .Add(new Systems.BoneAttachmentSystem_Init(world))
                .Add(new Systems.CoarseGridSystem2(world, world.WorldArrayIdx))
                //ACTUAL SYSTEMS!
                .Add(new Systems.CellProductionSystem_Process(world))
                .Add(new Systems.ResourceRequirementsSystem(world))
                .Add(new Systems.SpawnEntityRequirementsSystem(world))
                .Add(new Systems.EntityRequirementsSystem(world))
                .Add(new Systems.BuildingConstructionSystem_Start(world)) //Lifecycle!                
                .Add(new Systems.BuildingDestructionSystem_Start(world))
                .Add(new Systems.BuildingUpgradeSystem_Start(world))
                .Add(new Systems.ProductionQueueSystem(world)) //requires ProductionSystem
                .Add(new Systems.ConvertResourcesSystem_PrepareProduction(world))
                .Add(new Systems.SpawnEntitySystem_Start(world))
                .Add(new Systems.ConsumeEntitySystem_Start(world))
                .Add(new Systems.ProductionSystem_Start(world)) //Lifecylce!
                .Add(new Systems.SettlerLifecycleSystem(world)) //Lifecylce!
                .Add(new Systems.BuildingConstructionSystem_Process(world)) //Lifecylce!
                .Add(new Systems.BuildingDestructionSystem_Process(world))
                .Add(new Systems.BuildingUpgradeSystem_Process(world))
                .Add(new Systems.ProductionSystem_FinishLimitedProductions(world)) //requires ProductionSystem
                .Add(new Systems.ProductionSystem_Finish(world)) //Lifecylce!
                .Add(new Systems.GroundplaneSystem(world))
                .Add(new Systems.RoadConnectionSystem(world))
                .Add(new Systems.BuildingConstructionSystem_Finish(world)) //Lifecylce!
                .Add(new Systems.BuildingDestructionSystem_Finish(world))
                .Add(new Systems.SpawnEntitySystem_Finish(world))
                .Add(new Systems.ConsumeEntitySystem_Finish(world))
                .Add(new Systems.FieldOfInfluenceSystem_Init(world))
                .Add(new Systems.ConvertResourcesSystem_Finish(world)) //Lifecylce!
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnIteration))
                .Add(new Systems.NavGraphCutSystem(world))
                .Add(new Systems.PathfindingSystem_Process(world))
                
                .Add(new Systems.SettlerVisualsSystem_FinishedProcessing(world))
                .Add(new Systems.FluffRequestSystem_Process(world))
                .Add(new Systems.SettlerVisualsSystem_Process(world))
                .Add(new Systems.AnimationSystem(world))
                .Add(new Systems.EffectSystem(world))
                .Add(new Systems.LightsSystem(world))
                .Add(new Systems.BoneAttachmentSystem(world))
                .Add(new Systems.RenderSystem(world, 0, false))
                .Add(new Systems.TransformChangedSystem_Finish(world)) //Lifecyle
                .Add(new Systems.IterationsSystem_Finish(world)) //Lifecyle
                .Add(new Systems.StorageSystem_RegisterNew(world))
                .Add(new Systems.StorageSystem_UnregisterRemoved(world))
                .Add(new Systems.BuffSystem_ProductionBuildings_NoWarehouse(world)) //Lifecyle
                .Add(new Systems.BuffSystem_ZoneStateInfluenceSystem(world)) //Lifecyle
                .Add(new Systems.BuffSystem_BuildingProximity(world))
                .Add(new Systems.ResourceCleanerSystem(world))
                .Add(new Systems.ZoneBuffSystem_Process(world))
                
                .Add(new Systems.ColliderSystem_Process(world))
                .Add(new Systems.ZoneSpecializationSystem_Init(world))
                .Add(new Systems.RPMCalculationSystem_Process(world))
                .Add(new Systems.CellProductionSystem_Finish(world))
                .Add(new Systems.ZoneSpecializationSystem_Finish(world))
                .Add(new Systems.CoarseGridSystem2_Finish(world, world.WorldArrayIdx))
                .Add(new Systems.FluffRequestSystem_Remove(world))
                .Add(new Systems.SettlerVisualsSystem_ApplyCancelFluff(world))
                .Add(new Systems.ColliderSystem_Cleanup(world))
                .Add(new Systems.DestroyRendererSystem(world))
                .Add(new Systems.DataWatchSystem(world))
                .Add(new Systems.WorkerDistributionSystem2(world))
                .Add(new Systems.BuildingWarningSystem(world))
                .Add(new Systems.ChangedComponentSystem_Finish(world)) //Lifecyle
                .Add(new Systems.TimeoutSystem(world))
                .Add(new Systems.DestroyEntitySystem(world))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnTick))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnChanged))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnWorldTick))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnLogicTick))
                .Add(new Systems.PathVisualizationSystem(world))
                
                ;
            return zoneSystems;
        }
        /// <summary>
        /// Builds a shorter pipeline for a vegetation world, with resource growth, child respawning
        /// and ruin dismantling in place of buildings and production. Unlike the zone pipeline it
        /// passes tag_Highlightreceiver to SetupRendererSystem. It clears only the tick, changed
        /// and world-tick tags, not the iteration or logic-tick tags.
        /// </summary>
        public static EcsSystems CreateVegetationWorldSystems(Components.EZVegetationWorld world, int zoneRadius, Vector3 zoneOrigin) {
            var zoneSystems = CreateECSSystems(world);
            zoneSystems
                //Init Systems (Empty)
                .Add(new Systems.EntityInitializationSystem(world))
                .Add(new Systems.ResourceGrowSystem_SpawnChildren(world))
                .Add(new Systems.TransformSystem_Init(world))
                .Add(new Systems.SetupRendererSystem(world, Components.Tags.EZTags.tag_Highlightreceiver, 0))
                .Add(new Systems.ColliderSystem_Init(world))
                .Add(new Systems.CoarseGridSystem2_Init(world, world.WorldArrayIdx))
                .Add(new Systems.CoarseGridSystem2(world, world.WorldArrayIdx))
                .Add(new Systems.TimerSystem(world))
                .Add(new Systems.ResourceGrowSystem(world))
                .Add(new Systems.AnimationSystem(world))
                .Add(new Systems.EffectSystem(world))
                .Add(new Systems.LightsSystem(world))
                .Add(new Systems.RenderSystem(world, 0, false))
                .Add(new Systems.TransformChangedSystem_Finish(world)) //Lifecyle
                .Add(new Systems.IterationsSystem_Finish(world)) //Lifecyle
                .Add(new Systems.DismantleRuinSystem(world))
                .Add(new Systems.ColliderSystem_Process(world))
                .Add(new Systems.CoarseGridSystem2_Finish(world, world.WorldArrayIdx))
                .Add(new Systems.ColliderSystem_Cleanup(world))
                .Add(new Systems.DestroyRendererSystem(world))
                .Add(new Systems.DataWatchSystem(world))
                .Add(new Systems.ChildEntityRespawnSystem(world))
                .Add(new Systems.ResourceGrowSystem_Finish(world))
                .Add(new Systems.ChangedComponentSystem_Finish(world)) //Lifecyle
                .Add(new Systems.TimeoutSystem(world))
                .Add(new Systems.DestroyEntitySystem(world))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnTick))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnChanged))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnWorldTick))
                
                ;
            return zoneSystems;
        }
        
        /// <summary>
        /// Builds the pipeline for the inter-world, whose systems handle unit orders, patrols,
        /// trade routes, vehicle physics, health, slot-based inventories and audio. It runs every
        /// frame with the full world delta rather than per zone. Like the zone pipeline it clears
        /// the iteration tag before NavGraphCutSystem, and it clears the tick, changed and
        /// world-tick tags at the end.
        /// </summary>
        public static EcsSystems CreateInterWorldSystems(Components.EZInterWorld world) {
            var interWorldSystems = CreateECSSystems(world);
            interWorldSystems
                //Init Systems
                .Add(new Systems.EntityInitializationSystem(world))
                .Add(new Systems.TransformSystem_Init(world))
                .Add(new Systems.SetupRendererSystem(world, Components.Tags.EZTags.tag_Highlightreceiver, 0))
                .Add(new Systems.ColliderSystem_Init(world))
                .Add(new Systems.PathfindingSystem_Init(world))
                .Add(new Systems.SlotBasedInventorySystem_Init(world))
                .Add(new Systems.HealthSystem_Init(world))
                .Add(new Systems.CoarseGridSystem2_Init(world, world.WorldArrayIdx))
                .Add(new Systems.CoarseGridSystem2(world, world.WorldArrayIdx))
                .Add(new Systems.TimerSystem(world))
                .Add(new Systems.UnitOrderSystem(world))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnIteration))
                .Add(new Systems.NavGraphCutSystem(world))
                .Add(new Systems.PathfindingSystem_Process(world))
                .Add(new Systems.PathPreviewSystem(world))
                .Add(new Systems.PatrolSystem_Process(world))
                .Add(new Systems.TradeRouteSystem_Process(world))
                .Add(new Systems.UnitProximitySystem(world))
                .Add(new POIResourceProductionSystem(world))
                .Add(new Systems.VehiclePhysicsSystem(world))
                .Add(new Systems.AnimationSystem(world))
                .Add(new Systems.EffectSystem(world))
                .Add(new Systems.LightsSystem(world))
                .Add(new Systems.RenderSystem(world, 0, false))
                .Add(new Systems.TransformChangedSystem_Finish(world)) //Lifecyle
                .Add(new Systems.IterationsSystem_Finish(world)) //Lifecyle
                .Add(new Systems.ColliderSystem_Process(world))
                .Add(new Systems.HealthSystem_Process(world))
                .Add(new Systems.SettlerInventoryConsumptionSystem(world))
                .Add(new Systems.AudioSystem(world))
                .Add(new Systems.CoarseGridSystem2_Finish(world, world.WorldArrayIdx))
                .Add(new Systems.ColliderSystem_Cleanup(world))
                .Add(new Systems.DestroyRendererSystem(world))
                .Add(new Systems.DataWatchSystem(world))
                .Add(new Systems.ChangedComponentSystem_Finish(world)) //Lifecyle
                .Add(new Systems.TimeoutSystem(world))
                .Add(new Systems.DestroyEntitySystem(world))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnTick))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnChanged))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnWorldTick))
                .Add(new Systems.PathVisualizationSystem(world))
                ;
            return interWorldSystems;
        }
        
        /// <summary>
        /// Builds the pipeline for the misc world: building mode, cell production mode, rendering,
        /// coarse grid and cleanup. It has no TimerSystem or TimeoutSystem. It is left out of the
        /// initial tick in OnEnterAsync because it is appended to systems only afterwards.
        /// </summary>
        public static EcsSystems CreateMiscWorldSystems(Components.EZMiscWorld world) {
            var interWorldSystems = CreateECSSystems(world);
            interWorldSystems
                //Init Systems
                .Add(new Systems.TransformSystem_Init(world))
                .Add(new Systems.BuildingModeSystem(world))
                .Add(new Systems.CellProductionModeSystem(world))
                .Add(new Systems.SetupRendererSystem(world, 0, 0))
                .Add(new Systems.CoarseGridSystem2_Init(world, world.WorldArrayIdx))
                .Add(new Systems.CoarseGridSystem2(world, world.WorldArrayIdx))
                .Add(new Systems.AnimationSystem(world))
                .Add(new Systems.EffectSystem(world))
                .Add(new Systems.LightsSystem(world))
                .Add(new Systems.RenderSystem(world, 0, false))
                .Add(new Systems.TransformChangedSystem_Finish(world)) //Lifecyle
                .Add(new Systems.CoarseGridSystem2_Finish(world, world.WorldArrayIdx))
                .Add(new Systems.DestroyRendererSystem(world))
                .Add(new Systems.DataWatchSystem(world))
                .Add(new Systems.ChangedComponentSystem_Finish(world)) //Lifecyle
                .Add(new Systems.DestroyEntitySystem(world))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnTick))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnChanged))
                .Add(new Systems.ClearTagSystem(world, Components.Tags.EZTags.tag_ClearOnWorldTick))
                ;
            return interWorldSystems;
        }
        
        /// <summary>
        /// Creates and initializes every pipeline, then runs all of them except the misc pipeline
        /// once with a delta of zero. zoneWorlds and vegWorlds are indexed together, so the entity
        /// manager must return them in matching zone order, with at least as many vegetation worlds
        /// as zone worlds. OnTick depends on zoneDeltaTimes, the pipelines and the timers set here.
        /// </summary>
        public async override Task OnEnterAsync() {
            await base.OnEnterAsync();
            audioService.EnterMusicMode(IAudioService.MusicMode.Ingame);
            var settings = assetService.GetSettings();
            Framework.Logger.Log("Entering " + this);
            var interWorld = entityManager.GetInterWorld();
            var miscWorld = entityManager.GetMiscWorld();
            var zoneWorlds = entityManager.GetZoneWorlds();
            var vegWorlds = entityManager.GetVegetationWorlds();
            systems = new List<EcsSystems>();
            
            interWorldSystems = CreateInterWorldSystems(interWorld);
            interWorldSystems.Init();
            miscWorldSystems = CreateMiscWorldSystems(miscWorld);
            miscWorldSystems.Init();
            
            //Separate Zone Systems to do load balancing
            zoneWorldAmount = zoneWorlds.Count;
            // One accumulator per zone, all starting at zero.
            zoneDeltaTimes = new float[zoneWorldAmount];
            for (int i = 0, n = zoneWorldAmount; i < n; i++) {
                zoneDeltaTimes[i] = 0;
                // Each zone pipeline is added directly before its vegetation pipeline, which gives
                // the 2*i and 2*i+1 layout that TickZoneSystems indexes into.
                EcsSystems zoneSystems = CreateZoneSystems(zoneWorlds[i], zoneService.GetZoneRadius(zoneWorlds[i].ZoneID), zoneService.GetZoneCenterPosition(zoneWorlds[i].ZoneID));
                EcsSystems vegSystems = CreateVegetationWorldSystems(vegWorlds[i], zoneService.GetZoneRadius(vegWorlds[i].ZoneID), zoneService.GetZoneCenterPosition(vegWorlds[i].ZoneID));
                zoneSystems.Init();
                vegSystems.Init();
                systems.Add(zoneSystems);
                systems.Add(vegSystems);
                // The names only label the pipelines; the inter-world pipeline keeps the name from
                // the final pass.
                zoneSystems.name = $"ZoneWorldSystems Zone:{i}";
                interWorldSystems.name = $"InterWorldSystem Zone:{i}";
            }
            // The inter-world pipeline goes after all zone pairs so it takes part in the initial
            // tick, while misc is appended later.
            systems.Add(interWorldSystems);
            
            //InitialTick
            var initialTimer = System.Diagnostics.Stopwatch.StartNew();
            UnityEngine.Profiling.Profiler.BeginSample("SessionGS.OnEnterAsync() > initialTimer");
            // Runs each pipeline once with zero delta. Whenever more than 350 ms have passed since
            // the last yield, it awaits Task.Yield and restarts the stopwatch. Example: with three
            // pipelines of 200 ms each, it yields after the second (400 ms), and the third starts
            // from a fresh count.
            for (int i = 0, n = systems.Count; i < n; i++) {
                systems[i].RunSecured(0);
                Framework.Logger.Log($"InitialTick: Systemblock[{i}] BlockingTime:{(long)initialTimer.Elapsed.TotalMilliseconds}");
                if (initialTimer.Elapsed.TotalMilliseconds > 350) {
                    await Task.Yield();
                    initialTimer.Restart();
                }
            }
            UnityEngine.Profiling.Profiler.EndSample();
            // Appended only now, so the initial tick skips misc, yet OnExitAsync still destroys it
            // with the rest.
            systems.Add(miscWorldSystems);

            // Both timers use strict_only_maxtime. Consumption uses the settlers consumption tick
            // interval and the game director a value of 1, and both count world time because
            // OnTick feeds them worldDeltaTime.
            consumptionTimer = new AccumulatedTimer(settings.settlers.consumptionTick, AccumulatedTimer.Mode.strict_only_maxtime);
            gameDirectorTimer = new AccumulatedTimer(1, AccumulatedTimer.Mode.strict_only_maxtime);
        }

        /// <summary>
        /// Runs after entry. It limits the camera height by terrain, then either flies the camera
        /// from its current dolly position to the default zoom, rotation and tilt and opens the
        /// in-game UI when the animation ends, or opens the UI at once.
        /// </summary>
        public override void PostEnter() {
            base.PostEnter();
            MapGeneratorSettings mapGenerationSettings = mapGenerationService.GetSettings();
            // The camera may not go below the average terrain height from the river settings;
            // PostExit resets this limit to 0.
            gameplayCamera.SetCameraMinYPos(mapGenerationSettings.riverSettings.averageTerrainHeight);
            
            if (!context.preventCameraFlyIn) {
                cameraAnimation.EndCurrentCameraAnimation(false);
                // Any running animation is ended first; OpenIngameUI is passed as the completion
                // callback, so the UI appears only after the fly-in.
                cameraAnimation.StartCameraAnimation(gameplayCamera.GetCurrentCameraDollyPosition(),
                    GameplayCameraServiceImpl.Settings.defaultZoomNormalized, GameplayCameraServiceImpl.Settings.defaultRotation,
                    GameplayCameraServiceImpl.Settings.defaultTilt, 3, ingameUIService.OpenIngameUI);
            } else {
                ingameUIService.OpenIngameUI();
            }
            // Clears the changed flags of the entity filters before the first session frame, as
            // OnTick also does at the end of each frame.
            entityManager.ResetAllFiltersFromChangedFlags();
            // OnTick reads this every frame to pick the zone under the camera dolly.
            currentZoneObservable = zoneService.GetCurrentZoneUnderDollyObservable();
        }

        /// <summary>
        /// Returning from a suspended state restores the camera limit and the UI without a fly-in
        /// and clears the changed flags, like the PostEnter path with preventCameraFlyIn set.
        /// </summary>
        public async override Task OnResume() {
            await base.OnResume();
            
             MapGeneratorSettings mapGenerationSettings = mapGenerationService.GetSettings();
             gameplayCamera.SetCameraMinYPos(mapGenerationSettings.riverSettings.averageTerrainHeight);
             ingameUIService.OpenIngameUI();
             entityManager.ResetAllFiltersFromChangedFlags();
        }

        /// <summary>
        /// The in-game UI is closed before the state exits; PostExit then lifts the camera height
        /// limit.
        /// </summary>
        public override void PreExit() {
            base.PreExit();
            ingameUIService.CloseIngameUI();
        }
        
        public override void PostExit() {
            base.PostExit();
            gameplayCamera.SetCameraMinYPos(0);
        }
        
        /// <summary>
        /// Runs one final OnTick with zero unscaled delta before destroying the pipelines, so
        /// systems and services get one more pass before teardown. Every entry in systems is
        /// destroyed, misc included.
        /// </summary>
        public async override Task OnExitAsync() {
            await base.OnExitAsync();
            OnTick(0);
            foreach (var system in systems) {
                system.Destroy();
            }
        }

        /// <summary>
        /// Decides whether the UI stays open. When the next state is AutoSaveSessionGS it stays;
        /// otherwise the in-game UI is closed before the base suspend runs. Afterwards the method
        /// ticks the highlighting service in its own try block, logging any exception instead of
        /// letting it stop the transition, and then runs one zero-delta OnTick.
        /// </summary>
        public async override Task OnSuspend() {
            //Special behavior when transitioning from SessionGS to AutoSaveSessionGS.
            //We need to main camera, the current zone and the building/unit preview.
            if (gamestateService.Next is AutoSaveSessionGS) {
                closeAllUIsOnExitAndSuspend = false;
            } else {
                closeAllUIsOnExitAndSuspend = true;
                ingameUIService.CloseIngameUI();
            }
            
            await base.OnSuspend();
            try {
                highlightingService.Tick();
            } catch (Exception exception) {
                Debug.LogError("Caught Exception! Game might be unstable now!");
                Debug.LogException(exception);
            }
            // A final frame after suspension, run with an unscaled delta of zero, lets systems and
            // services process the state left by the steps above.
            OnTick(0);
        }

        /// <summary>
        /// One frame of the session, and the order matters. Game time is advanced first, the zone
        /// pipelines run with their collected world time, then the inter-world and misc pipelines
        /// run, then the services. The changed flags are reset only at the very end, so every
        /// system and service in this frame can still see them.
        /// </summary>
        protected override void OnTick(float unscaledDeltaTime) {
            
            // Deltas above one second are replaced by 0.01666 s, about one sixtieth of a second,
            // so world time cannot jump in a single frame.
            if (unscaledDeltaTime > 1f) {
                Debug.LogWarning($"deltaTime too high: {unscaledDeltaTime}. Setting it to 0.01666f");
                unscaledDeltaTime = 0.01666f;
            }
            
            // The game-time service turns real time into world time. World time drives the
            // simulation pipelines and timers, while camera, input, UI and audio use the unscaled
            // delta.
            float worldDeltaTime = gametimeService.Tick(unscaledDeltaTime);

            // Every zone collects the world time, including zones that will not run this frame, so
            // no simulated time is lost for them.
            for (int i = 0; i < zoneWorldAmount; i++) {
                zoneDeltaTimes[i] += worldDeltaTime;
            }


            // The zone under the dolly runs every frame when there is one.
            currentZone = currentZoneObservable.Value;
            if (currentZone != -1) {
                TickZoneSystems(currentZone);
            }
            
            // Moves the cursor past the zone that already ran above. Example with four zones,
            // current zone 1 and cursor 1: the cursor moves to 2, zone 2 runs, and the cursor ends
            // at 3. The wrap check comes after this step, so with current zone 3 and cursor 3 the
            // cursor goes to 4 and then wraps to 0.
            if (nextZoneToTick == currentZone) {
                nextZoneToTick++;
            }

            if (nextZoneToTick >= zoneWorldAmount) {
                nextZoneToTick = 0;
            }
            // Runs the cursor's zone with all the world time it collected since its last run, then
            // advances the cursor for the next frame.
            TickZoneSystems(nextZoneToTick);            
            nextZoneToTick++;
            
            // These run every frame with the full world delta, after the zones and not
            // round-robin.
            interWorldSystems.RunSecured(worldDeltaTime);
            miscWorldSystems.RunSecured(worldDeltaTime);

            // Services are ticked in a fixed order inside one try block. An exception logs an
            // error and skips every service after the failing one for this frame, including the
            // changed-flag reset at the end.
            try {
                uiTutorialService.Tick();
                entityManager.Tick();
                zoneNotificationService.Tick();
                globalNotificationService.Tick();
                inputService.Tick(unscaledDeltaTime);
                uiService.Tick(unscaledDeltaTime);
                uiInputService.Tick();
                gameplayCamera.Tick(unscaledDeltaTime);
                cameraAnimation.Tick(unscaledDeltaTime);
                technologyService.Tick(worldDeltaTime);
                ingameUIService.Tick(unscaledDeltaTime);
                audioService.Tick(unscaledDeltaTime);
                eventService.Tick(worldDeltaTime, unscaledDeltaTime);
                terrainService.Tick(unscaledDeltaTime);
                selectEntityService.Tick();
                pathfindingService.Tick(unscaledDeltaTime);
                roadsService.Tick();
                fieldOfInfluenceService.Tick();
                mapGenerationService.Tick();
                zoneStateService.Tick(worldDeltaTime);
                lightingService.Tick();
                fogOfWarService.Tick();
                renderService.Tick(worldDeltaTime);
                backendService.Tick(unscaledDeltaTime);
                achievementService.ActiveSessionTick(unscaledDeltaTime);
                buildingAreaQueryService.Tick(unscaledDeltaTime);
                radiationService.Tick(worldDeltaTime);
                zoneHealthService.Tick(worldDeltaTime);
                zoneHappinessService.Tick(worldDeltaTime);
                highlightingService.Tick();
                visualEffectsService.Tick();
                // The game director runs only when its timer reports true, and it receives the
                // delta the timer outputs instead of the frame's world delta.
                if (gameDirectorTimer.AddAndCheck(worldDeltaTime, out float gameDirectorDelta)) {
                    gameDirectorService.Tick(gameDirectorDelta);
                }
                gameOverService.Tick(unscaledDeltaTime);
                autoSaveService.Tick(unscaledDeltaTime, worldDeltaTime);
                statisticsService.Tick();
                // Consumption and shortage share one timer, so they tick together with the same
                // delta at the consumption interval.
                if (consumptionTimer.AddAndCheck(worldDeltaTime, out float consumptionDelta)) {
                    zoneConsumptionService.Tick(consumptionDelta);
                    resourceShortageService.Tick(consumptionDelta);
                }
                // Reset last, so all systems and services ticked above see this frame's changed
                // flags before they are cleared.
                entityManager.ResetAllFiltersFromChangedFlags();
            }catch (Exception exception) {
                Debug.LogError("Caught Exception! Game might be unstable now!");
                Debug.LogException(exception);
            }
        }

        /// <summary>
        /// Takes the world time the zone has collected, zeroes its accumulator, and runs the zone
        /// pipeline and then the vegetation pipeline with that time.
        /// </summary>
        void TickZoneSystems(int zoneId) {
            float dt = zoneDeltaTimes[zoneId];
            zoneDeltaTimes[zoneId] = 0;
            // Indices follow the layout built in OnEnterAsync: zone 2 uses systems[4] for its zone
            // world and systems[5] for its vegetation world.
            int idxZone = zoneId*2;
            int idxVeg = idxZone+1;
            // The local named systems shadows the field, so this.systems is needed to reach the
            // list.
            var systems = this.systems[idxZone];
            var vegSystem = this.systems[idxVeg];
            systems.RunSecured(dt);
            vegSystem.RunSecured(dt);
        }
    }
}
