/*
 * Reads a named event variable at zone, sector or intermediate scope, stores it as the goal's
 * current value and compares it with a target value. Each entry point calls the event service
 * getter for its scope and then the shared CompareWithVariable. The label is a fixed localized
 * text taken from the goal data, and the goal shows no UI checkmark.
 */
using Framework.Services;
using Graph.EventGraph.Goals;
using Service.EventService;
using Service.IngameUI;
using Service.Sector;
using UnityEngine;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class VariableGoalImpl : GoalImpl<VariableGoal>
    {
        [InjectService] private IEventService eventService;

        public override bool ShowUICheckmark => false;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            var variable = eventService.GetZoneVariable(zoneId, data.targetVariable);
            eventService.SetGoalCurrentValue(data, variable);
            return CompareWithVariable(variable);
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            var variable = eventService.GetSectorVariable(sectorId, data.targetVariable);
            eventService.SetGoalCurrentValue(data, variable);
            return CompareWithVariable(variable);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            var variable = eventService.GetIntermediateVariable(data.targetVariable);
            eventService.SetGoalCurrentValue(data, variable);
            return CompareWithVariable(variable);
        }

        private bool CompareWithVariable(int variable) {
            // Uses the goal's configured comparison; for example, a stored variable of 3 against a
            // targetValue of 3 passes under an equality comparison.
            return data.Compare(variable, data.targetValue);
        }

        protected override string CreateUILabel() {
            // The label does not include the variable's current value.
            return localizationService.GetLocalization(data.goalTextLocaHash);
        }
    }
}
