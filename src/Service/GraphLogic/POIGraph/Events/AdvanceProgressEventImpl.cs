/*
 * Counts one progress interaction per event start and rewards tech points as progress crosses
 * thresholds from the expedition settings. Progress is the counter divided by the event
 * container's total interactions. A normal run pays the first threshold crossed and shows an
 * unlock message. A forced run pays nothing per step, but on reaching the total it pays a rounded
 * share of all threshold points at once. Reaching the total also sets the POI to its
 * interaction-target-active state.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.EntityManager;
using Service.Expedition;
using Service.Asset;
using Service.Technology;
using Service.UI;
using UserInterface;
using Modsettings;
using Service.POI;
using SharedData.Data.POIs;
using UnityEngine;

namespace Service.GraphLogic.POIGraph.Events
{
    public class AdvanceProgressEventImpl : POIEventImpl<AdvanceProgressEvent>
    {
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IAssetService assetService;
        [InjectService] private ITechnologyService technologyService;
        [InjectService] private IUIService uiService;

        public AdvanceProgressEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            ExpeditionMetaData expeditionMetaData = activeExpedition.expeditionMetaData;

            float totalInteractions = expeditionMetaData.eventContainer.totalProgressInteractions;
            // The fractions before and after the increment bracket this step. For example, with 4
            // total interactions, going from 1 to 2 gives 0.25 and then 0.5.
            float oldProgress = expeditionMetaData.currentProgress.Value / totalInteractions;
            expeditionMetaData.currentProgress.Value++;
            float newProgress = expeditionMetaData.currentProgress.Value / totalInteractions;

            var expeditionSettings = assetService.GetSettings().expeditionSettings;
            var thresholds = expeditionSettings.unlockThresholds;
            if (!forceExecution)
            {
                for (int i = 0, count = thresholds.Count; i < count; i++)
                {
                    ExpeditionSettings.ExpeditionProgressThreshold threshold = thresholds[i];

                    // A threshold counts only when this step moves across it. With thresholds 0.25
                    // and 0.5 and a step from 0.25 to 0.5, the 0.25 threshold is skipped because
                    // old progress is not below it, and 0.5 fires.
                    if (oldProgress < threshold.threshold && newProgress >= threshold.threshold)
                    {
                        technologyService.ChangeTechpoints(threshold.techPoints);
                        uiService.OpenView(CanvasType.Expedition, "EXPEDITIONUNLOCK", new UIView_ExpeditionUnlockData_Message()
                        {
                            title = 658230674,
                            subTitle = -576022917
                        });
                        // At most one threshold pays out per step, so crossing two at once rewards
                        // only the first in list order.
                        break;
                    }
                }
            }
                

            // Exact equality means completion happens only on the step that lands on the total.
            if (expeditionMetaData.currentProgress.Value != expeditionMetaData.eventContainer.totalProgressInteractions)
            {
                return;
            }

            if (forceExecution)
            {
                int totalTechpoints = 0;
                for (int i = 0, count = thresholds.Count; i < count; i++)
                {
                    ExpeditionSettings.ExpeditionProgressThreshold threshold = thresholds[i];

                    totalTechpoints += threshold.techPoints;
                }
                // Rounds half up and never pays less than one point. For example, 30 total points
                // at 0.5 gives (int)15.5 = 15, and 1 point at 0.1 gives max(1, 0) = 1.
                totalTechpoints = Mathf.Max(1, (int)(totalTechpoints * expeditionSettings.autoSolveTechPointPercentage + 0.5f));
                technologyService.ChangeTechpoints(totalTechpoints);
            }

            var interWorld = entityManager.GetInterWorld();
            int poiEntity = activeExpedition.expeditionMetaData.entity;
            interWorld.GetPOIComponent(poiEntity).poiState = POIState.InteractionTargetActive;
            interWorld.MarkDirtyPOIComponent(poiEntity);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
