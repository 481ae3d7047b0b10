/*
 * Declares the state of ConsumeEntitySystem_Init: injected timer, asset and building services, and
 * a filterConsumeEntityBuildings filter, a field name the Start and Finish systems also use.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ConsumeEntitySystem_Init
    {
        [InjectService] private Service.Timer.ITimerService timerService;
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Building.IBuildingService buildingService;

        private EcsFilter<NoFilterData> filterConsumeEntityBuildings;
    }
}
