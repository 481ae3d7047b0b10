/*
 * Compares a local variable from the expedition metadata with a target value, using the
 * requirement's comparison type.
 */
using Graph;
using Graph.POIGraph.Requirements;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Requirements
{
    public class LocalVariableRequirementImpl : RequirementImpl<LocalVariableRequirement>
    {
        protected override bool ExecuteFulfilledLogic(ActiveExpedition activeExpedition)
        {
            return Comparer.Compare(activeExpedition.expeditionMetaData.GetLocalVariableValue(data.targetVariable), data.comparisonType, data.targetValue);
        }
    }
}
