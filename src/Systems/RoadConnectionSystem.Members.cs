using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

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
