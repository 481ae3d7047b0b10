/*
 * Holds SettlerLifecycleSystem's state: eight services marked with [InjectService], five settler
 * filters, the zone inventory as an ObservableDictionary, the current zone ID, mod settings and
 * settler zone data. lastAdultAmount, lastChildAmount and lastCorpseAmount are instance fields, so
 * their values last as long as the system object does.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SettlerLifecycleSystem
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        /// <summary>
        /// Has no [InjectService] attribute, unlike the services around it, and no initializer, so
        /// it starts null.
        /// </summary>
        private Service.Data.ObservableDictionary<int, int> zoneInventory;
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.Settler.ISettlerService settlerService;
        [InjectService] private Service.Radiation.IRadiationService radiationService;
        [InjectService] private Service.ZoneHealth.IZoneHealthService zoneHealthService;
        [InjectService] private Service.ZoneHappiness.IZoneHappinessService zoneHappinessService;
        [InjectService] private Service.Data.IDataService dataService;
        [InjectService] private Service.Timer.ITimerService timerService;

        private int zoneID;
        private EcsFilter<NoFilterData> filterBirth;
        private EcsFilter<NoFilterData> filterChildToAdult;
        private EcsFilter<NoFilterData> filterDeath;
        private EcsFilter<NoFilterData> filterChildDeath;
        private EcsFilter<NoFilterData> filterCorpse;
        private int DEBUG_convertedChildrenToAdultInTick;
        /// <summary>
        /// The three last-amount ints all start at 0, so any comparison against them before the
        /// first assignment compares against 0.
        /// </summary>
        private int lastAdultAmount;
        private int lastChildAmount;
        private int lastCorpseAmount;
        /// <summary>
        /// settings and settlerZoneData have no initializer, so each holds its type's default value
        /// until assigned.
        /// </summary>
        private Data.ModSettings settings;
        private Service.Settler.SettlerZoneData settlerZoneData;
    }
}
