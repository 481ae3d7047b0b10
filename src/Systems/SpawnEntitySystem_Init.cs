/*
 * Prepares spawner buildings that have no timer yet. It turns the allowed ground type array into a
 * hash set, creates a timer over the default work time that pauses when finished, and tags the
 * building with spawn init for the start stage.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    public partial class SpawnEntitySystem_Init : DefaultSystem<EZEcsWorld>
    {
        public SpawnEntitySystem_Init(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            filterSpawnEntityComponents = world.Filter<SpawnEntityComponent>().Exc<TimerComponent>().End();
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entity in filterSpawnEntityComponents)
            {
                ref var spawnEntityComponent = ref world.GetSpawnEntityComponent(entity);

                // Generate Hash Set for allowed ground types
                spawnEntityComponent.allowedSpawnGroundTypesHashSet = new HashSet<int>(spawnEntityComponent.allowedSpawnGroundTypes.Length);
                // The set is rebuilt from scratch with room for every array entry, and each ground
                // type is stored as its int value.
                for (int i = 0, l = spawnEntityComponent.allowedSpawnGroundTypes.Length; i < l; i++)
                {
                    spawnEntityComponent.allowedSpawnGroundTypesHashSet.Add((int)spawnEntityComponent.allowedSpawnGroundTypes[i]);
                }

                timerService.CreateTimer(0, entity, spawnEntityComponent.defaultWorkTime, true).SetPauseOnFinish(true);
                world.AddTag(entity, TagID.s_SpawnStageInit);
            }
        }
    }
}
