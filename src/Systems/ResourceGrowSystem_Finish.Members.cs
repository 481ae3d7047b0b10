using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class ResourceGrowSystem_Finish
    {
        private EcsFilter<NoFilterData> filter;
    }
}
