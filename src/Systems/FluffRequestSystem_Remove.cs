/*
 * Deletes every pending fluff request of each entity tagged for destruction, using this world's
 * zone. This repeats every frame while the entity still matches the filter.
 */
using Components;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    public partial class FluffRequestSystem_Remove : DefaultSystem<EZEcsWorld>
    {
        public FluffRequestSystem_Remove(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void Init(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void PreInit(Leopotam.EcsLite.EcsSystems systems)
        {
            // The filter requires a transform, a fluff request component and the destruction tag
            // together.
            filter_buildingsMarkedForDestruction = world.Filter<TransformComponent>()
                                                 .Inc<FluffRequestComponent>()
                                                 .TagsSet(TagManager.MARKED_FOR_DESTRUCTION_TAG)
                                                 .End(512);
        }

        public override void Run(Leopotam.EcsLite.EcsSystems systems, float deltaTime = 0f)
        {
            int zoneID = world.ZoneID;
            foreach ((int entity, _) in filter_buildingsMarkedForDestruction)
            {
                FluffRequestComponent fluffRequestComp = world.GetFluffRequestComponent(entity);
                for (int i = 0; i < fluffRequestComp.pendingRequests.Count; i++)
                {
                    fluffRequestService.DeleteBuildingFluffRequest(zoneID, fluffRequestComp.pendingRequests[i]);
                }
            }
        }
    }
}
