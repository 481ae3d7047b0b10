using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuffSystem_ZoneStateInfluenceSystem
    {
        [InjectService] private Service.ZoneState.IZoneStateService zoneStateService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.Radiation.IRadiationService radiationService;

        private Dictionary<int, Systems.BuffSystem_ZoneStateInfluenceSystem.InfluenceData> tempBuildingTypeInfluenceMap;
        private EcsFilter<FilterDataZoneStateInfluence> filterProductionBuildings;
        private bool trigger;
        private Service.ZoneState.IZoneStateService.ZoneStateData zoneStateData;

        private partial struct InfluenceData
        {
            /// <summary>Production factor the zone state applies to buildings of one definition.</summary>
            public float productionInfluence;
            /// <summary>Zone-state warning bits set on those buildings (0 = no warning).</summary>
            public int warningFlags;
        }
    }
}
