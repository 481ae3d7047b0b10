/*
 * Starts a spline movement of an interactable along a path of nodes stored relative to the POI.
 * ExecuteStartLogic reads the direction from an optional expedition variable and converts the path
 * to world space with TransformPath. It then searches the path segments for the one the object
 * currently lies on, which gives its starting node index. Explorers standing on the object's
 * walkable graph and the listed child objects are recorded with offsets in the object's local
 * frame. Everything is handed over by writing it into the moving-interactable component on the
 * object's entity; this class moves nothing itself. Nothing is written when the object lies on no
 * segment, and forced execution skips the event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using Framework.Services;
using Service.GraphLogic.POIGraph;
using Service.GraphLogic;
using Service.EntityManager;
using Service.POI;
using Service.Asset;

using SharedData.Data.Expeditions;
using MathHelpers = Utils.MathHelpers;
using Service.ExpeditionInput;
using Service.Expedition;
using Service.ExpeditionPathfinding;
using Transform = Graph.POIGraph.Data.Transform;

namespace Service.GraphLogic.POIGraph.Events
{
    public class MoveObjectActiveEventImpl : POIEventImpl<Graph.POIGraph.Events.MoveObjectActiveEvent>
    {
        [InjectService] private IPOIService poiService;
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IGraphLogicService graphLogicService;
        [InjectService] private IExpeditionPathfindingService expeditionPathfindingService;
        [InjectService] private IExpeditionInputService expeditionInputService;
        [InjectService] private IExpeditionService expeditionService;

        public MoveObjectActiveEventImpl()
        {
            // Set after the base constructor runs, so Start and End do nothing for this event when
            // called with forceExecution, and the object stays where it is.
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            int movingObjectEntity = activeExpedition.expeditionMetaData.GetEntityByInteractableID(data.movingObject);

            bool movingForward;
            // An empty or whitespace variable name always means forward. Otherwise a stored value
            // of 1 or more moves forward, and 0 or less moves backward.
            if (string.IsNullOrWhiteSpace(data.movingForwardVariable))
            {
                movingForward = true;
            }
            else
            {
                int movingForwardIndex = activeExpedition.expeditionMetaData.
                    GetLocalVariableValue(data.movingForwardVariable);

                movingForward = movingForwardIndex > 0;
            }

            var interWorld = entityManager.GetInterWorld();

            // Only the position and rotation are read from this component, and they are copied
            // below as the start pose.
            ref var movingObjectTransformComponent = ref interWorld.GetTransformComponent(movingObjectEntity);

            var transformedPath = TransformPath(interWorld, activeExpedition);

            Vector3 startPosition = movingObjectTransformComponent._position;
            Quaternion startRotation = movingObjectTransformComponent._rotation;

            int? splineIndex = null;

            // The path must hold at least one node. With an empty list lastIndex becomes -1 and
            // the indexing below throws.
            int lastIndex = transformedPath.Count - 1;
            // Segments are tested as A→B, with A starting at the last node, so the first pass
            // checks the closing segment from the last node back to node 0. Example with nodes P0,
            // P1, P2: i=0 tests P2→P0, i=1 tests P0→P1 and i=2 tests P1→P2.
            Transform A = transformedPath[lastIndex];

            for (int i = 0, count = transformedPath.Count; i < count; ++i)
            {
                var realIndex = i;
                var nextTransform = transformedPath[realIndex];
                var B = nextTransform.position;

                float t = 0f;
                bool hit;

                // A segment whose two nodes share a position is a rotation-only step. The start
                // pose matches it when the object sits on that position and its rotation lies on
                // the arc between the two node rotations. That holds when the angle from A to
                // start plus the angle from start to B equals the angle from A to B within 0.15
                // degrees.
                if (A.position == B)
                {
                    //If the rotations are the same there is no point in attacking towards the current node.
                    //Still have to check for splines with the same points but different rotations.
                    var quatA = Quaternion.Euler(A.rotation);
                    var quatB = Quaternion.Euler(nextTransform.rotation);

                    var diff = Quaternion.Angle(quatA, quatB);
                    var diff1 = Quaternion.Angle(quatA, startRotation);
                    var diff2 = Quaternion.Angle(startRotation, quatB);
                    var sum = diff1 + diff2;
                    hit = Math.Abs(diff - sum) < 0.15f && startPosition == B;

                    // Forward rejects a rotation already equal to B's, and backward rejects one
                    // equal to A's. An object resting at the end of the arc in its direction of
                    // travel is therefore not counted as lying on this segment.
                    if (movingForward)
                    {
                        hit &= (startRotation != quatB);
                    }
                    else
                    {
                        hit &= (startRotation != quatA);
                    }
                }
                else
                {
                    // For a moving segment only the parameter t of the closest point along A→B is
                    // used, not the distance to the line. Forward accepts t in [0,1) and backward
                    // accepts t in (0,1]. An object exactly on a node therefore belongs to the
                    // segment that leaves it in the direction of travel.
                    MathHelpers.ClosestPointOnLine(ref A.position, ref B, ref startPosition, ref t);
                    hit = movingForward ? (t >= 0f) && (t < 1f) : (t > 0f) && (t <= 1f);
                }
                // On a miss, A advances to the current node, so the next pass tests the segment
                // that starts there.
                if (!hit)
                {
                    lastIndex = i;
                    A = transformedPath[lastIndex];
                }
                else
                {
                    //forward and backwards start at opposite ends of the array, so one is i (the lower index) and the other realIndex (the higher index)
                    if (movingForward)
                    {
                        // The stored index is the node being moved toward: B's index when going
                        // forward and A's index when going backward. Example: an object halfway
                        // along P0→P1 gives 1 forward and 0 backward.
                        splineIndex = realIndex;
                        break;
                    }
                    else
                    {
                        splineIndex = lastIndex;
                        break;
                    }
                }
            }

            // No segment matched the current pose, so no movement component is written.
            if (splineIndex == null) return;

            // The map is keyed by entity, so Add throws if an entity is listed twice or is both an
            // explorer on the graph and a listed child object.
            var movedChildEntities = new Dictionary<int, Transform>();
            // Explorers are carried along only when the moving object has its own walkable graph.
            if (activeExpedition.recastGraphIndexPerInteractable.TryGetValue(data.movingObject, out var recastGraphIndex))
            {
                for (int i = 0, count = activeExpedition.explorerEntities.Count; i < count; i++)
                {
                    int explorerEntity2 = activeExpedition.explorerEntities[i];

                    if (!expeditionPathfindingService.IsEntityOnGraph(explorerEntity2, recastGraphIndex)) continue;

                    ref var explorerEntity2Position = ref interWorld.GetTransformComponent(explorerEntity2);

                    // Position and rotation are both stored relative to the object's start pose,
                    // in its local frame.
                    var offsetFromCharacter = MathHelpers.ConvertToLocalSpace(startPosition, startRotation, explorerEntity2Position._position);

                    movedChildEntities.Add(explorerEntity2, new Transform
                    {
                        position = offsetFromCharacter,
                        rotation = (Quaternion.Inverse(startRotation) * explorerEntity2Position._rotation).eulerAngles,
                    });

                    // Deselect entity if it was selected to prevent issue where selecting a new target during the spline movement throws an exception
                    expeditionInputService.DeselectEntity(explorerEntity2);
                    // Besides being deselected, each carried explorer is made unselectable here.
                    expeditionInputService.SetEntitySelectable(explorerEntity2, false);
                }
            }

            // Listed child objects are recorded the same way, whether or not the object has a
            // walkable graph.
            for (int i = 0, count = data.movingChildObjects.Count; i < count; ++i)
            {
                var childObjectName = data.movingChildObjects[i];
                var childEntityId = activeExpedition.expeditionMetaData.GetEntityByInteractableID(childObjectName);
                ref var childEntityTransformComponent = ref interWorld.GetTransformComponent(childEntityId);
                var offsetFromCharacter = MathHelpers.ConvertToLocalSpace(startPosition, startRotation, childEntityTransformComponent._position);
                movedChildEntities.Add(childEntityId, new Transform
                {
                    position = offsetFromCharacter,
                    rotation = (Quaternion.Inverse(startRotation) * childEntityTransformComponent._rotation).eulerAngles,
                });
            }

            // GetOrAdd reuses an existing component, so starting again overwrites the settings
            // already on it.
            ref var movingPOIInteractableComponent = ref interWorld.GetOrAddMovingPOIInteractableComponent(movingObjectEntity);
            movingPOIInteractableComponent.movingForward = movingForward;
            movingPOIInteractableComponent.stopAtNode = data.stopAtNode;
            movingPOIInteractableComponent.loop = data.loop;
            // The stored path is the world-space copy, so it is fixed to where the POI stood when
            // the event started.
            movingPOIInteractableComponent.path = transformedPath;
            movingPOIInteractableComponent.speed = data.speed;
            movingPOIInteractableComponent.rotationSpeed = data.rotationSpeed;
            movingPOIInteractableComponent.currentNodeIndex = splineIndex.Value;
            movingPOIInteractableComponent.triggerIndexRanges = data.triggerIndexRanges;
            movingPOIInteractableComponent.childObjects = movedChildEntities;
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
        }

        /// <summary>
        /// Returns a new list with each node converted from POI-local to world space. The position
        /// is rotated by the POI rotation and then offset by the POI position, and the node
        /// rotation is composed after the POI rotation. Example: a POI at (10,0,0) turned 90° about
        /// Y maps a node at (1,0,0) to (10,0,-1).
        /// </summary>
        private List<Transform> TransformPath(Components.EZInterWorld interWorld, ActiveExpedition activeExpedition)
        {
            ref var ingamePOITransformComponent = ref interWorld.GetTransformComponent(activeExpedition.expeditionMetaData.entity);
            // Clone list to not edit data from the scriptable objects

            var path = new List<Transform>(data.path);
            for (int loop = 0, count = path.Count; loop < count; ++loop)
            {
                var transform = path[loop];
                path[loop] = new Transform
                {
                    position = ingamePOITransformComponent._rotation * transform.position + ingamePOITransformComponent._position,
                    rotation = (ingamePOITransformComponent._rotation * Quaternion.Euler(transform.rotation)).eulerAngles
                };
            }
            return path;
        }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity,
            GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
