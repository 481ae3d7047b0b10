/*
 * Sets a field of influence's center to its entity's transform position on the frame the entity is
 * tagged DIRTY.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    public class FieldOfInfluenceSystem_Init : DefaultSystem<EZEcsWorld>
    {
        private EcsFilter<NoFilterData> filterNewFieldOfInfluenceEntities;

        public FieldOfInfluenceSystem_Init(EZEcsWorld world) : base(world)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            // The DIRTY tag also selects entities that are not yet set up in the convert init, so
            // this runs on the same new-entity frame.
            filterNewFieldOfInfluenceEntities = world.Filter<FieldOfInfluenceComponent>().Inc<TransformComponent>()
                .TagsSet(EntityTagBits.DIRTY).End();
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            // Only this snapshot is taken here; later movement is copied by
            // FieldOfInfluenceSystem_update for entities that match its tag mask.
            foreach (var (fieldOfInfluenceEntity, _) in filterNewFieldOfInfluenceEntities)
            {
                // Both components are fetched by ref, so the write goes straight into the stored
                // field-of-influence data.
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
