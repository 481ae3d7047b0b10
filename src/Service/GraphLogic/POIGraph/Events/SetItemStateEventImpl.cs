/*
 * Changes the state of an item that the expedition metadata already knows and tells the expedition
 * item view which item changed.
 */
using Framework;
using Framework.Services;
using Service.Expedition;
using Service.UI;

namespace Service.GraphLogic.POIGraph.Events
{
    public class SetItemStateEventImpl : POIEventImpl<Graph.POIGraph.Events.SetItemStateEvent>
    {
        [InjectService] IUIService uiService;

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // Only existing item ids are updated; an unknown id is logged as an error, and no
            // entry is added for it.
            if (activeExpedition.expeditionMetaData.itemStates.ContainsKey(data.itemId))
            {
                activeExpedition.expeditionMetaData.itemStates[data.itemId] = data.newState;
                // Forced runs store the new state but skip the UI broadcast.
                if (forceExecution) return;
                uiService.BroadcastDataToView(UserInterface.CanvasType.Expedition, "ITEMS", data.itemId);
            }
            else
            {
                Logger.Error("Tried to set the state of the item " + data.itemId + ", which does not exist!");
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
