/*
 * Unlocks a technology from a POI event and shows it. Start unlocks it at once and opens the
 * expedition unlock view, with a title chosen by whether the technology is a seed. End shows a
 * fly-up at the explorer with the technology's icon. The technology data is looked up again in End
 * rather than kept between calls.
 */
using Framework;
using Framework.Services;
using static Service.GraphLogic.GraphLogicServiceImpl;
using Service.Asset;
using Service.EntityManager;
using Service.Expedition;
using Service.Technology;
using Service.UI;
using UnityEngine;
using UserInterface;
using POIEvent = Graph.POIGraph.Events.TechnologyRewardEvent;

namespace Service.GraphLogic.POIGraph.Events
{
    public class TechnologyRewardEventImpl : POIEventImpl<POIEvent>
    {
        [InjectService] IUIService uiService;
        [InjectService] IAssetService assetService;
        [InjectService] ITechnologyService technologyService;
        [InjectService] IEntityManagerService entityManagerService;

        public TechnologyRewardEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            technologyService.UnlockTechnologyImmediately(data.technologyID);
            global::Data.Technology.TechnologyBase techData = assetService.GetTechnology(data.technologyID);
            // Seed technologies get a different title constant from every other kind of
            // technology.
            uiService.OpenView(CanvasType.Expedition, "EXPEDITIONUNLOCK", new UIView_ExpeditionUnlockData_Technology()
            {
                title = techData is global::Data.Technology.TechnologySeed ? -274806435 : 1738843640,
                technologyID = data.technologyID
            });
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, POIEventFluffData fluffData)
        {
            UnityEngine.Vector3 worldPosition = entityManagerService.GetInterWorld().GetTransformComponent(explorerEntity)._position;
            global::Data.Technology.TechnologyBase techData = assetService.GetTechnology(data.technologyID);
            Sprite iconSprite = null;
            // Building technologies show their building's sprite; every other kind uses the sprite
            // looked up by the technology id.
            if (techData is global::Data.Technology.TechnologyBuilding) iconSprite = assetService.GetSprite(((global::Data.Technology.TechnologyBuilding)techData).building);
            else iconSprite = assetService.GetSprite(data.technologyID);
            // The icon is paired with a value of 0 rather than an amount.
            uiService.BroadcastDataToView(CanvasType.IngameWorld, IngameWorldUIManager.VIEW_NAME_FLY_UPS, new UIFlyUpData_Values()
            {
                values = new System.Collections.Generic.Dictionary<Sprite, float>() { { iconSprite, 0f } },
                worldPosition = worldPosition,
                isExpeditionFlyUp = true
            });
            return fluffData;
        }
    }
}
