/*
 * Tracks how much of one resource has been produced across all zones and compares that total with
 * a target. Zone, sector and no-zone calls all run the same global check. The production info
 * service takes the resource and the owning event as its key and returns a negative amount for a
 * pair it does not track yet. In that case the check requests tracking and counts the amount as
 * zero for this query. The produced total is stored as the goal's current value, and the label
 * reads it back.
 */
using Framework.Services;
using Graph.EventGraph.Goals;
using Service.Asset;
using Service.EventService;
using Service.IngameUI;
using Service.ResourceProductionInfo;
using System.Collections.Generic;

namespace Service.GraphLogic.EventGraph.Goals
{
    // this goal calculates ALL resources produced for ALL zones in total (whole session)
    public class ResourcesProducedGoalImpl : AmountGoalImpl<ResourcesProducedGoal, int>
    {
        [InjectService]
        private IResourceProductionInfoService resourceProductionInfoService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private IIngameUIService ingameUIService;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            int resourceId = data.resource.ResourceID;
            // The owning event is the identifier passed to the production service for both the
            // query and the tracking request.
            object goalIdentifier = generalEvent;
            
            int producedAmount = resourceProductionInfoService.GetProducedResourceAmount(resourceId, goalIdentifier);
            //not being tracked by resource production info service yet => initialize it (and track it on next query)
            if (producedAmount < 0)
            {
                // Until tracking begins, the goal can pass only if the comparison accepts zero.
                producedAmount = 0; //for now just treat produced amount as 0 until next query.
                resourceProductionInfoService.RequestResourceProductionTracking(resourceId, goalIdentifier);
            }

            // The value is stored before the comparison, so the label shows progress even while
            // the goal is not met.
            eventService.SetGoalCurrentValue(data, producedAmount);

            return data.Compare(producedAmount, data.resource.Amount);;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            // Zone comparisons do not apply to this goal; this method reports 0 and fails.
            currentAmount = 0;
            return false;
        }

        protected override string CreateUILabel()
        {
            var iRes = assetService.GetResourceByRandomID(data.resource.ResourceID);

            // The singular name is used for a target of exactly 1, the plural name for any other
            // amount.
            string resourceType = data.resource.Amount == 1 ? localizationService.GetLocalization(iRes.ui.nameLocaHash) : localizationService.GetLocalization(iRes.ui.namePluralLocaHash);
            var currentAmount = eventService.GetGoalCurrentValue(data);            

            Dictionary<string, string> parameters = new()
            {
                { "target", $"{ingameUIService.FormatNumberToString(currentAmount)}/{ingameUIService.FormatNumberToString(data.Target)}" },
                { "resource", resourceType },
            };

            return localizationService.GetLocalization(1076751346, parameters);
        }
    }
}
