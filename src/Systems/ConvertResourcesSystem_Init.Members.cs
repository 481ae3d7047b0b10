/*
 * Declares ConvertResourcesSystem_Init's injected worker and asset services; it holds no filters.
 */
using Framework.Services;

namespace Systems
{
    public partial class ConvertResourcesSystem_Init
    {
        [InjectService] private Service.Worker.IWorkerService workerService;
        [InjectService] private Service.Asset.IAssetService assetService;
    }
}
