/*
 * Initialises debuffs on persistent entities. Those that already carry a DeBuffComponent have it
 * initialised for themselves; those with workers but no debuff get one added and initialised with
 * the extra true argument.
 */
using Leopotam.EcsLite;
using Components;
using Data;
using Service.EntityManager;
 
 
 
namespace Systems
{
    public partial class DebuffComponentSystem_Init : DefaultSystem<EZEcsWorld>
    {
        public DebuffComponentSystem_Init(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            filter_newDebuffComponents = world.Filter<DeBuffComponent>().TagsSet(EntityStateTags.persistent).End(capacity: 512);
            filter_newEntitiesWithoutDebufComponent = world.Filter(EntityStateTags.persistent).Exc<DeBuffComponent>().Inc<WorkersComponent>().End(capacity: 512);
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entitySurface in filter_newDebuffComponents)
            {
                var entity = entitySurface.entity;
                ref var deBuffComponent = ref world.GetDeBuffComponent(entity);
                deBuffComponent._Init(entity);
            }
            
            
            // Runs after the first loop, so within this Run an entity given a debuff here is
            // initialised only once, by this loop.
            foreach (var entitySurface in filter_newEntitiesWithoutDebufComponent)
            { 
                var entity = entitySurface.entity;
                ref var deBuffComponent = ref world.AddDeBuffComponent(entity);
                deBuffComponent._Init(entity, true);
            }
          
        }
    }
}
