using Components;
using Framework;
using Graph.POIGraph;
using Graph.POIGraph.Data;
using Graph.POIGraph.Events;
using Leopotam.EcsLite;
using Newtonsoft.Json;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.EventService;
using Service.Expedition;
using Service.ExpeditionPathfinding;
using Service.Grid;
using Service.Pathfinding;
using Service.POI;
using Service.Serializer;
using Service.Sector;
using Service.Technology;
using Service.Terrain;
using SharedData.Data.POIs;
using SharedData.Data.RuinSets;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Assertions;
using Vector2 = UnityEngine.Vector2;
using RuinVisual = SharedData.Data.RuinSets.RuinVisual;
using Vector2Byte = SharedData.Data.RuinSets.RuinVisual.Vector2Byte;
using SharedData.Data.RuinSets;
using Framework.Services;
using System.Threading.Tasks;
using Modsettings;
using Data;
using Utils;
using Service.FogOfWar;

namespace Service.POI
{
    /// <summary>
    /// This service contains vital data for all functionality inside the ruin sets.
    /// </summary>
    public class POIServiceImpl : IPOIService, IService
    {
        private POIServiceData serviceData;
        private List<ExpeditionMetaData> poisToAutocomplete;
        private Dictionary<int, Dictionary<Vector2Byte, RuinSetEntityComponent.RuinSetCellData>> allZoneRuinSetCellData;

        [InjectService]
        private IDataService dataService;
        [InjectService]
        private IEntityManagerService entityManager;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private ITerrainService terrainService;
        [InjectService]
        private IPathfindingService pathfindingService;
        [InjectService]
        private IExpeditionService expeditionService;
        [InjectService]
        private IExpeditionPathfindingService expeditionPathfindingService;
        [InjectService]
        private IGridService gridService;
        [InjectService]
        private IFogOfWarService fogOfWarService;
        [InjectService]
        private ISectorService sectorService;
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private ITechnologyService technologyService;

        /// <summary>
        /// Used to initialize the Service on Startup.
        /// This method is always the first to be called, followed by OnNewSession or OnLoadSession.
        /// You can set the order in which services are initialized inside the manifest.
        /// (default = 0)
        /// </summary>
        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        /// <summary>
        /// This method is called everytime the game sends the service to the default state.
        /// (After getting to the Mainmenu or when loading a save)
        /// </summary>
        public void OnNewSession()
        {
            serviceData = dataService.Get<POIServiceData>(true);
            serviceData.availablePOILUT = new Dictionary<int, ExpeditionMetaData>();
            serviceData.allPOIs = new List<ExpeditionMetaData>();
            allZoneRuinSetCellData = new Dictionary<int, Dictionary<Vector2Byte, RuinSetEntityComponent.RuinSetCellData>>();
        }

        /// <summary>
        /// This method is called when the game exits out to main menu. Clean up anything you don't
        /// need after this if you need to that isn't already covered by resetting the data service.
        /// </summary>
        public void OnExitSession() { }

        /// <summary>
        /// A task for when saved game data has been deserialized and need to be loaded into the game.
        /// This method only gets called if the game is actually loading this session from a save.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<POIServiceData>(false);
            poisToAutocomplete = new List<ExpeditionMetaData>();
            allZoneRuinSetCellData = new Dictionary<int, Dictionary<Vector2Byte, RuinSetEntityComponent.RuinSetCellData>>();

            if (FileFormat.LOADED_FILEFORMAT < 46)
            {
                for (int i = 0, iEnd = serviceData.allPOIs.Count; i < iEnd; ++i)
                {
                    ExpeditionMetaData poiMetaData = serviceData.allPOIs[i];
                    if (poiMetaData.interactableFloatingUIData == null)
                    {
                        poiMetaData.interactableFloatingUIData = new Dictionary<string, ExpeditionMetaData.FloatingUIData>();
                        foreach (KeyValuePair<string, ShowFloatingUIEvent> floatingUI in poiMetaData.interactableFloatingUIs)
                        {
                            poiMetaData.interactableFloatingUIData.Add(floatingUI.Key, new ExpeditionMetaData.FloatingUIData(floatingUI.Value));
                        }
                    }
                }
            }

            await Task.Yield();
        }

        private void AddRuinSetTransformToDemolitionGroup(EZVegetationWorld vegetationWorld, int demolitionGroupParent)
        {
            ref ParentComponent parentComponent = ref vegetationWorld.GetParentComponent(demolitionGroupParent);
            int ruinSetEntity = parentComponent.parentEntity;

            _ = vegetationWorld.AddTransformComponent(demolitionGroupParent) = vegetationWorld.GetTransformComponent(ruinSetEntity);
        }

        private void MarkPOIVisualTransformsDirty(EZInterWorld interWorld)
        {
            foreach ((int entity, _) in interWorld.Filter<RuinVisualComponent>().Inc<TransformComponent>().End())
            {
                interWorld.MarkDirtyTransformComponent(entity);
                interWorld.GetOrAddTransformChangedComponent(entity).changed = true;
            }
        }

        public void OnQuit() { }

