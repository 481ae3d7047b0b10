/*
 * Gives ProductionSystem_FinishLimitedProductions the injected zone inventory service and the
 * filter filter_productionOnHold.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ProductionSystem_FinishLimitedProductions
    {
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;

        private EcsFilter<NoFilterData> filter_productionOnHold;
    }
}
