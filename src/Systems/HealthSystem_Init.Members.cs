using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class HealthSystem_Init
    {
        private EcsFilter<NoFilterData> filter;
    }
}
