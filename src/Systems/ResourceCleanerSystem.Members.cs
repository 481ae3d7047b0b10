using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ResourceCleanerSystem
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Radiation.IRadiationService radiationService;
        [InjectService] private Service.Building.IBuildingService buildingService;

        private EcsFilter<FilterTransformComponent> filterProductionBuildings;
        private FilterInOutData filterProductionBuildingsInOut;
        private EcsFilter<FilterTransformComponent> filterCleanerBuildings;
        private FilterInOutData filterCleanerBuildingsInOut;
        private List<int> allResourceCategories;

        /// <summary>
        /// A new cleaner may cover production buildings that had no cleaner yet; those are checked
        /// again and counted as covered.
        /// </summary>
        void HandleNewCleanerBuildings()
        {
            if (filterCleanerBuildingsInOut.HasEntitiesInNewQueue())
            {
                foreach (var (entity, _) in filterProductionBuildings)
                {
                    if (world.GetNeedsResourceCleaningComponent(entity).hasCleanerInRadius)
                        continue;

                    if (buildingService.IsInAnyCleanerRadius(entity, world))
                    {
                        SetHasCleanerInRadius(entity, true);
                    }
                }
            }
            filterCleanerBuildingsInOut.ClearAddedQueue();
        }

        /// <summary>
        /// A removed cleaner may leave production buildings without any cleaner; the covered ones are
        /// checked again and counted as uncovered when no cleaner reaches them anymore.
        /// </summary>
        void HandleRemovedCleanerBuildings()
        {
            if (filterCleanerBuildingsInOut.HasEntitiesInRemovedQueue())
            {
                foreach (var (entity, _) in filterProductionBuildings)
                {
                    if (!world.GetNeedsResourceCleaningComponent(entity).hasCleanerInRadius)
                        continue;

                    if (!buildingService.IsInAnyCleanerRadius(entity, world))
                    {
                        SetHasCleanerInRadius(entity, false);
                    }
                }
            }
            filterCleanerBuildingsInOut.ClearRemovedQueue();
        }

        /// <summary>
        /// Stores the coverage on the building and moves its category counter with it.
        /// </summary>
        void SetHasCleanerInRadius(int entity, bool hasCleaner)
        {
            ref var resourceCleaningComponent = ref world.GetNeedsResourceCleaningComponent(entity);
            resourceCleaningComponent.hasCleanerInRadius = hasCleaner;
            world.MarkDirtyNeedsResourceCleaningComponent(entity);

            int category = world.GetProductionComponent(entity).outputCategoryID;
            if (hasCleaner)
                ++hasResourceCleaningCount[category];
            else
                --hasResourceCleaningCount[category];
        }
    }
}
