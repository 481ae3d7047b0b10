/*
 * Keeps navigation graph cuts in step with entities that have a cut outline and a transform but
 * lack the USE_ZONE_COLOR tag. PreInit builds the filter and turns on its in/out tracking. Each
 * Run cuts the zone graphs for entities that entered the filter and stores the returned id in
 * their component. It then removes the cut by that stored id for entities that left, and finally
 * empties both queues.
 */
using Leopotam.EcsLite;
using Service;
using Service.EntityManager;
using UnityEngine;
using Framework.Services;

namespace Systems
{
    using Components;

    public class NavGraphCutSystem : DefaultSystem<EcsWorld>
    {
        [InjectService]
        private Service.Pathfinding.IPathfindingService pathfindingService = null;

        EcsFilter<NoFilterData> filter;
        FilterInOutData filter_queue;

        public NavGraphCutSystem(EcsWorld world) : base(world)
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
            filter = world.Filter<NavGraphCutComponent>().Inc<TransformComponent>().TagsNotSet(MWATags.USE_ZONE_COLOR).End();
            // Run reads the added and removed lists from this queue object, so it must exist
            // before the first Run.
            filter_queue = filter.EnableInOut(true);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            if (filter_queue.HasEntitiesInNewQueue())
            {
                Service.Pathfinding.IPathfindingService _pathfindingService = pathfindingService;
                foreach (int e in filter_queue.added)
                {
                    TransformComponent tr = gworld.GetTransformComponent(e);
                    ref NavGraphCutComponent cut = ref gworld.GetNavGraphCutComponent(e);

                    // The cutID written here through the ref is the only handle RemoveNavGraphCut
                    // gets later, so it has to land in the stored component and not in a copy.
                    cut.cutID = _pathfindingService.CutNavGraph(tr._position, tr._rotation, cut.outlines, Service.Pathfinding.GraphsToConsider.Zones);
                }
            }

            if (filter_queue.HasEntitiesInRemovedQueue())
            {
                Service.Pathfinding.IPathfindingService _pathfindingService = pathfindingService;
                foreach (int e in filter_queue.removed)
                {
                    NavGraphCutComponent cut = gworld.GetNavGraphCutComponent(e);
                    _pathfindingService.RemoveNavGraphCut(cut.cutID);
                }
            }

            // Clearing after both loops means each entry and exit is handled once; without this,
            // the same entities would be cut or uncut again next frame.
            filter_queue.ClearQueues();
        }
    }
}
