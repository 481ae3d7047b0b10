/*
 * Awards technology points from a POI event. Start adds positive amounts through the technology
 * service and opens the expedition unlock message. UpdateMetaData adds the same amount to the
 * expedition's collected tech points, and End shows a tech-point fly-up at the explorer. A zero or
 * negative amount changes neither the service nor the metadata, though End still shows a fly-up
 * with that value.
 */
using System.Collections.Generic;
using Framework;
using Framework.Services;
using static Service.GraphLogic.GraphLogicServiceImpl;
using Service.EntityManager;
using Service.Expedition;
using Service.Technology;
using Service.UI;
using UserInterface;
using POIEvent = Graph.POIGraph.Events.TechnologyPointRewardEvent;

namespace Service.GraphLogic.POIGraph.Events
{
    public class TechnologyPointRewardEventImpl : POIEventImpl<POIEvent>
    {
        [InjectService] IUIService uiService;
        [InjectService] ITechnologyService technologyService;
        [InjectService] IEntityManagerService entityManagerService;

        public TechnologyPointRewardEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            if (data.changeAmount > 0)
            {
                technologyService.ChangeTechpoints(data.changeAmount);
                // The title is one of two localisation constants, picked by whether more than one
                // point was awarded; the subtitle is fixed.
                uiService.OpenView(CanvasType.Expedition, "EXPEDITIONUNLOCK", new UIView_ExpeditionUnlockData_Message()
                {
                    title = data.changeAmount > 1 ? -2147476624 : 658230674,
                    subTitle = -576022917
                });
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
            // The metadata count is kept apart from Start, so collectedTechPoints grows each time
            // UpdateMetaData runs, e.g. by 2 for a 2-point reward.
            if (data.changeAmount > 0) activeExpedition.expeditionMetaData.collectedTechPoints += data.changeAmount;
        }

        protected override POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, POIEventFluffData fluffData)
        {
            UnityEngine.Vector3 worldPosition = entityManagerService.GetInterWorld().GetTransformComponent(explorerEntity)._position;
            uiService.BroadcastDataToView(CanvasType.IngameWorld, IngameWorldUIManager.VIEW_NAME_FLY_UPS, new UIFlyUpData_Values()
            {
                values = new Dictionary<UnityEngine.Sprite, float>() { { UserInterface.UIData.UIIcons.GetIconSprite(UserInterface.UIData.UIIcons.CommonIconNames.techPoint), data.changeAmount } },
                worldPosition = worldPosition,
                isExpeditionFlyUp = true
            });
            return fluffData;
        }
    }
}
