using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class ConsumeEntitySystem_Start
    {
        [InjectService] private Service.Asset.IAssetService assetService;

        private EcsFilter<NoFilterData> filterConsumeEntityBuildings;
    }
}
