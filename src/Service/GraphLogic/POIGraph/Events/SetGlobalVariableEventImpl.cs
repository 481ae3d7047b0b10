/*
 * Updates a global event variable from a POI event, using the event's target variable, mode and
 * value, unless the expedition runs in sandbox mode.
 */
using Framework;
using Framework.Services;
using Service.EventService;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Events
{
    public class SetGlobalVariableEventImpl : POIEventImpl<Graph.POIGraph.Events.SetGlobalVariableEvent>
    {
        [InjectService] IEventService eventService;

        public SetGlobalVariableEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // Sandbox expeditions leave global variables untouched, and no log line is written,
            // unlike the event-chain trigger.
            if (activeExpedition.sandboxMode) return;
            eventService.UpdateGlobalVariable(data.targetVariable, data.mode, data.value);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
