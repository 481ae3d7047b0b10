using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class ProductionSystem_Start
    {
        private EcsFilter<NoFilterData> filter_newProductionBuildings;
    }
}
