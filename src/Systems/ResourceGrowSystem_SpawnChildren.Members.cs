/*
 * Holds ResourceGrowSystem_SpawnChildren's state: terrain, asset and entity manager services
 * marked for injection, one System.Random and three filters.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ResourceGrowSystem_SpawnChildren
    {
        [InjectService] private Service.Terrain.ITerrainService terrainService;
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.EntityManager.IEntityManagerService entityManagerService;

        /// <summary>
        /// Has no initializer, so it is null until assigned; two Random instances built with the
        /// same seed give the same sequence.
        /// </summary>
        private System.Random random;
        private EcsFilter<NoFilterData> filter_noChildrenButShouldSpawn;
        private EcsFilter<NoFilterData> filter_instant;
        private EcsFilter<NoFilterData> filter;
    }
}
