/*
 * Holds one POI's expedition state: the story picked from its POI set, two-way maps between
 * interactable ids and their entities, local variables, interaction execution counts, dialog text
 * overrides, acquired resources and stored interactable positions and hidden flags. The
 * constructor fills the fields, then calls InitNonSerializedData, which rebuilds the lookups
 * derived from the set and story: groups per id, the entity maps from the saved entity list,
 * default dialog texts and per-stage cap tables. Resource changes go to the POI entity's inventory
 * component in the entity manager's inter world, then update the production component's
 * all-caps-reached flag from the current stage's cap table.
 */
namespace Service.POI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Asset;
    using Data;
    using EntityManager;
    using Graph.POIGraph;
    using Graph.POIGraph.Data;
    using Graph.POIGraph.Events;
    using Framework;
    using Framework.Services;
    using SharedData.Data.Expeditions;
    using SharedData.Data.POIs;
    using UnityEngine;
    using UnityEngine.Serialization;
    using Random = UnityEngine.Random;
    using Transform = Graph.POIGraph.Data.Transform;
    using Service.Expedition;
    using Components;
    using ResourceAmount = global::Data.ResourceAmount;

    [Serializable]
    public class ExpeditionMetaData
    {
        [InjectService] private IAssetService assetService;
        [InjectService] private IEntityManagerService entityManager;

        /// <summary>
        /// Entity ids of the POI's interactables; the only source from which InitNonSerializedData
        /// rebuilds both id maps, and replaced by SetVisualEntities.
        /// </summary>
        private List<int> interactableEntities;

        /// <summary>
        /// Maps each group's own id and each child id to that same group, so a child resolves to
        /// its parent group.
        /// </summary>
        private Dictionary<string, InteractionPointGroup> interactionPointGroupPerID;
        /// <summary>
        /// Kept in step with entityToInteractableMap; both are cleared and refilled together.
        /// </summary>
        private Dictionary<string, int> interactableToEntityMap;
        private Dictionary<int, string> entityToInteractableMap;
        /// <summary>
        /// Checked before defaultInteractableDialogTexts, so a set override wins for that
        /// interactable.
        /// </summary>
        [FormerlySerializedAs("interactableDialogTexts")]
        [SerializeField] private Dictionary<string, int> interactableDialogTextOverrides;
        private Dictionary<string, int> defaultInteractableDialogTexts;

        [NonSerialized] public IngamePOISet ingamePOISet;
        [NonSerialized] public EventContainer eventContainer;
        [NonSerialized] public int ruinSetId;

        /// Maximum inventory caps per production stage
        public List<Dictionary<int, int>> resourceProductionMaxCapLUT;

        [NonSerialized] public List<int> proximityAnchors;
        /// <summary>
        /// Reset to an empty list on every InitNonSerializedData call.
        /// </summary>
        [NonSerialized] public List<int> graphConnectionIds;
        [NonSerialized] public int? permanentGraphIndex;

        /// <summary>
        /// Keyed by interaction point id; a missing key counts as zero executions.
        /// </summary>
        [SerializeField] private Dictionary<string, int> interactionPointExecutionCount;

        public int poiSetVersionNumber;

        public int poiSetId;
        public int storyId;
        public int entity;
        public Dictionary<string, int> localVariables;

        [SerializeField] public Dictionary<string, ItemState> itemStates;

        /// <summary>
        /// -1 means no production stage; InitNonSerializedData clamps it to the last stage of the
        /// set.
        /// </summary>
        public int currentProductionStageIndex;
        public ObservableData<int> currentProgress;

        /// <summary>
        /// Holds at most one entry per resource id when filled only through AddAcquiredResource.
        /// </summary>
        public ObservableList<ResourceAmount> acquiredResources;
        public int collectedTechPoints;
        public Dictionary<string, int> lights;
        public Dictionary<string, int> effects;

        public bool keepMainNavGraphInSession;

        public List<List<int>> randomLootIndicesPerPool;

        [Obsolete("Deprecated! Use interactableFloatingUIData instead.")]
        public Dictionary<string, ShowFloatingUIEvent> interactableFloatingUIs;

        public Dictionary<string, FloatingUIData> interactableFloatingUIData;

        /// <summary>
        /// Collects the item resources granted by reward events reachable from a floating UI
        /// event's custom events.
        /// </summary>
        public class FloatingUIData
        {
            [InjectService] private IAssetService assetService;
            [InjectService] private IExpeditionService expeditionService;

            public ShowFloatingUIEvent uiEvent;
            public List<ResourceAmount> placedResourceItems;

            /// <summary>
            /// Services are injected before the loop because both lookups in it use them; rewards
            /// found through several custom events are added again each time, not merged.
            /// </summary>
            public FloatingUIData(ShowFloatingUIEvent uiEvent)
            {
                this.uiEvent = uiEvent;
                Core.GetInstance().InjectServicesFor(this);
                placedResourceItems = new List<ResourceAmount>();
                for (int i = 0, iC = uiEvent.customEvents.Count; i < iC; i++)
                {
                    var rewardEvent = uiEvent.customEvents[i];
                    var rewards = expeditionService.GetEventsInChain<ResourceRewardEvent>(rewardEvent,
                        GetEventsInChainConditionalMode.OnlyIf);
                    for (int j = 0, jC = rewards.Count; j < jC; j++)
                    {
                        var reward = rewards[j];
                        for (int k = 0, kC = reward.resourceAmount.Count; k < kC; k++)
                        {
                            var resourceAmount = reward.resourceAmount[k];
                            // Only resources whose asset, looked up by random id, is flagged as an
                            // item are kept.
                            if (assetService.GetResourceByRandomID(resourceAmount.ResourceID).isItem)
                            {
                                placedResourceItems.Add(resourceAmount);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keyed by interactable id; filled by the Store methods and emptied by
        /// ResetSerializedInteractableData.
        /// </summary>
        [SerializeField] private Dictionary<string, Transform> serializedInteractablePositions;
        [SerializeField] private Dictionary<string, bool> serializedInteractableHiddenFlags;

        /// <summary>
        /// Picks a random story from the set; a set with no possible stories yields story id 0.
        /// </summary>
        public ExpeditionMetaData(int poiEntity, int ruinSetId, IngamePOISet ingamePOISet) : this(poiEntity, ruinSetId,
            ingamePOISet, PickRandomStory(ingamePOISet))
        {
        }

        /// <summary>
        /// InitNonSerializedData runs last because it reads ingamePOISet and storyId and replaces
        /// the id maps made here; its false result is ignored by this constructor.
        /// </summary>
        public ExpeditionMetaData(int poiEntity, int ruinSetId, IngamePOISet ingamePOISet, int storyId)
        {
            this.entity = poiEntity;
            this.ruinSetId = ruinSetId;
            this.ingamePOISet = ingamePOISet;
            this.poiSetVersionNumber = ingamePOISet.versionNumber;
            this.poiSetId = ingamePOISet.id;
            this.storyId = storyId;
            localVariables = new Dictionary<string, int>();
            interactionPointExecutionCount = new Dictionary<string, int>();
            interactableToEntityMap = new Dictionary<string, int>();
            entityToInteractableMap = new Dictionary<int, string>();
            interactableDialogTextOverrides = new Dictionary<string, int>();
            currentProgress = new ObservableData<int>();
            acquiredResources = new ObservableList<ResourceAmount>();
            collectedTechPoints = 0;
            lights = new Dictionary<string, int>();
            effects = new Dictionary<string, int>();
            interactableFloatingUIData = new Dictionary<string, FloatingUIData>();
            serializedInteractablePositions = new Dictionary<string, Transform>();
            serializedInteractableHiddenFlags = new Dictionary<string, bool>();
            itemStates = new Dictionary<string, ItemState>();
            interactableEntities = new List<int>();
            currentProductionStageIndex = -1;
            InitNonSerializedData();
        }

        /// <summary>
        /// Returns false when the set has no event container for storyId; it then stops before the
        /// group lookup, the entity maps, dialog defaults and cap tables are rebuilt.
        /// </summary>
        public bool InitNonSerializedData()
        {
            Core.GetInstance().InjectServicesFor(this);
            eventContainer = ingamePOISet.GetEventContainer(storyId);
            if (eventContainer == null)
            {
                Logger.Warning($"No EventContainer with ID {storyId} was found!");
                return false;
            }
            interactionPointGroupPerID = new Dictionary<string, InteractionPointGroup>();
            for (int i = 0, iC = eventContainer.interactionPointGroups.Count; i < iC; i++)
            {
                var pointGroup = eventContainer.interactionPointGroups[i];
                // A group with a blank id is skipped together with all its children; a repeated
                // group or child id makes Dictionary.Add throw.
                if (!string.IsNullOrWhiteSpace(pointGroup.interactableId))
                {
                    interactionPointGroupPerID.Add(pointGroup.interactableId, pointGroup);
                    if (pointGroup.interactableChildren != null)
                    {
                        for (int j = 0, jC = pointGroup.interactableChildren.Count; j < jC; j++)
                        {
                            var childId = pointGroup.interactableChildren[j];
                            if (!string.IsNullOrWhiteSpace(childId))
                            {
                                interactionPointGroupPerID.Add(childId, pointGroup);
                            }
                        }
                    }
                }
            }

            var interWorld = entityManager.GetInterWorld();
            // Rebuild references from entity ids
            entityToInteractableMap = new Dictionary<int, string>();
            interactableToEntityMap = new Dictionary<string, int>();
            if (interactableEntities == null)
            {
                interactableEntities = new List<int>();
            }
            // Each saved entity must still carry an interactable component, and two entities
            // sharing one interactable id make Add throw.
            for (int i = 0, c = interactableEntities.Count; i < c; i++)
            {
                var intrEntity = interactableEntities[i];
                var comp = interWorld.GetPOIInteractableComponent(intrEntity);
                entityToInteractableMap.Add(intrEntity, comp.interactableID);
                interactableToEntityMap.Add(comp.interactableID, intrEntity);
            }

            // Unlike the group lookup, this includes groups with blank ids; a later blank id
            // replaces an earlier one, and null ids are skipped.
            defaultInteractableDialogTexts = new Dictionary<string, int>();
            for (int i = 0, iC = eventContainer.interactionPointGroups.Count; i < iC; i++)
            {
                var pointGroup = eventContainer.interactionPointGroups[i];
                if (pointGroup.interactableId != null)
                {
                    defaultInteractableDialogTexts[pointGroup.interactableId] = pointGroup.dialogText;
                }
            }

            // With 3 stages a stored index of 4 becomes 2; with no stages it becomes -1, and any
            // negative index removes the POI's production component.
            currentProductionStageIndex =
                Mathf.Min(currentProductionStageIndex, ingamePOISet.resourceProductionStages.Count - 1);
            if (currentProductionStageIndex < 0)
            {
                interWorld.DelPOIResourceProductionComponentIfPresent(entity);
            }

            // Create production max cap LUTs
            resourceProductionMaxCapLUT = new List<Dictionary<int, int>>();
            for (int i = 0, iC = ingamePOISet.resourceProductionStages.Count; i < iC; i++)
            {
                var stage = ingamePOISet.resourceProductionStages[i];
                Dictionary<int, int> stageLUT = new Dictionary<int, int>();
                for (int j = 0, jC = stage.maxCaps.Count; j < jC; j++)
                {
                    var cap = stage.maxCaps[j];
                    stageLUT.Add(cap.ResourceID, cap.Amount);
                }
                resourceProductionMaxCapLUT.Add(stageLUT);
            }

            // Init graph connection memory
            graphConnectionIds = new List<int>();
            
            return true;
        }

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so any stored story can be picked, never
        /// one past the end.
        /// </summary>
        private static int PickRandomStory(IngamePOISet poiSet)
        {
            if (poiSet.possibleStories.Count <= 0)
            {
                return 0;
            }

            return poiSet.possibleStories[Random.Range(0, poiSet.possibleStories.Count)].id;
        }


        public bool IsInteractableMovableOrRemovable(string interactableId)
        {
            return ingamePOISet.movingOrRemovingInteractables.ContainsKey(interactableId);
        }


        /// <summary>
        /// Null when the interactable is not in the set's moving or removing map, otherwise that
        /// map's value.
        /// </summary>
        public NavmeshCutData? GetNavmeshCutData(string interactableId)
        {
            if (!ingamePOISet.movingOrRemovingInteractables.TryGetValue(interactableId, out var data))
            {
                return null;
            }

            return data;
        }

        public InteractionPointGroup GetInteractionGroupByID(string interactableID)
        {
            if (interactionPointGroupPerID.TryGetValue(interactableID, out var result))
            {
                return result;
            }

            return null;
        }

        public bool HasInteractionPointGroup(string interactableID, out InteractionPointGroup interactionPointGroup)
        {
            return interactionPointGroupPerID.TryGetValue(interactableID, out interactionPointGroup);
        }

        /// <summary>
        /// Returns a copy that includes child ids, so callers can change it without touching the
        /// lookup.
        /// </summary>
        public List<string> GetInteractionGroupIDs()
        {
            return new List<string>(interactionPointGroupPerID.Keys);
        }

        /// <summary>
        /// The new list is written through the ref into the ruin visual parent component; entities
        /// without an interactable component stay visual children but are left out of both maps.
        /// </summary>
        public void SetVisualEntities(int[] newVisualEntities, EZInterWorld interWorld)
        {
            ref var list = ref interWorld.GetRuinVisualParentComponent(entity).children;
            list = new List<int>(newVisualEntities);

            interactableToEntityMap.Clear();
            entityToInteractableMap.Clear();
            interactableEntities.Clear();

            for (int i = 0, c = list.Count; i < c; i++)
            {
                var visualEntity = list[i];
                if (interWorld.HasPOIInteractableComponent(visualEntity))
                {
                    POIInteractableComponent comp = interWorld.GetPOIInteractableComponent(visualEntity);
                    interactableToEntityMap.Add(comp.interactableID, visualEntity);
                    entityToInteractableMap.Add(visualEntity, comp.interactableID);
                    interactableEntities.Add(visualEntity);
                }
            }
        }

        /// <summary>
        /// Unknown ids log an error and return 0, which callers then use as an entity.
        /// </summary>
        public int GetEntityByInteractableID(string interactableID)
        {
            if (interactableToEntityMap.TryGetValue(interactableID, out var entity))
            {
                return entity;
            }

            Logger.Error("Requested entity of non-existent interactable " + interactableID + "!");
            return 0;
        }

        public string GetInteractableIDByEntity(int entity)
        {
            if (!entityToInteractableMap.TryGetValue(entity, out string id))
                return null;
            return id;
        }

        /// <summary>
        /// Only ever raises the all-caps-reached flag; RemoveResource is the path that clears it.
        /// </summary>
        public void AddResource(ResourceAmount resourceAmount, bool idIsRandom)
        {
            var interWorld = entityManager.GetInterWorld();
            interWorld.GetPOIInventoryComponent(entity).AddResource(resourceAmount);
            interWorld.MarkDirtyPOIInventoryComponent(entity);
            if (interWorld.HasPOIResourceProductionComponent(entity))
            {
                if (AreAllProductionMaxCapsReached())
                {
                    interWorld.GetPOIResourceProductionComponent(entity)
                        .SetAllMaxCapsReached(entity, true, interWorld);
                }
            }
        }

        /// <summary>
        /// When idIsRandom, a new ResourceAmount is built from the same id and amount before
        /// removal; the flag is cleared once any capped resource falls below its cap.
        /// </summary>
        public void RemoveResource(ResourceAmount resourceAmount, bool idIsRandom)
        {
            if (idIsRandom)
            {
                resourceAmount = new ResourceAmount(resourceAmount.ResourceID, resourceAmount.Amount);
            }

            var interWorld = entityManager.GetInterWorld();
            interWorld.GetPOIInventoryComponent(entity).RemoveResource(resourceAmount);
            interWorld.MarkDirtyPOIInventoryComponent(entity);
            if (interWorld.HasPOIResourceProductionComponent(entity))
            {
                if (!AreAllProductionMaxCapsReached())
                {
                    interWorld.GetPOIResourceProductionComponent(entity)
                        .SetAllMaxCapsReached(entity, false, interWorld);
                }
            }
        }

        public int GetResourceAmount(int resourceId)
        {
            var inv = entityManager.GetInterWorld().GetPOIInventoryComponent(entity);
            return inv.GetResourceAmount(resourceId);
        }

        public void SetLocalVariable(string variable, int value)
        {
            localVariables[variable] = value;
        }

        /// <summary>
        /// An unset variable reads as 0.
        /// </summary>
        public int GetLocalVariableValue(string variable)
        {
            if (localVariables.TryGetValue(variable, out int value))
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// The first execution of a point leaves its count at 1.
        /// </summary>
        public void IncreaseInteractionPointExecution(InteractionPoint interactionPoint)
        {
            interactionPointExecutionCount.TryAdd(interactionPoint.id, 0);
            interactionPointExecutionCount[interactionPoint.id]++;
        }

        public int GetInteractionPointExecutionCount(InteractionPoint interactionPoint)
        {
            interactionPointExecutionCount.TryGetValue(interactionPoint.id, out int count);
            return count;
        }

        /// <summary>
        /// Without an override, the default lookup uses the indexer, so an id absent from the
        /// defaults throws KeyNotFoundException.
        /// </summary>
        public int GetInteractableDialogText(string interactableId)
        {
            if (interactableDialogTextOverrides.TryGetValue(interactableId, out int locaKey))
            {
                return locaKey;
            }

            return defaultInteractableDialogTexts[interactableId];
        }

        public void SetInteractableDialogTextOverride(string interactableId, int locaKey)
        {
            interactableDialogTextOverrides[interactableId] = locaKey;
        }

        /// <summary>
        /// Needs a valid stage index; with cap 10, current 7 and a stage amount of 5 it adds 3, at
        /// current 10 it adds nothing, and uncapped resources are added in full.
        /// </summary>
        public void SpawnCurrentProductionStageResources()
        {
            var currentResources = ingamePOISet.resourceProductionStages[currentProductionStageIndex].resources;
            Dictionary<int, int> maxCaps;
            // Falls back to no caps when the cap table list is shorter than the index, as after
            // stages change without a new InitNonSerializedData.
            if (currentProductionStageIndex < resourceProductionMaxCapLUT.Count)
            {
                maxCaps = resourceProductionMaxCapLUT[currentProductionStageIndex];
            }
            else
            {
                maxCaps = new Dictionary<int, int>();
            }

            for (int i = 0, c = currentResources.Count; i < c; i++)
            {
                var resource = currentResources[i];
                if (maxCaps.TryGetValue(resource.ResourceID, out int maxCap))
                {
                    int currentAmount = GetResourceAmount(resource.ResourceID);
                    int missing = maxCap - currentAmount;
                    if (missing <= 0)
                    {
                        continue;
                    }

                    resource = new ResourceAmount(resource.ResourceID, Mathf.Min(missing, resource.Amount));
                }

                AddResource(resource, true);
            }
        }
        
        /// <summary>
        /// Same precondition as SpawnCurrentProductionStageResources: the stage index must be
        /// within the set's stages.
        /// </summary>
        public float GetCurrentResourceProductionInterval()
        {
            return ingamePOISet.resourceProductionStages[currentProductionStageIndex].interval;
        }

        /// <summary>
        /// Merges into the first entry with the same resource id by replacing it in place; only new
        /// ids are appended.
        /// </summary>
        public void AddAcquiredResource(ResourceAmount resourceAmount)
        {
            for (int i = 0, c = acquiredResources.Value.Count; i < c; i++)
            {
                var foundResourceAmount = acquiredResources.Value[i];
                if (foundResourceAmount.ResourceID == resourceAmount.ResourceID)
                {
                    acquiredResources.Value[i] = new ResourceAmount(resourceAmount.ResourceID,
                        foundResourceAmount.Amount + resourceAmount.Amount);
                    return;
                }
            }

            acquiredResources.Add(resourceAmount);
        }

        /// <summary>
        /// Stores position and rotation as Euler angles; an unknown id falls through to entity 0
        /// after the logged error.
        /// </summary>
        public void StoreInteractablePositionForSerialization(string interactableToSerialize)
        {
            var interWorld = entityManager.GetInterWorld();
            int interactableEntity = GetEntityByInteractableID(interactableToSerialize);
            var transformComponent = interWorld.GetTransformComponent(interactableEntity);
            Transform t = new Transform(transformComponent._position, transformComponent._rotation.eulerAngles);
            serializedInteractablePositions[interactableToSerialize] = t;
        }

        public void StoreInteractableIsHiddenForSerialization(string interactableToSerialize)
        {
            var interWorld = entityManager.GetInterWorld();
            int interactableEntity = GetEntityByInteractableID(interactableToSerialize);
            // True when the entity carries the Hidden tag.
            serializedInteractableHiddenFlags[interactableToSerialize] = interWorld.HasTagAll(interactableEntity, GlobalEntityTags.Hidden);
        }
        
        /// <summary>
        /// Null when nothing was stored for that interactable.
        /// </summary>
        public Transform? GetSerializedInteractablePosition(string serializedInteractable)
        {
            if (serializedInteractablePositions.TryGetValue(serializedInteractable, out var result))
            {
                return result;
            }
            return null;
        }
        
        public bool? IsInteractableSerializedAsHidden(string serializedInteractable)
        {
            if (serializedInteractableHiddenFlags.TryGetValue(serializedInteractable, out var result))
            {
                return result;
            }
            return null;
        }

        public void ResetSerializedInteractableData()
        {
            serializedInteractablePositions.Clear();
            serializedInteractableHiddenFlags.Clear();
        }
        
        /// <summary>
        /// False with no valid stage or when the resource has no cap in the stage; otherwise
        /// compares the inventory amount to the cap.
        /// </summary>
        private bool IsProductionStageMaxCapReached(int resourceID)
        {
            if (currentProductionStageIndex < 0 || currentProductionStageIndex >= resourceProductionMaxCapLUT.Count)
            {
                return false;
            }

            var stageLUT = resourceProductionMaxCapLUT[currentProductionStageIndex];
            if (stageLUT.TryGetValue(resourceID, out int cap))
            {
                return GetResourceAmount(resourceID) >= cap;
            }

            return false;
        }

        /// <summary>
        /// True only when each capped resource of the stage is at or above its cap, so a stage with
        /// an empty cap table returns true, while an invalid stage index returns false.
        /// </summary>
        private bool AreAllProductionMaxCapsReached()
        {
            if (currentProductionStageIndex < 0 || currentProductionStageIndex >= resourceProductionMaxCapLUT.Count)
            {
                return false;
            }

            var stageLUT = resourceProductionMaxCapLUT[currentProductionStageIndex];
            var resourceIDs = stageLUT.Keys;
            foreach (var resId in resourceIDs)
            {
                if (!IsProductionStageMaxCapReached(resId))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
