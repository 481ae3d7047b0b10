/*
 * Holds RoadConnectionSystem's state: injected roads and timer services and two filters,
 * filterBuildingsFinishedConstruction and filterAllBuildings.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class RoadConnectionSystem
    {
        [InjectService] private Service.Roads.IRoadsService roadService;
        [InjectService] private Service.Timer.ITimerService timerService;

        private EcsFilter<NoFilterData> filterBuildingsFinishedConstruction;
        private EcsFilter<NoFilterData> filterAllBuildings;
    }
}
