/*
 * Keeps each field of influence's center equal to its transform position for entities with the
 * 536870945ul tag mask. It repeats the copy that FieldOfInfluenceSystem_Init does for newly dirty
 * entities.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    public class FieldOfInfluenceSystem_update : DefaultSystem<EZEcsWorld>
    {
        private EcsFilter<FilterTransformComponent> filterNewFieldOfInfluenceEntities;

        public FieldOfInfluenceSystem_update(EZEcsWorld world) : base(world)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            // End<FilterTransformComponent> gives the filter that data type, but the loop below
            // discards the per-entity value and reads the transform directly.
            filterNewFieldOfInfluenceEntities = world.Filter<FieldOfInfluenceComponent>().Inc<TransformComponent>()
                .TagsSet(536870945ul)
                .End<FilterTransformComponent>();
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var (fieldOfInfluenceEntity, _) in filterNewFieldOfInfluenceEntities)
            {
                ref var transform = ref world.GetTransformComponent(fieldOfInfluenceEntity);

                ref var fieldOfInfluenceComponent = ref world.GetFieldOfInfluenceComponent(fieldOfInfluenceEntity);
                fieldOfInfluenceComponent.center = transform._position;
            }
        }

        public override void Destroy(EcsSystems systems)
        {
        }
    }
}
