using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class ZoneSpecializationSystem_Finish
    {
        [InjectService] private Service.ZoneSpecialization.IZoneSpecializationService zoneSpecializationService;

        private EcsFilter<NoFilterData> filter;
        private FilterInOutData filterInOutData;
    }
}
