/*
 * Gives ProductionSystem_Finish two services marked for injection, zone inventory and resource
 * production info, plus the single filter filter_productionFinished.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ProductionSystem_Finish
    {
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.ResourceProductionInfo.IResourceProductionInfoService resourceProductionInfoService;

        private EcsFilter<NoFilterData> filter_productionFinished;
    }
}
