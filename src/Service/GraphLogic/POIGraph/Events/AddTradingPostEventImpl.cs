/*
 * Gives the expedition's POI entity a trading post when the event starts, using the trader ID from
 * the event data. When the event ends, it opens an unlock message view in front.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.EntityManager;
using Service.Expedition;
using Service.UI;
using UserInterface;

namespace Service.GraphLogic.POIGraph.Events
{
    public class AddTradingPostEventImpl : POIEventImpl<AddTradingPostEvent>
    {
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IUIService uiService;

        public AddTradingPostEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            int poiEntity = activeExpedition.expeditionMetaData.entity;
            var interWorld = entityManager.GetInterWorld();

            // A POI that already has a trading post keeps its existing trader ID. Running the
            // event again neither adds a second component nor overwrites the first.
            if (interWorld.HasTradingPostComponent(poiEntity))
            {
                return;
            }

            interWorld.AddTradingPostComponent(poiEntity).traderID = data.traderID;
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            // This view opens on every end step, even when the start step found an existing
            // trading post and returned early.
            uiService.OpenView(CanvasType.Expedition, "EXPEDITIONUNLOCK", new UIView_ExpeditionUnlockData_Message()
            {
                title = -2077579386,
                subTitle = -1456207975,
                putInFront = true
            });
            return fluffData;
        }
    }
}
