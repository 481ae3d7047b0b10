/*
 * Holds SettlerVisualsSystem_Process's state: injected fluff request, coarse grid, pathfinding,
 * render and asset services, the filter of free settlers, a CoarseQuery for finding free settlers
 * nearby, and a float time value.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SettlerVisualsSystem_Process
    {
        [InjectService] private Service.FluffRequest.IFluffRequestService fluffRequestService;
        [InjectService] private Service.CoarseGrid.ICoarseGridService coarseGridService;
        [InjectService] private Service.Pathfinding.IPathfindingService pathfindingService;
        [InjectService] private Service.Render.IRenderService renderService;
        [InjectService] private Service.Asset.IAssetService assetService;

        private EcsFilter<NoFilterData> filter_freeSettlers;
        private Service.CoarseGrid.CoarseQuery queryProximity_freeSettlers;
        /// <summary>
        /// An instance float, so it keeps its value for as long as the system exists; it starts at
        /// 0f.
        /// </summary>
        private float currentTime;

        /// <summary>The interval in seconds between two passes over the settlers.</summary>
        private const float timeTarget = 1f;
    }
}
