using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class ResourceGrowSystem
    {
        private EcsFilter<NoFilterData> filter_created;
        private EcsFilter<NoFilterData> filter_grow;
    }
}
