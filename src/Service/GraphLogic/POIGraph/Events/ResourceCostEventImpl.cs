/*
 * Charges the expedition one resource from each resource package in the event data and shows what
 * was spent. ExecuteStartLogic picks one resource per package: a preselected index from the
 * expedition first, and otherwise the first affordable entry. It removes that resource from the
 * expedition metadata and records it as a negative amount in removedResources. ExecuteEndLogic
 * shows those amounts as a fly-up at the explorer, sets the loot animation in the fluff data and
 * clears the list. Forced execution skips both halves.
 */
using UnityEngine;
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.Asset;
using Service.GraphLogic.POIGraph;
using Service.Expedition;

using Data;
using Service.EntityManager;
using Service.GraphLogic;
using Service.POI;
using SharedData.Data.Expeditions;
using System.Collections.Generic;

namespace Service.GraphLogic.POIGraph.Events
{
    public class ResourceCostEventImpl : POIEventImpl<Graph.POIGraph.Events.ResourceCostEvent>
    {
        [InjectService] private UI.IUIService uiService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IAssetService assetService;

        /// <summary>
        /// Filled by Start, then read and set to null by End, so Start must run before End on the
        /// same instance.
        /// </summary>
        List<ResourceAmount> removedResources;

        public ResourceCostEventImpl()
        {
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            var metaData = activeExpedition.expeditionMetaData;

            // A fresh list is made for each start, so amounts from an earlier run are not shown
            // again.
            removedResources = new List<ResourceAmount>();

            int resourcePackageCount = data.resourcePackages.Count;
            for (int i = 0; i < resourcePackageCount; ++i)
            {
                var resourcePackage = data.resourcePackages[i];
                // An empty package charges nothing and logs no warning.
                if (resourcePackage.resources.Count <= 0) continue;

                // A preselected index wins and is charged without checking whether enough is held;
                // its amount is made positive as well.
                int? resourceIndex = activeExpedition.GetResourceCostIndex(i);
                ResourceAmount? testedResource = null;
                if (resourceIndex != null)
                {
                    var preselected = resourcePackage.resources[resourceIndex.Value];
                    // A preselected index is read from the package directly, so it must lie within
                    // the package's resource list.
                    testedResource = new ResourceAmount(preselected.ResourceID, Mathf.Abs(preselected.Amount));
                }
                else
                {
                    for (int j = 0, listCount = resourcePackage.resources.Count; j < listCount; ++j)
                    {
                        var resource = resourcePackage.resources[j];
                        // Signs in the data are ignored: a cost of -5 and a cost of 5 both mean 5
                        // of that resource.
                        resource = new ResourceAmount(resource.ResourceID, Mathf.Abs(resource.Amount));

                        // Entries the expedition cannot fully pay are skipped. Example: package
                        // [(wood, 5), (stone, 3)] with 4 wood and 10 stone held skips wood and
                        // takes 3 stone.
                        if (metaData.GetResourceAmount(resource.ResourceID) < resource.Amount) continue;

                        // Take first resource that has more than 0
                        testedResource = resource;
                        break;
                    }
                }

                // With no affordable entry, the package is logged and skipped, and nothing is
                // recorded for it.
                if (!testedResource.HasValue)
                {
                    Framework.Logger.Warning("No resource found for removal via ResourceCostEvent!");
                    continue;
                }

                // The positive amount is removed, and its negation is recorded below, e.g. 3 stone
                // removed is recorded as -3.
                metaData.RemoveResource(testedResource.Value, true);
                // We track how much resource we removed so we can fly up the resource count
                removedResources.Add(new ResourceAmount(testedResource.Value.ResourceID, -testedResource.Value.Amount));
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
        }

        protected override GraphLogicServiceImpl.POIEventFluffData
            ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            var worldPosition = entityManagerService.GetInterWorld().GetTransformComponent(explorerEntity)._position;

            uiService.BroadcastDataToView(UserInterface.CanvasType.IngameWorld, "FlyUps", new UserInterface.UIFlyUpData_ResourceAmounts()
            {
                resourceAmounts = removedResources,
                worldPosition = worldPosition,
                isExpeditionFlyUp = true,
            });

            // A null fluffData is replaced with a new one, so this method never returns null.
            if (fluffData == null) fluffData = new GraphLogicServiceImpl.POIEventFluffData();

            var modSettings = assetService.GetSettings();
            // Sets the default loot animation from the settings, keeping the fluff data's current
            // bark ID.
            fluffData.TryOverrideData(5, modSettings.animations.defaultLootAnimation, fluffData.BarkID);

            // Cleared so the next End cannot show this run's amounts.
            removedResources = null;
            return fluffData;
        }
    }
}
