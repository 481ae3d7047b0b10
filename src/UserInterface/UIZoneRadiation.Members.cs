using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIZoneRadiation
    {
        // TODO TODO OnSettlerRadiationProtectionUpdated :: arg1->[System.Action<float>] of radiationService._GetZoneRadiationData(zoneID)                                                      .settlerProtection.SubscribeTo
    }
}
