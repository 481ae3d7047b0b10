/*
 * Holds SpawnEntityRequirementsSystem's injected terrain and entity manager services, its
 * requirements filter and a zoneId that starts at 0.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SpawnEntityRequirementsSystem
    {
        [InjectService] private Service.Terrain.ITerrainService terrainService;
        [InjectService] private Service.EntityManager.IEntityManagerService entityManager;

        private EcsFilter<NoFilterData> filterSpawnEntityRequirements;
        private int zoneId;
    }
}
