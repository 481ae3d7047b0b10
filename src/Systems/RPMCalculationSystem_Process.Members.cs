/*
 * Holds RPMCalculationSystem_Process's state: injected zone inventory, asset and zone consumption
 * services, and four filters. The filters come in two groups, convert-resources and
 * consume-entity, and each group has a plain filter and a ZoneState filter.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class RPMCalculationSystem_Process
    {
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.ZoneConsumption.IZoneConsumptionService zoneConsumptionService;

        private EcsFilter<NoFilterData> filter_workingConvertResourcesBuildings;
        private EcsFilter<NoFilterData> filter_workingConvertResourcesZoneStateBuildings;
        private EcsFilter<NoFilterData> filter_workingConsumeEntityBuildings;
        private EcsFilter<NoFilterData> filter_workingConsumeEntityZoneStateBuildings;
        /// <summary>
        /// An instance int with no initializer, so it is 0 until the system assigns it.
        /// </summary>
        private int zoneStateCount;
    }
}
