/*
 * Hides the interactables listed in the event data without deleting their entities. Each one is
 * tagged DESTROYED and flagged as transform-changed. It also loses its navmesh cut and its
 * walkable graph when it has them. Finally it is recorded as hidden in the expedition metadata for
 * serialization. The event does not set skipForceExecution, so it also runs when execution is
 * forced.
 */
using Service.EntityManager;
using UnityEngine;
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.Expedition;
using Service.ExpeditionPathfinding;
using Service.GraphLogic.POIGraph;
using Service.GraphLogic;
using SharedData.Data.Expeditions;

namespace Service.GraphLogic.POIGraph.Events
{
    public class RemoveObjectEventImpl : POIEventImpl<Graph.POIGraph.Events.RemoveObjectEvent>
    {
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IExpeditionPathfindingService expeditionPathfindingService;

        public RemoveObjectEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            for (int i = 0, count = data.objectsToRemove.Count; i < count; ++i)
            {
                string interactableID = data.objectsToRemove[i];
                var interactableEntity = activeExpedition.expeditionMetaData.
                    GetEntityByInteractableID(interactableID);
                // We retain our ability to turn objects on and off.  We'll just set "Destroyed" to ensure that the
                // POI is still eligble for Mission POIs
                var interWorld = entityManager.GetInterWorld();
                interWorld.AddTag(interactableEntity, Components.EntityTagBits.DESTROYED);
                // GetOrAdd reuses a component that is already present instead of adding a second
                // one.
                interWorld.GetOrAddTransformChangedComponent(interactableEntity);

                // Is it navigable? If so, disable the navmesh cut
                if (activeExpedition.navmeshCutIDPerEntity.TryGetValue(interactableEntity, out int cutID))
                {
                    // The navmesh cut is looked up by entity, while the walkable graph below is
                    // looked up by interactable ID.
                    expeditionPathfindingService.SetNavmeshCutEnabled(cutID, false);
                }

                // Remove its walkable graph from extra pathfinding, because otherwise you could pathfind onto it (also: performance)
                if (activeExpedition.recastGraphIndexPerInteractable.TryGetValue(interactableID, out int graphIndex))
                {
                    expeditionPathfindingService.RemoveWalkableInteractableGraph(activeExpedition, interactableID,
                        graphIndex);
                }

                // The hidden state is recorded by interactable ID, after the runtime changes for
                // that ID are made.
                activeExpedition.expeditionMetaData.StoreInteractableIsHiddenForSerialization(interactableID);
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