        /// <summary>
        /// A task for when saved game data has been loaded and all images and other assets have
        /// been resolved.
        /// </summary>
        public async Task OnPostSaveGameLoaded(TimedYieldHelper yieldHelper)
        {
            EZInterWorld world = entityManager.GetInterWorld();

            EcsFilter<NoFilterData>.Enumerator enumerator = world
                .Filter<RuinSetComponent>()
                .End()
                .GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    int entity = enumerator.Current.Item1;
                    LoadRuinSet(entity, world);
                    await yieldHelper.TryBreathe();
                }
            }
            finally
            {
                enumerator.Dispose();
            }

            if (FileFormat.LOADED_FILEFORMAT < 35)
            {
                List<EZVegetationWorld> vegetationWorlds = entityManager.GetVegetationWorlds();
                for (int j = 0, jEnd = vegetationWorlds.Count; j < jEnd; j++)
                {
                    EZVegetationWorld veggieWorld = vegetationWorlds[j];
                    EcsFilter<NoFilterData>.Enumerator vegEnum = veggieWorld
                        .Filter<IterationsComponent>()
                        .Inc<ParentComponent>()
                        .Inc<ChildrenComponent>()
                        .Exc<TransformComponent>()
                        .TagsNotSet(EntityConsts.DEMOLITION_GROUP)
                        .End()
                        .GetEnumerator();
                    try
                    {
                        while (vegEnum.MoveNext())
                        {
                            int entity = vegEnum.Current.Item1;
                            veggieWorld.AddTag(entity, EntityConsts.DEMOLITION_GROUP);
                        }
                    }
                    finally
                    {
                        vegEnum.Dispose();
                    }
                }
            }
            if (FileFormat.LOADED_FILEFORMAT < 37)
            {
                List<EZVegetationWorld> vegetationWorlds = entityManager.GetVegetationWorlds();
                for (int j = 0, jEnd = vegetationWorlds.Count; j < jEnd; j++)
                {
                    EZVegetationWorld veggieWorld = vegetationWorlds[j];
                    EcsFilter<NoFilterData>.Enumerator vegEnum = veggieWorld
                        .Filter<ParentComponent>()
                        .Inc<ChildrenComponent>()
                        .Inc<IterationsComponent>()
                        .Exc<TransformComponent>()
                        .TagsSet(EntityConsts.DEMOLITION_GROUP)
                        .End()
                        .GetEnumerator();
                    try
                    {
                        while (vegEnum.MoveNext())
                        {
                            int entity = vegEnum.Current.Item1;
                            AddRuinSetTransformToDemolitionGroup(veggieWorld, entity);
                        }
                    }
                    finally
                    {
                        vegEnum.Dispose();
                    }
                }
            }
            if (FileFormat.LOADED_FILEFORMAT < 39)
            {
                List<EZVegetationWorld> vegetationWorlds = entityManager.GetVegetationWorlds();
                List<EZEcsWorld> zoneWorlds = entityManager.GetZoneWorlds();
                for (int j = 0, jEnd = vegetationWorlds.Count; j < jEnd; j++)
                {
                    EZVegetationWorld veggieWorld = vegetationWorlds[j];
                    EZEcsWorld zoneWorld = zoneWorlds[j];
                    EcsFilter<NoFilterData>.Enumerator vegEnum = veggieWorld
                        .Filter<IterationsComponent>()
                        .Inc<ParentComponent>()
                        .Inc<ChildrenComponent>()
                        .Inc<EntityGroupComponent>()
                        .TagsSet(EntityConsts.DEMOLITION_GROUP)
                        .TagsNotSet(0b100000)
                        .End()
                        .GetEnumerator();
                    try
                    {
                        while (vegEnum.MoveNext())
                        {
                            int entity = vegEnum.Current.Item1;
                            ref IterationsComponent iterationsComponent = ref veggieWorld.GetIterationsComponent(entity);
                            ref EntityGroupComponent entityGroupComponent = ref veggieWorld.GetEntityGroupComponent(entity);
                            for (int i = entityGroupComponent.EntityAmount - 1; i >= 0; --i)
                            {
                                int groupEntity = entityGroupComponent.Entities[i];
                                if (zoneWorld.IsEntityValid(groupEntity) && zoneWorld.HasTargetComponent(groupEntity) && zoneWorld.GetTargetComponent(groupEntity).targetEntity == entity)
                                {
                                    zoneWorld.DelTargetComponent(groupEntity);
                                }
                            }
                            veggieWorld.DelEntityGroupComponent(entity);
                            entityManager.MarkEntityForDestruction(veggieWorld, entity);
                            ref ChildrenComponent childrenComponent = ref veggieWorld.GetChildrenComponent(entity);
                            for (int i = 0, iEnd = childrenComponent.childEntities.Count; i < iEnd; ++i)
                            {
                                entityManager.MarkEntityForDestruction(veggieWorld, childrenComponent.childEntities[i]);
                            }
                        }
                    }
                    finally
                    {
                        vegEnum.Dispose();
                    }
                }
            }
            if (FileFormat.LOADED_FILEFORMAT < 40)
            {
                EcsFilter<NoFilterData>.Enumerator unitRelevantEnum = world.Filter<UnitRelevantComponent>().TagsSet(1 << 0 | 1 << 3).TagsNotSet(0b100000).End().GetEnumerator();
                try
                {
                    while (unitRelevantEnum.MoveNext())
                    {
                        int entity = unitRelevantEnum.Current.Item1;
                        world.AddTag(entity, 0b100000);
                    }
                }
                finally
                {
                    unitRelevantEnum.Dispose();
                }
            }
            if (FileFormat.LOADED_FILEFORMAT < 46)
            {
                for (int i = 0, iEnd = serviceData.allPOIs.Count; i < iEnd; ++i)
                {
                    ExpeditionMetaData poiMetaData = serviceData.allPOIs[i];
                    UpdateSectorForPOI(poiMetaData.entity, world);
                }
            }
            MarkPOIVisualTransformsDirty(world);
            RestoreZoneGroundTypeFromSavedData();
        }

        /// <summary>
        /// Creates a POI Metadata
        /// </summary>
        /// <param name="ingameRuinSet">The ruin set the POI belongs to</param>
        /// <param name="ruinSetEntity">The ruin set entity the poi childrens belong to</param>
        /// <param name="ingamePOISet">The POISet which stores deserialized data like interaction groups and active effect settings</param>
        /// <returns>The Metadata to the POI</returns>
        public ExpeditionMetaData CreatePOI(IngameRuinSet ingameRuinSet, int ruinSetEntity, IngamePOISet ingamePOISet, EventContainer forcedStory = null)
        {
            EZInterWorld interWorld = entityManager.GetInterWorld();

            TransformComponent transformComponent = new TransformComponent();

            POIComponent poiComponentNoMetadata = new POIComponent
            {
                poiId = ingamePOISet.id,
                poiState = POIState.UNDISCOVERED,
                hasMetadata = true          // we always have metadata at this point
            };
            RuinVisualParentComponent ruinVisualParentComponent = new RuinVisualParentComponent
            {
                children = new List<int>()
            };

            POIInventoryComponent poiInventoryComponent = new POIInventoryComponent
            {
                inventory = Array.Empty<ResourceAmount>()
            };
            ParentComponent parentComponent = new ParentComponent
            {
                parentEntity = ruinSetEntity
            };
            ChildrenComponent childrenComponent = new ChildrenComponent();

            object[] components =
            {
                transformComponent,
                poiComponentNoMetadata,
                ruinVisualParentComponent,
                new EntityInfoComponent(),
                poiInventoryComponent,
                parentComponent,
                childrenComponent
            };

            List<object> componentsList = new List<object>(components);

            // Add the CoarseGrid and UnitRelevant Components if it is no bridge (since we do not update the directions for bridges)
            if (!ingameRuinSet.IsBridge)
            {
                componentsList.Add(new CoarseGridComponent());
                componentsList.Add(new UnitRelevantComponent());
            }

            //set tag to page 0 (10) & poi (8)
            int poi = entityManager.CreateEntityFromComponents(interWorld, componentsList.ToArray(), 8 | 1 | 1 << 3);

            ExpeditionMetaData metaDataEntity;
            if (forcedStory == null)
            {
                metaDataEntity = new ExpeditionMetaData(poi, ingameRuinSet.id, ingamePOISet);
            }
            else
            {
                metaDataEntity = new ExpeditionMetaData(poi, ingameRuinSet.id, ingamePOISet, forcedStory.id);
            }

            serviceData.availablePOILUT.Add(poi, metaDataEntity);
            serviceData.allPOIs.Add(metaDataEntity);
            return metaDataEntity;
        }

        public void UpdatePOIMetadata(int poiEntity, Vector3 poiRootPosition, Quaternion poiRootRotation, int[] visualEntities, float yRotation, Vector3 worldPos)
        {
            EZInterWorld world = entityManager.GetInterWorld();
            ExpeditionMetaData metaData = serviceData.availablePOILUT[poiEntity];

            // Add status and visual entities in order to update offset values for interactable points and floating ui
            metaData.SetVisualEntities(visualEntities, world);

            //update transform to match visual position
            ref TransformComponent transform = ref world.GetTransformComponent(metaData.entity);

            Quaternion rotation = Quaternion.Euler(0, yRotation, 0);

            transform.SetPosition(metaData.entity, rotation * poiRootPosition + worldPos, world);
            transform.SetRotation(metaData.entity, rotation * poiRootRotation, world);
            transform.SetUniformScale(metaData.entity, 1, world);

            UpdateSectorForPOI(metaData.entity, world);

            //update proximity state of bridge
            if (metaData.proximityAnchors != null && metaData.proximityAnchors.Count > 0)
            {
                for (int i = 0, iEnd = metaData.proximityAnchors.Count; i < iEnd; ++i)
                {
                    int entity = metaData.proximityAnchors[i];

                    ref TransformComponent proximityTransformComponent = ref world.GetTransformComponent(entity);

                    proximityTransformComponent.SetPosition(entity, rotation * proximityTransformComponent._position + worldPos, world);
                }
            }

            // Update interactable offsets
            List<string> interactableIDs = metaData.GetInteractionGroupIDs();
            for (int i = 0, iEnd = interactableIDs.Count; i < iEnd; ++i)
            {
                string interactableID = interactableIDs[i];

                int interactableEntity = metaData.GetEntityByInteractableID(interactableID);
                List<string> interactableChildren = metaData.GetInteractionGroupByID(interactableID).interactableChildren;

                POIInteractableComponent poiInteractableComponent = world.GetPOIInteractableComponent(interactableEntity);

                for (int childIndex = 0, childCount = interactableChildren.Count; childIndex < childCount; ++childIndex)
                {
                    string childInteractableID = interactableChildren[childIndex];
                    int childrenInteractableEntity = metaData.GetEntityByInteractableID(childInteractableID);

                    if (interactableEntity != childrenInteractableEntity)
                    {
                        TransformComponent parentInteractableTransform = world.GetTransformComponent(interactableEntity);
                        TransformComponent childInteractableTransform = world.GetTransformComponent(childrenInteractableEntity);

                        ref POIInteractableComponent childPoiInteractableComponent = ref world.GetPOIInteractableComponent(childrenInteractableEntity);
                        childPoiInteractableComponent.interactionOffsets.Clear();

                        for (int offsetIndex = 0, offsetCount = poiInteractableComponent.interactionOffsets.Count; offsetIndex < offsetCount; ++offsetIndex)
                        {
                            Vector3 interactionOffset = poiInteractableComponent.interactionOffsets[offsetIndex];

                            // Calculate global interaction offsets from the parent interactable and then transform it to local space of the child interactable
                            interactionOffset = parentInteractableTransform.ConvertToWorldSpace(interactionOffset);
                            interactionOffset = childInteractableTransform.ConvertToLocalSpace(interactionOffset);

                            childPoiInteractableComponent.interactionOffsets.Add(interactionOffset);
                        }

                        world.MarkDirtyPOIInteractableComponent(childrenInteractableEntity);
                    }
                }
            }
        }

        private void UpdateSectorForPOI(int entity, EZInterWorld interWorld)
        {
            ref TransformComponent transform = ref interWorld.GetTransformComponent(entity);
            ref POIComponent poiComponent = ref interWorld.GetPOIComponent(entity);

            int newSector = sectorService.GetSectorAtPosition(transform._position);
            poiComponent.sectorID = newSector;
        }

        public void SpawnGeneralPOIEffects(IngamePOISet ingamePoiSet, ExpeditionMetaData expeditionMetaData)
        {
            EZInterWorld world = entityManager.GetInterWorld();

            int sceneIndex = 0;

            Dictionary<string, List<List<LightsComponent.LightData>>> lightSources = ingamePoiSet.lights;
            if (lightSources != null)
            {
                foreach (string item in lightSources.Keys)
                {
                    SpawnInteractableLights(sceneIndex, item, world, expeditionMetaData);
                }
            }

            Dictionary<string, List<List<EffectComponent.EffectData>>> effectSources = ingamePoiSet.effects;
            if (effectSources != null)
            {
                foreach (string item in effectSources.Keys)
                {
                    SpawnInteractableEffects(sceneIndex, item, world, expeditionMetaData);
                }
            }
        }

        public void SpawnInteractableLights(int sceneIndex, string interactable, EZInterWorld interWorld, ExpeditionMetaData expeditionMetaData)
        {
            ref ChildrenComponent poiChildrenComponent = ref interWorld.GetChildrenComponent(expeditionMetaData.entity);

            // Destroy Existing Light Source
            if (expeditionMetaData.lights.TryGetValue(interactable, out int currentLightEntity))
            {
                entityManager.MarkEntityForDestruction(interWorld, currentLightEntity);
                _ = expeditionMetaData.lights.Remove(interactable);
                poiChildrenComponent.RemoveChild(currentLightEntity);
            }

            List<List<LightsComponent.LightData>> lightGroup = expeditionMetaData.ingamePOISet.lights[interactable];

            // Spawn New Effect
            if (sceneIndex >= 0 && sceneIndex < lightGroup.Count && lightGroup[sceneIndex] != null && lightGroup[sceneIndex].Count > 0)
            {
                List<LightsComponent.LightData> chosenLights = lightGroup[sceneIndex];

                TransformComponent interactableTransform = interWorld.GetTransformComponent(expeditionMetaData.entity);
                LightsComponent lightsComponent = new LightsComponent
                {
                    lights = chosenLights.ToArray()
                };
                ParentComponent parentComponent = new ParentComponent
                {
                    parentEntity = expeditionMetaData.entity
                };

                int lightsEntity = entityManager.CreateEntityFromComponents(interWorld, new object[] { interactableTransform, lightsComponent, parentComponent }, 1 << 0 | 1 << 3);

                interWorld.AddTag(lightsEntity, EntityConsts.ACTIVE_EFFECT);
                poiChildrenComponent.AddChild(lightsEntity);
                expeditionMetaData.lights.Add(interactable, lightsEntity);
            }
        }

        public void SpawnInteractableEffects(int sceneIndex, string interactable, EZInterWorld interWorld, ExpeditionMetaData expeditionMetaData)
        {
            ref ChildrenComponent poiChildrenComponent = ref interWorld.GetChildrenComponent(expeditionMetaData.entity);

            if (expeditionMetaData.effects.TryGetValue(interactable, out int currentEffectEntity))
            {
                entityManager.MarkEntityForDestruction(interWorld, currentEffectEntity);
                _ = expeditionMetaData.effects.Remove(interactable);
                poiChildrenComponent.RemoveChild(currentEffectEntity);
            }

            List<List<EffectComponent.EffectData>> effectGroup = expeditionMetaData.ingamePOISet.effects[interactable];

            if (sceneIndex >= 0 && sceneIndex < effectGroup.Count && effectGroup[sceneIndex] != null && effectGroup[sceneIndex].Count > 0)
            {
                List<EffectComponent.EffectData> chosenEffects = effectGroup[sceneIndex];

                TransformComponent interactableTransform = interWorld.GetTransformComponent(expeditionMetaData.entity);
                EffectComponent effectComponent = new EffectComponent
                {
                    effects = chosenEffects.ToArray()
                };
                ParentComponent parentComponent = new ParentComponent
                {
                    parentEntity = expeditionMetaData.entity
                };

                int effectsEntity = entityManager.CreateEntityFromComponents(interWorld, new object[] { interactableTransform, effectComponent, parentComponent }, 1 << 0 | 1 << 3);

                interWorld.AddTag(effectsEntity, EntityConsts.ACTIVE_EFFECT);
                poiChildrenComponent.AddChild(effectsEntity);
                expeditionMetaData.effects.Add(interactable, effectsEntity);
            }
        }

        public ExpeditionMetaData GetPOI(int entity)
        {
            return serviceData.availablePOILUT.TryGetValue(entity, out ExpeditionMetaData metadata) ? metadata : null;
        }

        public bool TryGetPOI(int entity, out ExpeditionMetaData expeditionMetaData)
        {
            return serviceData.availablePOILUT.TryGetValue(entity, out expeditionMetaData);
        }

        public List<ExpeditionMetaData> GetAllPOIs() => serviceData.allPOIs;

        public POIServiceData.RuinSetEntry[] GetIntermediateAreaRuinSets() => serviceData.intermediateAreaRuinSets;

        public void SetIntermediateAreaRuinSets(POIServiceData.RuinSetEntry[] ruinSetEntries) => serviceData.intermediateAreaRuinSets = ruinSetEntries;

        public async Task SpawnRuinSets(IGlobalEcsWorld world, POIServiceData.RuinSetEntry[] ruinSets, TimedYieldHelper yieldHelper)
        {
            int iEnd = ruinSets.Length;
            for (int i = 0; i < iEnd; i++)
            {
                POIServiceData.RuinSetEntry entry = ruinSets[i];
                IngameRuinSet ingameRuinSet = assetService.GetRuinSet(entry.id);
                Vector3 worldPosition = terrainService.GetPosition(entry.worldXZPosition);

                SpawnRuinSet(ref ingameRuinSet, worldPosition, entry.yRotation, entry.sectorId, world);
                await yieldHelper.TryBreathe();
            }
        }

        public async Task SpawnRuinSets(IGlobalEcsWorld world, POIServiceData.RuinSetEntry[] ruinSets, float forcedHeight, TimedYieldHelper yieldHelper)
        {
            int iEnd = ruinSets.Length;
            for (int i = 0; i < iEnd; i++)
            {
                POIServiceData.RuinSetEntry entry = ruinSets[i];
                IngameRuinSet ingameRuinSet = assetService.GetRuinSet(entry.id);
                Vector3 worldPosition = entry.worldXZPosition.ToVector3XZ(forcedHeight);

                SpawnRuinSet(ref ingameRuinSet, worldPosition, entry.yRotation, entry.sectorId, world);
                await yieldHelper.TryBreathe();
            }
        }

        private void LoadRuinSet(int ruinSetEntity, EZInterWorld interWorld)
        {
            RuinSetComponent ruinSetComponent = interWorld.GetRuinSetComponent(ruinSetEntity);
            IngameRuinSet ingameRuinSet = assetService.GetRuinSet(ruinSetComponent.ruinSetId);

            TransformComponent transformComponent = interWorld.GetTransformComponent(ruinSetEntity);
            Vector3 ruinSetPosition = transformComponent._position;
            Quaternion ruinSetRotation = transformComponent._rotation;

            ref ChildrenComponent idsComponent = ref interWorld.GetChildrenComponent(ruinSetEntity);

            if (ingameRuinSet.ambientSound != 0)
            {
                interWorld.AddAudioAmbientComponent(ruinSetEntity).ambientSoundHash = ingameRuinSet.ambientSound;
                interWorld.MarkDirtyAudioAmbientComponent(ruinSetEntity);
            }

            List<int> lootPoints = new List<int>();
            List<ExpeditionMetaData> pois = new List<ExpeditionMetaData>();

            // Remove duplicate childEntities from the save file, which accidentally were created in older fileformats
            if (FileFormat.LOADED_FILEFORMAT < 36)
            {
                int childCountBefore = idsComponent.childEntities.Count;
                idsComponent.childEntities = idsComponent.childEntities.Distinct().ToList();

                if (childCountBefore != idsComponent.childEntities.Count)
                {
                    Framework.Logger.Warning($"Cleaned up {childCountBefore - idsComponent.childEntities.Count} duplicates in RuinSet child entities!");
                }
            }

            for (int i = 0, iEnd = idsComponent.childEntities.Count; i < iEnd; ++i)
            {
                int childEntity = idsComponent.childEntities[i];

                if (interWorld.HasChildrenComponent(childEntity))
                {
                    interWorld.GetChildrenComponent(childEntity).childEntities.Clear();

                    if (interWorld.HasRuinVisualParentComponent(childEntity, out RuinVisualParentComponent ruinVisualParentComponent))
                    {
                        ruinVisualParentComponent.children.Clear();
                    }

                    if (interWorld.HasPOIComponent(childEntity, out POIComponent poiComponent))
                    {
                        if (poiComponent.hasMetadata)
                        {
                            pois.Add(GetPOI(childEntity));
                        }
                        else
                        {
                            lootPoints.Add(childEntity);
                        }
                    }
                }
                else
                {
                    idsComponent.childEntities.RemoveAt(i);
                    --i;
                    --iEnd;
                }
            }


            int[] allChildren = SpawnRuinSetVisuals(ref ingameRuinSet, ref ruinSetPosition, ref ruinSetRotation, ruinSetEntity, new Dictionary<IngameRuinSet.DemolitionGroup, int>(), lootPoints, interWorld);

            // Parent the children to the proper demolition groups/root if not done already
            AddChildrenToParents(allChildren, interWorld);
            AddVisualChildrenToParents(allChildren, interWorld);

            int[][] poiVisualEntitiesPerPOI = new int[pois.Count][];
            int totalPOIVisuals = 0;

            for (int i = 0, iEnd = pois.Count; i < iEnd; ++i)
            {
                ExpeditionMetaData expeditionMetaData = pois[i];
                expeditionMetaData.ruinSetId = ingameRuinSet.id;

                bool foundPOIData = false;
                for (int j = 0, jEnd = ingameRuinSet.poiSets.Count; j < jEnd; ++j)
                {
                    IngamePOISet ingamePOISet = ingameRuinSet.poiSets[j];

                    if (ingamePOISet.id == expeditionMetaData.poiSetId)
                    {
                        expeditionMetaData.ingamePOISet = ingamePOISet;
                        foundPOIData = true;
                        break;
                    }
                }

                IngamePOISet ingamePoiSet = expeditionMetaData.ingamePOISet;

                bool nonSerializedDataInited = expeditionMetaData.InitNonSerializedData();

                if (!foundPOIData || !nonSerializedDataInited)
                {
                    DestroyPOI(interWorld, expeditionMetaData, ref idsComponent);
                }
                else
                {

                    // recreate POI if it has breaking changed
                    float progress = (float)expeditionMetaData.currentProgress.Value / expeditionMetaData.eventContainer.totalProgressInteractions;

                    ref POIComponent poiComp = ref interWorld.GetPOIComponent(expeditionMetaData.entity);
                    switch (poiComp.poiState)
                    {
                        case POIState.UNDISCOVERED:
                        case POIState.INACTIVE:
                            {
                                if (progress >= 1)
                                {
                                    poiComp.poiState = POIState.COMPLETED;
                                    expeditionMetaData.currentProgress.Value = expeditionMetaData.eventContainer.totalProgressInteractions;
                                }
                                break;
                            }
                        case POIState.COMPLETED:
                            {
                                if (progress < 1)
                                {
                                    poiComp.poiState = POIState.INACTIVE;
                                }
                                else if (progress > 1)
                                {
                                    expeditionMetaData.currentProgress.Value = expeditionMetaData.eventContainer.totalProgressInteractions;
                                }
                                break;
                            }
                    }

                    progress = (float)expeditionMetaData.currentProgress.Value / expeditionMetaData.eventContainer.totalProgressInteractions;

                    if (expeditionMetaData.poiSetVersionNumber < ingamePoiSet.versionNumber)
                    {
                        if (progress >= 1)
                        {
                            expeditionMetaData.ResetSerializedInteractableData();

                            expeditionMetaData = RecreatePOI(ruinSetEntity, interWorld, expeditionMetaData, ingameRuinSet, ref idsComponent, false);
                            poisToAutocomplete.Add(expeditionMetaData);
                            Framework.Logger.Log($"Finished POI {ingamePoiSet.assetName} has breaking changes. Resetting and autocompleting it.");
                        }
                        else if (progress <= 0)
                        {
                            expeditionMetaData.poiSetVersionNumber = ingamePoiSet.versionNumber;
                        }
                        else
                        {
                            expeditionMetaData = RecreatePOI(ruinSetEntity, interWorld, expeditionMetaData, ingameRuinSet, ref idsComponent, true);
                            Framework.Logger.Log($"Started POI {ingamePoiSet.assetName} has breaking changes. Resetting it.");
                        }
                    }

                    if (ingameRuinSet.IsBridge)
                    {
                        CreateProximityAnchors(ingameRuinSet, interWorld, expeditionMetaData);
                    }

                    int[] poiVisuals = SpawnPOIVisuals(expeditionMetaData.ingamePOISet.poiVisuals, ruinSetPosition, ruinSetRotation, expeditionMetaData, interWorld, false, expeditionMetaData.randomLootIndicesPerPool);
                    poiVisualEntitiesPerPOI[i] = poiVisuals;
                    totalPOIVisuals += poiVisuals.Length;
                    AddChildrenToParents(poiVisualEntitiesPerPOI[i], interWorld);

                    UpdatePOIMetadata(expeditionMetaData.entity, ingamePoiSet.rootPosition, ingamePoiSet.rootRotation, poiVisuals, ruinSetRotation.eulerAngles.y, ruinSetPosition);

                    for (int j = 0, jEnd = poiVisuals.Length; j < jEnd; ++j)
                    {
                        int visualEntity = poiVisuals[j];
                        string interactableEntityID = expeditionMetaData.GetInteractableIDByEntity(visualEntity);

                        if (interactableEntityID != null)
                        {
                            // update all other interactables to match their serialized spawn values 

                            Graph.POIGraph.Data.Transform? serPos = expeditionMetaData.GetSerializedInteractablePosition(interactableEntityID);
                            if (serPos != null)
                            {
                                ref TransformComponent transform = ref interWorld.GetTransformComponent(visualEntity);
                                transform.SetPosition(visualEntity, serPos.Value.position, interWorld);
                                transform.SetRotation(visualEntity, Quaternion.Euler(serPos.Value.rotation), interWorld);
                            }

                            bool? serHidden = expeditionMetaData.IsInteractableSerializedAsHidden(interactableEntityID);
                            if (serHidden != null)
                            {
                                if ((bool)serHidden)
                                {
                                    interWorld.AddTag(visualEntity, EntityConsts.HIDDEN);
                                }
                                else
                                {
                                    interWorld.RemoveTag(visualEntity, EntityConsts.HIDDEN);
                                }
                            }
                        }
                    }

                    // We can not use the list directly here, since AddFloatingUIToInteractable might remove entries from it.
                    // So we need to copy it first.

                    List<Graph.POIGraph.Events.ShowFloatingUIEvent> floatingUIEvents = new List<ShowFloatingUIEvent>();
                    foreach (ExpeditionMetaData.FloatingUIData floatingUIEvent in expeditionMetaData.interactableFloatingUIData.Values)
                    {
                        floatingUIEvents.Add(floatingUIEvent.uiEvent);
                    }

                    for (int j = 0, jEnd = floatingUIEvents.Count; j < jEnd; ++j)
                    {
                        expeditionService.AddFloatingUIToInteractable(floatingUIEvents[j], expeditionMetaData);
                    }

                    SpawnGeneralPOIEffects(ingamePoiSet, expeditionMetaData);
                }
            }

            // Update terrain with the poi is in any
            ChangeGroundTypeComponent typeComponent = default;
            GridSizeComponent sizeComponent = default;
            if (ingameRuinSet.GetComponent(ref typeComponent) && ingameRuinSet.GetComponent(ref sizeComponent))
            {
                // Store all entity ids of the spawned ruin set
                int[] totalRuins = new int[allChildren.Length + totalPOIVisuals];

                for (int i = 0, iEnd = allChildren.Length; i < iEnd; ++i)
                {
                    totalRuins[i] = allChildren[i];
                }

                int count = 0;
                for (int i = 0, iEnd = poiVisualEntitiesPerPOI.Length; i < iEnd; ++i)
                {
                    if (poiVisualEntitiesPerPOI[i] != null)
                    {
                        for (int j = 0, jEnd = poiVisualEntitiesPerPOI[i].Length; j < jEnd; ++j)
                        {
                            totalRuins[allChildren.Length + count + j] = poiVisualEntitiesPerPOI[i][j];
                        }
                        count += poiVisualEntitiesPerPOI[i].Length;
                    }
                }

                SetGroundType(ref ingameRuinSet, ref ruinSetPosition, ref ruinSetRotation, null, interWorld, totalRuins, ingameRuinSet.id);
            }
        }

        public void AutocompleteResetPOIs()
        {
            if (poisToAutocomplete.Count <= 0)
            {
                poisToAutocomplete = null;
                return;
            }

            EZInterWorld world = entityManager.GetInterWorld();
            EcsFilter<NoFilterData>.Enumerator slotBasedInventoryEnumerator = world
                .Filter(1UL << 0 | 1UL << 2)
                .Inc<SlotBasedInventoryComponent>()
                .End()
                .GetEnumerator();

            int vehicleEntity = 0;
            try
            {
                while (slotBasedInventoryEnumerator.MoveNext())
                {
                    int entity = slotBasedInventoryEnumerator.Current.Item1;
                    if (world.IsEntityValid(entity))
                    {
                        vehicleEntity = entity;
                        break;
                    }
                }
            }
            finally
            {
                slotBasedInventoryEnumerator.Dispose();
            }

            // restore technology points
            int oldTechPoints = technologyService.GetTechpoints();

            for (int i = 0, iEnd = poisToAutocomplete.Count; i < iEnd; ++i)
            {
                ExpeditionMetaData expeditionMetaData = poisToAutocomplete[i];
                AutocompletePOI(vehicleEntity, expeditionMetaData, assetService.GetRuinSet(expeditionMetaData.ruinSetId).IsBridge);
            }

            technologyService.ChangeTechpoints(oldTechPoints - technologyService.GetTechpoints());

            poisToAutocomplete = null;
        }

        public void SpawnRuinSet(ref IngameRuinSet ruinSet, Vector3 worldPos, float yRotation, int sectorId, IGlobalEcsWorld world)
        {
            EZVegetationWorld veggieWorld = world as EZVegetationWorld;
            EZInterWorld interWorld = world as EZInterWorld;

            Quaternion rotation = Quaternion.Euler(0, yRotation, 0);

            TransformComponent transform = new TransformComponent
            {
                _position = worldPos,
                _rotation = rotation,
                _uniformScale = 1
            };
            ChildrenComponent childrenComponent = new ChildrenComponent();
            RuinSetComponent ruinSetComponent = new RuinSetComponent()
            {
                ruinSetId = ruinSet.id
            };


            object[] components = new object[] { transform, childrenComponent, ruinSetComponent, new CoarseGridComponent() };
            ulong tags = world is EZInterWorld ? (ulong)(1 << 0 | 1 << 3) : (ulong)0;

            int ruinSetParentEntity = entityManager.CreateEntityFromComponents((EcsWorld)world, components, tags, false);

            if (ruinSet.ambientSound != 0)
            {
                world.AddAudioAmbientComponent(ruinSetParentEntity).ambientSoundHash = ruinSet.ambientSound;
                world.MarkDirtyAudioAmbientComponent(ruinSetParentEntity);
            }

            Dictionary<IngameRuinSet.DemolitionGroup, int> demolitionGroupParents = new Dictionary<IngameRuinSet.DemolitionGroup, int>();

            if (veggieWorld != null)
            {

                if (ruinSet.demolitionGroups == null)
                {
                    ruinSet.demolitionGroups = new List<IngameRuinSet.DemolitionGroup>();
                }

                for (int i = 0, iEnd = ruinSet.demolitionGroups.Count; i < iEnd; ++i)
                {
                    IngameRuinSet.DemolitionGroup demolitionGroup = ruinSet.demolitionGroups[i];

                    ParentComponent parentComponent = new ParentComponent
                    {
                        parentEntity = ruinSetParentEntity
                    };

                    List<object> components2 = new List<object>();
                    components2.Add(transform);
                    components2.Add(parentComponent);
                    components2.Add(new ChildrenComponent());
                    components2.Add(new IterationsComponent()); // NOT removed when entity is scrapped - only for first level visuals

                    components2.AddRange(demolitionGroup.components);

                    int demolitionGroupEntity = entityManager.CreateEntityFromComponents(veggieWorld, components2.ToArray(), 1 << 0 | 1 << 1);
                    veggieWorld.AddTag(demolitionGroupEntity, EntityConsts.DEMOLITION_GROUP);
                    demolitionGroupParents.Add(demolitionGroup, demolitionGroupEntity);
                }
            }

            List<int> lootPointEntities = new List<int>();

            if (interWorld != null)
            {
                if (ruinSet.lootPoints == null)
                {
                    ruinSet.lootPoints = new List<LootPoint>();
                }

                for (int i = 0, iEnd = ruinSet.lootPoints.Count; i < iEnd; ++i)
                {
                    LootPoint lootPoint = ruinSet.lootPoints[i];

                    Modsettings.RuinSetSettings ruinSetSettings = assetService.GetSettings().ruinSetSettings;

                    Modsettings.RuinSetSettings.LootPointDistributionData distributionData;

                    List<Modsettings.RuinSetSettings.LootPointDistributionData> distributionDatas = ruinSetSettings.lootPointDistributionData;

                    if (distributionDatas.Count == 0)
                    {
                        break;
                    }
                    else
                    {
                        distributionData = distributionDatas[Mathf.Min(sectorId, distributionDatas.Count - 1)];
                    }

                    float ruinSizeFactor;

                    if (ruinSetSettings.lootPointRuinSizeFactors.Count > 0)
                    {
                        ruinSizeFactor = ruinSetSettings.lootPointRuinSizeFactors[Mathf.Min((int)ruinSet.size, ruinSetSettings.lootPointRuinSizeFactors.Count - 1)];
                    }
                    else
                    {
                        ruinSizeFactor = 1;
                    }

                    ResourceAmount[] resourceOverrides = lootPoint.resourceOverrides;

                    ResourceAmount[] loot;
                    if (resourceOverrides.Length > 0)
                    {
                        loot = new ResourceAmount[resourceOverrides.Length];

                        for (int j = 0, jEnd = loot.Length; j < jEnd; ++j)
                        {
                            ResourceAmount resourceAmount = resourceOverrides[j];
                            loot[j] = resourceAmount;
                        }
                    }
                    else
                    {
                        loot = new ResourceAmount[UnityEngine.Random.Range(distributionData.minResourceCount, distributionData.maxResourceCount)];

                        List<Modsettings.RuinSetSettings.LootPointResourceAmount> resourceAmounts = new List<Modsettings.RuinSetSettings.LootPointResourceAmount>(distributionData.resourceAmounts);

                        for (int j = 0, jEnd = loot.Length; j < jEnd; ++j)
                        {
                            int idx = UnityEngine.Random.Range(0, resourceAmounts.Count);
                            Modsettings.RuinSetSettings.LootPointResourceAmount randomResourceAmount = resourceAmounts[idx];
                            resourceAmounts.RemoveAt(idx);

                            loot[j] = new ResourceAmount(randomResourceAmount.resourceID, Mathf.FloorToInt(UnityEngine.Random.Range(randomResourceAmount.minAmount, randomResourceAmount.maxAmount) * ruinSizeFactor));
                        }
                    }

                    ParentComponent parentComponent = new ParentComponent
                    {
                        parentEntity = ruinSetParentEntity
                    };

                    POIComponent poiComponentNoMetadata = new POIComponent
                    {
                        poiState = POIState.UNDISCOVERED,
                        hasMetadata = false
                    };

                    POIInventoryComponent poiInventoryComponent = new POIInventoryComponent
                    {
                        inventory = loot
                    };

                    TransformComponent transformComponent = new TransformComponent
                    {
                        _position = worldPos + rotation * lootPoint.position,
                        _rotation = rotation
                    };

                    RuinVisualParentComponent ruinVisualParentComponent = new RuinVisualParentComponent
                    {
                        children = new List<int>()
                    };

                    ChildrenComponent lootPointChildrenComponent = new ChildrenComponent
                    {
                        childEntities = new List<int>()
                    };

                    object[] components2 = new object[]
                    {
                        parentComponent,
                        transformComponent,
                        poiComponentNoMetadata,
                        poiInventoryComponent,
                        new CoarseGridComponent(),
                        new UnitRelevantComponent(),
                        ruinVisualParentComponent,
                        lootPointChildrenComponent,
                    };

                    int lootPointEntity = entityManager.CreateEntityFromComponents(interWorld, components2, 1 << 0 | 1 << 3);

                    lootPointEntities.Add(lootPointEntity);
                }
            }

            int[] allChildren = SpawnRuinSetVisuals(ref ruinSet, ref worldPos, ref rotation, ruinSetParentEntity, demolitionGroupParents, lootPointEntities, world);

            AddChildrenToParents(allChildren, world);

            if (veggieWorld != null)
            {
                foreach (int demolitionGroupEntity in demolitionGroupParents.Values)
                {
                    AddChildToParent(demolitionGroupEntity, world);
                }
            }

            if (interWorld != null)
            {
                AddChildrenToParents(lootPointEntities.ToArray(), world);
                AddVisualChildrenToParents(allChildren, interWorld);
            }

            // POIS
            int[][] poiVisualEntitiesPerPOI = new int[ruinSet.poiSets.Count][];
            int totalPOIVisuals = 0;

            if (interWorld != null)
            {
                int[] poisEntity = new int[ruinSet.poiSets.Count];
                for (int i = 0, iEnd = ruinSet.poiSets.Count; i < iEnd; ++i)
                {
                    IngamePOISet ingamePoiSet = ruinSet.poiSets[i];
                    ExpeditionMetaData expeditionMetaData = CreatePOI(ruinSet, ruinSetParentEntity, ingamePoiSet);

                    if (ruinSet.IsBridge)
                    {
                        CreateProximityAnchors(ruinSet, interWorld, expeditionMetaData);
                    }

                    int[] poiVisuals = SpawnPOIVisuals(ingamePoiSet.poiVisuals, worldPos, rotation, expeditionMetaData, world as EZInterWorld);
                    poiVisualEntitiesPerPOI[i] = poiVisuals;
                    totalPOIVisuals += poiVisuals.Length;

                    poisEntity[i] = expeditionMetaData.entity;
                    AddChildrenToParents(poiVisualEntitiesPerPOI[i], world);
                    UpdatePOIMetadata(expeditionMetaData.entity, ingamePoiSet.rootPosition, ingamePoiSet.rootRotation, poiVisuals, yRotation, worldPos);

                    SpawnGeneralPOIEffects(ingamePoiSet, expeditionMetaData);
                }

                AddChildrenToParents(poisEntity, world);
            }

            ChangeGroundTypeComponent typeComponent = default;
            GridSizeComponent sizeComponent = default;
            bool hasGroundType = ruinSet.GetComponent(ref typeComponent) && ruinSet.GetComponent(ref sizeComponent);

            if (hasGroundType && veggieWorld != null)
            {
                veggieWorld.AddRuinSetGroundTypesComponent(ruinSetParentEntity).InitFrom(typeComponent);
            }

            // Store all entity ids of the spawned ruin set
            int[] totalRuins = new int[allChildren.Length + totalPOIVisuals];
            List<RuinVisual> ruinVisuals = ruinSet.ruinSetVisuals;
            // Update terrain with the ruin set ground types
            for (int i = 0, iEnd = allChildren.Length; i < iEnd; ++i)
            {
                RuinVisual.ScrapData scrapData = ruinVisuals[i].scrapData;
                int childEntity = allChildren[i];
                RuinVisual rVisual = ruinSet.ruinSetVisuals[i];
                SetupRuin(veggieWorld, childEntity, ref rVisual, scrapData.scrapIterations, hasGroundType);

                totalRuins[i] = childEntity;
            }

            int count = 0;
            for (int i = 0, iEnd = poiVisualEntitiesPerPOI.Length; i < iEnd; ++i)
            {
                if (poiVisualEntitiesPerPOI[i] == null)
                {
                    continue;
                }

                for (int j = 0, jEnd = poiVisualEntitiesPerPOI[i].Length; j < jEnd; ++j)
                {
                    int visualEntity = poiVisualEntitiesPerPOI[i][j];
                    RuinVisual rVisual = ruinSet.poiSets[i].poiVisuals[j];
                    SetupRuin(veggieWorld, visualEntity, ref rVisual, 0, hasGroundType);

                    totalRuins[allChildren.Length + count + j] = visualEntity;
                }
                count += poiVisualEntitiesPerPOI[i].Length;
            }

            if (hasGroundType)
            {
                SetGroundType(ref ruinSet, ref worldPos, ref rotation, veggieWorld, interWorld, totalRuins, ruinSetParentEntity);
            }
            else
            {
                if (veggieWorld != null)
                {
                    UnityEngine.Debug.LogWarning(string.Format("RuinSet {0} needs a {1} and a {2} in order to change ground types and block cells for construction of buildings!", ruinSet.id, typeof(GridSizeComponent).Name, typeof(ChangeGroundTypeComponent).Name));
                }
            }
        }

        public int[] SpawnPOIVisuals(List<RuinVisual> poiVisuals, Vector3 worldPos, Quaternion rotation, ExpeditionMetaData expeditionMetaData, EZInterWorld world, bool spawnAllRandomLoot = false, List<List<int>> forcedRandomLootIndices = null)
        {
            int[] poiVisualEntities = new int[poiVisuals.Count];

            EventContainer eventContainer = expeditionMetaData.eventContainer;
            Dictionary<LootPool, Dictionary<InteractablePackage, List<int>>> randomLootIndices = new Dictionary<LootPool, Dictionary<InteractablePackage, List<int>>>();

            // Displayed objects, host all interactable visuals for the corresponding POIs
            for (int i = 0, iEnd = poiVisuals.Count; i < iEnd; ++i)
            {
                RuinVisual ruinVisual = poiVisuals[i];

                object[] ruinVisualComponents;

                RuinVisualComponent ruinVisualComponent = new RuinVisualComponent
                {
                    parent = expeditionMetaData.entity,
                    noHighlighting = ruinVisual.noHighlighting,
                };
                ParentComponent parentComponent = new ParentComponent
                {
                    parentEntity = expeditionMetaData.entity
                };

                List<int> lootPointIndices = null;

                if (string.IsNullOrWhiteSpace(ruinVisual.interactionId))
                {
                    ruinVisualComponents = new object[]
                    {
                        new TransformComponent(),
                        new VisualsComponent(),
                        ruinVisualComponent,
                        parentComponent
                    };
                }
                else
                {
                    POIInteractableComponent poiInteractableComponent = new POIInteractableComponent
                    {
                        interactableID = ruinVisual.interactionId,
                        isClickable = expeditionMetaData.HasInteractionPointGroup(ruinVisual.interactionId, out _),
                        interactionOffsets = new List<Vector3>(ruinVisual.interactionOffsets)
                    };

                    ruinVisualComponents = new object[]
                    {
                        new TransformComponent(),
                        new VisualsComponent(),
                        ruinVisualComponent,
                        parentComponent,
                        poiInteractableComponent
                    };

                    if (eventContainer.randomLootPools != null)
                    {
                        bool foundPool = false;

                        for (int j = 0, jEnd = eventContainer.randomLootPools.Count; j < jEnd; ++j)
                        {
                            LootPool lootPool = eventContainer.randomLootPools[j];

                            for (int k = 0, kEnd = lootPool.interactablePackages.Count; k < kEnd; ++k)
                            {
                                InteractablePackage interactablePackage = lootPool.interactablePackages[k];

                                if (interactablePackage.interactables.Contains(ruinVisual.interactionId))
                                {
                                    foundPool = true;

                                    if (!randomLootIndices.ContainsKey(lootPool))
                                    {
                                        randomLootIndices.Add(lootPool, new Dictionary<InteractablePackage, List<int>>());
                                    }

                                    Dictionary<InteractablePackage, List<int>> interactableMap = randomLootIndices[lootPool];

                                    if (interactableMap.TryGetValue(interactablePackage, out List<int> interactablePackageEntities))
                                    {
                                        lootPointIndices = interactablePackageEntities;
                                    }
                                    else
                                    {
                                        lootPointIndices = new List<int>();
                                        interactableMap.Add(interactablePackage, lootPointIndices);
                                    }


                                    break;
                                }
                            }

                            if (foundPool)
                            {
                                break;
                            }
                        }
                    }
                }

                // POI parts are always visuals
                int visual = CreateVisualEntity(worldPos, rotation, world, ruinVisualComponents, false, ref ruinVisual);
                poiVisualEntities[i] = visual;

                if (lootPointIndices != null)
                {
                    lootPointIndices.Add(visual);
                }
            }

            if (eventContainer.randomLootPools != null)
            {

                if (randomLootIndices.Count > 0)
                {
                    List<List<int>> usedIndicesPerPool = new List<List<int>>();

                    for (int i = 0, iEnd = eventContainer.randomLootPools.Count; i < iEnd; ++i)
                    {
                        usedIndicesPerPool.Add(new List<int>());

                        LootPool lootPool = eventContainer.randomLootPools[i];

                        int attempts = spawnAllRandomLoot ? lootPool.interactablePackages.Count : lootPool.randomLootAmount;

                        List<InteractablePackage> lootTable = new List<InteractablePackage>(lootPool.interactablePackages);
                        Dictionary<InteractablePackage, List<int>> lootGroups = randomLootIndices[lootPool];

                        for (int j = 0; j < attempts; ++j)
                        {
                            if (lootGroups.Count == 0)
                            {
                                break;
                            }

                            int randomIndex;

                            if (forcedRandomLootIndices == null)
                            {
                                randomIndex = UnityEngine.Random.Range(0, lootTable.Count);
                            }
                            else
                            {
                                randomIndex = forcedRandomLootIndices[i][j];
                            }

                            usedIndicesPerPool[i].Add(randomIndex);

                            InteractablePackage chosenPackage = lootTable[randomIndex];

                            List<int> poiEntityGroup = lootGroups[chosenPackage];

                            if (!string.IsNullOrWhiteSpace(chosenPackage.targetVariable))
                            {
                                expeditionMetaData.SetLocalVariable(chosenPackage.targetVariable, chosenPackage.targetValue);
                            }

                            // remove hidden tags and make transform state dirty for refresh on next update
                            for (int k = 0, kEnd = poiEntityGroup.Count; k < kEnd; k++)
                            {
                                int poiEntity = poiEntityGroup[k];

                                world.RemoveTag(poiEntity, EntityConsts.HIDDEN);
                                world.GetOrAddTransformChangedComponent(poiEntity);
                            }

                            lootGroups.Remove(chosenPackage);
                            lootTable.RemoveAt(randomIndex);
                        }
                    }

                    expeditionMetaData.randomLootIndicesPerPool = usedIndicesPerPool;
                }
            }

            return poiVisualEntities;
        }

        public void OnPOIDiscovered(int entity, ref POIComponent poiComponent)
        {
            EZInterWorld world = entityManager.GetInterWorld();

            bool isBridge = false;
            Vector3 peakPos = world.GetTransformComponent(entity)._position;
            float maxDist;

            if (poiComponent.hasMetadata)
            {
                ExpeditionMetaData expeditionMetaData = GetPOI(entity);
                IngameRuinSet ruinSet = assetService.GetRuinSet(expeditionMetaData.ruinSetId);
                isBridge = ruinSet.IsBridge;
                maxDist = ruinSet.radius;
            }
            else      // POI is not an expedition
            {
                RuinVisualParentComponent ruinVisualParent = world.GetRuinVisualParentComponent(entity);

                maxDist = 0;

                for (int i = 0, endI = ruinVisualParent.children.Count; i < endI; ++i)
                {
                    int visualEntity = ruinVisualParent.children[i];
                    float dist = Vector3.Distance(world.GetTransformComponent(visualEntity)._position, peakPos);
                    if (dist > maxDist)
                    {
                        maxDist = dist;
                    }
                }
            }

            // whatever we did find, increase dist
            maxDist *= 1.2f;

            fogOfWarService._RemoveFogOfWarForCircle(peakPos, maxDist, 0.3f);
            poiComponent.poiState = POIState.INACTIVE;

            eventService.OnRuineDiscovered(
                isBridge
            );
            world.MarkDirtyPOIComponent(entity);
        }

        public List<int> GetRuinVisualsFromChild(int child, EZInterWorld interWorld)
        {
            RuinVisualComponent ruinVisual = interWorld.GetRuinVisualComponent(child);
            RuinVisualParentComponent ruinVisualParent = interWorld.GetRuinVisualParentComponent(ruinVisual.parent);

            return ruinVisualParent.children;
        }

        public void AutoCompleteAllBridges(int vehicleEntity)
        {
            List<ExpeditionMetaData> peakMetadatas = serviceData.allPOIs;
            for (int i = 0, iEnd = peakMetadatas.Count; i < iEnd; i++)
            {
                ExpeditionMetaData expeditionMetaData = peakMetadatas[i];
                if (assetService.GetRuinSet(expeditionMetaData.ruinSetId).IsBridge)
                {
                    AutocompletePOI(vehicleEntity, expeditionMetaData, true);
                }
            }
        }

        private void AutocompletePOI(int vehicleEntity, ExpeditionMetaData expeditionMetaData, bool isBridge)
        {
            expeditionService.InitExpedition(
                vehicleEntity,
                expeditionMetaData,
                true,
                false,
                false
            );

            if (isBridge && expeditionMetaData.keepMainNavGraphInSession)
            {
                expeditionPathfindingService.AddPermanentPOIGraph(expeditionMetaData);
            }
        }

        private ExpeditionMetaData RecreatePOI(int ruinSetEntity, EZInterWorld interWorld, ExpeditionMetaData expeditionMetaData, IngameRuinSet ruinSet, ref ChildrenComponent ruinSetChildren, bool extractItems)
        {
            POIInventoryComponent inventoryComponent = interWorld.GetPOIInventoryComponent(expeditionMetaData.entity);

            if (extractItems)
            {
                foreach (ExpeditionMetaData.FloatingUIData floatingUIData in expeditionMetaData.interactableFloatingUIData.Values)
                {
                    inventoryComponent.AddResources(floatingUIData.placedResourceItems);
                }
            }

            ref readonly ResourceAmount[] inventory = ref inventoryComponent.inventory;
            DestroyPOI(interWorld, expeditionMetaData, ref ruinSetChildren);

            expeditionMetaData = CreatePOI(ruinSet, ruinSetEntity, expeditionMetaData.ingamePOISet, expeditionMetaData.eventContainer);

            AddChildrenToParents(new int[] { expeditionMetaData.entity }, interWorld);

            interWorld.GetPOIInventoryComponent(expeditionMetaData.entity).inventory = inventory;

            return expeditionMetaData;
        }

        private int[] SpawnRuinSetVisuals(ref IngameRuinSet ruinSet, ref Vector3 worldPos, ref Quaternion rotation, int ruinSetParentEntity, Dictionary<IngameRuinSet.DemolitionGroup, int> demolitionGroupParentEntities, List<int> lootPointEntities, IGlobalEcsWorld world)
        {
            List<RuinVisual> ruinSetVisuals = ruinSet.ruinSetVisuals;

            EZVegetationWorld veggieWorld = world as EZVegetationWorld;

            int[] children = new int[ruinSetVisuals.Count];
            for (int i = 0, iEnd = ruinSetVisuals.Count; i < iEnd; ++i)         // main part - visuals & scrap objects
            {
                RuinVisual ruinVisual = ruinSetVisuals[i];

                List<object> parents = new List<object>();

                ParentComponent parentComponent = new ParentComponent
                {
                    parentEntity = ruinSetParentEntity // NOTE: We have to set this further down to make use of the TransformationsInChildrenTask (SET RIGHT AFTERWARDS!)
                };

                parents.Add(new TransformComponent());
                parents.Add(new VisualsComponent());

                if (veggieWorld == null)
                {
                    List<LootPoint> lootPoints = ruinSet.lootPoints;

                    for (int j = 0, jEnd = lootPoints.Count; j < jEnd; ++j)
                    {
                        LootPoint lootPoint = lootPoints[j];

                        if (lootPoint.childMeshIndices.Contains(i) && j < lootPointEntities.Count)
                        {
                            int lootPointIdx = j;
                            int lootPointParentEntity = lootPointEntities[lootPointIdx];

                            parentComponent.parentEntity = lootPointParentEntity;
                            RuinVisualComponent lootPointParent = new RuinVisualComponent()
                            {
                                parent = lootPointParentEntity,
                                noHighlighting = ruinVisual.noHighlighting,
                            };

                            parents.Add(lootPointParent);
                            break;
                        }
                    }
                    parents.Add(parentComponent);
                }
                else
                {
                    foreach (KeyValuePair<IngameRuinSet.DemolitionGroup, int> entry in demolitionGroupParentEntities)
                    {
                        if (entry.Key.visualIndices.Contains(i))
                        {
                            parentComponent.parentEntity = entry.Value;
                            break;
                        }
                    }

                    parents.Add(parentComponent);
                    parents.Add(new IterationsComponent());
                    parents.Add(new CoarseGridComponent());
                }

                bool isResource = veggieWorld != null;
                int visualEntity = CreateVisualEntity(worldPos, rotation, world, parents.ToArray(), isResource, ref ruinVisual);
                if (isResource)
                {
                    world.AddTag(visualEntity, EntityConsts.DEMOLITION_GROUP);
                }

                children[i] = visualEntity;
            }

            return children;
        }

        private int CreateVisualEntity(Vector3 worldPos, Quaternion rotation, IGlobalEcsWorld world, object[] components, bool isResource, ref RuinVisual ruinVisual)
        {
            ulong tags = isResource ? (ulong)(1 << 0 | 1 << 1) : (ulong)(1 << 0 | 1 << 3);
            int visualEntity = entityManager.CreateEntityFromComponents((EcsWorld)world, components, tags, false);

            ref TransformComponent t = ref world.GetTransformComponent(visualEntity);
            t.SetPosition(visualEntity, worldPos + rotation * ruinVisual.visualPosition, world);
            t.SetRotation(visualEntity, rotation * ruinVisual.rotation, world);
            t.SetUniformScale(visualEntity, ruinVisual.scale, world);

            if (t._uniformScale == 0)
            {
                t.SetUniformScale(visualEntity, 1, world);
            }

            world.GetVisualsComponent(visualEntity).meshAssetID = ruinVisual.visual;

            world.AddTag(visualEntity, 0b100000);

            if (!isResource)
            {
                world.AddTag(visualEntity, EntityConsts.ACTIVE_EFFECT);
            }

            if (ruinVisual.hidden)
            {
                world.AddTag(visualEntity, EntityConsts.HIDDEN);
                world.GetOrAddTransformChangedComponent(visualEntity);
            }

            return visualEntity;
        }

        private void SetupRuin(EZVegetationWorld vegetationWorld, int entity, ref RuinVisual ruinVisual, int scrapIterations, bool hasGroundType)
        {
            if (vegetationWorld == null)
            {
                return;
            }

            if (vegetationWorld.HasIterationsComponent(entity))
            {
                if (vegetationWorld.HasParentComponent(entity, out ParentComponent parentComponent))
                {
                    if (vegetationWorld.HasIterationsComponent(parentComponent.parentEntity))
                    {
                        vegetationWorld.GetIterationsComponent(parentComponent.parentEntity).iterationsLeft += scrapIterations;
                    }
                }

                vegetationWorld.GetIterationsComponent(entity).iterationsLeft = scrapIterations;
                vegetationWorld.AddTag(entity, 0x40000003UL);
            }

            if (hasGroundType)
            {
                ref RuinSetEntityComponent ruinSetEntityComponent = ref vegetationWorld.AddRuinSetEntityComponent(entity);
                ruinSetEntityComponent.localCells = new SharedData.Data.RuinSets.RuinVisual.Vector2Byte[ruinVisual.texelsInOutline.Length];
                Array.Copy(ruinVisual.texelsInOutline, ruinSetEntityComponent.localCells, ruinSetEntityComponent.localCells.Length);
            }
        }

        private void AddChildrenToParents(int[] children, IGlobalEcsWorld world)
        {
            for (int i = 0, iEnd = children.Length; i < iEnd; ++i)
            {
                int child = children[i];
                AddChildToParent(child, world);
            }
        }

        private void AddChildToParent(int child, IGlobalEcsWorld world)
        {
            int parent = world.GetParentComponent(child).parentEntity;
            world.GetChildrenComponent(parent).AddChild(child);
        }

        private void AddVisualChildrenToParents(int[] visualChildren, EZInterWorld interWorld)
        {
            for (int i = 0, iEnd = visualChildren.Length; i < iEnd; ++i)
            {
                int child = visualChildren[i];

                if (interWorld.HasRuinVisualComponent(child, out RuinVisualComponent ruinVisualComponent))
                {
                    int parent = ruinVisualComponent.parent;
                    interWorld.GetRuinVisualParentComponent(parent).children.Add(child);
                }
            }
        }

        private void CreateProximityAnchors(IngameRuinSet ingameRuinSet, EZInterWorld interWorld, ExpeditionMetaData expeditionMetaData)
        {
            int parent = expeditionMetaData.entity;

            List<int> proximityAnchorEntities = new List<int>();

            for (int i = 0, iEnd = ingameRuinSet.roadAnchors.Length; i < iEnd; ++i)
            {
                Vector2 anchorPosition = ingameRuinSet.roadAnchors[i].position;

                TransformComponent transformComponent = new TransformComponent
                {
                    _position = new Vector3(anchorPosition.x, 0, anchorPosition.y)
                };
                UnitRelevantComponent unitRelevanceComponent = new UnitRelevantComponent
                {
                    parent = parent
                };

                ParentComponent parentComponent = new ParentComponent
                {
                    parentEntity = parent
                };

                int entity = entityManager.CreateEntityFromComponents(interWorld, new object[] { transformComponent, unitRelevanceComponent, parentComponent, new CoarseGridComponent() }, 1 << 0 | 1 << 3);
                interWorld.AddTag(entity, EntityConsts.ACTIVE_EFFECT);

                proximityAnchorEntities.Add(entity);
            }

            expeditionMetaData.proximityAnchors = proximityAnchorEntities;
            AddChildrenToParents(proximityAnchorEntities.ToArray(), interWorld);
        }

        private void DestroyPOI(EZInterWorld interWorld, ExpeditionMetaData expeditionMetaData, ref ChildrenComponent ruinSetChildren)
        {
            entityManager.MarkEntityForDestruction(interWorld, expeditionMetaData.entity);
            ruinSetChildren.RemoveChild(expeditionMetaData.entity);
            _ = serviceData.allPOIs.Remove(expeditionMetaData);
            _ = serviceData.availablePOILUT.Remove(expeditionMetaData.entity);
        }

        private void SetGroundType(ref IngameRuinSet ruinSet, ref Vector3 position, ref Quaternion rotation, EZVegetationWorld veggieWorld, EZInterWorld interWorld, int[] ruinEntities, int ruinSetRootEntity)
        {
            ChangeGroundTypeComponent changeGroundTypeComponent = default;
            GridSizeComponent gridSizeComponent = default;
            if (!ruinSet.GetComponent(ref changeGroundTypeComponent) || !ruinSet.GetComponent(ref gridSizeComponent))
            {
                return;
            }

            // NOTE: This does only work with square terrains and textures
            _ = terrainService.GetTerrainData().datamap_texelSize;
            GetRuinHalfSize(ref gridSizeComponent, out Vector2 halfSize);

            if (interWorld != null)
            {
                SetGroundTypeIntermediateArea(ref changeGroundTypeComponent, position, rotation, halfSize, ruinEntities, interWorld);
            }
            else if (veggieWorld != null)
            {
                ref RuinSetGroundTypesComponent ruinSetGroundTypesComponent = ref veggieWorld.GetRuinSetGroundTypesComponent(ruinSetRootEntity);
                SetGroundTypeZones(ref ruinSetGroundTypesComponent, position, rotation, halfSize, ruinSetRootEntity, ruinEntities, veggieWorld);
            }
        }

        private void GetRuinHalfSize(ref GridSizeComponent gridSizeComponent, out Vector2 halfSize)
        {
            int sizeX = gridSizeComponent.cellSize.x;
            int sizeY = gridSizeComponent.cellSize.y;
            int realSizeX = gridService.CellSize() * sizeX;
            int realSizeY = gridService.CellSize() * sizeY;
            halfSize = new Vector2(realSizeX * 0.5f, realSizeY * 0.5f);
        }

        public void CalculateRuinSetTexelBounds(ref Vector3 position, ref Quaternion rotation, ref Vector2 halfSize, out Vector2Int minTexel, out Vector2Int maxTexel)
        {
            Vector3 topLeft = new Vector3(-halfSize.x, 0.0f, -halfSize.y);
            Vector3 topRight = new Vector3(halfSize.x, 0.0f, -halfSize.y);

            Vector3 rotatedTopLeft = rotation * topLeft;
            Vector3 rotatedTopRight = rotation * topRight;

            float maxX = Mathf.Max(Mathf.Abs(rotatedTopLeft.x), Mathf.Abs(rotatedTopRight.x));
            float maxZ = Mathf.Max(Mathf.Abs(rotatedTopLeft.z), Mathf.Abs(rotatedTopRight.z));

            float minX = -(maxX) + position.x;
            float minZ = -(maxZ) + position.z;

            maxX = maxX + position.x;
            maxZ = maxZ + position.z;

            minTexel = terrainService.WorldToPixel(new Vector2(minX, minZ));
            maxTexel = terrainService.WorldToPixel(new Vector2(maxX, maxZ));
        }

        private void SetGroundTypeIntermediateArea(ref ChangeGroundTypeComponent changeGroundTypeComponent, Vector3 position, Quaternion rotation, Vector2 halfSize, int[] ruinEntities, EZInterWorld interWorld)
        {

            this.CalculateRuinSetTexelBounds(ref position, ref rotation, ref halfSize, out Vector2Int minTexel, out Vector2Int maxTexel);

            Matrix4x4 mat = Matrix4x4.TRS(position, rotation, Vector3.one);
            Matrix4x4 invMat = mat.inverse;
            for (int _y = minTexel.y; _y <= maxTexel.y; _y += 1)
            {
                for (int _x = minTexel.x; _x <= maxTexel.x; _x += 1)
                {

                    Vector2 worldCenter = terrainService.PixelCenterToWorld(_x, _y);

                    Vector2 localCenter = invMat.MultiplyPoint3x4(worldCenter.ToVector3XZ(0.0f)).XZ();

                    localCenter.x += halfSize.x;
                    localCenter.y += halfSize.y;

                    if (localCenter.x < 0.0f || localCenter.x >= changeGroundTypeComponent.Width ||
                        localCenter.y < 0.0f || localCenter.y >= changeGroundTypeComponent.Height)
                    {
                        continue;
                    }

                    // Draw cell only if it is in the outline of the ruin!
                    Vector2Byte inRegionLocal = new Vector2Byte((byte)(localCenter.x), (byte)(localCenter.y));

                    int cellIndex = changeGroundTypeComponent.GetCellIndex((int)inRegionLocal.x, (int)inRegionLocal.y);
                    byte groundType = changeGroundTypeComponent.detailMeshIDs[cellIndex];
                    if (groundType != 0xFF)
                    {
                        terrainService.SetDetailMeshIDAtPosition(worldCenter, groundType);
                    }
                }
            }
        }

        private void SetGroundTypeZones(ref RuinSetGroundTypesComponent ruinSetGroundTypesComponent, Vector3 position, Quaternion rotation, Vector2 halfSize, int ruinSetRootEntity, int[] ruinEntities, EZVegetationWorld veggieWorld)
        {
            // NOTE: This part slows the processing down considerably. We should try to get this faster

            // We need to take into account that more than one ruinset might occupy the same place, so we need to know the total
            // sum in which the same cell is occupied by N different ruinsets

            this.CalculateRuinSetTexelBounds(ref position, ref rotation, ref halfSize, out Vector2Int minTexel, out Vector2Int maxTexel);

            if (!allZoneRuinSetCellData.TryGetValue(ruinSetRootEntity, out Dictionary<Vector2Byte, RuinSetEntityComponent.RuinSetCellData> cellData))
            {
                cellData = new Dictionary<Vector2Byte, RuinSetEntityComponent.RuinSetCellData>();
                allZoneRuinSetCellData[ruinSetRootEntity] = cellData;
            }

            for (int i = 0, iEnd = ruinEntities.Length; i < iEnd; ++i)
            {
                int entity = ruinEntities[i];
                if (veggieWorld.HasRuinSetEntityComponent(entity))
                {
                    ref RuinSetEntityComponent ruinSetEntityComponent = ref veggieWorld.GetRuinSetEntityComponent(entity);
                    for (int j = 0, jEnd = ruinSetEntityComponent.localCells.Length; j < jEnd; ++j)
                    {

                        ref Vector2Byte cell = ref ruinSetEntityComponent.localCells[j];
                        _ = cellData.TryGetValue(cell, out RuinSetEntityComponent.RuinSetCellData data);
                        if (data == null)
                        {
                            data = new RuinSetEntityComponent.RuinSetCellData();
                        }
                        ++data.entityCount;
                        cellData[cell] = data;
                    }
                }
            }

            Matrix4x4 mat = Matrix4x4.TRS(position, rotation, Vector3.one);
            Matrix4x4 invMat = mat.inverse;
            for (int _y = minTexel.y; _y <= maxTexel.y; _y += 1)
            {
                for (int _x = minTexel.x; _x <= maxTexel.x; _x += 1)
                {
                    Vector2 worldCenter = terrainService.PixelCenterToWorld(_x, _y);

                    Vector2 localCenter = invMat.MultiplyPoint3x4(worldCenter.ToVector3XZ(0.0f)).XZ();

                    localCenter.x += halfSize.x;
                    localCenter.y += halfSize.y;

                    if (localCenter.x < 0.0f || localCenter.x >= ruinSetGroundTypesComponent.Width ||
                        localCenter.y < 0.0f || localCenter.y >= ruinSetGroundTypesComponent.Height)
                    {
                        continue;
                    }

                    // Draw cell only if it is in the outline of the ruin!
                    Vector2Byte inRegionLocal = new Vector2Byte((byte)(localCenter.x), (byte)(localCenter.y));

                    int cellIndex = ruinSetGroundTypesComponent.GetCellIndex(ref inRegionLocal);
                    byte groundType = ruinSetGroundTypesComponent.groundTypes[cellIndex];

                    // Check if cell has been marked by a ruin set
                    if (groundType != 0xFF)
                    {

                        if (!cellData.TryGetValue(inRegionLocal, out RuinSetEntityComponent.RuinSetCellData data))
                        {
                            continue;
                        }

                        // Get original ground type as long as this is the only ruin
                        data.originalGroundType = terrainService.GetDetailMeshIDAtPosition(worldCenter);
                        cellData[inRegionLocal] = data;

                        // If we mark two different ruin sets, we need to take into account the removal of another ruinset, in order for the previously
                        // work done to be kept
                        terrainService.SetDetailMeshIDAtPosition(worldCenter, groundType);
                    }
                }
            }
        }

        public bool GetRuinSetEntityForRuinEntity(EZVegetationWorld veggieWorld, int ruinEntity, out int ruinSetRootEntity)
        {
            int entity = ruinEntity;
            while (true)
            {
                if (veggieWorld.HasRuinSetComponent(entity))
                {
                    ruinSetRootEntity = entity;
                    return true;
                }

                if (!veggieWorld.HasParentComponent(entity))
                {
                    break;
                }

                entity = veggieWorld.GetParentComponent(entity).parentEntity;
            }

            ruinSetRootEntity = 0;
            return false;
        }

        public void RestoreZoneGroundTypeFromSavedData()
        {
            _ = terrainService.GetTerrainData().datamap_texelSize;

            List<EZVegetationWorld> vegetationWorlds = entityManager.GetVegetationWorlds();

            Dictionary<int, List<int>> ruinsByRootRuinSetEntity = new Dictionary<int, List<int>>();

            for (int j = 0, jEnd = vegetationWorlds.Count; j < jEnd; ++j)
            {
                EZVegetationWorld veggieWorld = vegetationWorlds[j];
                ruinsByRootRuinSetEntity.Clear();

                foreach ((int entity, _) in veggieWorld.Filter<RuinSetEntityComponent>().End())
                {
                    _ = GetRuinSetEntityForRuinEntity(veggieWorld, entity, out int rootEntity);

                    _ = veggieWorld.GetRuinSetEntityComponent(entity);

                    if (!ruinsByRootRuinSetEntity.TryGetValue(rootEntity, out List<int> ruins))
                    {
                        ruins = new List<int>();
                        ruinsByRootRuinSetEntity[rootEntity] = ruins;
                    }

                    ruins.Add(entity);
                }

                foreach (KeyValuePair<int, List<int>> kvp in ruinsByRootRuinSetEntity)
                {
                    int rootEntity = kvp.Key;
                    ref TransformComponent transform = ref veggieWorld.GetTransformComponent(rootEntity);

                    ref RuinSetGroundTypesComponent infoComponent = ref veggieWorld.GetRuinSetGroundTypesComponent(rootEntity);
                    Vector2 halfSize = new Vector2(infoComponent.Width * 0.5f, infoComponent.Height * 0.5f);
                    SetGroundTypeZones(ref infoComponent, transform._position, transform._rotation, halfSize, rootEntity, kvp.Value.ToArray(), veggieWorld);
                }
            }

            terrainService.ApplyDetailMeshIDs(true);
        }

        public Dictionary<int, Dictionary<Vector2Byte, RuinSetEntityComponent.RuinSetCellData>> GetZoneRuinSetsCellData()
        {
            return allZoneRuinSetCellData;
        }
    }
}
