/*
 * Completes a spawn for buildings in stage 1 that match the in-building and constructed tags. It
 * activates the spawned entity if it still exists and moves spawned units to the stored spawn
 * position. It then resets manual production's current element and moves the building's tags from
 * stage 1 to stage-2-finished plus spawn init, ready for another cycle.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.Pathfinding;
using UnityEngine;

namespace Systems
{
    public partial class SpawnEntitySystem_Finish : DefaultSystem<EZEcsWorld>
    {
        public SpawnEntitySystem_Finish(EZEcsWorld world) : base(world)
        { }

        public override void Destroy(EcsSystems systems)
        { }

        public override void PreInit(EcsSystems systems)
        {
            filterSpawnEntityComponents = world.Filter<SpawnEntityComponent>()
                .Inc<FieldOfInfluenceComponent>()
                .TagsSet(TagID.s_SpawnStage1Running | TagID.s_InBuilding | TagID.s_Constructed)
                .End();
        }

        public override void Init(EcsSystems systems)
        { }

        public override void Run(EcsSystems systems, float dt = 0f)
        {
            foreach (var entity in filterSpawnEntityComponents)
            {
                ref SpawnEntityComponent spawnEntityComponent = ref world.GetSpawnEntityComponent(entity);

                // The spawned entity may have been destroyed meanwhile, so it is checked through
                // its packed handle, and its own world is resolved from that handle.
                if (EcsWorld.IsPackedEntityAlive(spawnEntityComponent.spawnEntity))
                {
                    EcsWorld spawnEntityWorld = EcsWorld.GetPackedWorld(spawnEntityComponent.spawnEntity, true);

                    spawnEntityWorld.AddTag(spawnEntityComponent.spawnEntity, TagID.s_Active);

                    if (EcsEntityType.IsUnit(spawnEntityWorld, spawnEntityComponent.spawnEntity))
                    {
                        // Units are placed by the unit service over the inter-area graph, and
                        // their transform is flagged as changed on the inter world.
                        // currentSpawnPosition must hold a value here.
                        unitService.MoveUnit(spawnEntityComponent.spawnEntity, spawnEntityComponent.currentSpawnPosition.Value, GraphsToConsider.InterArea);
                        entityManager.GetInterWorld().GetOrAddChangedComponent(spawnEntityComponent.spawnEntity).MarkAsChanged(StateChange.Transform);
                    }
                }

                if (world.HasManualProductionComponent(entity))
                {
                    world.GetManualProductionComponent(entity).currentElementInitialized = false;
                }

                world.AddTag(entity, TagID.s_SpawnStageInit);
                world.RemoveTag(entity, TagID.s_SpawnStage1Running);
                world.AddTag(entity, TagID.s_SpawnStage2Finished);
                // The spawn position is cleared once used, so the next spawn needs a new one.
                spawnEntityComponent.currentSpawnPosition = null;
            }
        }

        private Vector3 GetRandomPointInCircle(Vector3 center, float r)
        {
            Vector2 randPoint = Random.insideUnitCircle * r;
            return center + new Vector3(randPoint.x, 0f, randPoint.y);
        }
    }
}
