/*
 * Sets the POI's resource production to a stage named by the event and restarts its spawn timer,
 * then opens an unlock message view in front when the event ends. The stage index is clamped to
 * the POI set's last stage. A POI with no production stages is left unchanged.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Data;
using Graph.POIGraph.Events;
using UnityEngine;
using Service.EntityManager;
using Service.Expedition;
using Service.UI;
using UserInterface;

namespace Service.GraphLogic.POIGraph.Events
{
    public class AddResourceProductionEventImpl : POIEventImpl<AddResourceProductionEvent>
    {
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IUIService uiService;

        public AddResourceProductionEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            var expeditionMetaData = activeExpedition.expeditionMetaData;
            int poiEntity = expeditionMetaData.entity;
            var interWorld = entityManager.GetInterWorld();

            // Without this early return, the clamp below would compute Count - 1 = -1 as the stage
            // index.
            if (expeditionMetaData.ingamePOISet.resourceProductionStages.Count <= 0)
            {
                return;
            }
            // Example: event stage 5 with 3 stages gives min(5, 2) = 2, the last stage, while
            // stage 1 stays 1.
            int resourceProductionStage = Mathf.Min(data.resourceProductionStage, expeditionMetaData.ingamePOISet.resourceProductionStages.Count - 1);
            expeditionMetaData.currentProductionStageIndex = resourceProductionStage;
            // The index is stored before GetCurrentResourceProductionInterval is called, so that
            // call sees the new stage.
            interWorld.GetOrAddPOIResourceProductionComponent(poiEntity).timeUntilNextSpawn = expeditionMetaData.GetCurrentResourceProductionInterval();
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            uiService.OpenView(CanvasType.Expedition, "EXPEDITIONUNLOCK", new UIView_ExpeditionUnlockData_Message()
            {
                title = 2109101812,
                subTitle = -1187211459,
                putInFront = true
            });
            return fluffData;
        }
    }
}
