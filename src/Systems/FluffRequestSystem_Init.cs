/*
 * Gives each entity that has a fluff path, a transform and the 1ul tag a FluffRequestComponent
 * with empty settler, pending-request and on-site lists and a settler limit. Adding the component
 * excludes the entity from this filter afterwards, so each entity is set up once.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    public class FluffRequestSystem_Init : DefaultSystem<EZEcsWorld>
    {
        private EcsFilter<NoFilterData> filter_buildingsWithoutFluffComponent;

        public FluffRequestSystem_Init(EZEcsWorld world) : base(world)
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
            filter_buildingsWithoutFluffComponent = world.Filter<TransformComponent>().Inc<FluffPathComponent>()
                .Exc<FluffRequestComponent>().TagsSet(1ul).End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var (entityWithFluffPath, _) in filter_buildingsWithoutFluffComponent)
            {
                ref var fluffRequestComponent = ref world.AddFluffRequestComponent(entityWithFluffPath);

                // Each entity gets fresh lists, so no two components share a list.
                fluffRequestComponent.settlers = new List<int>();

                fluffRequestComponent.pendingRequests = new List<int>();

                fluffRequestComponent.settlersOnSite = new List<int>();

                if (world.HasWorkersComponent(entityWithFluffPath))
                {
                    ref var entityPathFluffComponent = ref world.GetFluffPathComponent(entityWithFluffPath);
                    var entityWorkersComponent = world.GetWorkersComponent(entityWithFluffPath);
                    // The limit is the smaller of the worker capacity and the number of paths: 4
                    // workers and 2 paths give 2, and zero paths give 0.
                    fluffRequestComponent.maxSettlers =
                        Mathf.Min(entityWorkersComponent.maxWorkerAmount, entityPathFluffComponent.paths.Length);
                }
                else
                {
                    // An entity without workers is allowed a single settler.
                    fluffRequestComponent.maxSettlers = 1;
                }
            }
        }
    }
}
