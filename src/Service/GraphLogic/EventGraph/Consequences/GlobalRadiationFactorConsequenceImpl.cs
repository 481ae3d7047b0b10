/*
 * Applies a global radiation factor through the game director and then opens an in-game
 * notification highlight. It does the same work whether the trigger is a zone event, a sector
 * event or a general event, because every entry is routed to the general overload.
 */
using Framework.Services;
using Service.EventService.Events;
using Service.GameDirector;
using Service.UI;

namespace Service.GraphLogic.EventGraph.Consequences
{
    /// <summary>
    /// Effects which are only evaluated once and may use sector events
    /// </summary>
    public class GlobalRadiationFactorConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.GlobalRadiationFactorConsequence>
    {
        [InjectService]
        private IGameDirectorService gameDirectorService;
        [InjectService]
        private IUIService uiService;

        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            // The cast is needed: without it, overload resolution picks this same ZoneEvent method
            // and the call recurses without end.
            ExecuteConsequenceLogic((GeneralEvent)parentEvent);
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            ExecuteConsequenceLogic(parentEvent);
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            // Uses only the consequence's factor value. Nothing from the parent event reaches the
            // director.
            gameDirectorService.ApplyGlobalRadiationFactor(data.factor);
            // Passes fixed title and subtitle localization keys, so the notification text is
            // identical on every trigger.
            uiService.OpenView(UserInterface.CanvasType.Ingame, "NotificationHighlight", new UserInterface.UIView_NotificationHighlightData{titleLocaKey = -831272493, subTitleLocaKey = 432315785});
        }
    }
}
