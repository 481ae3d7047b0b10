/*
 * Opens the UI view named by the consequence on the canvas it names. All three event kinds share
 * one private method and ignore their parent event.
 */
using Framework.Services;
using Service.EventService.Events;
using Service.UI;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class OpenUIViewConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.OpenUIViewConsequence>
    {
        [InjectService]
        private IUIService uiService;
        
        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            OpenView();
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            OpenView();
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            OpenView();
        }

        private void OpenView()
        {
            // The consequence stores a canvas identifier, which must be converted to a canvas type
            // before the view can be opened.
            var canvasType = uiService.GetCanvasTypeByCanvasIdentifier(data.canvasType);
            uiService.OpenView(canvasType, data.targetView);
        }
    }
}
