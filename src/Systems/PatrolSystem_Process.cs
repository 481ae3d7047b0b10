/*
 * Sends patrolling entities to their next waypoint once their path reports PATH_TARGET_REACHED.
 * For each such entity it advances the waypoint index. At the end of the list it wraps to 0 for a
 * looping patrol, or otherwise stops the patrol through the unit service. It then marks the patrol
 * component dirty and requests an inter-area path from the current position to the new waypoint.
 */
using Framework.Services;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    using Components;

    public class PatrolSystem_Process : DefaultSystem<EcsWorld>
    {
        [InjectService]
        private Service.Pathfinding.IPathfindingService pathfindingService = null;
        [InjectService]
        private Service.Unit.IUnitService unitService = null;

        EcsFilter<NoFilterData> filter_newWaypoint;

        public PatrolSystem_Process(EcsWorld world) : base(world)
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
            filter_newWaypoint = world.Filter<PatrolComponent>().Inc<PathComponent>().Inc<TransformComponent>().TagsSet(MWATags.PATH_TARGET_REACHED).End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var (index, _) in filter_newWaypoint)
            {
                ref PatrolComponent patrol = ref gworld.GetPatrolComponent(index);
                TransformComponent tr = gworld.GetTransformComponent(index);

                // The waypoint just reached sits at the old index. Example: with three waypoints,
                // index 2 becomes 3, which equals Length, so a looping patrol goes back to 0.
                patrol.currentWaypointIndex++;
                // handle next index
                if (patrol.currentWaypointIndex == patrol.waypoints.Length)
                {
                    if (patrol.loopPatrol)
                        patrol.currentWaypointIndex = 0;
                    else
                    {
                        unitService.StopPatrol(index);
                        return;
                    }
                }

                // The patrol component is marked dirty only after the index is final, that is,
                // after any wrap.
                gworld.MarkDirtyPatrolComponent(index);

                // request new path
                UnityEngine.Vector3 target = patrol.waypoints[patrol.currentWaypointIndex];
                // The request names this entity as a unit seeker and uses the inter-area graphs,
                // starting from the entity's current position.
                pathfindingService.RequestPath(tr._position, target, new Service.Pathfinding.IPathfindingService.PathRequestData(index, Service.Pathfinding.IPathfindingService.PathRequestData.SeekerType.Unit, null, null), Service.Pathfinding.GraphsToConsider.InterArea, false);
            }
        }
    }
}
