/*
 * Grants a POI's resource rewards to the expedition and shows them. Start adds each positive
 * reward to the expedition metadata and records it in rewardedResources. End broadcasts a fly-up
 * of those recorded amounts at the explorer's position, passes the default loot animation and loot
 * sound to the fluff data, and drops the list. End therefore relies on Start having run first on
 * the same instance.
 */
using System.Collections.Generic;
using Components;
using Data;
using Framework;
using Framework.Services;
using static Service.GraphLogic.GraphLogicServiceImpl;
using Service.Asset;
using Service.EntityManager;
using Service.Expedition;
using Service.Audio;
using Service.UI;
using UnityEngine;
using UserInterface;
using POIEvent = Graph.POIGraph.Events.ResourceRewardEvent;

namespace Service.GraphLogic.POIGraph.Events
{
    public class ResourceRewardEventImpl : POIEventImpl<POIEvent>
    {
        [InjectService] IUIService uiService;
        [InjectService] IEntityManagerService entityManagerService;
        [InjectService] IAssetService assetService;

        private List<ResourceAmount> rewardedResources;

        public ResourceRewardEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            rewardedResources = new List<ResourceAmount>();
            // In forced runs each amount is scaled by this settings percentage and floored, e.g. 7
            // at 0.5 gives 3.
            float percentage = assetService.GetSettings().expeditionSettings.autoSolveResourcePercentage;
            for (int i = 0, count = data.resourceAmount.Count; i < count; i++)
            {
                ResourceAmount resource = data.resourceAmount[i];
                if (forceExecution) resource = new ResourceAmount(resource.ResourceID, Mathf.FloorToInt(resource.Amount * percentage));
                // Amounts that are zero or negative, including ones floored down to 0, are neither
                // added nor shown in the fly-up.
                if (resource.Amount <= 0) continue;
                activeExpedition.expeditionMetaData.AddResource(resource, true);
                rewardedResources.Add(resource);
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, POIEventFluffData fluffData)
        {
            Vector3 worldPosition = entityManagerService.GetInterWorld().GetTransformComponent(explorerEntity)._position;
            uiService.BroadcastDataToView(CanvasType.IngameWorld, IngameWorldUIManager.VIEW_NAME_FLY_UPS, new UIFlyUpData_ResourceAmounts()
            {
                resourceAmounts = rewardedResources,
                worldPosition = worldPosition,
                isExpeditionFlyUp = true
            });
            // A fluff object is created when none was passed in, so the returned value is never
            // null.
            if (fluffData == null) fluffData = new POIEventFluffData();
            ModSettings settings = assetService.GetSettings();
            fluffData.TryOverrideData(5, settings.animations.defaultLootAnimation, SoundType.West_Expediton_ch_SFX_Loot_Gain);
            // The list is dropped after broadcasting, and the next Start builds a fresh one.
            rewardedResources = null;
            return fluffData;
        }
    }
}
