/*
 * Declares the state of BuffSystem_BuildingProximity: injected zone-query and building services,
 * three entity filters, two FilterInOutData queues and a housingRadius value.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuffSystem_BuildingProximity
    {
        [InjectService] private Service.ZoneQuery.IZoneQueryService zoneQueryService;
        [InjectService] private Service.Building.IBuildingService buildingService;

        private EcsFilter<NoFilterData> filterBuildings;
        private EcsFilter<NoFilterData> filterProximityByChangedTags;
        private EcsFilter<NoFilterData> filterValidProximityBuildings;
        private FilterInOutData queueFilterValidInOut;
        private FilterInOutData queueFilterBuildings;
        /// <summary>
        /// A plain float with no initializer, so it reads 0 until something assigns it.
        /// </summary>
        private float housingRadius;
    }
}
