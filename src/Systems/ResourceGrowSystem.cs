/*
 * Grows vegetation entities by scaling their transform over time. Run first prepares newly created
 * entities, giving them a starting grow time and the IS_PREPARED tag. It then advances prepared
 * entities that also carry SPAWN_CHILD_ENTITY, scaling them by the fraction of growTime reached.
 * At full growth it sets scale 1, raises a child-spawn request if the entity can spawn children,
 * and removes the GrowComponent and IS_PREPARED so growth ends.
 */
using Leopotam.EcsLite;
using UnityEngine;
using Components;
using Service;
using Random = UnityEngine.Random;
using System;
using Service.ZoneInventory;

namespace Systems
{
    public partial class ResourceGrowSystem : EntityManager.DefaultSystem<EZVegetationWorld>
    {
        public ResourceGrowSystem(EZVegetationWorld world) : base(world) {}
    
        public override void Destroy(EcsSystems systems)
        {
          
        }
    
        public override void Init(EcsSystems systems)
        {
     
        }
    
        public override void PreInit(EcsSystems systems)
        {
            // Created but not yet prepared; adding IS_PREPARED in Run takes an entity out of this
            // filter after one pass.
            filter_created = world.Filter<GrowComponent>()
                .TagsSet(Tags.IS_CREATED)
                .TagsNotSet(Tags.IS_PREPARED)
                .End();
            
            filter_grow = world.Filter<GrowComponent>()
                .Inc<TransformComponent>()
                .TagsSet(Tags.IS_PREPARED, Tags.SPAWN_CHILD_ENTITY, Tags.IS_CREATED)
                .End();
        }
    
        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var idx in filter_created)
            {
                ref GrowComponent grow = ref world.GetGrowComponent(idx);
                if (world.HasTagAll(idx, Tags.PRECALC_AS_INSTANT))
                {
                    // Instant entities start fully grown, so the grow loop finishes them at once.
                    grow.currentGrowTime = grow.growTime;
                }
                else
                {
                    // initialGrowValue is a fraction of growTime; 0.25 with growTime 8 starts at 2
                    // seconds, i.e. scale 0.25.
                    grow.currentGrowTime = grow.initialGrowValue * grow.growTime;
                }
                world.AddTag(idx, Tags.IS_PREPARED);
            }
            
            foreach (var idx in filter_grow)
            {
                ref GrowComponent grow = ref world.GetGrowComponent(idx);
                ref TransformComponent transform = ref world.GetTransformComponent(idx);
                
                grow.currentGrowTime += deltaTime;
                if (grow.currentGrowTime >= grow.growTime)
                {
                    transform.SetUniformScale(idx, 1, world);
                    if (world.HasSpawnChildEntityComponent(idx))
                    {
                        world.AddTag(idx, Tags.HAS_CHILD_REQUEST);
                    }
                    // Removing GrowComponent drops the entity from both filters, so completion
                    // runs only once.
                    world.DelGrowComponent(idx);
                    world.RemoveTag(idx, Tags.IS_PREPARED);
                }
                else
                {
                    // For example, currentGrowTime 3 of growTime 12 gives scale 0.25.
                    transform.SetUniformScale(idx, grow.currentGrowTime / grow.growTime, world);
                }
            }
        }
    }
}
