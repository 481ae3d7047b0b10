/*
 * Compares a global variable from the event service with a target value, using the requirement's
 * comparison type.
 */
using Framework;
using Framework.Services;
using Graph;
using Graph.POIGraph.Requirements;
using Service.EventService;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Requirements
{
    public class GlobalVariableRequirementImpl : RequirementImpl<GlobalVariableRequirement>
    {
        [InjectService] private IEventService eventService;
        public GlobalVariableRequirementImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override bool ExecuteFulfilledLogic(ActiveExpedition activeExpedition)
        {
            // In sandbox mode the requirement fails whatever the variable's value or the
            // comparison.
            if (activeExpedition.sandboxMode)
            {
                return false;
            }
            var type = eventService.GetGlobalVariable(data.targetVariable);

            return Comparer.Compare(type, data.comparisonType, data.targetValue);
        }
    }
}
