/*
 * Holds ProductionQueueSystem's state: a building service marked with [InjectService] and two
 * entity filters typed with NoFilterData.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ProductionQueueSystem
    {
        [InjectService] private Service.Building.IBuildingService buildingService;

        private EcsFilter<NoFilterData> filterTagPrepareResources;
        private EcsFilter<NoFilterData> filterManualProductionWithQueue;
    }
}
