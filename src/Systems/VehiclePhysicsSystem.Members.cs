/*
 * Holds VehiclePhysicsSystem's state: injected render, asset, pathfinding and unit services and
 * four filters named for the init, produced, active and destroy stages. The deceleration rate is a
 * compile-time constant.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class VehiclePhysicsSystem
    {
        [InjectService] private Service.Render.IRenderService renderService;
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Pathfinding.IPathfindingService pathfindingService;
        [InjectService] private Service.Unit.IUnitService unitService;

        private EcsFilter<NoFilterData> filter_init;
        private EcsFilter<NoFilterData> filter_produced;
        private EcsFilter<NoFilterData> filter_activeUnits;
        private EcsFilter<NoFilterData> filter_destroy;

        /// <summary>How fast a vehicle without a path slows down (speed lerp rate per second).</summary>
        private const float DECELERATION = 2f;
    }
}
