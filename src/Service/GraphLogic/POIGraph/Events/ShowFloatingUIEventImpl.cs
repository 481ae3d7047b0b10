/*
 * Attaches a floating UI element to an interactable by passing the whole event data and the
 * expedition metadata to the expedition service. There is no forced-execution check, so forced
 * runs attach it too, and the fluff data passes through unchanged.
 */
using Framework;
using Framework.Services;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Events
{
    public class ShowFloatingUIEventImpl : POIEventImpl<Graph.POIGraph.Events.ShowFloatingUIEvent>
    {
        [InjectService] IExpeditionService expeditionService;

        public ShowFloatingUIEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            expeditionService.AddFloatingUIToInteractable(data, activeExpedition.expeditionMetaData);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
