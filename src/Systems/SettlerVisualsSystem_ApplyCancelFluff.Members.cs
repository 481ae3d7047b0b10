/*
 * Holds SettlerVisualsSystem_ApplyCancelFluff's state: six injected services for pathfinding,
 * fluff requests, rendering, assets, the coarse grid and zones, the filter filter_cancelFluff, and
 * the CoarseQuery queryProximityStorages.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SettlerVisualsSystem_ApplyCancelFluff
    {
        [InjectService] private Service.Pathfinding.IPathfindingService pathfindingService;
        [InjectService] private Service.FluffRequest.IFluffRequestService fluffRequestService;
        [InjectService] private Service.Render.IRenderService renderService;
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.CoarseGrid.ICoarseGridService coarseGridService;
        [InjectService] private Service.Zone.IZoneService zoneService;

        private EcsFilter<NoFilterData> filter_cancelFluff;
        /// <summary>
        /// Kept in a field instead of a local, so the same CoarseQuery value lasts for the life of
        /// the system.
        /// </summary>
        private Service.CoarseGrid.CoarseQuery queryProximityStorages;
    }
}
