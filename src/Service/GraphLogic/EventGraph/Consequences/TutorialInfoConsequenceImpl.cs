/*
 * Asks the tutorial service to show a tutorial info popup built from the consequence's fields. All
 * three event kinds share one private method and ignore their parent event.
 */
using Service.EventService.Events;
using Service.UITutorial;
using Framework.Services;
using UserInterface;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class TutorialInfoConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.TutorialInfoConsequence>
    {
        [InjectService]
        private IUITutorialService uiTutorialService;

        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            ShowTutorialInfo();
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            ShowTutorialInfo();
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            ShowTutorialInfo();
        }

        /// <summary>
        /// Copies entity type, alignment, headline and message localization hashes, viewport
        /// position and identifier directly into the view data. The tutorial service decides
        /// whether the info is shown.
        /// </summary>
        private void ShowTutorialInfo()
        {
            // Trigger tutorial info
            uiTutorialService.TryTriggerTutorialInfo(new UIVIEW_Tutorial_InfoData
            {
                entityType = data.entityType,
                alignment = data.alignment,
                headlineLocaHash = data.headline,
                messageLocaHash = data.message,
                viewportPosition = data.viewportPosition,
                identifier = data.identifier
            });
        }
    }
}
