/*
 * Reveals hidden interactable objects of a POI when the event starts. Each listed interactable ID
 * is resolved to its entity, which is un-hidden and flagged for a transform update, and its state
 * is stored for serialization. Only on a normal, not forced, run are the object's navmesh cut and
 * walkable graph also switched on. The end step passes the fluff data through unchanged.
 */
using Components;
using Framework;
using Framework.Services;
using Graph;
using Graph.POIGraph.Data;
using Graph.POIGraph.Events;
using Service.Asset;
using Service.EntityManager;
using Service.Expedition;
using Service.ExpeditionPathfinding;
using Service.POI;

namespace Service.GraphLogic.POIGraph.Events
{
    public class AddObjectEventImpl : POIEventImpl<AddObjectEvent>
    {
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IPOIService poiService;
        [InjectService] private IExpeditionPathfindingService expeditionPathfindingService;

        public AddObjectEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            for (int i = 0, count = data.objectsToAdd.Count; i < count; i++)
            {
                string interactableID = data.objectsToAdd[i];
                // The entity is found through the expedition metadata's map from interactable IDs
                // to entities.
                int poiEntity = activeExpedition.expeditionMetaData.GetEntityByInteractableID(interactableID);
                var interWorld = entityManager.GetInterWorld();
                interWorld.RemoveTag(poiEntity, SelfTag.Hidden);
                // Getting or adding this component asks for the entity's transform to be treated
                // as changed now that the object is no longer hidden.
                interWorld.GetOrAddTransformChangedComponent(poiEntity);
                activeExpedition.expeditionMetaData.StoreInteractableIsHiddenForSerialization(interactableID);

                // On forced execution only the tags and the serialized state change, and
                // pathfinding data stays as it was.
                if (!forceExecution)
                {
                    if (activeExpedition.navmeshCutIDPerEntity.TryGetValue(poiEntity, out int cutID))
                    {
                        expeditionPathfindingService.SetNavmeshCutEnabled(cutID, true);
                    }
                    // A graph is loaded only for interactables that have stored walkable graph
                    // data, and the zipped bytes are passed on as they are.
                    if (activeExpedition.expeditionMetaData.ingamePOISet.walkableInteractableGraphData.TryGetValue(interactableID, out byte[] newGraphZip))
                    {
                        expeditionPathfindingService.LoadSingleWalkableInteractableGraph(activeExpedition, interactableID, newGraphZip);
                    }
                }
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
