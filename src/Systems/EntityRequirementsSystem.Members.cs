/*
 * Declares the state of EntityRequirementsSystem: injected entity manager, building and
 * coarse-grid services, and two FilterEntityRequirements filters named with and without
 * destination. It also keeps coarse-grid queries and an EZVegetationWorld reference.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class EntityRequirementsSystem
    {
        [InjectService] private Service.EntityManager.IEntityManagerService entityManagerService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.CoarseGrid.ICoarseGridService coarseGridService;

        private EcsFilter<FilterEntityRequirements> filterEntityRequirementsWithDestination;
        private EcsFilter<FilterEntityRequirements> filterEntityRequirementsWithoutDestination;
        /// <summary>
        /// The array has no initializer, so it stays null until it is assigned.
        /// </summary>
        private Service.CoarseGrid.CoarseQuery[] query2requirementType;
        private Service.CoarseGrid.CoarseQuery queryTreeGrowing;
        private EZVegetationWorld vegWorld;
    }
}
