/*
 * Ages TransformChangedComponent markers at the end of a pass: a component whose changed flag is
 * still true has the flag cleared and is kept, while one whose flag is already false is deleted. A
 * marker therefore survives the run right after its last change and is removed on the next run
 * unless something sets changed again in between.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    public class TransformChangedSystem_Finish : DefaultSystem<EcsWorld>
    {
        EcsFilter<NoFilterData> filter_changedTransformEntities;

        public TransformChangedSystem_Finish(EcsWorld world) : base(world)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            filter_changedTransformEntities = world.Filter<TransformChangedComponent>()
                .End(512);
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entityData in filter_changedTransformEntities)
            {
                var entityId = entityData.Item1;
                ref var changedTransformComponent = ref gworld.GetTransformChangedComponent(entityId);
                if (!changedTransformComponent.changed)
                {
                    gworld.DelTransformChangedComponent(entityId);
                }
                else
                {
                    changedTransformComponent.changed = false;
                }
            }
        }

        public override void Destroy(EcsSystems systems)
        {
        }
    }
}
