using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class BuffSystem_ProductionBuildings_NoWarehouse
    {
        [InjectService] private Service.Building.IBuildingService buildingService;

        private List<int> tempList;
        private EcsFilter<Systems.FilterTransformComponent> filterProductionBuildings;
        private FilterInOutData filterProductionBuildingsInOut;
        private EcsFilter<Systems.FilterTransformComponent> filterStorageBuildings;
        private FilterInOutData filterStorageBuildingsInOut;
        [InjectService] private Service.ZoneQuery.IZoneQueryService zoneQuery;
    }
}
