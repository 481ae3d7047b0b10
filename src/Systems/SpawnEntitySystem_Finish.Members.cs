/*
 * Gives SpawnEntitySystem_Finish injected unit and entity manager services and the filter
 * filterSpawnEntityComponents.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SpawnEntitySystem_Finish
    {
        [InjectService] private Service.Unit.IUnitService unitService;
        [InjectService] private Service.EntityManager.IEntityManagerService entityManager;

        private EcsFilter<NoFilterData> filterSpawnEntityComponents;
    }
}
