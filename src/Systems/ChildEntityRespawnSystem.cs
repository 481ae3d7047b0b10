/*
 * Watches the vegetation world for child entities that are destroyed, persistent and built. It
 * flags each one's parent with respawnDestroyedChild when that parent is still valid and has a
 * SpawnChildEntityComponent.
 */
using Leopotam.EcsLite;
using Components;
using Data;
using Service.EntityManager;
 
 
 
namespace Systems
{
    public partial class ChildEntityRespawnSystem : DefaultSystem<EZVegetationWorld>
    {
        public ChildEntityRespawnSystem(EZVegetationWorld world) : base(world)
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
            filter = world.Filter<ParentComponent>()
                          .Inc<EntityDefinitionComponent>().Inc<TransformComponent>()
                          .TagsSet(EntityStateTags.destroyed |
                                   EntityStateTags.persistent |
                                   EntityStateTags.built).End(capacity: 512);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var entitySurface in filter)
            {
                var entity = entitySurface.entity;

                ref var parent = ref world.GetParentComponent(entity);

                // The parent is checked for validity before any of its components are read, since
                // the child can refer to an entity that no longer exists.
                if (world.IsEntityValid(parent.parentEntity))
                {
                    if (world.HasSpawnChildEntityComponent(parent.parentEntity))
                    {
                        // Only a tag is set here; nothing is spawned in this system.
                        world.AddTag(parent.parentEntity, EntityStateTags.respawnDestroyedChild);
                    }
                }
                
            }
        }
    }
}
