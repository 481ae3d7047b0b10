/*
 * Tracks, per resource category, how many production buildings need resource cleaning and how many
 * of them lie within a cleaner's radius, and turns that into a radiation exposure per category for
 * the zone. The filters' in/out queues report producers and cleaners entering or leaving the
 * active production state. Run applies additions and removals to the two counters, then sets
 * exposure to one minus the covered share.
 */
using Leopotam.EcsLite;
using UnityEngine;
using Service.EntityManager;
using System.Collections.Generic;

using Components;

namespace Systems
{
    public partial class ResourceCleanerSystem : DefaultSystem<EZEcsWorld>
    {
        public ResourceCleanerSystem(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            filterProductionBuildings = world.Filter<NeedsResourceCleaningComponent>()
                                             .Inc<ProductionComponent>()
                                             .Inc<TransformComponent>()
                                             .TagsSet(TagsUtil.TagMask(EntityTags.Production, EntityTags.NeedsProductionCheck))
                                             .TagsNotSet(TagsUtil.TagMask(EntityTags.BuildingState))
                                             .End<FilterTransformComponent>();

            // The in/out view collects entities as they enter and leave the filter; the Handle
            // methods drain it each run.
            filterProductionBuildingsInOut = filterProductionBuildings.EnableInOut(false);

            filterCleanerBuildings = world.Filter<ResourceCleanerComponent>()
                                          .Inc<TransformComponent>()
                                          .Inc<FieldOfInfluenceComponent>()
                                          .TagsSet(TagsUtil.TagMask(EntityTags.Production, EntityTags.NeedsProductionCheck))
                                          .TagsNotSet(TagsUtil.TagMask(EntityTags.BuildingState))
                                          .End<FilterTransformComponent>();

            filterCleanerBuildingsInOut = filterCleanerBuildings.EnableInOut(false);

            // Both counters get one zero entry per category, so every outputCategoryID used below
            // must fall in 0 to Count-1; a missing key makes the dictionary indexer throw.
            allResourceCategories = assetService.GetResourceCategories();
            totalNeedResourceCleaningCount = new Dictionary<int, int>();
            hasResourceCleaningCount = new Dictionary<int, int>();

            for (int i = 0; i < allResourceCategories.Count; ++i)
            {
                totalNeedResourceCleaningCount.Add(i, 0);
                hasResourceCleaningCount.Add(i, 0);
            }
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // New and removed buildings are applied before exposure is recomputed, so the values
            // set below reflect this run's changes.
            HandleNewProductionBuildings();
            HandleNewCleanerBuildings();
            HandleRemovedProductionBuildings();
            HandleRemovedCleanerBuildings();

            // update radiation exposure
            for (int i = 0; i < allResourceCategories.Count; ++i)
            {
                float ratio = 1f;
                int total = totalNeedResourceCleaningCount[i];
                // With no buildings needing cleaning the ratio stays 1 and exposure is 0. Example:
                // 4 producers in a category with 1 covered gives ratio 0.25 and exposure 0.75.
                if (total > 0)
                {
                    ratio = (float)hasResourceCleaningCount[i] / total;
                }
                radiationService._SetCurrentResourceCategoryRadiationExposure(world.ZoneID, i, 1f - ratio);
            }
        }

        void HandleNewProductionBuildings()
        {
            if (filterProductionBuildingsInOut.HasEntitiesInNewQueue())
            {
                foreach (int entity in filterProductionBuildingsInOut.added)
                {
                    var productionComponent = world.GetProductionComponent(entity);
                    ++totalNeedResourceCleaningCount[productionComponent.outputCategoryID];
                    if (buildingService.IsInAnyCleanerRadius(entity,world))
                    {
                        ref var resourceCleaningComponent = ref world.GetNeedsResourceCleaningComponent(entity);
                        // The flag is stored on the building so that its later removal decrements
                        // the covered count only if it was counted.
                        resourceCleaningComponent.hasCleanerInRadius = true;
                        world.MarkDirtyNeedsResourceCleaningComponent(entity);
                        ++hasResourceCleaningCount[productionComponent.outputCategoryID];
                    }
                }
            }
            // Cleared outside the check, so the added queue is emptied after every pass.
            filterProductionBuildingsInOut.ClearAddedQueue();
        }

        void HandleRemovedProductionBuildings()
        {
            if (filterProductionBuildingsInOut.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in filterProductionBuildingsInOut.removed)
                {
                    // Read after the entity left the filter; its category must match the one
                    // counted on add for the totals to balance.
                    var productionComponent = world.GetProductionComponent(entity);
                    --totalNeedResourceCleaningCount[productionComponent.outputCategoryID];
                    if (world.GetNeedsResourceCleaningComponent(entity).hasCleanerInRadius)
                    {
                        --hasResourceCleaningCount[productionComponent.outputCategoryID];
                    }
                }
            }
            filterProductionBuildingsInOut.ClearRemovedQueue();
        }

        /// <summary>
        /// Per category: producers needing cleaning that are currently in the production filter.
        /// </summary>
        Dictionary<int, int> totalNeedResourceCleaningCount = new Dictionary<int, int>();
        /// <summary>
        /// Per category: how many of those have a cleaner in radius.
        /// </summary>
        Dictionary<int, int> hasResourceCleaningCount = new Dictionary<int, int>();
        List<int> tempList = new List<int>();
        
    }
}
