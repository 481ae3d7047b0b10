using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class ConvertResourcesSystem_Init
    {
        [InjectService] private Service.Worker.IWorkerService workerService;
        [InjectService] private Service.Asset.IAssetService assetService;
    }
}
