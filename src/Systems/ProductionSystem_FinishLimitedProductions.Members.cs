using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class ProductionSystem_FinishLimitedProductions
    {
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;

        private EcsFilter<NoFilterData> filter_productionOnHold;
    }
}
