/*
 * Holds ConsumeEntitySystem_Finish's injected entity manager service, one entity filter and an
 * EZVegetationWorld reference.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ConsumeEntitySystem_Finish
    {
        [InjectService] private Service.EntityManager.IEntityManagerService entityManager;

        private EcsFilter<NoFilterData> filterConsumeEntityBuildings;
        private EZVegetationWorld vegetationWorld;
    }
}
