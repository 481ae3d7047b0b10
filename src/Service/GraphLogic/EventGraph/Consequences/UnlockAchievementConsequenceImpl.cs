/*
 * Unlocks an achievement or advances its progress, according to the method stored in the
 * consequence. Each of the three event kinds dispatches through the same switch and ignores its
 * parent event.
 */
using Framework.Services;
using Service.EventService.Events;
using Service.Achievement;
using Service.EventService;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class UnlockAchievementConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.UnlockAchievementConsequence>
    {
        [InjectService]
        private IAchievementService achievementService;

        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            UnlockAchievement();
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            UnlockAchievement();
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            UnlockAchievement();
        }

        private void UnlockAchievement()
        {
            // Only the three listed unlock methods do anything. Any other enum value falls through
            // the switch and changes no achievement.
            switch (data.unlockMethod)
            {
                case Graph.AchievementUnlockMethod.Unlock:
                    Unlock();
                    break;
                case Graph.AchievementUnlockMethod.UnlockWithGlobalStat:
                    UnlockWithGlobalStat();
                    break;
                case Graph.AchievementUnlockMethod.Progress:
                    Progress();
                    break;
            }
        }

        private void Unlock()
        {
            achievementService.UnlockByIdentifier(data.achievementId);
        }

        private void UnlockWithGlobalStat()
        {
            // Uses the identifier-based unlock variant that involves a global stat, chosen by the
            // UnlockWithGlobalStat method.
            achievementService.UnlockByIdentifierWithGlobalStat(data.achievementId);
        }

        private void Progress()
        {
            // Sends the consequence's progress value together with the achievement id.
            achievementService.ProgressByIdentifier(data.achievementId, data.progress);
        }
    }
}
