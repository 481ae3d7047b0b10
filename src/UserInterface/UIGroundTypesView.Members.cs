using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIGroundTypesView
    {
        // TODO TODO OnZoneMetaChanged :: arg1->[System.Action<bool>] of zoneMetaData.SubscribeTo
    }
}
