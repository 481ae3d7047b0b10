using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class ConvertResourcesSystem_PrepareProduction
    {
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.Timer.ITimerService timerService;
        [InjectService] private Service.Asset.IAssetService assetService;
    }
}
