/*
 * Detaches spawned children from their parent once the parent carries SPAWN_CHILD_COMPLETED: each
 * child still alive has its ParentComponent removed. The filter does not drop the tag, so this
 * repeats every tick while the tag stays set. The HasParentComponent check makes those repeats do
 * nothing.
 */
using Leopotam.EcsLite;
using UnityEngine;
using UnityEngine.UI;
using Components;
using Service;

namespace Systems
{
    public partial class ResourceGrowSystem_Finish : EntityManager.DefaultSystem<EZVegetationWorld>
    {
        public ResourceGrowSystem_Finish(EZVegetationWorld world) : base(world) {}
    
        public override void Destroy(EcsSystems systems)
        {
          
        }
    
        public override void Init(EcsSystems systems)
        {
     
        }
    
        public override void PreInit(EcsSystems systems)
        {
            filter = world.Filter<SpawnChildEntityComponent>()
                .Inc<ChildrenComponent>()
                .TagsSet(Tags.SPAWN_CHILD_COMPLETED)
                .End();
        }
    
        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var idx in filter)
            {
                ref ChildrenComponent children = ref world.GetChildrenComponent(idx);
                for (int i = 0; i < children.childEntities.Count; i++)
                {
                    var cIdx = children.childEntities[i];
                    // Dead entries are skipped rather than removed from the list.
                    if (EcsWorld.IsPackedEntityAlive(cIdx))
                    {
                        if (world.HasParentComponent(cIdx))
                        {
                            world.DelParentComponent(cIdx);
                        }
                    }
                }
            }
        }
    }
}
