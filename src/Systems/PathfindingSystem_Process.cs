/*
 * Moves entities along their path node lists each frame. Entities whose path became ready start at
 * node 1 and get the MOVING tag. Entities carrying MOVING, plus any extra tags given to the
 * constructor, step toward the current node in the xz plane at speed times deltaTime, may snap
 * their height to the terrain, turn toward the direction of travel, and then advance to the next
 * node or finish. Finishing, including a path with fewer than two nodes, tags the entity
 * PATH_TARGET_REACHED and drops MOVING. A StopPathfinderComponent clears MOVING and is consumed in
 * the same Run.
 */
using Framework.Services;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    using Components;

    public class PathfindingSystem_Process : DefaultSystem<EcsWorld>
    {
        [InjectService]
        private Service.Terrain.ITerrainService terrainService = null;

        EcsFilter<NoFilterData> filter_newPath;
        protected EcsFilter<NoFilterData> filter_move;
        EcsFilter<NoFilterData> filter_stopPathfinding;

        protected bool snapToTerrain;
        private ulong moveFilterTags;

        /// <summary>
        /// moveFilterTags is OR-ed with MOVING in PreInit, so it must be given here before PreInit
        /// runs; with the default 0 the move filter needs only MOVING.
        /// </summary>
        public PathfindingSystem_Process(EcsWorld world, ulong moveFilterTags = 0) : base(world)
        {
            this.moveFilterTags = moveFilterTags;
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {
            // A global switch that is checked together with the per-node flag copied into each
            // pathfinder; height snapping happens only when both are true.
            snapToTerrain = true;
        }

        public override void PreInit(EcsSystems systems)
        {
            filter_newPath = world.Filter<OnPathReadyComponent>().Inc<PathfinderComponent>().Inc<PathComponent>().Inc<TransformComponent>().End();
            // The mask combines MOVING with the extra tags, so an entity is moved only if it
            // carries all of them.
            filter_move = world.Filter<PathfinderComponent>().Inc<PathComponent>().Inc<TransformComponent>().TagsSet(MWATags.MOVING | moveFilterTags).End();
            filter_stopPathfinding = world.Filter<StopPathfinderComponent>().End();
        }

        public void SetPathfinderCurrentDirection(ref PathfinderComponent pathfinder, Vector3 newDirection)
        {
            newDirection = Vector3.Normalize(newDirection);
            pathfinder.currentDirection = newDirection;
        }

        /// <summary>
        /// Copies node nodeID and its snap flag into the pathfinder and aims it from the current
        /// position; nodeID must be a valid index into both path lists.
        /// </summary>
        public void SetNextNode(ref PathfinderComponent pathfinder, ref PathComponent path, ref TransformComponent transform, int nodeID)
        {
            pathfinder.currentNodeIndex = nodeID;
            pathfinder.currentNode = path.nodes[nodeID];
            pathfinder.snapToTerrain = path.snapToTerrain[nodeID];
            SetPathfinderCurrentDirection(ref pathfinder, pathfinder.currentNode - transform._position);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // START NEW PATH
            foreach (var (index, _) in filter_newPath)
            {
                // Only read here; nodes and snapToTerrain are lists indexed together.
                PathComponent path = gworld.GetPathComponent(index);

                if (path.nodes.Count < 2) // ghost nodes are not counted, real nodes start at index 1
                {
                    OnTargetReached(index);
                    // This continue skips only this entity, so the other new paths, the move loop
                    // and the stop loop still run this frame.
                    continue; // No nodes present -= path has ended.
                }
                TransformComponent t = gworld.GetTransformComponent(index);
                ref PathfinderComponent pathfinder = ref gworld.GetPathfinderComponent(index);

                // Index 1 is the first real node: for nodes [start, A, B] the entity heads to A
                // first.
                SetNextNode(ref pathfinder, ref path, ref t, 1);

                // Removing the ready marker keeps the entity out of filter_newPath next frame, so
                // the path is not restarted from node 1.
                gworld.DelOnPathReadyComponent(index);
                
                // MOVING is what makes the entity match filter_move.
                world.AddTag(index, MWATags.MOVING);
            }

            // MOVE ALONG PATH
            foreach (var (index, _) in filter_move)
            {
                PathComponent path = gworld.GetPathComponent(index);
                ref PathfinderComponent pathfinder = ref gworld.GetPathfinderComponent(index);

                // An index past the end skips movement entirely; the entity keeps MOVING and is
                // not finished here.
                if (pathfinder.currentNodeIndex >= path.nodes.Count)
                {
                    continue;
                }

                ref TransformComponent t = ref gworld.GetTransformComponent(index);

                // Squared distance over x and z only, so height differences never count toward
                // reaching a node.
                float distToNode = Vector2.SqrMagnitude(new Vector2(t._position.x - pathfinder.currentNode.x, t._position.z - pathfinder.currentNode.z));
                bool pointReached = false;

                // Example: speed 4 and deltaTime 0.5 give a 2-unit step; with distToNode 3 (about
                // 1.73 units away), 4 >= 3, so the step shrinks to 1.73 and the node counts as
                // reached.
                float stepLength = pathfinder.speed * deltaTime;
                // we moveXYVector, where z = y, which is why pathfindingdSpeed is multiplied here like this.
                if (stepLength * stepLength >= distToNode)
                {
                    stepLength = Mathf.Sqrt(distToNode);
                    pointReached = true;
                }

                // The stored direction is normalized over all three axes, so when it has a
                // vertical part the horizontal advance is shorter than stepLength.
                Vector3 newPosition = t._position + (new Vector3(pathfinder.currentDirection.x, pathfinder.currentDirection.y, pathfinder.currentDirection.z)).normalized * stepLength;

                // check to prevent overshoot - one frame perfect, then wobbling
                if (!pointReached && Vector2.SqrMagnitude(new Vector2(newPosition.x - pathfinder.currentNode.x, newPosition.z - pathfinder.currentNode.z)) > distToNode)
                {
                    // If the step would leave the entity farther from the node than before, it has
                    // passed it, so it is placed exactly on the node.
                    pointReached = true;
                    newPosition = pathfinder.currentNode;
                }

                // Only y is replaced, with the terrain height at the new x and z; this runs after
                // the overshoot clamp may have set the exact node position.
                if (snapToTerrain && pathfinder.snapToTerrain)
                {
                    newPosition.y = terrainService.GetPosition(new Vector2(newPosition.x, newPosition.z)).y;
                }

                t.SetPosition(index, newPosition, gworld);
                // Recomputing the direction from the new position corrects drift each frame; on
                // the node the difference is zero, and Unity's Normalize then returns a zero
                // vector.
                SetPathfinderCurrentDirection(ref pathfinder, pathfinder.currentNode - newPosition);

                // rotate along path
                Vector3 direction = pathfinder.currentDirection;
                // With rotate2DOnly the pitch is dropped, so the entity only turns around the
                // vertical axis.
                if (pathfinder.rotate2DOnly)
                {
                    direction.y = 0; // rotation only in xz
                    direction = Vector3.Normalize(direction);
                }

                // A zero or purely vertical direction gives no usable LookRotation, so the current
                // rotation is kept.
                if (!(direction.x == 0 && direction.z == 0))
                {
                    // RotateTowards limits the turn to turnSpeed degrees per second times
                    // deltaTime.
                    t.SetRotation(index, Quaternion.RotateTowards(t._rotation, Quaternion.LookRotation(direction, Vector3.up), deltaTime * pathfinder.turnSpeed), gworld);
                }

                if (pointReached)
                {
                    // The next node is set in the same frame the current one is reached, so the
                    // next Run steps toward it; after the last node OnTargetReached runs instead.
                    if (pathfinder.currentNodeIndex + 1 < path.nodes.Count)
                    {
                        SetNextNode(ref pathfinder, ref path, ref t, pathfinder.currentNodeIndex + 1);
                    }
                    else
                    {
                        OnTargetReached(index);
                    }
                }
            }

            // This loop runs after moving, so an entity stopped this frame still moves once before
            // losing MOVING.
            foreach (var (index, _) in filter_stopPathfinding)
            {
                world.RemoveTag(index, MWATags.MOVING);
                gworld.DelStopPathfinderComponent(index);
            }
        }

        /// <summary>
        /// Shared end of a path: it clears any pending ready marker so an empty path is not
        /// processed again, sets PATH_TARGET_REACHED, which PatrolSystem_Process filters on, and
        /// drops MOVING so the move filter lets the entity go.
        /// </summary>
        private void OnTargetReached(int entity)
        {
            gworld.DelOnPathReadyComponentIfPresent(entity);

            world.AddTag(entity, MWATags.PATH_TARGET_REACHED);
            if (world.HasTagAll(entity, MWATags.MOVING))
                world.RemoveTag(entity, MWATags.MOVING);
        }
    }
}
