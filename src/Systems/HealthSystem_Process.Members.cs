/*
 * Holds this system's injected entity manager service and one entity filter typed with
 * FilterHealthSystemComponents.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class HealthSystem_Process
    {
        [InjectService] private Service.EntityManager.IEntityManagerService entityManagerService;

        private EcsFilter<FilterHealthSystemComponents> filter;
    }
}
