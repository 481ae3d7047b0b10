using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class SpawnEntitySystem_Init
    {
        [InjectService] private Service.Timer.ITimerService timerService;

        private EcsFilter<NoFilterData> filterSpawnEntityComponents;
    }
}
