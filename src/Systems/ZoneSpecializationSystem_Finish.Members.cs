/*
 * Gives ZoneSpecializationSystem_Finish an injected zone specialization service, one filter and
 * its FilterInOutData.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ZoneSpecializationSystem_Finish
    {
        [InjectService] private Service.ZoneSpecialization.IZoneSpecializationService zoneSpecializationService;

        private EcsFilter<NoFilterData> filter;
        private FilterInOutData filterInOutData;
    }
}
