/*
 * Unlocks the technology named by the consequence at once, no matter which kind of event triggered
 * it. The parent event is never read, so zone or sector scope makes no difference.
 */
using Service.EventService.Events;
using Service.Technology;

namespace Service.GraphLogic.EventGraph.Consequences
{
    /// <summary>
    /// Effects which are only evaluated once and may use sector events
    /// </summary>
    public class TechnologyConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.TechnologyConsequence>
    {
        [Framework.Services.InjectService]
        private ITechnologyService technologyService;

        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            // All three overloads make this same call, so the unlock applies once to the game and
            // not to any one zone.
            technologyService.UnlockTechnologyImmediately(data.technology);
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            technologyService.UnlockTechnologyImmediately(data.technology);
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            technologyService.UnlockTechnologyImmediately(data.technology);
        }
    }
}
