using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class DebuffComponentSystem_Init
    {
        private EcsFilter<NoFilterData> filter_newDebuffComponents;
        private EcsFilter<NoFilterData> filter_newEntitiesWithoutDebufComponent;
    }
}
