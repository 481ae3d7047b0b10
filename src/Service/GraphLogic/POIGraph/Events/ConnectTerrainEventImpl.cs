/*
 * Marks the expedition so that its main navigation graph is kept for the session when the event
 * starts, except in sandbox mode. When the event ends, it opens an unlock message view in front.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.Pathfinding;
using Service.EntityManager;
using Service.Expedition;
using Service.UI;
using UserInterface;

namespace Service.GraphLogic.POIGraph.Events
{
    public class ConnectTerrainEventImpl : POIEventImpl<ConnectTerrainEvent>
    {
        [InjectService] private IPathfindingService pathfindingService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IUIService uiService;

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            uiService.OpenView(CanvasType.Expedition, "EXPEDITIONUNLOCK", new UIView_ExpeditionUnlockData_Message()
            {
                title = 1843194825,
                subTitle = 870203046,
                putInFront = true
            });
            return fluffData;
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // Sandbox expeditions leave the flag as it was, but the end step still opens the
            // message view.
            if (activeExpedition.sandboxMode)
            {
                return;
            }
            // The flag is only ever set to true here, and nothing in this class sets it back.
            activeExpedition.expeditionMetaData.keepMainNavGraphInSession = true;
        }
    }
}
