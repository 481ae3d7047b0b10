/*
 * Implements building operations over ECS worlds: creating, activating, upgrading and tearing down
 * buildings, switching their recipes and production queues, running the building-placement and
 * cell-production modes, and computing buff and malus factors that depend on nearby buildings and
 * storages. Mode state lives in serviceData, which OnNewSession or OnSaveGameLoaded must fill
 * before any mode method runs. InitializeAsync must run first so that settings, cellSize and the
 * snap offsets exist. Coarse-grid queries are built lazily on first use and then reused, with
 * per-call context passed through fields or user-data objects. Many world changes are made by
 * adding tags or marking components dirty for other systems to act on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Assets;
using Components;
using Data;
using DataValues;
using Debugging;
using EZ2EnumPool;
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Audio;
using Service.Data;
using Service.EntityManager;
using Service.Technology;
using Service.GameplayCamera;
using Service.Grid;
using Service.Input;
using Service.Options;
using Service.SelectEntity;
using Service.Terrain;
using Service.Timer;
using Service.UI;
using Service.Worker;
using Service.Zone;
using Service.ZoneOccupation;
using Service.ZoneProfession;
using Service.ZoneQuery;
using Service.IngameUI;
using Service.ZoneInventory;
using Service.Statistics;
using Service.AnalyticsView;
using UnityEngine;
using Service.CoarseGrid;
using Service.UIBuildingAreaQuery;
using Service.UITutorial;
using UserInterface;
using Debug = UnityEngine.Debug;
using static Leopotam.EcsLite.EcsWorld;
using static Components.MWAGlobal;

namespace Service.Building
{
    public partial class BuildingServiceImpl : DORLAREXEcsWorld, IBuildingService
    {
        /// <summary>
        /// Dependencies are filled through the InjectService attribute rather than a constructor.
        /// InitializeAsync reads assetService and gridService without checks, so injection must
        /// have happened before it runs.
        /// </summary>
        [InjectService] private IDataService dataService;
        [InjectService] private IEntityManagerService em;
        [InjectService] private IZoneInventoryService zoneInvService;
        [InjectService] private ITimerService timerService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IZoneProfessionService zoneProfessionService;
        [InjectService] private IZoneQueryService zoneQueryService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IZoneOccupationService zoneOccupationService;
        [InjectService] private IZoneService zoneService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IOptionsService optionsService;
        [InjectService] private IWorkerService workerService;
        [InjectService] private ITerrainService terrainService;
        [InjectService] private IGridService gridService;
        [InjectService] private IUIService uiService;
        [InjectService] private IGameplayCameraService gameplayCameraService;
        [InjectService] private ICoarseGridService coarseGridService;
        [InjectService] private IUIBuildingAreaQueryService buildingAreaQueryService;
        [InjectService] private IAnalyticsViewService analyticsViewService;
        [InjectService] private ITechnologyService technologyService;
        [InjectService] private IInputService inputService;
        [InjectService] private IAudioService audioService;
        [InjectService] private ISelectEntityService selectEntityService;
        [InjectService] private IUITutorialService uiTutorialService;
        [InjectService] private IZoneInventoryService zoneInventoryService;

        /// <summary>
        /// Coarse search radius passed to zoneQueryService in IsInAnyStorageRadius. The exact test
        /// then uses each storage's own field-of-influence radius, so this only needs to be at
        /// least as large as the biggest storage radius for a storage to be found.
        /// </summary>
        private const float HARDCODED_MAX_STORAGE_FIELDOFINFLUENCE_RADIUS = 100f;
        private const float HARDCODED_MAX_CLEANER_FIELDOFINFLUENCE_RADIUS = 100f;
        /// <summary>
        /// Hashed category ID compared against BuildingCategoryComponent.category in the housing
        /// proximity query filter. IsHouse compares against the housingCategory from the settings
        /// instead.
        /// </summary>
        public static readonly int housingCategory = "building_housing".ToID();
        /// <summary>
        /// Scratch list shared by GetNearestBuildingInWorld and IsInAnyStorageRadius. Each clears
        /// it before filling it, so neither may call the other while iterating it.
        /// </summary>
        private List<int> tempList = new List<int>();
        /// <summary>
        /// Set through _TriggerNewBuildingFinished with the finished building's entity. Subscribers
        /// obtain it via GetNewBuildingFinishedObservable.
        /// </summary>
        private ObservableData<int> newBuildingFinished = new ObservableData<int>();

        /// <summary>
        /// Filled in InitializeAsync from
        /// settings.buildings.constructionMalusValidStorageBuildings. The construction-malus query
        /// filter accepts only storages whose definition ID is in this set.
        /// </summary>
        private HashSet<int> validConstructionMalusStorageTypes;
        /// <summary>
        /// Null until the first call to _CalculateConstructionMalusForPosition builds it. From then
        /// on it is reused for every call.
        /// </summary>
        private CoarseQuery? queryFindConstructionMalusStorage = null;
        private global::Data.ModSettings settings;
        /// <summary>
        /// The squared radii and the segment size are derived once in InitializeAsync from the
        /// construction-malus settings. Example: outer 30 and inner 10 give 900, 100 and 20.
        /// </summary>
        private float constructionMalusOuterRadiusSqr;
        private float constructionMalusInnerRadiusSqr;
        private float constructionMalusSegmentSize;

        /// <summary>
        /// Held on the service itself rather than in serviceData, so loading a save or starting a
        /// session does not reset it.
        /// </summary>
        private ObservableData<bool> bluePrintModeEnabled = new ObservableData<bool>();
        /// <summary>
        /// Null until OnNewSession or OnSaveGameLoaded assigns it. Only IsCellProductionModeActive
        /// guards against that, so the mode methods must run after a session exists.
        /// </summary>
        private BuildingServiceData serviceData;
        /// <summary>
        /// Grid cell size, cached in InitializeAsync and used to build snapBuildingOffsets.
        /// </summary>
        private int cellSize;

        /// <summary>
        /// Receives the neighbours found by CalculateSameBuildingsNearbyMalus when called from
        /// RecalculateSameBuildingsNearbyMalusForBuilding. Because it is reused, that method copies
        /// the entries before recursing.
        /// </summary>
        private List<CoarseQueryResult> queryResultSameBuildingsNearby = new List<CoarseQueryResult>();
        /// <summary>
        /// Built lazily. Its filter lambda reads queryEntityDef1 while the query runs, so that
        /// field must hold the reference definition before the query is executed.
        /// </summary>
        private CoarseQuery queryNearbyBuildings;
        private int queryEntityDef1;

        /// <summary>
        /// Lazily built proximity query. A ProximityBuffQueryObject is attached as user data, and
        /// its filter mutates that object as it runs.
        /// </summary>
        private CoarseQuery queryProximityBuildings;
        /// <summary>
        /// Receives the corner points of a building's outline rectangle in
        /// CalculateHousingProximityBuff. The nested call there passes checkOutlines false, so the
        /// list is not refilled while being iterated.
        /// </summary>
        private List<Vector2> tempCornerPointList = new List<Vector2>();

        /// <summary>
        /// Lazily built queries and a result buffer for the housing buff. The first query matches
        /// houses around a building; the second collects buildings around a point for
        /// RecalculateHousingProximityForRadius.
        /// </summary>
        private CoarseQuery queryHousingProximityBuildings;
        private CoarseQuery queryBuildingsInRadius;
        private List<CoarseQueryResult> tempQueryHousesInRadius = new List<CoarseQueryResult>();

        /// <summary>
        /// Lazily built query and reused result list for
        /// RecalculateProximityBuffsForBuildingsInMaxProximityRadius.
        /// </summary>
        private CoarseQuery? findProximitBuildingsInRadiusQuery = null;
        private List<CoarseQueryResult> findProximityBuildingsResult = new List<CoarseQueryResult>();

        /// <summary>
        /// Mutable per-call state for queryProximityBuildings. Before a query, missingResourceIDs
        /// holds every resource the building is interested in. The filter removes entries as
        /// matching producers are found, so the count left afterwards measures how much is still
        /// missing.
        /// </summary>
        private class ProximityBuffQueryObject
        {
            public List<ResourceAmount> missingResourceIDs = new List<ResourceAmount>();
            public List<int> relevantBuildingEntities = new List<int>();

            /// <summary>
            /// Expects a ResourceAmount[]; any other type makes the cast throw. The entries are
            /// copied into the list, so the RemoveAll calls in the filter leave the caller's array
            /// untouched.
            /// </summary>
            public void Set(object data)
            {
                var arr = (ResourceAmount[]) data;
                relevantBuildingEntities.Clear();
                missingResourceIDs.Clear();
                missingResourceIDs.AddRange(arr);
            }
        }

        /// <summary>
        /// Candidate offsets tried in order by the snap methods. The origin comes first, then
        /// offsets of one cell and then of two cells, so the first valid candidate is normally the
        /// closest to the requested position.
        /// </summary>
        private Vector3[] snapBuildingOffsets;

        /// <summary>
        /// Task.Yield makes the remainder run after control has returned to the caller once.
        /// Everything below must complete before the malus or snapping methods are used.
        /// </summary>
        public async Task InitializeAsync()
        {
            await Task.Yield();

            settings = assetService.GetSettings();

            constructionMalusOuterRadiusSqr = settings.buildings.constructionMalusOuterRadius * settings.buildings.constructionMalusOuterRadius;
            constructionMalusInnerRadiusSqr = settings.buildings.constructionMalusInnerRadius * settings.buildings.constructionMalusInnerRadius;
            constructionMalusSegmentSize = settings.buildings.constructionMalusOuterRadius - settings.buildings.constructionMalusInnerRadius;
            validConstructionMalusStorageTypes = new HashSet<int>(settings.buildings.constructionMalusValidStorageBuildings);

            cellSize = gridService.CellSize();
            // Example with cellSize 4: the entries after the origin are (-4,0,4), (0,0,4) and so
            // on at distance 4, then (8,0,-8), (-8,0,8) and the others at distance 8.
            snapBuildingOffsets = new[]
            {
                new Vector3(0, 0, 0),
                new Vector3(-cellSize, 0, cellSize),
                new Vector3(0, 0, cellSize),
                new Vector3(cellSize, 0, cellSize),
                new Vector3(-cellSize, 0, 0),
                new Vector3(cellSize, 0, 0),
                new Vector3(-cellSize, 0, -cellSize),
                new Vector3(0, 0, -cellSize),
                new Vector3(cellSize * 2, 0, -cellSize * 2),
                new Vector3(-cellSize * 2, 0, cellSize * 2),
                new Vector3(0, 0, cellSize * 2),
                new Vector3(cellSize * 2, 0, cellSize * 2),
                new Vector3(-cellSize * 2, 0, 0),
                new Vector3(cellSize * 2, 0, 0),
                new Vector3(-cellSize * 2, 0, -cellSize * 2),
                new Vector3(0, 0, -cellSize * 2),
                new Vector3(cellSize * 2, 0, -cellSize * 2)
            };
        }

        /// <summary>
        /// Creates the service data if the session has none, so serviceData is never null after
        /// this.
        /// </summary>
        public void OnNewSession()
        {
            serviceData = dataService.Get<BuildingServiceData>(createIfNotPresent: true);
        }

        /// <summary>
        /// Loads the saved data but then replaces both mode objects with new instances, so
        /// building-mode and cell-production-mode state is not carried over from a save.
        /// Observables handed out earlier by GetBuildingModeActiveObservable or
        /// GetBuildingModeHasChangesObservable still point to the old instances.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<BuildingServiceData>();
            serviceData.buildingMode = new BuildingServiceData.BuildingMode();
            serviceData.cellProductionMode = new BuildingServiceData.CellProductionMode();
            await Task.Yield();
        }

        public void _TriggerNewBuildingFinished(int buildingEntity)
        {
            newBuildingFinished.Value = buildingEntity;
        }
        
        public ObservableData<int> GetNewBuildingFinishedObservable()
        {
            return newBuildingFinished;
        }

        /// <summary>
        /// Activation adds EntityToBeRecalculated and restores the workers. Deactivation sets the
        /// worker target to 0 and removes the tag. While a construction site exists and
        /// propagateStateToConstructioSite is true, the worker handling goes to the construction
        /// timer entity instead of the building. That path does not look at autoSetWorkers.
        /// </summary>
        public void SetBuildingActive(int buildingEntity, bool activate, bool autoSetWorkers = true, bool propagateStateToConstructioSite = true)
        {
            // The world is resolved from the packed entity ID, so the entity must be a valid
            // packed building entity.
            var world = GetPackedWorld<EZEcsWorld>(buildingEntity);
            var hasWorkersComp = world.HasWorkersComponent(buildingEntity);
            var hasBuildingConstruction = world.HasBuildingConstructionComponent(buildingEntity, out var buildingConstructionComp);
            if (activate)
            {
                world.AddTag(buildingEntity, TagEnum.EntityToBeRecalculated);
                // The building's own workers are only touched when the building is not under
                // construction, or when the caller asked not to pass the state on to the
                // construction site.
                if (hasWorkersComp && autoSetWorkers && (!hasBuildingConstruction || !propagateStateToConstructioSite))
                {
                    workerService.RestoreWorkerTarget(buildingEntity, world);
                }
            }
            else
            {
                if (hasWorkersComp && autoSetWorkers)
                {
                    // Only set the worker target (to remove all entities) if entity is relevant.
                    // The building could be in the construction state.
                    if (!hasBuildingConstruction || !propagateStateToConstructioSite)
                    {
                        // Workers are withdrawn by setting the target to 0. The activate branch
                        // later calls RestoreWorkerTarget for the same entity to bring them back.
                        workerService.SetWorkerTarget(buildingEntity, 0, world, storeTarget: false, decreaseAvailableOnLoweringTarget: true);
                    }
                }
                world.RemoveTag(buildingEntity, TagEnum.EntityToBeRecalculated);
            }
            // Mirrors the tag and worker changes onto the construction timer entity.
            // buildingConstructionComp is the copy read at the top of the method, while comp is a
            // fresh reference to the same data.
            if (propagateStateToConstructioSite)
            {
                if (world.HasBuildingConstructionComponent(buildingEntity))
                {
                    ref var comp = ref world.GetBuildingConstructionComponent(buildingEntity);
                    if (activate)
                    {
                        world.AddTag(comp.constructionTimerEntity, TagEnum.EntityToBeRecalculated);

                        workerService.RestoreWorkerTarget(buildingConstructionComp.constructionTimerEntity, world);
                    }
                    else
                    {
                        workerService.SetWorkerTarget(buildingConstructionComp.constructionTimerEntity, 0, world, storeTarget: false, decreaseAvailableOnLoweringTarget: true);
                        world.RemoveTag(comp.constructionTimerEntity, TagEnum.EntityToBeRecalculated);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new list on each call with every entity that has EntityInfoComponent and the
        /// IsBuilding tag. An empty world yields an empty list.
        /// </summary>
        public List<int> GetBuildingsInWorld(EcsWorld world)
        {
            var filter = world.Filter<EntityInfoComponent>().TagsSet(TagEnum.IsBuilding).End();
            var result = new List<int>();
            foreach (var (entity, _) in filter)
            {
                result.Add(entity);
            }

            return result;
        }

        /// <summary>
        /// Appends matches to result without clearing it, so callers must clear the list first if
        /// they reuse it.
        /// </summary>
        public void GetBuildingsInWorld(EZEcsWorld world, int buildingEntityDefinition, List<int> result)
        {
            var filter = world.Filter<EntityDefinitionComponent>().TagsSet(TagEnum.IsBuilding).End();
            foreach (var (entity, _) in filter)
            {
                if (world.GetEntityDefinitionComponent(entity).entityDefinitionID == buildingEntityDefinition)
                {
                    result.Add(entity);
                }
            }
        }

        /// <summary>
        /// Does a linear scan over all buildings of the definition, keeping the one with the
        /// smallest squared distance that also carries all of customTagsToCheck. Example:
        /// candidates at distances 5 and 3 give 25 and 9, so the second is returned. If nothing
        /// passes the tag check, the result is 0 and the method returns false.
        /// </summary>
        public bool GetNearestBuildingInWorld(EZEcsWorld world, int buildingEntityDefinition, Vector3 position,
            out int result, ulong customTagsToCheck = TagEnum.Empty)
        {
            tempList.Clear();
            GetBuildingsInWorld(world, buildingEntityDefinition, tempList);

            if (tempList.Count > 0)
            {
                // Despite its name, foundIndex holds an entity ID, not a list index.
                var foundIndex = 0;
                var foundSqrDistance = float.MaxValue;
                for (var i = 0; i < tempList.Count; i++)
                {
                    var otherEntity = tempList[i];
                    if (world.HasTagAll(otherEntity, customTagsToCheck))
                    {
                        var pos = world.GetTransformComponent(otherEntity)._position;
                        var sqrDistance = Vector3.SqrMagnitude(position - pos);
                        if (sqrDistance < foundSqrDistance)
                        {
                            foundSqrDistance = sqrDistance;
                            foundIndex = otherEntity;
                        }
                    }
                }

                result = foundIndex;
                // Success is judged by whether any distance was recorded, not by the list being
                // non-empty.
                return foundSqrDistance != float.MaxValue;
            }

            result = 0;
            return false;
        }

        /// <summary>
        /// Returns the component's own recipes array, not a copy of it.
        /// </summary>
        public ConvertResourceRecipe[] GetBuildingRecipes(int buildingEntity, EZEcsWorld world)
        {
            return world.GetConvertResourcesComponent(buildingEntity).recipes;
        }

        /// <summary>
        /// Gives the inputs of the recipe in progress back to the zone inventory, then sets the
        /// tags so the building is no longer consuming and gets recalculated. It reads
        /// currentRecipe, so it must run before the recipe is replaced.
        /// </summary>
        private void CancelRecipe(in int buildingEntity, ref ConvertResourcesComponent convertResourceComp, EZEcsWorld world)
        {
            zoneInvService.AddResourceAmount(world.ZoneID, convertResourceComp.currentRecipe.inputResources);
            world.AddTag(buildingEntity, TagEnum.HasProduced);
            world.RemoveTag(buildingEntity, TagEnum.Consumes);
            world.AddTag(buildingEntity, TagEnum.EntityToBeRecalculated);
        }

        /// <summary>
        /// Change recipe on given building. If there are resources used for a recipe (tag "Consumes") already, these will be refunded and replaced with the resources of the given recipe.
        /// </summary>
        public void ChangeRecipe(int buildingEntity, int recipeIdx, EZEcsWorld world)
        {
            // Uses the non-forcing overload. _UpgradeBuilding calls the private overload with true
            // so that the proximity data is rebuilt even when the recipe index is unchanged.
            ChangeRecipe(buildingEntity, recipeIdx, world, false);
        }

        /// <summary>
        /// Change recipe on given building. If there are resources used for a recipe (tag "Consumes") already, these will be refunded and replaced with the resources of the given recipe.
        /// </summary>
        private void ChangeRecipe(int buildingEntity, int recipeIdx, EZEcsWorld world, bool forceRecipeProximity = false)
        {
            ref var convertResourceComp = ref world.GetConvertResourcesComponent(buildingEntity);

            // Cancel current recipe, and remove used resources if there are enough left.
            var isProducing = world.HasTagAll(buildingEntity, TagEnum.Consumes | TagEnum.Producing);
            // A refund happens only when both Consumes and Producing are set. With only one of the
            // two tags, no resources are returned.
            if (isProducing)
            {
                CancelRecipe(buildingEntity, ref convertResourceComp, world);
            }

            // update convert comp with new data
            var oldRecipe = convertResourceComp.currentRecipe;
            // oldRecipe was read before this line overwrites the component's recipe fields, so the
            // comparisons further down see the old and new recipes side by side. The next line
            // indexes recipes directly, so an index outside the array throws.
            convertResourceComp.currentRecipeIdx = recipeIdx;
            var currentRecipe = convertResourceComp.recipes[recipeIdx];
            convertResourceComp.currentRecipe = currentRecipe;

            // Cell-production buildings flag their recipe output as changed so that the change is
            // picked up elsewhere.
            if (world.HasCellProductionComponent(buildingEntity))
            {
                ref var changedComp = ref world.GetOrAddChangedComponent(buildingEntity);
                changedComp.MarkAsChanged(ChangedEnum.RecipeOutput);
            }

            // So far the ProductionComponent is - on purpose - not changed when adding resources to the entity. So we can change it here. 
            if (world.HasProductionComponent(buildingEntity))
            {
                ref var productionComp = ref world.GetProductionComponent(buildingEntity);
                productionComp.outputResources = currentRecipe.outputResources;
                productionComp.productionTime = currentRecipe.workTime;
                // The output category comes from the first output resource, so every recipe needs
                // at least one output.
                var categoryComp = assetService.GetResourceByRandomID(currentRecipe.outputResources[0].ResourceID);
                productionComp.outputCategoryID = categoryComp.categoryID;
            }

            if (world.HasResourceRequirementsComponent(buildingEntity))
            {
                // The requirement list is swapped for the new recipe's inputs and marked dirty, so
                // the new inputs are requested from now on.
                world.GetResourceRequirementsComponent(buildingEntity).SetResources(currentRecipe.inputResources);
                world.MarkDirtyResourceRequirementsComponent(buildingEntity);
            }

            // update proximity buff stuff
            var hasBuildingProx = world.HasBuildingProximityComponent(buildingEntity);
            // A recipe counts as different when forced, when switching to index 0, or when its
            // resource types differ. Example: switching from recipe 2 to recipe 0 always refreshes
            // the proximity data, even if both recipes use the same inputs.
            var hasDifferentInputResources = forceRecipeProximity || recipeIdx == 0 || !oldRecipe.SameInputResourcesTypesAs(currentRecipe);
            // Besides changing input resources, it is important to check if the output resources also changed to update the proximity mark properly.
            var hasDifferentOutputResources = forceRecipeProximity || recipeIdx == 0 || !oldRecipe.SameOutputResourcesTypesAs(currentRecipe);
            // When the output or input resource types change we have to remove this building and update it in the proximity.
            if (hasBuildingProx && hasDifferentInputResources)
            {
                // The proximity component now looks for the new inputs. This is the list
                // CalculateProximityBuff later matches against nearby producers.
                ref var proximityComp = ref world.GetBuildingProximityComponent(buildingEntity);
                proximityComp.interestedInResources = currentRecipe.inputResources;
            }
            if (hasDifferentOutputResources)
            {
                // An output change affects every generic buff, so all changed tags are set. An
                // input-only change needs only the proximity buff refreshed, and only for
                // buildings that have one.
                world.MarkWithChangedTag(buildingEntity, GenericBuffChangedTagEnum.AllMask);
            }
            else if (hasDifferentInputResources && hasBuildingProx)
            {
                world.MarkWithChangedTag(buildingEntity, GenericBuffChangedTagEnum.ProximityBuffChanged);
            }

            world.MarkDirtyConvertResourcesComponent(buildingEntity);

            // Only fully registered buildings get their timer reinitialised to the new work time.
            // GetOrAddTimerComponent adds a timer if the building has none.
            if (world.HasTagAll(buildingEntity, TagEnum.IsBuilding))
            {
                ref var timerComp = ref world.GetOrAddTimerComponent(buildingEntity);
                timerComp.Init(currentRecipe.workTime);
            }
        }

        /// <summary>
        /// Returns false when the definition has no BuildingCostsComponent, so a cost-free
        /// definition does not count as affordable here.
        /// </summary>
        public bool HasEnoughResourcesToCreateBuilding(int zoneId, int defId)
        {
            var buildingDef = assetService.GetEntityDefinition(defId);
            return buildingDef.GetComponent<BuildingCostsComponent>(out var costs) && zoneInvService.HasAllResources(zoneId, costs.buildingCosts);
        }
        
        /// <summary>
        /// Resolves the zone and definition from the entity, then defers to the other overload.
        /// </summary>
        public bool HasEnoughResourcesToCreateBuilding(int entity, EZEcsWorld world)
        {
            return HasEnoughResourcesToCreateBuilding(world.ZoneID, world.GetEntityDefinitionComponent(entity).entityDefinitionID);
        }

        /// <summary>
        /// Add resources to the given zoneInventory which are needed to create the building with id "buildingResourceID".
        /// </summary>
        public void _AddResourcesToCreateBuilding(int zoneId, params int[] defIds)
        {
            // Definitions without a cost component add nothing. A definition listed twice adds its
            // costs twice.
            for (int i = 0, c = defIds.Length; i < c; i++)
            {
                var buildingDef = assetService.GetEntityDefinition(defIds[i]);
                if (buildingDef.GetComponent<BuildingCostsComponent>(out var costs))
                {
                    zoneInvService.AddResourceAmount(zoneId, costs.buildingCosts);
                }
            }
        }

        /// <summary>
        /// Creates the entity from its asset definition, places it, and activates it through
        /// SetBuildingActive with the default worker handling. Blueprints are tagged for blueprint
        /// display, and the tutorial hint is requested on each blueprint placement. Other buildings
        /// only get feedback when doUX is set. Immediate or zone-occupation creation adds the
        /// construction component and the running tags, and registers the building right away.
        /// </summary>
        public int CreateBuilding(EZEcsWorld world, int buildingResourceID, Vector3 position, Quaternion rotation, float uniformScale = 0.001f , bool buildImmediately = false, bool setActive = true, bool blueprintMode = false, bool doUX = false)
        {
            var entityDef = assetService.GetEntityDefinition(buildingResourceID);

            int entity = em.CreateEntityFromAsset(world, entityDef);

            world.GetTransformComponent(entity).Set(entity, position, rotation, uniformScale, world);
            // This runs for blueprints as well. With setActive false, the deactivate path
            // withdraws workers and removes the recalculation tag.
            SetBuildingActive(entity, setActive);

            if (blueprintMode)
            {
                world.AddTag(entity,  TagEnum.DisplayBuildingAsBlueprint);
                if (doUX)
                {
                    if (optionsService.GetGameOptions().EnableScreenShake.Value)
                    {
                        gameplayCameraService.ShakeCamera(GameplayCameraServiceImpl.Settings.placementShake);
                    }
                    audioService.PlaySoundUI(37920053);
                }
                // The tutorial request is sent whether or not doUX is set. Whether anything is
                // shown is left to uiTutorialService.
                uiTutorialService.TryTriggerTutorialInfo(new UIVIEW_Tutorial_InfoData()
                {
                    identifier = "tutorial_blueprint",
                    entityType = TutorialEntityEnum.Blueprint,
                    alignment = TextAnchor.LowerCenter,
                    headlineLocaHash = 982318362,
                    messageLocaHash = -1239508690
                });
            }
            else
            {
                if (doUX)
                {
                    TriggerCreateBuildingUX(entity, world);
                }
            }

            // Instant Building only works in Debugging Mode or under ZoneOccupation
            if (buildImmediately || zoneOccupationService.IsZoneOccupationModeActive())
            {
                // These tags and the construction component are added here because this path skips
                // the normal construction phase. _RegisterBuilding makes zone queries see the
                // building at once.
                world.AddBuildingConstructionComponent(entity);

                world.AddTag(entity, TagEnum.IsBuilding);

                // needed for ZoneOccupationMode
                world.AddTag(entity, TagEnum.UIElementShown);

                // Not sure if that's the right way, but needed for debugging building creation via rightClicking
                world.AddTag(entity, TagEnum.BuildingIsRunning);

                zoneQueryService._RegisterBuilding(entity, world);
            }

            return entity;
        }

        /// <summary>
        /// Only tags the building for destruction, using the tag helper this class inherits, which
        /// takes a packed entity without a world. The actual removal happens when that tag is
        /// processed.
        /// </summary>
        public void DestructBuilding(int buildingEntity)
        {
            AddTag(buildingEntity, TagEnum.BuildingDestroyPlanned);
        }

        /// <summary>
        /// Pauses or resumes the construction, judged by the construction entity's pause flag, and
        /// keeps the building's flag in step with it. The construction timer is inverted in both
        /// cases, so two calls restore the original direction. A construction entity of 0 skips the
        /// flag changes but still inverts the timer.
        /// </summary>
        public void ToggleBuildingConstructionCancellation(int buildingEntity)
        {
            var world = GetPackedWorld<EZEcsWorld>(buildingEntity);

            // It is important to reset the client timercomp even if the entity is a blueprint
            var constructionEntity = world.GetBuildingConstructionEntity(buildingEntity);
            if (constructionEntity != 0)
            {
                if (HasTagAll(constructionEntity, TimerPausedFlag))
                {
                    RemoveTag(constructionEntity, TimerPausedFlag);
                    RemoveTag(buildingEntity, TimerPausedFlag); // not really needed, but in case the logic inside ECS changes
                }
                else
                {
                    AddTag(constructionEntity, TimerPausedFlag);
                    AddTag(buildingEntity, TimerPausedFlag);
                }
            }
            world.GetBuildingConstructionTimerComponent(buildingEntity).InvertTime();
        }

        /// <summary>
        /// Takes the upgrade costs now, without writing statistics. An empty or null cost list
        /// needs no removal. If removal fails, a warning is logged and no upgrade tag is set, so
        /// nothing further happens.
        /// </summary>
        public void UpgradeBuilding(int buildingEntity)
        {
            var world = GetPackedWorld<EZEcsWorld>(buildingEntity);

            // Remove resources only! Everything else should happen when entity is actually upgraded
            var upgradeComp = world.GetBuildingUpgradeComponent(buildingEntity);
            if (upgradeComp.upgradeCosts != null && upgradeComp.upgradeCosts.Length > 0 && !zoneInventoryService.TryToRemove(world.ZoneID, upgradeComp.upgradeCosts, IStatisticsService.StatisticsRemoveType.DontWrite))
            {
                Debug.LogWarning("Illegal State! BuildingUpgradeStart: Tried to remove resources for building but there are not enough resources!");
                return;
            }

            // Trigger actual upgrade on "Proc Tick". This is needed to let the resource take smoothly. 
            AddTag(buildingEntity, TagEnum.BuildingUpgradeStart);
        }

        /// <summary>
        /// Runs the teardown of both modes first, so any earlier preview entity is destroyed before
        /// a new one is created. It then stores the mode state, picks a recipe, builds a preview
        /// entity in the misc world, and opens the placement UI. World canvas interaction and
        /// entity-selection input stay disabled until StopBuildingMode.
        /// </summary>
        public void StartBuildingMode(int buildingDefinitionID, int recipeIndex = 0)
        {
            // Deselect current selected entity if a building mode is started
            // Note: deselecting the entity leads to closing the current inspector view. This is the current design.
            selectEntityService.DeselectEntities(entitiesToIgnore: null);
            StopCellProductionMode();
            StopBuildingMode(false);

            uiService.CloseView(CanvasType.Ingame, "ActionMenu");

            // Disable canvas interaction for IngameWorld
            uiService.ToggleCanvasInteractability(CanvasInteractibilityType.IngameWorld.ToString(), false);

            serviceData.buildingMode.isActive.Value = true;
            serviceData.buildingMode.buildingDefinitionID = buildingDefinitionID;

            var entityDef = assetService.GetEntityDefinition(serviceData.buildingMode.buildingDefinitionID);

            // if entity has ConvertResources Component, preselect the first unlocked recipe
            if (entityDef.GetComponent<ConvertResourcesComponent>(out var convertResourcesComponent))
            {
                // Walks the recipes cyclically from the requested index and keeps the first one
                // that needs no technology or whose technology is unlocked. Example: with 3
                // recipes, recipeIndex 2 and only recipe 0 unlocked, idx goes 2 and then 0, and
                // recipe 0 is chosen. If none is usable, the requested index is kept.
                for (int i = 0, c = convertResourcesComponent.recipes.Length; i < c; i++)
                {
                    var idx = (recipeIndex + i) % c;
                    var recipe = convertResourcesComponent.recipes[idx];
                    if (recipe.technologyID == 0 || technologyService.IsTechnologyUnlocked(recipe.technologyID))
                    {
                        recipeIndex = idx;
                        break;
                    }
                }
            }

            serviceData.buildingMode.currentRecipeIndex = recipeIndex;

            // The extra slot holds the BuildingModeComponent. Slots for components that were
            // skipped stay null and are not handed on.
            var tempEntityDef = new object[entityDef.Components.Length + 1];
            // Only the component types listed below are copied, giving the preview position,
            // visuals, identity, footprint and slot requirements but none of the gameplay
            // components.
            int arrIndex = 0;
            foreach (var comp in entityDef.Components)
            {
                var type = comp.GetType();
                if (type == typeof(TransformComponent) ||
                    type == typeof(VisualsComponent) ||
                    type == typeof(EntityDefinitionComponent) ||
                    type == typeof(EntityInfoComponent) ||
                    type == typeof(GridSizeComponent) ||
                    type == typeof(ResourceSlotRequirementComponent))
                {
                    tempEntityDef[arrIndex] = comp;
                    arrIndex++;
                }
            }

            tempEntityDef[arrIndex] = new BuildingModeComponent();
            var miscWorld = em.GetMiscWorld();
            // The slice copies exactly the used slots plus the BuildingModeComponent. Example: 10
            // definition components of which 4 match give an array of 11, arrIndex 4 and a slice
            // of 5.
            var entity = em.CreateEntityFromComponents(miscWorld, tempEntityDef[..(arrIndex + 1)], TagEnum.BuildingModeEntity);
            miscWorld.AddTag(entity, TagEnum.IsInCurrentZone);

            ref var transform = ref miscWorld.GetTransformComponent(entity);
            // The preview starts under the pointer, at the plateau height of the current zone.
            var position = ingameUIService.GetPointerPositionAtPlateauHeightOfCurrentZoneInHUD();

            transform.SetPosition(entity, position, miscWorld);
            transform.SetRotation(entity, Quaternion.identity, miscWorld);
            transform.SetUniformScale(entity, 1f, miscWorld);

            // Stored so that StopBuildingMode and SetRecipeIndexForCurrentBuildMode can reach the
            // preview entity.
            serviceData.buildingMode.entity = entity;
            
            ingameUIService.ShowGrid();
            ingameUIService.ShowFieldOfInfluenceForEntity(entity);
            uiService.OpenView(CanvasType.Ingame, "Instructions", entityDef);
            // The recipe toolbar is shown only when there is more than one recipe to choose from.
            if (entityDef.GetComponent<ConvertResourcesComponent>(out var convertRes) && convertRes.recipes.Length > 1)
            {
                uiService.OpenView(CanvasType.Ingame, "Toolbar", new UIView_ToolbarData()
                {
                    definitionType = typeof(UIDef_Toolbar_RecipeSelection),
                    titleLocaHash = 220381760,
                });
            }

            if (entityDef.HasComponent<BuffTriggerComponent>() && !IsHouse(entityDef))
            {
                analyticsViewService.OpenAnalyticsView(Service.AnalyticsView.AnalyticsView.HealthAndHappiness);
            }
            
            // In zone occupation mode the entity UI is not opened and the analytics view is not
            // refreshed.
            if (!zoneOccupationService.IsZoneOccupationModeActive())
            {
                uiService.OpenUIForEntity(entity);
                analyticsViewService.UpdateCurrentOpenView();
            }

            // Entity selection is disabled during placement. StopBuildingMode enables it again.
            inputService.GetCurrentInputState().selectEntity.Action.Disable();
        }

        /// <summary>
        /// Undoes everything StartBuildingMode set up, but only while the mode is active. isActive
        /// is cleared in any case. showMenu decides whether the buildings action menu is reopened.
        /// </summary>
        public void StopBuildingMode(bool showMenu)
        {
            if (serviceData.buildingMode.isActive.Value)
            {
                // The world is taken from the packed preview entity, which lives in the misc
                // world.
                var world = EcsWorld.GetPackedWorld(serviceData.buildingMode.entity);
                entityManagerService.MarkEntityForDestruction(world, serviceData.buildingMode.entity);

                uiService.CloseInspector();
                uiService.CloseView(CanvasType.Ingame, "Instructions");
                if (showMenu)
                {
                    uiService.OpenView(CanvasType.Ingame, "ActionMenu_Buildings");
                }

                ingameUIService.HideGrid();
                ingameUIService.HideFieldOfInfluence();
                analyticsViewService.OpenLastAnalyticsView();
                uiService.ToggleCanvasInteractability(CanvasInteractibilityType.IngameWorld.ToString(), true);
                
                analyticsViewService.UpdateCurrentOpenView();
                
                inputService.GetCurrentInputState().selectEntity.Action.Enable();
            }

            serviceData.buildingMode.isActive.Value = false;
        }

        /// <summary>
        /// Stores the new index and reruns the proximity buff query for the stored preview entity,
        /// so the displayed buffs reflect the chosen recipe.
        /// </summary>
        public void SetRecipeIndexForCurrentBuildMode(int recipeindex)
        {
            serviceData.buildingMode.currentRecipeIndex = recipeindex;
            var entityDef = assetService.GetEntityDefinition(serviceData.buildingMode.buildingDefinitionID);
            buildingAreaQueryService.TryQueryForAllProximityBuffs(serviceData.buildingMode.entity, entityDef, false);
        }

        /// <summary>
        /// Fills data only while building mode is active. Otherwise data is left untouched and
        /// false is returned.
        /// </summary>
        public bool GetBuildingModeData(ref BuildingModeData data)
        {
            if (serviceData.buildingMode.isActive.Value)
            {
                data.entity = serviceData.buildingMode.entity;
                data.buildingDefinitionID = serviceData.buildingMode.buildingDefinitionID;
                data.currentRecipeIndex = serviceData.buildingMode.currentRecipeIndex;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ends any running mode, then creates a 1x1 placement entity at the origin that points
        /// back at the producing building. The placement starts in add mode, since removeCells is
        /// set to false. Interaction and selection input are disabled until StopCellProductionMode.
        /// </summary>
        public void StartCellProductionMode(int entity)
        {
            StopCellProductionMode();
            StopBuildingMode(false);

            serviceData.cellProductionMode.buildingEntity = entity;
            serviceData.cellProductionMode.isActive.Value = true;

            var tempCellProductionEntityDef = new object[]
            {
                new CellProductionModeComponent() {buildingEntity = entity},
                new TransformComponent()
                {
                    _uniformScale = 1f,
                    _rotation = Quaternion.identity,
                    _position = Vector3.zero
                },
                new GridSizeComponent() {cellSize = new Vector2Int(1, 1)}
            };
            var miscWorld = em.GetMiscWorld();
            var cellProductionEntity =
                em.CreateEntityFromComponents(miscWorld, tempCellProductionEntityDef, TagEnum.CellProductionModeEntity);
            serviceData.cellProductionMode.placementEntity = cellProductionEntity;

            ToggleCellProductionPlacementMode(false);

            uiService.CloseView(CanvasType.Ingame, "ActionMenu");

            ingameUIService.ShowGrid();
            uiService.OpenView(CanvasType.Ingame, "Inspector", serviceData.cellProductionMode);
            uiService.OpenView(CanvasType.Ingame, "Instructions", serviceData.cellProductionMode);
            uiService.OpenView(CanvasType.Ingame, "Toolbar", new UIView_ToolbarData()
            {
                definitionType = typeof(UIDef_Toolbar_CellProductionMode),
                titleLocaHash = 199302234,
            });

            // Disable canvas interaction for IngameWorld
            uiService.ToggleCanvasInteractability(CanvasInteractibilityType.IngameWorld.ToString(), false);

            inputService.GetCurrentInputState().selectEntity.Action.Disable();
        }

        /// <summary>
        /// Clears the flag first, then destroys the placement entity and reopens the UI of the
        /// producing building. Calling it while the mode is inactive does nothing.
        /// </summary>
        public void StopCellProductionMode()
        {
            if (serviceData.cellProductionMode.isActive.Value)
            {
                serviceData.cellProductionMode.isActive.Value = false;
                var world = EcsWorld.GetPackedWorld(serviceData.cellProductionMode.placementEntity);
                em.MarkEntityForDestruction(world, serviceData.cellProductionMode.placementEntity);
                ingameUIService.HideGrid();
                uiService.CloseView(CanvasType.Ingame, "Instructions");
                
                uiService.OpenUIForEntity(serviceData.cellProductionMode.buildingEntity, false, true);

                // Enable canvas interaction for IngameWorld
                uiService.ToggleCanvasInteractability(CanvasInteractibilityType.IngameWorld.ToString(), true);

                inputService.GetCurrentInputState().selectEntity.Action.Enable();
            }
        }

        /// <summary>
        /// Can be called before any session has set serviceData, in which case the mode is reported
        /// as inactive.
        /// </summary>
        public bool IsCellProductionModeActive()
        {
            //Fixes an issue that this could be called before the service setup
            if (serviceData == null)
            {
                return false;
            }

            return serviceData.cellProductionMode.isActive.Value;
        }

        /// <summary>
        /// Copies the placement data out only while the mode is active. Otherwise data is left
        /// untouched and false is returned.
        /// </summary>
        public bool GetCellProductionModeData(ref CellProductionModeData data)
        {
            if (serviceData.cellProductionMode.isActive.Value)
            {
                data.validCells = serviceData.cellProductionMode.validCells;
                data.cellCount = serviceData.cellProductionMode.cellCount;
                data.startPoint = serviceData.cellProductionMode.startPoint;
                data.endPoint = serviceData.cellProductionMode.endPoint;
                data.removeCells = serviceData.cellProductionMode.removeCells;
                data.buildingEntity = serviceData.cellProductionMode.buildingEntity;
                return true;
            }

            return false;
        }

        /// <summary>
        /// validCells is stored by reference, so later changes the caller makes to that list are
        /// visible through GetCellProductionModeData.
        /// </summary>
        public void UpdateCellProductionModeData(Vector3 startPosition, Vector3 endPosition, Vector2Int cellCount,
            List<Vector3> validCells)
        {
            serviceData.cellProductionMode.startPoint = startPosition;
            serviceData.cellProductionMode.endPoint = endPosition;
            serviceData.cellProductionMode.cellCount = cellCount;
            serviceData.cellProductionMode.validCells = validCells;
        }

        public void ToggleCellProductionPlacementMode(bool removeCells)
        {
            serviceData.cellProductionMode.removeCells = removeCells;
        }

        /// <summary>
        /// Decrements and returns what is left, with no lower bound. Callers decide what a result
        /// of 0 or less means.
        /// </summary>
        public int ConsumeIterationOnEntity(int iterationEntity, IGlobalEcsWorld iterationWorld)
        {
            ref var iterationsComp = ref iterationWorld.GetIterationsComponent(iterationEntity);
            iterationsComp.iterationsLeft--;
            return iterationsComp.iterationsLeft;
        }

        /// <summary>
        /// Checks only that the component exists, not how many iterations remain.
        /// </summary>
        public bool HasIterationsOnEntity(int iterationEntity, IGlobalEcsWorld iterationWorld)
        {
            return iterationWorld.HasIterationsComponent(iterationEntity);
        }

        /// <summary>
        /// Measures from the field-of-influence center, not from the building position, and
        /// includes the boundary. Example: radius 5 at distance 5 gives 25 &lt;= 25, which is true.
        /// </summary>
        public bool IsPositionInFieldOfInfluence(int buildingEntity, Vector3 position, EZEcsWorld world)
        {
            var fieldOfInfluenceComp = world.GetFieldOfInfluenceComponent(buildingEntity);
            var squaredRadius = fieldOfInfluenceComp.radius * fieldOfInfluenceComp.radius;
            return (position - fieldOfInfluenceComp.center).sqrMagnitude <= squaredRadius;
        }

        /// <summary>
        /// First collects storages within the hardcoded coarse radius. It then takes the first one
        /// that stores the building's output category and whose own field-of-influence radius,
        /// measured around the storage position, reaches the building. The order of candidates is
        /// whatever the zone query returned. The method returns false and 0 when none qualifies.
        /// </summary>
        public bool IsInAnyStorageRadius(int buildingEntity, EZEcsWorld world, out int foundStorageEntity)
        {
            tempList.Clear();
            var transformComp = world.GetTransformComponent(buildingEntity);
            var prodComp = world.GetProductionComponent(buildingEntity);
            zoneQueryService.GetStaticEntitiesInRadius(world.ZoneID, transformComp._position,
                HARDCODED_MAX_STORAGE_FIELDOFINFLUENCE_RADIUS, (uint)BuildingQueryType.Storage, 0, tempList);
            for (var j = 0; j < tempList.Count; j++)
            {
                var id = tempList[j];
                var storageComp = world.GetStorageComponent(id);
                if (storageComp.usedCategories.ContainsKey(prodComp.outputCategoryID))
                {
                    var storTransformComp = world.GetTransformComponent(id);
                    var storFoIComp = world.GetFieldOfInfluenceComponent(id);
                    if (coarseGridService.IsEntityInRadiusExt(buildingEntity, storTransformComp._position, storFoIComp.radius, world))
                    {
                        foundStorageEntity = id;
                        return true;
                    }
                }
            }

            foundStorageEntity = 0;
            return false;
        }

        /// <summary>
        /// Only group members whose target is still this group owner lose their TargetComponent.
        /// Members that have already retargeted keep theirs. The group component is removed
        /// afterwards in every case.
        /// </summary>
        public void RemoveTargetEntitygroup(int entityWithGroup)
        {
            var groupComp = MWAGlobal.GetEntityGroupComponent(entityWithGroup);
            for (int i = 0, c = groupComp.EntityAmount; i < c; i++)
            {
                var entity = groupComp.Entities[i];
                var world = GetPackedWorld<EZEcsWorld>(entity);
                if (world.HasTargetComponent(entity, out var targetComp))
                {
                    if (targetComp.targetEntity == entityWithGroup)
                    {
                        world.DelTargetComponent(entity);
                    }
                }
            }

            MWAGlobal.DelEntityGroupComponent(entityWithGroup);
        }

        public void RemoveTargetFromBuilding(int buildingEntity, EZEcsWorld world)
        {
            // The target component is read before it is deleted, so targetEntity stays available
            // below. When the last member leaves, the target's group component is deleted too.
            if (world.HasTargetComponent(buildingEntity))
            {
                var targetComp = world.GetTargetComponent(buildingEntity);
                world.DelTargetComponent(buildingEntity);

                if (IsEntityValid(targetComp.targetEntity))
                {
                    ref var groupComp = ref GetEntityGroupComponent(targetComp.targetEntity);
                    groupComp.RemoveEntity(buildingEntity);
                    if (groupComp.EntityAmount == 0)
                    {
                        DelEntityGroupComponent(targetComp.targetEntity);
                    }
                }
                else
                {
                    Framework.Logger.Warning("Tried to call RemoveTargetFromBuilding. Not sure that should happen. It might... ");
                }
            }
        }

        /// <summary>
        /// Links the pair in both directions: the occupier records what it occupies, and the
        /// occupied entity records who occupies it. Both are looked up in the occupied entity's
        /// world, so the two entities must share a world.
        /// </summary>
        public void OccupyEntity(int occupyEntity, int occupiedByEntity)
        {
            var world = GetPackedWorld<EZEcsWorld>(occupyEntity);
            if (world.HasEntityOccupiedByComponent(occupyEntity))
            {
                var _ = world.HasEntityOccupationComponent(occupyEntity);
            }

            ref var added = ref world.AddEntityOccupationComponent(occupiedByEntity);
            ref var added2 = ref world.AddEntityOccupiedByComponent(occupyEntity);
            added.occupiedEntity = occupyEntity;
            added2.occupiedBy = occupiedByEntity;
        }

        /// <summary>
        /// Removes both halves of the link made by OccupyEntity.
        /// </summary>
        public void UnoccupyEntity(int occupiedEntity, int occupiedByEntity)
        {
            var world = GetPackedWorld<EZEcsWorld>(occupiedEntity);
            world.DelEntityOccupiedByComponent(occupiedEntity);
            world.DelEntityOccupationComponent(occupiedByEntity);
        }

        /// <summary>
        /// Creates the queue on first use and copies its capacity from the manual production
        /// component while the stored maximum is still 0. Here idx is an index into
        /// possibleEntitySpawns. For spawning buildings, the spawned definition's costs are taken
        /// from the zone when the entry is queued and refunded in ProductionQueueRemoveIdx.
        /// </summary>
        public void ProductionQueueAddIdx(EZEcsWorld world, int productionBuildingEntity, int idx)
        {
            ref var queueComp = ref world.GetOrAddProductionQueueComponent(productionBuildingEntity);
            if (queueComp.maxQueueElements == 0)
            {
                var manProdComp = world.GetManualProductionComponent(productionBuildingEntity);
                queueComp.maxQueueElements = manProdComp.maxQueueElements;
            }

            if (world.HasSpawnEntityComponent(productionBuildingEntity))
            {
                var spawnEntityComp = world.GetSpawnEntityComponent(productionBuildingEntity);
                if (assetService.GetEntityDefinition(spawnEntityComp.possibleEntitySpawns[idx].entityDefinitionID).GetComponent<BuildingCostsComponent>(
                        out var costsComp))
                {
                    zoneInvService.TryToRemove(world.ZoneID, costsComp.buildingCosts, IStatisticsService.StatisticsRemoveType.DontWrite);
                }
            }

            queueComp.AddIdxToSlot(idx);
            world.MarkDirtyProductionQueueComponent(productionBuildingEntity);
        }

        /// <summary>
        /// Here idx is a queue slot, and the spawn index is read from productionIndices[idx] to
        /// find the costs to refund. The component is deleted once the queue is empty, so a missing
        /// component means an empty queue.
        /// </summary>
        public void ProductionQueueRemoveIdx(EZEcsWorld world, int productionBuildingEntity, int idx)
        {
            ref var queueComp = ref world.GetProductionQueueComponent(productionBuildingEntity);
            if (world.HasSpawnEntityComponent(productionBuildingEntity))
            {
                var spawnEntityComp = world.GetSpawnEntityComponent(productionBuildingEntity);
                var possibleSpawnIdx = queueComp.productionIndices[idx];
                if (assetService.GetEntityDefinition(spawnEntityComp.possibleEntitySpawns[possibleSpawnIdx].entityDefinitionID).GetComponent<BuildingCostsComponent>(
                        out var costsComp))
                {
                    zoneInvService.AddResourceAmount(world.ZoneID, costsComp.buildingCosts);
                }
            }

            queueComp.RemoveSlotAt(idx);
            if (queueComp.productionIndices.Count == 0)
            {
                world.DelProductionQueueComponent(productionBuildingEntity);
            }
            else
            {
                world.MarkDirtyProductionQueueComponent(productionBuildingEntity);
            }
        }

        /// <summary>
        /// Returns 0 when the building has no queue component, which is also the case for a
        /// building that has never queued anything.
        /// </summary>
        public int ProductionQueueSpaceLeft(EZEcsWorld world, int productionBuildingEntity)
        {
            if (!world.HasProductionQueueComponent(productionBuildingEntity))
            {
                return 0;
            }

            var queueComp = world.GetOrAddProductionQueueComponent(productionBuildingEntity);
            return queueComp.SlotsLeft;
        }

        /// <summary>
        /// Removes the next element and deletes the component once the queue is empty. The caller
        /// must ensure a queue exists, because the component is read without checking.
        /// </summary>
        public int ProductionQueuePopNextIdx(EZEcsWorld world, int productionBuildingEntity)
        {
            ref var queueComp = ref world.GetProductionQueueComponent(productionBuildingEntity);
            var idx = queueComp.NextQueueElement();
            if (queueComp.productionIndices.Count == 0)
            {
                world.DelProductionQueueComponent(productionBuildingEntity);
            }
            else
            {
                world.MarkDirtyProductionQueueComponent(productionBuildingEntity);
            }

            return idx;
        }

        /// <summary>
        /// Reads the component without ref and without marking it dirty, and passes false to
        /// NextQueueElement, unlike ProductionQueuePopNextIdx.
        /// </summary>
        public int ProductionQueuePeekNextIdx(EZEcsWorld world, int productionBuildingEntity)
        {
            var queueComp = world.GetProductionQueueComponent(productionBuildingEntity);
            return queueComp.NextQueueElement(false);
        }

        /// <summary>
        /// Returns the observable of the current buildingMode object, which OnSaveGameLoaded
        /// replaces.
        /// </summary>
        public ObservableData<bool> GetBuildingModeActiveObservable()
        {
            return serviceData.buildingMode.isActive;
        }

        public ObservableData<bool> GetBuildingModeHasChangesObservable()
        {
            return serviceData.buildingMode.hasChanges;
        }

        /// <summary>
        /// The explicit per-category overrides are written first. When baseValueForAllCategories is
        /// positive, it then fills every category that has no override. Example: override {A: 50},
        /// base 20 and categories A, B, C give A 50, B 20, C 20. With a base of 0 only A is
        /// present.
        /// </summary>
        public void StoragePeekCategories(StorageComponent storageComponent, Dictionary<int, int> resultSet)
        {
            // First Setup all entries of overrideBaseValues
            resultSet.Clear();
            var ovBV = storageComponent.overrideBaseValue;
            for (int i = 0, c = ovBV.Length; i < c; i++)
            {
                var ovByCategory = ovBV[i];
                resultSet[ovByCategory.categoryID] = ovByCategory.amount;
            }

            // Store catagories with baseValueForAll if set
            if (storageComponent.baseValueForAllCategories > 0)
            {
                var overAllCategories = assetService.GetResourceCategories();
                for (int i = 0, c = overAllCategories.Count; i < c; i++)
                {
                    var categoryId = overAllCategories[i];
                    if (!resultSet.ContainsKey(categoryId))
                    {
                        resultSet[categoryId] = storageComponent.baseValueForAllCategories;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the destination definition's component types and, for each one, looks at the pool
        /// of that type. IKeepOnUpgradeComponent values are copied from the old entity as they are.
        /// For IUpgradeableComponent types the old entity has, the component read from fromEntity
        /// (named newComp) is passed to Upgrade on the one read from destinationEntity. Because
        /// GetRaw returns an object, SetRaw is needed to write the result back.
        /// </summary>
        public void _PullRelevantDataFromEntity(EZEcsWorld world, int fromEntity, int destinationEntity)
        {
            var entityDefComp = world.GetEntityDefinitionComponent(destinationEntity);
            var components = new List<object>(assetService.GetEntityDefinition(entityDefComp.entityDefinitionID).Components);
            var rawFromEntity = EcsWorld.GetPackedRawEntityId(fromEntity);
            var rawDestinationEntity = EcsWorld.GetPackedRawEntityId(destinationEntity);
            for (int i = components.Count - 1; i >= 0; i--)
            {
                var component = components[i];
                var t = component.GetType();
                var componentPool = world.GetPoolByType(t);
                if (component is IKeepOnUpgradeComponent)
                {
                    var keepComp = componentPool.GetRaw(rawFromEntity);
                    componentPool.SetRaw(rawDestinationEntity, keepComp);
                }
                else if (componentPool.Has(rawFromEntity) && component is IUpgradeableComponent)
                {
                    // special upgrade behavior
                    IUpgradeableComponent newComp = (IUpgradeableComponent) componentPool.GetRaw(rawFromEntity); 
                    IUpgradeableComponent existingComponent = (IUpgradeableComponent) componentPool.GetRaw(rawDestinationEntity);
                    existingComponent.Upgrade(newComp);
                    componentPool.SetRaw(rawDestinationEntity, existingComponent);
                }
            }
        }

        /// <summary>
        /// Captures the town-center and selection state before the old entity is destroyed. It then
        /// creates the replacement through CreateBuilding with buildImmediately true, so the new
        /// building is registered and running at once. The worker profession limits move from the
        /// old building to the new one, the component data is carried over, and the old building is
        /// marked for destruction and unregistered. Finally the recipe, selection and town-center
        /// reference are carried over.
        /// </summary>
        public int _UpgradeBuilding(EZEcsWorld world, int oldBuildingEntity)
        {
            var buildingUpgradeComp = world.GetBuildingUpgradeComponent(oldBuildingEntity);
            var transformComp = world.GetTransformComponent(oldBuildingEntity);
            var metaData = zoneService.GetZoneMetaData(world.ZoneID);
            var isTowncenter = oldBuildingEntity == metaData.TowncenterEntity;
            var selected = selectEntityService.GetCurrentSelectedEntity(out var selectedEntity) && selectedEntity == oldBuildingEntity;

            int newBuildingEntity = CreateBuilding(world, buildingUpgradeComp.upgradeToEntityDef, transformComp._position, transformComp._rotation,
                transformComp._uniformScale, true);

            if (world.HasWorkersComponent(newBuildingEntity, out var newWorkerComp))
            {
                var existingWorkerComp = world.GetWorkersComponent(oldBuildingEntity);
                // The old building's workers are withdrawn first. The old profession limit is then
                // removed and the new one added, so the zone's limit reflects the new building.
                workerService.SetWorkerTarget(oldBuildingEntity, 0, world);
                zoneProfessionService.DecreaseProfessionLimit(world.ZoneID, existingWorkerComp.allowedProfession, existingWorkerComp.maxWorkerAmount);
                zoneProfessionService.IncreaseProfessionLimit(world.ZoneID, newWorkerComp.allowedProfession, newWorkerComp.maxWorkerAmount);
            }
            _PullRelevantDataFromEntity(world, oldBuildingEntity, newBuildingEntity);
            entityManagerService.MarkEntityForDestruction(world, oldBuildingEntity);
            terrainService.RecoverDetailMeshIDs(oldBuildingEntity);

            // reset the recipe to recalculate new values. this makes sure that the building keeps
            // the current recipe upon upgrading. Force to use a reference to the convert resource, 
            // since it will not set the time to work without the direct reference
            if (world.HasConvertResourcesComponent(newBuildingEntity))
            {
                ref var convertRecipesComp = ref world.GetConvertResourcesComponent(newBuildingEntity);
                ChangeRecipe(newBuildingEntity, convertRecipesComp.currentRecipeIdx, world, true);
            }

            // The old building is unregistered after the replacement was registered by
            // CreateBuilding.
            zoneQueryService._UnregisterBuilding(oldBuildingEntity, world);

            if (selected)
            {
                selectEntityService.SelectEntity(newBuildingEntity, false, true);
            }

            if (isTowncenter)
            {
                metaData.TowncenterEntity = newBuildingEntity;
            }

            return newBuildingEntity;
        }

        /// <summary>
        /// Uses the first recipe's first output, not the current recipe, and falls back to the
        /// consume-entity output. It returns 0 when the entity has neither component.
        /// </summary>
        public int GetProducedResourceCategoryForBuilding(EZEcsWorld world, int entity)
        {
            if (world.HasConvertResourcesComponent(entity))
            {
                var convResourcesComp = world.GetConvertResourcesComponent(entity);
                return assetService.GetResourceByRandomID(convResourcesComp.recipes[0].outputResources[0].ResourceID).categoryID;
            }
            if (world.HasConsumeEntityComponent(entity))
            {
                var consumeEntityComponent = world.GetConsumeEntityComponent(entity);
                return assetService.GetResourceByRandomID(consumeEntityComponent.outputResources[0].ResourceID).categoryID;
            }

            return 0;
        }

        public float CalculateConstructionMalusForEntity(int entity, EZEcsWorld world)
        {
            var transformComp = world.GetTransformComponent(entity);
            return _CalculateConstructionMalusForPosition(world, transformComp._position);
        }

        /// <summary>
        /// Finds the nearest valid storage within the outer radius and maps its distance linearly
        /// from the inner radius to the outer radius. Example: inner 10, outer 30, max 0.5 and
        /// distance 20 give 0.5 and then 0.25. A distance of 10 or less gives 0. With no storage in
        /// range the full maximum is returned. The query is built once, using the world passed on
        /// the first call.
        /// </summary>
        public float _CalculateConstructionMalusForPosition(EZEcsWorld world, Vector3 position)
        {
            if (!queryFindConstructionMalusStorage.HasValue)
            {
                queryFindConstructionMalusStorage =
                    new CoarseQueryBuilder(world)
                        .SetEntityType(CoarseEntityType.StorageEntity)
                        .IncComponent<StorageComponent>()
                        .IncComponent<EntityDefinitionComponent>()
                        .SetTags(TagEnum.AllExceptBuildingConstructAndCell)
                        .SetTagsNotSet(TagEnum.CoarseGridOutline)
                        .SetFunctionFilter((_world, entity, _) =>
                        {
                            // Only storage definitions listed in the construction-malus settings
                            // count. Any other storage is skipped.
                            var world = (EZEcsWorld)_world;
                            var entityDefComp = world.GetEntityDefinitionComponent(entity);
                            if (!validConstructionMalusStorageTypes.Contains(entityDefComp.entityDefinitionID))
                            {
                                return false;
                            }

                            var storageComp = world.GetStorageComponent(entity);
                            return true;
                        })
                        .Finish();
            }

            if (coarseGridService.QueryNearestEntityInRadius(world.WorldArrayIdx, position, settings.buildings.constructionMalusOuterRadius,
                queryFindConstructionMalusStorage.Value, out var foundStorage))
            {
                var dist = Mathf.Sqrt(foundStorage.sqrDistance);
                var percentage = Mathf.InverseLerp(settings.buildings.constructionMalusInnerRadius, settings.buildings.constructionMalusOuterRadius, dist);
                return Mathf.Lerp(0, settings.buildings.constructionMalusMax, percentage);
            }

            return settings.buildings.constructionMalusMax;
        }

        /// <summary>
        /// Uses the building's own field-of-influence center as the point to measure against.
        /// </summary>
        public float CalculateFoIMalusFactorForBuilding(int buildingEntity, EZEcsWorld world)
        {
            var fieldOfInfluence = world.GetFieldOfInfluenceComponent(buildingEntity);
            return CalculateFoIMalusFactorForBuilding(buildingEntity, fieldOfInfluence.center, world);
        }

        /// <summary>
        /// Steps through tiers by the squared distance from the building position to center.
        /// radius2 and radius3 are multiples of the field-of-influence radius. Example: radius 10,
        /// radius2 1.5 and radius3 2 give 1 at distance 8, radius2MalusFactor at 12,
        /// radius3MalusFactor at 18, and outerRadiusMalusFactor at 25.
        /// </summary>
        public float CalculateFoIMalusFactorForBuilding(int buildingEntity, Vector3 center, EZEcsWorld world)
        {
            var transformComp = world.GetTransformComponent(buildingEntity);

            var fieldOfInfluence = world.GetFieldOfInfluenceComponent(buildingEntity);

            var fieldOfInfluenceMalus = world.GetFieldOfInfluenceMalusComponent(buildingEntity);

            var sqrDistance = (transformComp._position - center).sqrMagnitude;
            var aoeRadiusSqr = fieldOfInfluence.radius * fieldOfInfluence.radius;
            if (sqrDistance <= aoeRadiusSqr)
            {
                return 1;
            }

            var radius2 = fieldOfInfluenceMalus.radius2 * fieldOfInfluence.radius;
            var radius2Sqr = radius2 * radius2;

            if (sqrDistance <= radius2Sqr)
            {
                return fieldOfInfluenceMalus.radius2MalusFactor;
            }

            var radius3 = fieldOfInfluenceMalus.radius3 * fieldOfInfluence.radius;
            var radius3Sqr = radius3 * radius3;

            if (sqrDistance <= radius3Sqr)
            {
                return fieldOfInfluenceMalus.radius3MalusFactor;
            }

            return fieldOfInfluenceMalus.outerRadiusMalusFactor;
        }

        /// <summary>
        /// Does nothing without a malus component. Otherwise it writes the factor into the
        /// DeBuffComponent, which must exist, and marks it dirty.
        /// </summary>
        public void RecalculateFoIMalusForBuilding(int buildingEntity, EZEcsWorld world)
        {
            if (!world.HasFieldOfInfluenceMalusComponent(buildingEntity))
            {
                return;
            }

            var resultMod = CalculateFoIMalusFactorForBuilding(buildingEntity, world);

            ref var deBuffComp = ref world.GetDeBuffComponent(buildingEntity);
            deBuffComp.SetMalus(DebuffMalusType.ProductionBuildingMalus.FieldOfInfluenceBuilding, resultMod);
            world.MarkDirtyDeBuffComponent(buildingEntity);
        }

        /// <summary>
        /// Collects buildings of the same type group within the radius, excluding ignoreEntity, and
        /// returns 1 / (1 + count). Example: 3 neighbours give 0.25, and none gives 1.
        /// </summary>
        public float CalculateSameBuildingsNearbyMalus(int defId, Vector3 position, float radius, EZEcsWorld world,
            List<CoarseQueryResult> nearbyBuildings, int ignoreEntity = 0)
        {
            if (!queryNearbyBuildings.active)
            {
                queryNearbyBuildings =
                    new CoarseQueryBuilder(world)
                        .IncComponent<BuildingCategoryComponent>()
                        .IncComponent<TransformComponent>()
                        .SetTagsNotSet(TagEnum.CoarseGridOutline)
                        .SetFunctionFilter((_world, entity, _) =>
                        {
                            var world = (EZEcsWorld)_world;
                            var entityDefComp = world.GetEntityDefinitionComponent(entity);
                            return assetService.CheckEntityDefsForSameTypegroup(queryEntityDef1,
                                entityDefComp.entityDefinitionID);
                        })
                        .Finish();
            }

            queryNearbyBuildings.SetIgnoreEntity(ignoreEntity);
            // Must be set before the query call below, because the filter lambda reads it during
            // the query.
            queryEntityDef1 = defId;
            coarseGridService.QueryNearestEntitiesInRadius(world.WorldArrayIdx, position, radius, queryNearbyBuildings, nearbyBuildings);
            return 1f / (1 + nearbyBuildings.Count);
        }

        /// <summary>
        /// Refreshes this building's spread malus and then, one level deep, the malus of each
        /// neighbour found, with recalculateOthers false so it does not cascade further. Buildings
        /// without a field of influence or without the same-building malus flag are skipped.
        /// </summary>
        public void RecalculateSameBuildingsNearbyMalusForBuilding(int buildingEntity, EZEcsWorld world,
            bool recalculateOthers = true)
        {
            if (!world.HasFieldOfInfluenceComponent(buildingEntity))
            {
                return;
            }

            ref var deBuff = ref world.GetDeBuffComponent(buildingEntity);
            if (!deBuff.malusOnSameBuildingsInFieldOfInfluence)
            {
                return;
            }

            var fieldOfInfluence = world.GetFieldOfInfluenceComponent(buildingEntity);
            var transform = world.GetTransformComponent(buildingEntity);
            var entityDefCmp = world.GetEntityDefinitionComponent(buildingEntity);
            var resultMod = CalculateSameBuildingsNearbyMalus(entityDefCmp.entityDefinitionID, transform._position, fieldOfInfluence.radius, world, queryResultSameBuildingsNearby, buildingEntity);
            deBuff.SetMalus(DebuffMalusType.ProductionBuildingMalus.SpreadOfIdeaBuilding, resultMod);
            world.MarkDirtyDeBuffComponent(buildingEntity);

            if (recalculateOthers && queryResultSameBuildingsNearby.Count > 0)
            {
                //We have to copy them for the recalculate.
                var size = queryResultSameBuildingsNearby.Count;
                Span<int> tempEntityStorage = stackalloc int[size];
                for (int i = 0, c = queryResultSameBuildingsNearby.Count; i < c; i++)
                {
                    tempEntityStorage[i] = queryResultSameBuildingsNearby[i].entity;
                }

                for (int i = 0, c = size; i < c; i++)
                {
                    RecalculateSameBuildingsNearbyMalusForBuilding(tempEntityStorage[i], world, false);
                }
            }
        }

        /// <summary>
        /// With no interests, the full buff is returned without a query. Otherwise the query
        /// removes each category served by a nearby producer and stops as soon as nothing is
        /// missing. The buff is scaled by the fraction served. Example: 4 interests with 1 still
        /// missing give 0.75 times fullProximityBuff. Entries are counted per ResourceAmount, so
        /// two entries of one category are removed together.
        /// </summary>
        public float CalculateProximityBuff(BuildingProximityComponent proximityBuffComp, Vector3 position,
            float radius, EZEcsWorld world, int ignoreEntity = 0)
        {
            if (proximityBuffComp.interestedInResources.Length == 0)
            {
                return proximityBuffComp.fullProximityBuff;
            }

            if (!queryProximityBuildings.active)
            {
                queryProximityBuildings = new CoarseQueryBuilder(world)
                    .IncComponent<BuildingCategoryComponent>()
                    .IncComponent<TransformComponent>()
                    .IncComponent<ProductionComponent>()
                    .SetTags(TagEnum.AllExceptBuildingConstructAndCell)
                    .SetTagsNotSet(TagEnum.CoarseGridOutline | TagEnum.UpgradingBuilding)
                    .SetFunctionFilter((_world, entity, userData) =>
                    {
                        var world = (EZEcsWorld)_world;
                        var data = (ProximityBuffQueryObject)userData;
                        var productionComp = world.GetProductionComponent(entity);
                        var categoryID = productionComp.outputCategoryID;
                        // For buildings with many productions, the category is taken from the
                        // manual production's last output instead of the production component.
                        if (EntityInfoComponent.CheckTagAll(world, entity, TagEnum.BuildingCreatesManyProductions))
                        {
                            var manualProd = world.GetManualProductionComponent(entity);
                            //Early out if this building does not interest us
                            if (!manualProd._ContainsResourceCategory(data.missingResourceIDs, false))
                            {
                                return false;
                            }

                            //We use the peek function because we don't want to consume the item
                            productionComp.outputCategoryID = manualProd._GetLastOutputCategory();
                        }
                        else
                        {
                            //Early out if this building does not interest us
                            if (!productionComp._ContainsResourceCategory(data.missingResourceIDs, false))
                            {
                                return false;
                            }
                        }

                        // The producer's category is no longer missing; the query stops once nothing is.
                        var producedCategoryID = productionComp.outputCategoryID;
                        data.missingResourceIDs.RemoveAll(r => assetService.GetResourceByRandomID(r.ResourceID).categoryID == producedCategoryID);
                        return data.missingResourceIDs.Count == 0;
                    })
                    .Finish();

                // One user-data object is created and kept. Set resets it at the start of each
                // call.
                queryProximityBuildings.SetUserData(new ProximityBuffQueryObject());
            }

            queryProximityBuildings.SetIgnoreEntity(ignoreEntity);

            var userData = (ProximityBuffQueryObject) queryProximityBuildings.userData;
            userData.Set(proximityBuffComp.interestedInResources);

            coarseGridService.QueryRandomEntityInRadius(world.WorldArrayIdx, position, radius,
                queryProximityBuildings, out var result);

            var missingResourcesCount = userData.missingResourceIDs.Count;
            var progress = (float) (proximityBuffComp.interestedInResources.Length - missingResourcesCount) /
                              proximityBuffComp.interestedInResources.Length;
            return Mathf.Lerp(0, proximityBuffComp.fullProximityBuff, progress);
        }

        /// <summary>
        /// Reads the building's specialisation from its first change amount and looks for a house
        /// with the same specialisation within radius. The result is the housing buff if one is
        /// found. Otherwise, when checkOutlines is set, each outline corner is tried as an
        /// alternative position with the housing radius, and the first positive result is returned.
        /// The result is 0 when nothing matches.
        /// </summary>
        public float CalculateHousingProximityBuff(int buildingEntity, Vector3 position, float radius, EZEcsWorld world, int ignoreEntity = 0, bool checkOutlines = false)
        {
            var proximityBuffComp = world.GetBuildingProximityComponent(buildingEntity);
            var specialisation = world.GetZoneSpecializationComponent(buildingEntity).changeAmounts[0].specialization;

            if (!queryHousingProximityBuildings.active)
            {
                queryHousingProximityBuildings = new CoarseQueryBuilder(world)
                    .IncComponent<BuildingCategoryComponent>()
                    .IncComponent<TransformComponent>()
                    .IncComponent<ZoneSpecializationComponent>()
                    .SetTags(TagEnum.AllExceptBuildingConstructAndCell)
                    .SetTagsNotSet(TagEnum.CoarseGridOutline | TagEnum.UpgradingBuilding)
                    .SetFunctionFilter((_world, entity, _userData) =>
                    {
                        var world = (EZEcsWorld) _world;
                        var buildingCategoryComp = world.GetBuildingCategoryComponent(entity);

                        // Compared against the static housingCategory, not the category from the
                        // settings.
                        if (buildingCategoryComp.category != housingCategory)
                        {
                            return false;
                        }

                        var userData = (CalculateHousingContext) _userData;
                        var specialisation = userData.specialization;

                        var zoneSpecializationComponent = world.GetZoneSpecializationComponent(entity);

                        if (zoneSpecializationComponent.changeAmounts.Length != 1)
                        {
                            var entityDefComp = world.GetEntityDefinitionComponent(entity);
                            Debug.LogError($"[{DEBUGONLY_Buildings.GetStringFromId(entityDefComp.entityDefinitionID)}] Got ZoneSpecializationComponent but no changeAmounts! Remove component or add exactly ONE ChangeAmount!!");
                        }

                        var zoneSpecializationMatch = (int) zoneSpecializationComponent.changeAmounts[0].specialization == specialisation;
                        
                        // When the context asks for it, a matching house also has to reach this
                        // building with its own field of influence.
                        if (zoneSpecializationMatch && userData.checkRadius)
                        {
                            var buildingFoICmp = world.GetFieldOfInfluenceComponent(entity);
                            if (!coarseGridService.IsEntityInRadiusExt(userData.buildingEntity, buildingFoICmp.center, buildingFoICmp.radius, world))
                            {
                                return false;
                            }
                        }
                        
                        return zoneSpecializationMatch;
                    })
                    .ForceRadiusCheck() // We abort the query filter in the filterFunction if no radius-matches and save perf.
                    .Finish();

                queryHousingProximityBuildings.SetUserData(null);
            }

            queryHousingProximityBuildings.SetIgnoreEntity(ignoreEntity);

            // A new context is set on each call, carrying this call's specialisation and building.
            queryHousingProximityBuildings.SetUserData(new CalculateHousingContext()
            {
                specialization = (int) specialisation,
                buildingEntity = buildingEntity
            });

            var hasResult = coarseGridService.QueryRandomEntityInRadius(world.WorldArrayIdx, position, radius,
                queryHousingProximityBuildings, out var result);

            if (hasResult)
            {
                return proximityBuffComp.housingProximityBuff;
            }

            if (!hasResult && checkOutlines)
            {
                // check if any of the outline building positions would enable the
                // specialization bonus to be feed again
                var fieldOfInfluence = world.GetCoarseGridComponent(buildingEntity);
                var transform = world.GetTransformComponent(buildingEntity);
                if (fieldOfInfluence.outlineRect != null)
                {
                    // The nested calls pass checkOutlines false, so they never refill
                    // tempCornerPointList while this loop reads it.
                    fieldOfInfluence.outlineRect.Value.ExtractCornerPoints(tempCornerPointList);

                    foreach (var p in tempCornerPointList)
                    {
                        var pos = new Vector3(p.x, transform._position.y, p.y);
                        var keepSpecialization = CalculateHousingProximityBuff(buildingEntity, pos,
                            zoneQueryService.GetHousingRadius(), world, buildingEntity, false);

                        // on positive result, return directly
                        if (keepSpecialization > 0)
                        {
                            return keepSpecialization;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Requires the debuff, field-of-influence and proximity components. When added is true and
        /// the building already has the housing buff tag, nothing changes: a newly added house can
        /// only grant the buff, not take it away. Otherwise the buff and its tag are set or removed
        /// to match the outline-aware calculation.
        /// </summary>
        public void RecalculateHousingProximityBuffForBuilding(int buildingEntity, EZEcsWorld world, bool added)
        {
            if (!(world.HasDeBuffComponent(buildingEntity) && world.HasFieldOfInfluenceComponent(buildingEntity) && world.HasBuildingProximityComponent(buildingEntity)))
            {
                return;
            }

            if (added && world.HasTagAll(buildingEntity, TagEnum.BuffHasHousingProximity))
            {
                return;
            }
            
            ref var deBuffComp = ref world.GetDeBuffComponent(buildingEntity);
            var transformComp = world.GetTransformComponent(buildingEntity);
            var cgComp = world.GetCoarseGridComponent(buildingEntity);
            var resultMod = 0f;

            resultMod = CalculateHousingProximityBuff(buildingEntity, transformComp._position,
                zoneQueryService.GetHousingRadius(), world, buildingEntity, true);

            if (resultMod > 0)
            {
                deBuffComp.SetAdditiveBuff(DebuffMalusType.ProductionBuildingBuff.HappinessBuilding, resultMod);
                world.AddTag(buildingEntity, TagEnum.BuffHasHousingProximity);
            }
            else
            {
                if (deBuffComp.HasAdditiveBuff(DebuffMalusType.ProductionBuildingBuff.HappinessBuilding))
                {
                    deBuffComp.RemoveAdditiveBuff(DebuffMalusType.ProductionBuildingBuff.HappinessBuilding);
                }

                world.RemoveTag(buildingEntity, TagEnum.BuffHasHousingProximity);
            }

            world.MarkDirtyDeBuffComponent(buildingEntity);
        }

        /// <summary>
        /// Recalculates every building in the radius that has a category, a field of influence and
        /// a specialisation, and passes added on. Example: placing a house with added true skips
        /// buildings that already have the buff, while removing one with added false recomputes
        /// them all.
        /// </summary>
        public void RecalculateHousingProximityForRadius(EZEcsWorld world, Vector3 center, float radius, bool added)
        {
            if (!queryBuildingsInRadius.active)
            {
                queryBuildingsInRadius = new CoarseQueryBuilder(world)
                    .IncComponent<BuildingCategoryComponent>()
                    .IncComponent<FieldOfInfluenceComponent>()
                    .IncComponent<ZoneSpecializationComponent>()
                    .SetTags(TagEnum.IsBuilding)
                    .SetTagsNotSet(TagEnum.CoarseGridOutline)
                    .Finish();
            }

            coarseGridService.QueryRandomEntitiesInRadius(world.WorldArrayIdx, center, radius, 0, queryBuildingsInRadius, tempQueryHousesInRadius);

            for (int i = 0, l = tempQueryHousesInRadius.Count; i < l; i++)
            {
                var weakHouse = tempQueryHousesInRadius[i];
                RecalculateHousingProximityBuffForBuilding(weakHouse.entity, world, added);
            }
        }

        /// <summary>
        /// Sets the proximity buff and the BuffHasProximity tag even when the result is 0. Unless
        /// recalculateOthers is false, nearby buildings are refreshed afterwards.
        /// </summary>
        public void RecalculateProximityBuffForBuilding(int buildingEntity, EZEcsWorld world,
            bool recalculateOthers = true)
        {
            if (!world.HasFieldOfInfluenceComponent(buildingEntity) ||
                !world.HasBuildingProximityComponent(buildingEntity))
            {
                return;
            }

            ref var deBuffComp = ref world.GetDeBuffComponent(buildingEntity);
            var proximityBuffComp = world.GetBuildingProximityComponent(buildingEntity);
            var foiComp = world.GetFieldOfInfluenceComponent(buildingEntity);
            var transformComp = world.GetTransformComponent(buildingEntity);
            var resultMod = CalculateProximityBuff(proximityBuffComp, transformComp._position, foiComp.radius, world,
                buildingEntity);
            deBuffComp.SetAdditiveBuff(DebuffMalusType.ProductionBuildingBuff.ProximityBuilding, resultMod);
            world.MarkDirtyDeBuffComponent(buildingEntity);
            world.AddTag(buildingEntity, TagEnum.BuffHasProximity);
            if (!recalculateOthers)
            {
                return;
            }

            RecalculateProximityBuffsForBuildingsInMaxProximityRadius(transformComp._position, world, buildingEntity);
        }

        /// <summary>
        /// Picks up only buildings with the recalculation tag whose BuffHasProximity tag is not
        /// set, so buildings recalculated before are skipped until that tag is cleared. A maximum
        /// proximity radius of 0 skips the query entirely. Each result is checked against the
        /// squared radius before its buff is recalculated, without cascading further.
        /// </summary>
        public void RecalculateProximityBuffsForBuildingsInMaxProximityRadius(Vector3 position, EZEcsWorld world, int ignoreEntity = 0)
        {
            if (!findProximitBuildingsInRadiusQuery.HasValue)
            {
                findProximitBuildingsInRadiusQuery = new CoarseQueryBuilder(world)
                    .IncComponent<BuildingProximityComponent>()
                    .SetTags(TagEnum.EntityToBeRecalculated)
                    .SetTagsNotSet(TagEnum.BuffHasProximity)
                    .Finish();
            }

            var proximityRadius = zoneQueryService.GetMaxProximityRadius(world.ZoneID);
            if (proximityRadius == 0)
            {
                return;
            }

            findProximitBuildingsInRadiusQuery.Value.SetIgnoreEntity(ignoreEntity);
            var success = coarseGridService.QueryRandomEntitiesInRadius(world.WorldArrayIdx, position, proximityRadius,
                0,
                findProximitBuildingsInRadiusQuery.Value, findProximityBuildingsResult);
            if (success)
            {
                var maxRadiusSqr = proximityRadius * proximityRadius;
                for (int i = 0, c = findProximityBuildingsResult.Count; i < c; i++)
                {
                    var building = findProximityBuildingsResult[i];
                    if (building.sqrDistance <= maxRadiusSqr)
                    {
                        RecalculateProximityBuffForBuilding(building.entity, world, recalculateOthers: false);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the generic buff and malus lists, then rebuilds the field-of-influence malus, the
        /// proximity buff and the same-building malus for this entity only. The housing buff is not
        /// part of this.
        /// </summary>
        public void _RecalculateGenericAllBuffsForEntity(int entity, EZEcsWorld world)
        {
            world.GetDeBuffComponent(entity)._ClearGenericMalusBuffLists();
            RecalculateFoIMalusForBuilding(entity, world);
            RecalculateProximityBuffForBuilding(entity, world, false);
            RecalculateSameBuildingsNearbyMalusForBuilding(entity, world, false);
        }

        /// <summary>
        /// Reads the housing category from the settings on each call. It returns false when the
        /// definition has no category.
        /// </summary>
        public bool IsHouse(EntityDefinition entityDefinition)
        {
            if (entityDefinition.GetComponent<BuildingCategoryComponent>(out var buildingCategory))
            {
                return buildingCategory.category == assetService.GetSettings().buildings.housingCategory;
            }

            return false;
        }

        public void EnableBlueprintMode(bool enable)
        {
            bluePrintModeEnabled.Value = enable;
        }

        public bool IsBlueprintModeEnabled()
        {
            return bluePrintModeEnabled.Value;
        }

        /// <summary>
        /// Flips the flag, which notifies observers through ObservableData, and returns the new
        /// state.
        /// </summary>
        public bool ToggleBlueprintMode()
        {
            bluePrintModeEnabled.Value = !bluePrintModeEnabled.Value;
            return bluePrintModeEnabled.Value;
        }

        public ObservableData<bool> GetBlueprintModeObservable()
        {
            return bluePrintModeEnabled;
        }

        /// <summary>
        /// Turns the blueprint into a "normal" building
        /// </summary>
        public void BuildBluePrintBuilding(int entity, EZEcsWorld world, bool force = false)
        {
            // Raises the builder limit by the building's maxBuilders and, for buildings with
            // workers, the worker profession limit. It then clears the blueprint display from both
            // the building and its construction timer, flags the construction timer's resource
            // requirements as not done, activates the building and plays the placement feedback.
            int constructionEntity = world.GetBuildingConstructionComponent(entity).constructionTimerEntity;
            var buildingCosts = world.GetBuildingCostsComponent(entity);
            zoneProfessionService.IncreaseProfessionLimit(world.ZoneID, _ProfessionID.builder, buildingCosts.maxBuilders);
            if (world.HasWorkersComponent(entity, out var workerComponent))
            {
                zoneProfessionService.IncreaseProfessionLimit(world.ZoneID, workerComponent.allowedProfession, workerComponent.maxWorkerAmount);
            }
            world.RemoveTag(entity, TagEnum.DisplayBuildingAsBlueprint);
            world.RemoveTag(constructionEntity, TagEnum.DisplayBuildingAsBlueprint);
            // The costs put on the construction timer while it waited are taken now (ResourceRequirementsSystem).
            world.AddRequirementTag(constructionEntity, EntityTags.ResourceRequirementsNotDone);
            
            SetBuildingActive(entity, true);
            TriggerCreateBuildingUX(entity, world);
        }

        /// <summary>
        /// Delete Blueprint
        /// </summary>
        public void RemoveBluePrintBuilding(int entity, EZEcsWorld world)
        {
            // Removing a blueprint goes through the same pause-and-invert toggle as cancelling a
            // construction site.
            ToggleBuildingConstructionCancellation(entity);
        }

        /// <summary>
        /// Outside zone occupation, buildings with costs show a fly-up of the negated costs at the
        /// building position. Example: a cost of 10 shows -10. The placement sound always plays,
        /// the click sound plays when the component exists, and the screen shakes when the option
        /// is enabled.
        /// </summary>
        private void TriggerCreateBuildingUX(int buildingEntity, EZEcsWorld buildingWorld)
        {
            if (!zoneOccupationService.IsZoneOccupationModeActive() && buildingWorld.HasBuildingCostsComponent(buildingEntity, out var resourceCosts))
            {
                var transformComp = buildingWorld.GetTransformComponent(buildingEntity);
                var resourceAmounts = new List<ResourceAmount>();
                for (int i = 0, c = resourceCosts.buildingCosts.Length; i < c; i++)
                {
                    var resIdAmount = resourceCosts.buildingCosts[i];
                    resourceAmounts.Add(new ResourceAmount(resIdAmount.ResourceID, -resIdAmount.Amount));
                }
                uiService.OpenView(CanvasType.IngameWorld, "FlyUps", new UIFlyUpData_ResourceAmounts()
                {
                    resourceAmounts = resourceAmounts,
                    worldPosition = transformComp._position
                }, true);
            }
            audioService.PlaySoundUI(37920053);

            if (buildingWorld.HasAudioOnClickComponent(buildingEntity, out var acc))
            {
                audioService.PlaySoundUIOnClick(acc.SoundHash);
            }

            if (optionsService.GetGameOptions().EnableScreenShake.Value)
            {
                gameplayCameraService.ShakeCamera(GameplayCameraServiceImpl.Settings.placementShake);
            }
        }

        /// <summary>
        /// Tries each offset in order and, at each position, rotations of 0, 90, 180 and 270
        /// degrees added on top of the initial rotation. The first combination whose ground check
        /// passes is returned, so a nearer position wins over a better rotation. On failure, the
        /// initial position and rotation are returned with false.
        /// </summary>
        public bool TrySnapBuildingToValidPlacementPosition(Vector3 initialPosition, Quaternion initialRotation, GroundRequirmentComponent groundRequirmentComponent, out ValueTuple<Vector3, Quaternion> snappedData)
        {
            for (int i = 0, c = snapBuildingOffsets.Length; i < c; i++)
            {
                var mod = snapBuildingOffsets[i];
                var newPos = initialPosition + mod;
                for (float f = 0; f < 360; f+=90)
                {
                    var newRot = initialRotation * Quaternion.AngleAxis(f, Vector3.up);
                    if (CheckForGround(newPos, newRot, groundRequirmentComponent))
                    {
                        snappedData = new ValueTuple<Vector3, Quaternion>(newPos, newRot);
                        return true;
                    }
                }
            }
            
            snappedData = new ValueTuple<Vector3, Quaternion>(initialPosition, initialRotation);
            return false;
        }
        
        /// <summary>
        /// Same search as the ground-requirement overload, but the rotation is never changed.
        /// </summary>
        public bool TrySnapBuildingToValidPlacementPosition(Vector3 initialPosition, Quaternion initialRotation, GridSizeComponent gridSizeComponent, out ValueTuple<Vector3, Quaternion> snappedData)
        {
            for (int i = 0, c = snapBuildingOffsets.Length; i < c; i++)
            {
                var mod = snapBuildingOffsets[i];
                var newPos = initialPosition + mod;
                if (CheckForGround(newPos, initialRotation, gridSizeComponent))
                {
                    snappedData = new ValueTuple<Vector3, Quaternion>(newPos, initialRotation);
                    return true;
                }
            }
            
            snappedData = new ValueTuple<Vector3, Quaternion>(initialPosition, initialRotation);
            return false;
        }

        /// <summary>
        /// Transforms each requirement point into the world and nudges it by 0.05 on x and z before
        /// sampling the ground. A point passes if the ground type matches exactly, or if the point
        /// accepts AllValid and the ground type is one buildings may be placed on. With no points,
        /// the check returns true.
        /// </summary>
        public bool CheckForGround(Vector3 position, Quaternion rotation, GroundRequirmentComponent groundReqComp)
        {
            var matrix = Matrix4x4.TRS(position, rotation, Vector3.one);

            for (int i = 0, c = groundReqComp.points.Length; i < c; i++)
            {
                var point = groundReqComp.points[i];
                var transformedPoint = matrix.MultiplyPoint(point.pos);
                transformedPoint.x += 0.05f;
                transformedPoint.z += 0.05f;
                var groundType = terrainService.GetGroundTypeAtPoint(transformedPoint);
                if (groundType != point.type)
                {
                    if (point.type != GroundType.AllValid)
                        return false;
                    if (!Service.Terrain.TerrainData.GROUNDTYPES_CAN_PLACE_BUILDING.Contains((int) groundType))
                        return false;
                }
            }

            return true;
        }
        
        public bool CheckForGround(Vector3 position, Quaternion rotation, GridSizeComponent gridSizeComp)
        {
            var cellSize = gridService.CellSize();
            var matrix = Matrix4x4.TRS(position, rotation, Vector3.one);

            // Calculate cell amount
            var cellXAmount = gridSizeComp.cellSize.x;
            var cellYAmount = gridSizeComp.cellSize.y;

            // X-Axis cell offset in both directions
            var xHalfCellOffset = (cellSize * cellXAmount) / 2;
            var xMinMax = new Vector2Int(-xHalfCellOffset + 2, xHalfCellOffset - 2);
            
            // Y-Axis cell offset in both directions
            var yHalfCellOffset = (cellSize * cellYAmount) / 2; // negative cellcount is no problem
            var yMinMax = new Vector2Int(-yHalfCellOffset + 2, yHalfCellOffset - 2);
            
            for (var x = xMinMax.x; x <= xMinMax.y; x += cellSize)
            {
                for (var y = yMinMax.x; y <= yMinMax.y; y += cellSize)
                {
                    var transformedPoint = matrix.MultiplyPoint(new Vector3(x, 0, y));
                    var groundType = terrainService.GetGroundTypeAtPoint(transformedPoint);
                    if (!Service.Terrain.TerrainData.GROUNDTYPES_CAN_PLACE_BUILDING.Contains((int)groundType))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With autoSelectConstructionSite set, a building under construction is redirected to its
        /// construction timer entity, which must then carry the WorkersComponent. Setting priority
        /// tags the entity and moves its profession to the front of the zone's priority list;
        /// clearing reverses both. The requested priority professions are updated in either case.
        /// </summary>
        public void SetBuildingWorkerDistributionPriority(int building, bool setPriority, EZEcsWorld world, bool autoSelectConstructionSite = false)
        {
            var buildingEntity = building;
            if (autoSelectConstructionSite && world.HasBuildingConstructionComponent(buildingEntity, out var bConstructionComp))
            {
                buildingEntity = bConstructionComp.constructionTimerEntity;
            }
            
            var workerComp = world.GetWorkersComponent(buildingEntity);
            if (setPriority)
            {
                world.AddTag(buildingEntity, TagEnum.PriorityBuildingSelected);
                zoneProfessionService._AddProfToFrontOfPriorityProfessionList(world.ZoneID, workerComp.allowedProfession);
            }
            else
            {
                world.RemoveTag(buildingEntity, TagEnum.PriorityBuildingSelected);
                zoneProfessionService._RemoveProfToFrontOfPriorityProfessionList(world.ZoneID, workerComp.allowedProfession);
            }
            zoneProfessionService._UpdateRequestedPriorityProfs(world.ZoneID, workerComp.allowedProfession);
        }

        /// <summary>
        /// Uses the same construction-site redirect as SetBuildingWorkerDistributionPriority, so it
        /// answers for the entity that method would have tagged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasBuildingWorkerDistributionPriority(int building, EZEcsWorld world, bool autoSelectConstructionSite = false)
        {
            var buildingEntity = building;
            if (autoSelectConstructionSite && world.HasBuildingConstructionComponent(buildingEntity, out var bConstructionComp))
            {
                buildingEntity = bConstructionComp.constructionTimerEntity;
            }
            return world.HasTagAll(buildingEntity, TagEnum.PriorityBuildingSelected);
        }

        public void OnQuit()
        {
        }

        public void OnExitSession()
        {
        }
    }
}
