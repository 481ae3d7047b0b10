/*
 * Moves an interactable instantly between a start pose and a target pose, both expressed relative
 * to the POI. ExecuteStartLogic compares the object's current pose with the target and with a
 * start pose saved in the event data, then decides where the object goes. On the first move it
 * saves the start pose. It then sets the object's position and rotation and informs the expedition
 * service. Explorers standing on the object's walkable graph are translated by the same amount. An
 * object already at its target that is not retractable is left unchanged.
 */
using UnityEngine;
using Framework;
using Framework.Services;
using Service.GraphLogic.POIGraph;
using Service.GraphLogic;
using Service.EntityManager;
using SharedData.Data.Expeditions;
using Utils;
using Service.Expedition;
using Service.ExpeditionPathfinding;
using Service.POI;
using Service.Pathfinding;

using System.Collections.Generic;

namespace Service.GraphLogic.POIGraph.Events
{
    public class MoveObjectEventImpl : POIEventImpl<Graph.POIGraph.Events.MoveObjectEvent>
    {
        [InjectService] private IExpeditionService expeditionService;
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IPathfindingService pathfindingService;
        [InjectService] private IExpeditionPathfindingService expeditionPathfindingService;

        public MoveObjectEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            var interWorld = entityManager.GetInterWorld();
            var metaData = activeExpedition.expeditionMetaData;
            int movingObjectEntity = metaData.GetEntityByInteractableID(data.movingObject);
            ref var movingObjectTransformComponent = ref interWorld.GetTransformComponent(movingObjectEntity);

            Vector3 startPosition = movingObjectTransformComponent._position;
            Quaternion startRotation = movingObjectTransformComponent._rotation;

            ref var ingamePOITransformComponent = ref interWorld.GetTransformComponent(metaData.entity);

            // The target pose is converted from POI-local to world space, the same way as the
            // stored start below.
            Vector3 endPosition = ingamePOITransformComponent._rotation * (data.targetTransform.position) + ingamePOITransformComponent._position;
            Quaternion endRotation = ingamePOITransformComponent._rotation * Quaternion.Euler(data.targetTransform.rotation);

            // The start is stored relative to the POI as well, so it holds for every placement of
            // the POI.
            Vector3 storedStartPosition = ingamePOITransformComponent._rotation * data.startPosition + ingamePOITransformComponent._position;
            Quaternion storedStartRotation = ingamePOITransformComponent._rotation * data.startRotation;

            // Whether the object is at its stored start (or no start has been stored yet)
            bool isAtStart;

            // Whether the object is already at the target transform
            bool isAtTarget;

            // Unity's == on Vector3 and Quaternion compares with a small tolerance, so near-equal
            // poses count as equal.
            if (startPosition == endPosition && startRotation == endRotation)
            {
                isAtStart = false;
                isAtTarget = true;
            }
            // It hasn't been moved away => store the start and move to the target
            else if (data.startPosition == Vector3.zero || (startPosition == storedStartPosition && startRotation == storedStartRotation))
            {
                // A zero stored start position is read as no start saved yet; the stored rotation
                // plays no part in that test.
                isAtStart = true;
                isAtTarget = false;
            }
            else
            {
                // The object is somewhere in between, so it moves to the target and the saved
                // start is left as it is.
                isAtStart = false;
                isAtTarget = false;
            }

            // If it's at the target position and it can't go back, do nothing
            if (isAtTarget && !data.retractable) return;

            Vector3 targetPosition;
            Quaternion targetRotation;

            // At the target and retractable, it goes back to the saved start. At the start, or
            // with no start saved, it saves the start and goes to the target. Anywhere else it
            // goes to the target.
            if (!isAtStart && !isAtTarget)
            {
                targetPosition = endPosition;
                targetRotation = endRotation;
            }
            else if (isAtStart)
            {
                // The start is written into the event data relative to the POI, so it persists in
                // the shared asset for later runs and other placements of the POI.
                data.startPosition = Quaternion.Inverse(ingamePOITransformComponent._rotation) * (movingObjectTransformComponent._position - ingamePOITransformComponent._position);
                data.startRotation = Quaternion.Inverse(ingamePOITransformComponent._rotation) * movingObjectTransformComponent._rotation;

                targetPosition = endPosition;
                targetRotation = endRotation;
            }
            else
            {
                // If no start was ever saved, data.startPosition is zero, so storedStartPosition
                // resolves to the POI's own position.
                targetPosition = storedStartPosition;
                targetRotation = storedStartRotation;
            }

            // Save all entities that are moving with it
            var movedChildEntities = new Dictionary<int, Vector3>();
            if (activeExpedition.recastGraphIndexPerInteractable.TryGetValue(data.movingObject, out var recastGraphIndex))
            {
                for (int i = 0, count = activeExpedition.explorerEntities.Count; i < count; i++)
                {
                    int childEntity = activeExpedition.explorerEntities[i];

                    if (!expeditionPathfindingService.IsEntityOnGraph(childEntity, recastGraphIndex)) continue;

                    // Only the world-space position difference is kept, so carried explorers are
                    // translated but not rotated. Example: an object at (0,0,0) with an explorer
                    // at (1,0,2), moving to (5,0,0), puts the explorer at (6,0,2).
                    movedChildEntities.Add(childEntity, interWorld.GetTransformComponent(childEntity)._position - startPosition);
                }
            }

            // The offsets above were measured from startPosition before this move, so they must be
            // collected before the object's transform is changed.
            movingObjectTransformComponent.SetPosition(movingObjectEntity, targetPosition, entityManager.GetInterWorld());
            movingObjectTransformComponent.SetRotation(movingObjectEntity, targetRotation, entityManager.GetInterWorld());

            // Called once the new pose is applied, with that world-space pose.
            expeditionService.OnInteractableMoved(activeExpedition, movingObjectEntity, targetPosition, targetRotation);

            // Move all children
            foreach (var (childEntity, offset) in movedChildEntities)
            {
                ref var movedTransformComponent = ref interWorld.GetTransformComponent(childEntity);
                movedTransformComponent.SetPosition(childEntity, targetPosition + offset, entityManager.GetInterWorld());
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
        }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity,
            GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
