using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIDef_InspectorDepot
    {
        [InjectService] private Service.ZoneConsumption.IZoneConsumptionService zoneConsumptionService;

        private UserInterface.UIValueOutput boostedBuildingsOutput;
    }
}
