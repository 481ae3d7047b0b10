using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class BuffSystem_ZoneStateInfluenceSystem
    {
        [InjectService] private Service.ZoneState.IZoneStateService zoneStateService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.Radiation.IRadiationService radiationService;

        private Dictionary<int, Systems.BuffSystem_ZoneStateInfluenceSystem.InfluenceData> tempBuildingTypeInfluenceMap;
        private EcsFilter<Systems.FilterDataZoneStateInfluence> filterProductionBuildings;
        private bool trigger;
        private Service.ZoneState.ZoneStateData zoneStateData;
    }
}
