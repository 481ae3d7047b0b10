/*
 * Opens the expedition subtitle view with the event's dialog text, attributed to the expedition's
 * first explorer; forced runs show nothing.
 */
using Framework;
using Framework.Services;
using Service.Expedition;
using Service.UI;
using UserInterface;

namespace Service.GraphLogic.POIGraph.Events
{
    public class ShowDialogEventImpl : POIEventImpl<Graph.POIGraph.Events.ShowDialogEvent>
    {
        [InjectService] IUIService uiService;

        public ShowDialogEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            if (forceExecution) return;
            // The speaker is explorerEntities[0] rather than the explorerEntity passed in, so the
            // expedition must have at least one explorer.
            uiService.OpenView(CanvasType.Expedition, "SUBTITLES", new CharacterDialogData()
            {
                messageLocaHash = data.dialog,
                characterEntity = activeExpedition.explorerEntities[0]
            });
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
