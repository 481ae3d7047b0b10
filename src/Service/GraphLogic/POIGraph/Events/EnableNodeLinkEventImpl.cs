/*
 * Turns on one pathfinding node link, named by the event data, when the event starts. The name is
 * resolved to a node link ID through the active expedition's map.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.EntityManager;
using Service.Expedition;
using Service.ExpeditionPathfinding;
using UnityEngine;

namespace Service.GraphLogic.POIGraph.Events
{
    public class EnableNodeLinkEventImpl : POIEventImpl<EnableNodeLinkEvent>
    {
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IExpeditionPathfindingService expeditionPathfindingService;

        public EnableNodeLinkEventImpl()
        {
            // Sets the inherited skipForceExecution flag before the services are injected.
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // A name with no registered ID changes nothing and only logs an error. Nothing is
            // thrown, so the event still goes on to its end step.
            if (activeExpedition.interactableNodeLinkIDs.TryGetValue(data.nodeLinkToEnable, out int nodeLinkID))
            {
                expeditionPathfindingService.SetNodeLinkEnabled(nodeLinkID, true);
            }
            else
            {
                Debug.LogError("NodeLink " + data.nodeLinkToEnable + " does not exist!");
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Service.Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
