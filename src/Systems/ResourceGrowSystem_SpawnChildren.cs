/*
 * Spawns child entities around parents that have a child request. Run gives parents without one a
 * ChildrenComponent, fills the spawn timer of instant parents, and then advances the timer of
 * timed parents. When the timer reaches spawnTime, it drops dead children and tops the list back
 * up to childCount. New children go at random points on a circle around the parent, only on
 * allowed ground, and are created in the world of their entity type with a parent link. The child
 * request and any instant tag are then cleared.
 */
using System;
using System.Collections.Generic;
using Leopotam.EcsLite;
using UnityEngine;
using Components;
using Service;
using Random = UnityEngine.Random;

namespace Systems
{
    public partial class ResourceGrowSystem_SpawnChildren : EntityManager.DefaultSystem<EZVegetationWorld>
    {
        public ResourceGrowSystem_SpawnChildren(EZVegetationWorld world) : base(world) {}
    
        public override void Destroy(EcsSystems systems)
        {
          
        }
    
        public override void Init(EcsSystems systems)
        {
     
        }
    
        public override void PreInit(EcsSystems systems)
        {
            // Fixed seed, so the sequence of chosen child definitions repeats each time the system
            // is set up; rotations come from UnityEngine.Random instead.
            random = new System.Random(42);
            
            filter_noChildrenButShouldSpawn = world.Filter<SpawnChildEntityComponent>()
                .Exc<ChildrenComponent>()
                .TagsSet(Tags.HAS_CHILD_REQUEST)
                .End();

            filter_instant = world.Filter<SpawnChildEntityComponent>()
                .TagsSet(Tags.HAS_CHILD_REQUEST, Tags.IS_CREATED, Tags.PRECALC_AS_INSTANT)
                .End();
            
            filter = world.Filter<SpawnChildEntityComponent>()
                .Inc<TransformComponent>()
                .TagsSet(Tags.HAS_CHILD_REQUEST, Tags.SPAWN_CHILD_ENTITY)
                .End();
        }
    
        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // Ensures an empty child list exists before the spawn loop counts and appends to it.
            foreach (var idx in filter_noChildrenButShouldSpawn)
            {
                world.AddChildrenComponent(idx).childEntities = new List<int>();
            }
            
            // Filling the timer here means that, if the entity also matches the filter below, the
            // >= check passes on this same tick.
            foreach (var idx in filter_instant)
            {
                ref SpawnChildEntityComponent spawn = ref world.GetSpawnChildEntityComponent(idx);
                spawn.currentSpawnTime = spawn.spawnTime;
            }
            foreach (var idx in filter)
            {
                ref SpawnChildEntityComponent spawn = ref world.GetSpawnChildEntityComponent(idx);
                spawn.currentSpawnTime += deltaTime;
                if (spawn.currentSpawnTime >= spawn.spawnTime)
                {
                    // Reset before spawning, so the next cycle waits a full spawnTime again.
                    spawn.currentSpawnTime = 0;
                    if (spawn.entityDefinitions != null)
                    {   
                        ref ChildrenComponent children = ref world.GetOrAddChildrenComponent(idx);
                        // Walks backwards so RemoveAt does not shift entries that have not been
                        // checked yet.
                        for (int i = children.childEntities.Count - 1; i >= 0; i--)
                        {
                            if (!EcsWorld.IsPackedEntityAlive(children.childEntities[i]))
                            {   
                                children.childEntities.RemoveAt(i);
                            }
                        }
                        
                        Vector3 parentPos = world.GetTransformComponent(idx)._position;

                        int maxIdx = spawn.entityDefinitions.Length;
                        // Only missing children are spawned; childCount 5 with 3 alive gives 2
                        // attempts.
                        int amount = spawn.childCount - children.childEntities.Count;
                        for (int i = 0; i < amount; i++)
                        {
                            // Random.Range with int arguments excludes the maximum, so yaw is a
                            // whole degree from 0 to 359.
                            Quaternion rndRotation = Quaternion.Euler(0, Random.Range(0, 360), 0);    
                            // The point always lies exactly spawnRadius from the parent, in the
                            // rotated forward direction.
                            Vector3 rndPosOffset = rndRotation * new Vector3(0,0,spawn.spawnRadius);
                            Vector3 rndPos = parentPos + rndPosOffset;
                            
                            if (spawn.allowedGroundTypes != null)
                            {
                                var ground = terrainService.GetGroundTypeAtPoint(rndPos);
                                bool isAllowed = false;
                                for (int j = 0; j < spawn.allowedGroundTypes.Length; j++)
                                {
                                    if (spawn.allowedGroundTypes[j] == ground)
                                    {
                                        isAllowed = true;
                                        break;
                                    }
                                }
                                if (!isAllowed)
                                {
                                    // A rejected point uses up one attempt and is not retried in
                                    // this pass, so fewer than amount children may spawn.
                                    continue;
                                }
                            }

                            // Picks a definition uniformly from index 0 to maxIdx-1.
                            var newType = spawn.entityDefinitions[random.Next(maxIdx)];
                            var entityDef = assetService.GetEntityDefinition(newType);
                            var targetWorld = entityManagerService.GetWorldForEntityType(entityDef.ecsEntityType, world.ZoneID);
                            var newEntity = entityManagerService.CreateEntityFromAsset(targetWorld, entityDef, rndPos, rndRotation);

                            children.AddChild(newEntity);
                            // The child lives in the world of its type, so its parent and tags go there.
                            ref var parentCmp = ref ((IGlobalEcsWorld)targetWorld).AddParentComponent(newEntity);
                            // Stores the parent's index in this vegetation world, not in
                            // targetWorld.
                            parentCmp.parentEntity = idx;
                            
                            targetWorld.AddTag(newEntity, Tags.CHILD);
                            if (world.HasTagAll(idx, Tags.PRECALC_AS_INSTANT))
                            {
                                // Children of an instant parent inherit the tag and so skip their
                                // own growth and spawn timers.
                                targetWorld.AddTag(newEntity, Tags.PRECALC_AS_INSTANT);
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("No child definitions found!");
                    }

                    // Dropped after the first cycle so later cycles use the real timer.
                    if (world.HasTagAll(idx, Tags.PRECALC_AS_INSTANT))
                    {
                        world.RemoveTag(idx, Tags.PRECALC_AS_INSTANT);
                    }
                    // One spawn cycle answers the request, even when no definitions exist. The
                    // filter then ignores the entity until a new request is tagged.
                    world.RemoveTag(idx, Tags.HAS_CHILD_REQUEST);
                }
            }
        }
    }
}
