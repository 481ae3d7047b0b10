/*
 * Holds ZoneBuffSystem_Process's state: injected asset, zone query, game time, happiness, health
 * and radiation services, a reusable int list, default happiness and health values, a
 * radiation-per-minute rate, and filters for new, savegame and building entities and for
 * production buff triggers, most of them paired with a FilterInOutData.
 */
using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ZoneBuffSystem_Process
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.ZoneQuery.IZoneQueryService zoneQueryService;
        [InjectService] private Service.GameTime.IGameTimeService gameTimeService;
        [InjectService] private Service.ZoneHappiness.IZoneHappinessService zoneHappinessService;
        [InjectService] private Service.ZoneHealth.IZoneHealthService zoneHealthService;

        /// <summary>
        /// A List&lt;int&gt; field that is null until created.
        /// </summary>
        private List<int> tempList;
        /// <summary>
        /// defaultHappiness, defaultHealth and radiationPerMinute all start at 0f until assigned.
        /// </summary>
        private float defaultHappiness;
        private float defaultHealth;
        private EcsFilter<NoFilterData> filter_new;
        private EcsFilter<NoFilterData> filter_savegame;
        private EcsFilter<NoFilterData> filter_building;
        private FilterInOutData filterBuildingsInOut;
        private EcsFilter<NoFilterData> filter_buffTriggerNoProdution;
        private FilterInOutData filterBuffTriggerNoProductionInOut;
        private EcsFilter<NoFilterData> filter_buffTriggerProduction;
        private FilterInOutData filterBuffTriggerProductionInOut;
        private float radiationPerMinute;
        /// <summary>
        /// Also marked [InjectService], although it is declared after the plain fields.
        /// </summary>
        [InjectService] private Service.Radiation.IRadiationService zoneRadiationService;
    }
}
