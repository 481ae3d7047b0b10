/*
 * Triggers an event chain in the event's region when the POI event starts; in sandbox expeditions
 * it only logs that the trigger was skipped.
 */
using Framework;
using Framework.Services;
using Service.EventService;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Events
{
    public class TriggerEventChainEventImpl : POIEventImpl<Graph.POIGraph.Events.TriggerEventChainEvent>
    {
        [InjectService] IEventService eventService;

        public TriggerEventChainEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // As with the global-variable and vehicle-spawn events, a sandbox expedition skips the
            // side effect; here a log line records the skip.
            if (activeExpedition.sandboxMode)
            {
                Logger.Log($"Tried to trigger {data.eventChain}. Skipped, as the expedition is running in sandbox mode.");
                return;
            }
            eventService.TriggerEventChain(data.eventChain, data.triggerRegion);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
