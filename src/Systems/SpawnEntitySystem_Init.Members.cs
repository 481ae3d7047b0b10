/*
 * Gives SpawnEntitySystem_Init an injected timer service and the filter
 * filterSpawnEntityComponents.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SpawnEntitySystem_Init
    {
        [InjectService] private Service.Timer.ITimerService timerService;

        private EcsFilter<NoFilterData> filterSpawnEntityComponents;
    }
}
