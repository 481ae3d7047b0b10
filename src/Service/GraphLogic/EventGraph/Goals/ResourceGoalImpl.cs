/*
 * Checks whether a zone holds a target amount of one resource and builds the goal's progress
 * label. Zone checks read the amount from the zone inventory service, store it as the goal's
 * current value through the event service, and return the comparison. Sector checks go through the
 * shared amount-goal helper, and the check without a zone always passes. The label reads the
 * stored current value back, so it shows whatever the latest check recorded.
 */
using Framework.Services;
using Graph.EventGraph.Goals;
using Service.Asset;
using Service.EventService;
using Service.EventService.Events;
using Service.Sector;
using Service.IngameUI;
using Service.Technology;
using Service.UIHighlighting;
using Service.UI;
using Service.ZoneInventory;
using System.Collections.Generic;
using Systems;
using Components;
using UnityEngine;


namespace Service.GraphLogic.EventGraph.Goals
{
    public class ResourceGoalImpl : AmountGoalImpl<ResourceGoal, int>
    {
        [InjectService]
        private IZoneInventoryService zoneInventoryService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private ISectorService sectorService;
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private IIngameUIService ingameUIService;


        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // The amount is stored whether or not the comparison passes, so the label also shows
            // partial progress toward the target.
            var result = CompareWithAmountOnZone(zoneId, out var currentAmount);
            eventService.SetGoalCurrentValue(data, currentAmount);
            return result;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return CheckGenericAmountSectorFulfillment(sectorId, sectorService, eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // With no zone or sector to read an inventory from, the goal counts as met.
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            // data.Compare applies the goal's configured comparison between the zone's stock and
            // the target amount.
            currentAmount = zoneInventoryService.GetResourceAmount(zoneId, data.resource.ResourceID);
            return data.Compare(currentAmount, data.resource.Amount);
        }

        protected override string CreateUILabel()
        {
            var iRes = assetService.GetResourceByRandomID(data.resource.ResourceID);

            string resourceType;
            var comparisonType = GetComparisonType(data.comparisonType);
            // The singular name is used only when the target is exactly 1; any other amount,
            // including 0, uses the plural name.
            if (data.resource.Amount == 1)
            {
                resourceType = localizationService.GetLocalization(iRes.ui.nameLocaHash);
            } else
            {
                resourceType = localizationService.GetLocalization(iRes.ui.namePluralLocaHash);
            }

            var currentAmount = eventService.GetGoalCurrentValue(data);

            // The target entry reads current/target, for example 30/50 when 30 of a target of 50
            // are stored.
            Dictionary<string, string> parameters = new()
            {
                { "target" , ingameUIService.FormatNumberToString(currentAmount) + "/" + ingameUIService.FormatNumberToString(data.Target) },
                { "resourceType", resourceType },
                { "comparisonType", comparisonType },
            };

            return localizationService.GetLocalization(-314762343, parameters);
        }
    }
}
