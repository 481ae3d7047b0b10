/*
 * Teleports an explorer to a pose defined relative to the POI when the event starts, and hands it
 * over from pathfinding to local cutscene control. Event positions and rotations are converted
 * from the POI's local space to world space. A bidirectional move picks whichever end point is
 * farther from the explorer. The end step stops animations in the fluff data from triggering.
 */
using Components;
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.EntityManager;
using Service.Expedition;
using UnityEngine;

namespace Service.GraphLogic.POIGraph.Events
{
    public class MoveExplorerEventImpl : POIEventImpl<MoveExplorerEvent>
    {
        [InjectService] private IEntityManagerService entityManager;

        public MoveExplorerEventImpl()
        {
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            var interWorld = entityManager.GetInterWorld();
            var expeditionMetaData = activeExpedition.expeditionMetaData;
            // Taken by ref, so SetPosition and SetRotation below act on the stored component,
            // while the POI transform below is only a copy used for reading.
            ref TransformComponent transform = ref interWorld.GetTransformComponent(explorerEntity);
            TransformComponent poiTransform = interWorld.GetTransformComponent(expeditionMetaData.entity);
            Vector3 destination;
            Quaternion rotation;

            // Local to world: the local offset is rotated by the POI rotation, then the POI
            // position is added. For example, a POI at (10,0,0) with no rotation turns (1,0,2)
            // into (11,0,2).
            Vector3 target = poiTransform._rotation * data.target.position + poiTransform._position;
            if (data.bidirectional)
            {
                Vector3 start = poiTransform._rotation * data.start.position + poiTransform._position;
                Vector3 currentPosition = transform._position;
                float distance = Vector3.Distance(currentPosition, start);
                float distance2 = Vector3.Distance(currentPosition, target);

                // Goes to the far end. An explorer nearer the target is sent to the start, and a
                // tie also picks the start.
                if (distance >= distance2)
                {
                    destination = start;
                    rotation = Quaternion.Euler(data.start.rotation);
                }
                else
                {
                    destination = target;
                    rotation = Quaternion.Euler(data.target.rotation);
                }
            }
            else
            {
                destination = target;
                rotation = Quaternion.Euler(data.target.rotation);
            }
            transform.SetPosition(explorerEntity, destination, interWorld);
            // Event rotations are local too, so the POI rotation is applied on top of the event's
            // Euler rotation.
            transform.SetRotation(explorerEntity, poiTransform._rotation * rotation, interWorld);
            interWorld.GetOrAddStopPathfinderComponent(explorerEntity);
            interWorld.RemoveTag(explorerEntity, SelfTag.Pathfind);
            interWorld.AddTag(explorerEntity, SelfTag.CutsceneLocal | SelfTag.Transform);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Service.Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            if (fluffData == null)
            {
                return null;
            }
            fluffData.PreventAnimationFromTriggering();

            return fluffData;
        }
    }
}
