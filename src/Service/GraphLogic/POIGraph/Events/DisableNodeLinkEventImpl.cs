/*
 * Turns off pathfinding node links when the event starts: either every link in a named group or
 * one named link. Names are resolved to node link IDs through the active expedition's map. Names
 * without a registered ID are skipped without notice.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.EntityManager;
using Service.Expedition;
using Service.ExpeditionPathfinding;

namespace Service.GraphLogic.POIGraph.Events
{
    public class DisableNodeLinkEventImpl : POIEventImpl<DisableNodeLinkEvent>
    {
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IExpeditionPathfindingService expeditionPathfindingService;

        public DisableNodeLinkEventImpl()
        {
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            if (data.disableGroup)
            {
                var nodeLinks = activeExpedition.interactableNodeLinkGroups[data.nodeLinkGroup];
                for (int i = 0, count = nodeLinks.Count; i < count; i++)
                {
                    // Group members without a registered node link ID are skipped, so a partly
                    // registered group disables only the links that can be found.
                    if (activeExpedition.interactableNodeLinkIDs.TryGetValue(nodeLinks[i], out int nodeLinkID))
                    {
                        expeditionPathfindingService.SetNodeLinkEnabled(nodeLinkID, false);
                    }
                }
            }
            else
            {

                // Unlike EnableNodeLinkEventImpl, a missing single link is ignored without logging
                // an error.
                if (activeExpedition.interactableNodeLinkIDs.TryGetValue(data.nodeLinkToDisable, out int nodeLinkID))
                {
                    expeditionPathfindingService.SetNodeLinkEnabled(nodeLinkID, false);
                }
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Service.Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
