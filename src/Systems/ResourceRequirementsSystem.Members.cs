/*
 * Holds ResourceRequirementsSystem's injected zone inventory service, its requirements filter and
 * a zoneId that starts at 0.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ResourceRequirementsSystem
    {
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInvService;

        private EcsFilter<NoFilterData> filterResourceRequirements;
        private int zoneId;
    }
}
