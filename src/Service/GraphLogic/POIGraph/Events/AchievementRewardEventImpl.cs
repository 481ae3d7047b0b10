/*
 * Grants or advances an achievement when the POI graph event starts, choosing one
 * achievement-service call from the event's unlock method. The end step hands back the fluff data
 * unchanged, and no metadata is touched.
 */
using Data;
using Framework;
using Framework.Services;
using Graph;
using Graph.POIGraph.Data;
using Graph.POIGraph.Events;
using Service.Achievement;
using Service.Asset;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Events
{
    public class AchievementRewardEventImpl : POIEventImpl<AchievementRewardEvent>
    {
        [InjectService] private IAchievementService achievementService;

        public AchievementRewardEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // Each enum value maps to exactly one service call keyed by data.achievementId. An
            // unlock method outside the three listed cases falls to default and does nothing, so a
            // new method needs its own case here.
            switch (data.unlockMethod)
            {
                case AchievementUnlockMethod.UnlockWithoutSettingGlobalStat:
                    achievementService.UnlockByIdentifierWithGlobalStat(data.achievementId);
                    break;
                case AchievementUnlockMethod.Progress:
                    achievementService.ProgressByIdentifier(data.achievementId, data.progress);
                    break;
                case AchievementUnlockMethod.Unlock:
                    achievementService.UnlockByIdentifier(data.achievementId);
                    break;
                default:
                    break;
            }
        }
        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution){}

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
