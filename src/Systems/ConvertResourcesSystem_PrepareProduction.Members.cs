/*
 * Declares ConvertResourcesSystem_PrepareProduction's injected zone inventory, timer and asset
 * services; no filters or other state are held.
 */
using Framework.Services;

namespace Systems
{
    public partial class ConvertResourcesSystem_PrepareProduction
    {
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.Timer.ITimerService timerService;
        [InjectService] private Service.Asset.IAssetService assetService;
    }
}
