/*
 * Starts a spawn for each production building that is initialized, not producing, and not already
 * in spawn stage 1. It picks the next entity definition from possibleEntitySpawns, creates that
 * entity in the world for its type, and places and scales it. It then starts the building's timer
 * for the work time. Moving the building from spawn init to stage 1 running takes it out of this
 * filter and into the finish system's.
 */
using System;
using Components;
using Data;
using Leopotam.EcsLite;
using Service.Asset;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    public partial class SpawnEntitySystem_Start : DefaultSystem<EZEcsWorld>
    {
        public SpawnEntitySystem_Start(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            filterSpawnEntityComponents = world.Filter<SpawnEntityComponent>()
                .Exc<ResourceRequirementsComponent>()
                .TagsSet(TagID.s_Init | TagID.s_HasProduction)
                .TagsNotSet(TagID.s_Production | TagID.s_SpawnStage1Running)
                .End();
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entity in filterSpawnEntityComponents)
            {
                ref var spawnEntityComponent = ref world.GetSpawnEntityComponent(entity);

                // An out-of-range index is reset to 0 before use, so a shorter spawn list is never
                // indexed past its end.
                if (spawnEntityComponent.currentDefintionID >= spawnEntityComponent.possibleEntitySpawns.Length)
                {
                    spawnEntityComponent.currentDefintionID = 0;
                    Debug.LogWarning($"SpawnEntity: currentDefinitionID[{spawnEntityComponent.currentDefintionID}] >= length[{spawnEntityComponent.possibleEntitySpawns.Length}]! Entity:[{DebugHelper.instance.GetDebugInfo(entity)}]");
                }

                int definitionID = spawnEntityComponent.possibleEntitySpawns[spawnEntityComponent.currentDefintionID].entityDefinitionID;
                EntityDefinition entityDefinition = assetService.GetEntityDefinition(definitionID);

                // Without manual production, the index advances round-robin after the current
                // choice is read: with 3 entries, index 2 is used and the next is 0. With manual
                // production the index is left as it is.
                if (!world.HasManualProductionComponent(entity))
                {
                    // next production is decided down here, because conditional switches were made in "target check"
                    spawnEntityComponent.currentDefintionID++;
                    if (spawnEntityComponent.currentDefintionID >= spawnEntityComponent.possibleEntitySpawns.Length)
                    {
                        spawnEntityComponent.currentDefintionID = 0;
                    }
                }

                EcsWorld entityWorld = entityManager.GetWorldForEntityType(entityDefinition.ecsEntityType, world.ZoneID);
                int spawn = entityManager.CreateEntityFromAsset(entityWorld, entityDefinition, false);
                spawnEntityComponent.spawnEntity = spawn;

                IGlobalEcsWorld globalEcsWorld = (IGlobalEcsWorld)entityWorld;
                ref var transform = ref globalEcsWorld.GetTransformComponent(spawn);

                // Spawns at the building centre get scale 1 and no rotation change. Otherwise
                // currentSpawnPosition must hold a value, and the entity gets a random yaw from 0
                // to 360 degrees and a uniform scale from 0.8 to 1.2.
                if (spawnEntityComponent.spawnAtBuildingCenter)
                {
                    var entityTransform = world.GetTransformComponent(entity);
                    transform.SetPosition(spawn, entityTransform._position, globalEcsWorld);
                    transform.SetUniformScale(spawn, 1.0f, globalEcsWorld);
                }
                else
                {
                    Vector3 position = spawnEntityComponent.currentSpawnPosition.Value;
                    transform.SetPosition(spawn, position, globalEcsWorld);

                    Quaternion rotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f);
                    transform.SetRotation(spawn, rotation, globalEcsWorld);
                    transform.SetUniformScale(spawn, .8f + UnityEngine.Random.Range(0f, 0.4f), globalEcsWorld);
                }

                world.AddTag(entity, TagID.s_SpawnStage1Running);
                world.RemoveTag(entity, TagID.s_SpawnStageInit);

                // A positive workTime in the definition's BuildingCostsComponent replaces the
                // building's default work time.
                float buildingWorkTime = spawnEntityComponent.defaultWorkTime;
                if (entityDefinition.GetComponent(out BuildingCostsComponent buildingCostsComponent) && buildingCostsComponent.workTime > 0)
                {
                    buildingWorkTime = buildingCostsComponent.workTime;
                }

                ref var timerComponent = ref world.GetTimerComponent(entity);
                // The timer receives the full work time and that time less LastExtraTime: with a
                // work time of 10 and LastExtraTime 1.5, it receives 10 and 8.5.
                timerComponent.Init(buildingWorkTime, buildingWorkTime - timerComponent.LastExtraTime, true);
                // The create-timer tag is cleared because the timer was just initialized here.
                world.RemoveTag(entity, TagID.s_CreateTimer);
                world.MarkDirtySpawnEntityComponent(entity);
            }
        }
    }
}
