/*
 * Declares the state of BuffSystem_ProductionBuildings_NoWarehouse: injected building and
 * zone-query services, and two filters over FilterTransformComponent, each with a FilterInOutData
 * companion.
 */
using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuffSystem_ProductionBuildings_NoWarehouse
    {
        [InjectService] private Service.Building.IBuildingService buildingService;

        /// <summary>
        /// Has no initializer, so it stays null until it is assigned.
        /// </summary>
        private List<int> tempList;
        private EcsFilter<FilterTransformComponent> filterProductionBuildings;
        private FilterInOutData filterProductionBuildingsInOut;
        private EcsFilter<FilterTransformComponent> filterStorageBuildings;
        private FilterInOutData filterStorageBuildingsInOut;
        [InjectService] private Service.ZoneQuery.IZoneQueryService zoneQuery;
    }
}
