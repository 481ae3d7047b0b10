/*
 * Updates one global variable through the event service using the consequence's target, mode and
 * value. All three event kinds do the same update and ignore their parent event, so zone or sector
 * scope has no effect.
 */
using Service.EventService;
using Service.EventService.Events;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class GlobalVariableConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.GlobalVariableConsequence>
    {
        [Framework.Services.InjectService]
        private IEventService eventService;
        
        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            // How the mode combines the stored value with data.value is decided inside the event
            // service.
            eventService.UpdateGlobalVariable(data.targetVariable, data.mode, data.value);
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            eventService.UpdateGlobalVariable(data.targetVariable, data.mode, data.value);
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            eventService.UpdateGlobalVariable(data.targetVariable, data.mode, data.value);
        }
    }
}
