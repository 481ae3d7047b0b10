/*
 * Sets a dialog text override for a target interactable in the expedition metadata when the event
 * starts. The end step returns the fluff data unchanged.
 */
using Graph.POIGraph.Events;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Events
{
    public class ChangeDialogTextEventImpl : POIEventImpl<ChangeDialogTextEvent>
    {
        public ChangeDialogTextEventImpl()
        {
            // Sets the inherited skipForceExecution flag. No services are injected because this
            // class uses none.
            skipForceExecution = true;
        }


        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            activeExpedition.expeditionMetaData.SetInteractableDialogTextOverride(data.targetInteractable, data.newDialogText);
        }
        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
