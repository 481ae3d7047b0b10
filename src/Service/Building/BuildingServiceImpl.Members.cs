using Components;
using Service.ZoneQuery;

namespace Service.Building
{
    public partial class BuildingServiceImpl
    {
        /// <summary>
        /// True when the building lies in the field of influence of any finished resource cleaner
        /// of its zone. Like IsInAnyStorageRadius, only cleaners within the hardcoded maximum
        /// radius are looked at.
        /// </summary>
        public bool IsInAnyCleanerRadius(int buildingEntity, EZEcsWorld world)
        {
            tempList.Clear();
            var transformComp = world.GetTransformComponent(buildingEntity);
            zoneQueryService.GetStaticEntitiesInRadius(world.ZoneID, transformComp._position,
                HARDCODED_MAX_CLEANER_FIELDOFINFLUENCE_RADIUS, (uint)BuildingQueryType.ResourceCleaner, 0, tempList);
            for (var j = 0; j < tempList.Count; j++)
            {
                var id = tempList[j];
                var cleanerTransformComp = world.GetTransformComponent(id);
                var cleanerFoIComp = world.GetFieldOfInfluenceComponent(id);
                if (coarseGridService.IsEntityInRadiusExt(buildingEntity, cleanerTransformComp._position, cleanerFoIComp.radius, world))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
