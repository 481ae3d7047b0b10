/*
 * Counts down a timer on each POI that has a resource production component and spawns that POI's
 * current-stage resources when it drops below zero. POIs whose caps are all reached are skipped.
 */
using Components;
using Leopotam.EcsLite;
using Service;
using Service.EntityManager;
using Service.POI;
using Utils;

namespace Systems.POIs
{
    public partial class POIResourceProductionSystem : DefaultSystem<EZInterWorld>
    {
        public POIResourceProductionSystem(EZInterWorld world) : base(world)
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
            resourceProductionPOIs = world
                .Filter<POIResourceProductionComponent>()
                .End(512);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var go in resourceProductionPOIs)
            {
                var entity = go.Item1;
                ref var component = ref world.GetPOIResourceProductionComponent(entity);
                // POIs with every cap reached neither count down nor get marked dirty.
                if (component.allMaxCapsReached)
                    continue;
                
                component.timeUntilNextSpawn -= deltaTime;
                if (component.timeUntilNextSpawn < 0)
                {
                    ExpeditionMetaData expeditionMetaData = poiService.GetPOI(entity);
                    expeditionMetaData.SpawnCurrentProductionStageResources();
                    // The interval is added to the remaining time rather than replacing it, so any
                    // overshoot carries over. For example, a timer at -0.2 with a 5 second
                    // interval restarts at 4.8. There is at most one spawn per POI per frame, even
                    // when deltaTime is longer than the interval.
                    component.timeUntilNextSpawn += expeditionMetaData.GetCurrentResourceProductionInterval();
                }
                world.MarkDirtyPOIResourceProductionComponent(entity);
            }
        }
    }
}
