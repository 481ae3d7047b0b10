/*
 * Gives SpawnEntitySystem_Start injected asset and entity manager services and the filter
 * filterSpawnEntityComponents.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SpawnEntitySystem_Start
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.EntityManager.IEntityManagerService entityManager;

        private EcsFilter<NoFilterData> filterSpawnEntityComponents;
    }
}
