/*
 * Adds to or subtracts from an integer event variable at the scope of the triggering event. A zone
 * event reads and writes the zone's variable, a sector event the sector's variable, and a general
 * event the intermediate variable. Each path reads the current value, computes the new one with
 * the shared helper and writes it back.
 */
using Framework.Services;
using Service.Asset;
using Service.EventService;
using Service.EventService.Events;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class VariableConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.VariableConsequence>
    {
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private IAssetService assetService;
        
        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            // Reads before writing, so the change is relative to the stored value and is not an
            // absolute assignment.
            var value = CalculateNewValue(eventService.GetZoneVariable(parentEvent.zoneId, data.targetVariable));
            eventService.SetZoneVariable(parentEvent.zoneId, data.targetVariable, value);
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            var value = CalculateNewValue(eventService.GetSectorVariable(parentEvent.sectorId, data.targetVariable));
            eventService.SetSectorVariable(parentEvent.sectorId, data.targetVariable, value);
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            var value = CalculateNewValue(eventService.GetIntermediateVariable(data.targetVariable));
            eventService.SetIntermediateVariable(data.targetVariable, value);
        }

        /// <summary>
        /// Calculates the new value depending on whether we need to increase or decrease
        /// </summary>
        private int CalculateNewValue(int value)
        {
            // For example, stored value 3 with targetValue 2 gives 5 when increasing and 1 when
            // decreasing.
            if (data.increase)
            {
                value += data.targetValue;
            }
            else
            {
                value -= data.targetValue;
            }
            return value;
        }
    }
}
