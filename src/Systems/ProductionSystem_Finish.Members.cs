using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class ProductionSystem_Finish
    {
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.ResourceProductionInfo.IResourceProductionInfoService resourceProductionInfoService;

        private EcsFilter<NoFilterData> filter_productionFinished;
    }
}
