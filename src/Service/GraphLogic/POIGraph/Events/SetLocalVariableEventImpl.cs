/*
 * Writes an expedition-local variable from a POI event, either setting it to the target value or
 * adding the target value to its current value.
 */
using Framework;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Events
{
    public class SetLocalVariableEventImpl : POIEventImpl<Graph.POIGraph.Events.SetLocalVariableEvent>
    {
        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            int baseValue = 0;
            // With increase set, the result is the current value plus the target, e.g. 4 and 3
            // give 7. Otherwise the base stays 0 and the variable becomes exactly 3.
            if (data.increase)
            {
                baseValue = activeExpedition.expeditionMetaData.GetLocalVariableValue(data.targetVariable);
            }
            activeExpedition.expeditionMetaData.SetLocalVariable(data.targetVariable, data.targetValue + baseValue);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
