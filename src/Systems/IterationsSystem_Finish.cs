/*
 * Finishes entities whose iterations have run out. Each run, entities with an IterationsComponent,
 * no EntityGroupComponent and no IsPartOfRunningTimelapse tag are checked. One with zero
 * iterations left loses the component and the tag and is marked for destruction, and a resource
 * ruin also marks its children. A separate in/out tracker over every iterations entity logs an
 * error when a newly added one starts at zero.
 */
using Framework.Services;
using Leopotam.EcsLite;
using Service.Audio;
using Service.Asset;
using Service.Building;
using Service.Grid;
using UnityEngine;
using Service.EntityManager;
using Components;

namespace Systems
{
    public class IterationsSystem_Finish : DefaultSystem<EcsWorld>
    {
        #region >> Inject
        [InjectService] private IEntityManagerService entityManagerService;
        #endregion

        EcsFilter<FilterIterationComponent> filterIterationsEntities;
        EcsFilter<FilterIterationComponent> filterAllIterationsEntities;
        FilterInOutData filterInOutAll;
        
        public IterationsSystem_Finish(EcsWorld world) : base(world) { }
        public override void Destroy( EcsSystems systems ) { }
        public override void Init( EcsSystems systems ) { }

        public override void PreInit( EcsSystems systems )
        {
            filterIterationsEntities = world.Filter<IterationsComponent>().Exc<EntityGroupComponent>().TagsNotSet( EcsTags.IsPartOfRunningTimelapse ).End<FilterIterationComponent>();
            filterAllIterationsEntities = world.Filter<IterationsComponent>().End<FilterIterationComponent>();
            filterInOutAll = filterAllIterationsEntities.EnableInOut(false);
        }
        
        public override void Run( EcsSystems systems, float dt = 0 )
        {
            // ClearQueues is called once the added entries are checked, so each new entity is
            // checked only once.
            if (filterInOutAll.HasChanges)
            {
                foreach ( int entity in filterInOutAll.added )
                {
                    // A copy is enough because the value is only read.
                    IterationsComponent iterationsComponent = gworld.GetIterationsComponent(entity);
                    if (iterationsComponent.iterationsLeft == 0)
                    {
                        Debug.LogError($"New Entities with IterationsComponent are supposed to have IterationsLeft[{iterationsComponent.iterationsLeft}] > 0! {DebugHelper.instance.GetResourceDebugInfoString(entity)}");
                    }
                }
                filterInOutAll.ClearQueues();
            }
            foreach ((int entity, FilterIterationComponent filter) in filterIterationsEntities)
            {
                if (filter.GetIterationsComponent().iterationsLeft == 0)
                {
                    // Removing IterationsComponent takes the entity out of both filters, so it is
                    // marked for destruction only once.
                    gworld.DelIterationsComponent(entity);
                    world.RemoveTag(entity, EcsTags.IsPartOfRunningTimelapse);
                    entityManagerService.MarkEntityForDestruction(world, entity);
                    EcsEntityType entityType = world.GetEntityType(entity);
                    if (EcsEntityType.IsResourceRuin(world, entity) && gworld.HasChildrenComponent(entity, out var childrenComponent))
                    {
                        if(childrenComponent.childEntities != null)
                        {
                            // Children are marked and untagged without any iteration check of
                            // their own.
                            foreach (var child in childrenComponent.childEntities)
                            {
                                entityManagerService.MarkEntityForDestruction(world, child);
                                world.RemoveTag(child, EcsTags.IsPartOfRunningTimelapse);
                            }
                        }
                    }
                }
            }
        }
    }
}
