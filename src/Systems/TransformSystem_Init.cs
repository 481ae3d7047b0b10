/*
 * Repairs rotations on entities tagged SpawnPooledInstantly: a TransformComponent whose stored
 * quaternion is all zeros, which is no valid rotation, is reset to identity through SetRotation.
 * The filter is built in PreInit and checked on every Run, while Init and Destroy do nothing.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    public class TransformSystem_Init : DefaultSystem<EcsWorld>
    {
        private EcsFilter<FilterTransformSystem_InitComponents> filter;

        public TransformSystem_Init(EcsWorld world) : base(world)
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
            filter = world.Filter<TransformComponent>()
                .TagsSet(1ul << (int) EntityTag.SpawnPooledInstantly)
                .End<FilterTransformSystem_InitComponents>(512);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var entityData in filter)
            {
                (int entity, FilterTransformSystem_InitComponents filterComponent) = entityData;
                ref var transformComponent = ref filterComponent.GetTransformComponent();

                // Only an exact all-zero quaternion qualifies, which is what a default Quaternion
                // holds; any other value, even one that is not normalized, is left as it is.
                if (transformComponent._rotation.x == 0f && transformComponent._rotation.y == 0f
                    && transformComponent._rotation.z == 0f && transformComponent._rotation.w == 0f)
                {
                    transformComponent.SetRotation(entity, Quaternion.identity, gworld);
                }
            }
        }
    }
}
