/*
 * Declares the state of ConsumeEntitySystem_Start: an injected asset service and one entity
 * filter.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ConsumeEntitySystem_Start
    {
        [InjectService] private Service.Asset.IAssetService assetService;

        private EcsFilter<NoFilterData> filterConsumeEntityBuildings;
    }
}
