/*
 * Checks a zone's happiness, read from the current value of the zone's happiness observable,
 * against the goal's targetValue. The zone check stores that value as the goal's current value,
 * and the sector check goes through the shared amount helper. The label shows current and target,
 * both as percentages.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Framework;
    using Framework.Services;
    using Graph.Comparer;
    using Graph.EventGraph.Goals;
    using Service.EventService;
    using Service.EventService.Events;
    using Service.IngameUI;
    using Service.Zone;
    using Service.ZoneHappiness;
    using System.Collections.Generic;

    public class HappinessTrendGoalImpl : AmountGoalImpl<HappinessTrendGoal, float>
    {
        [InjectService]
        protected IZoneHappinessService zoneHappinessService;

        [InjectService]
        protected Service.Sector.ISectorService sectorService;

        [InjectService]
        protected IEventService eventService;

        [InjectService]
        protected IIngameUIService ingameUIService;

        /// <summary>
        /// Nothing is cached; each check reads the observable anew.
        /// </summary>
        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool result = this.CompareWithAmountOnZone(zoneId, out float currentAmount);

            // Stored whether or not the comparison passed, so the label tracks the zone checked
            // last.
            this.eventService.SetGoalCurrentValue(this.data, currentAmount);

            return result;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return this.CheckGenericAmountSectorFulfillment(sectorId, this.sectorService, this.eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // return true, because we update the cached value of the goal with every scientist view.
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out float currentAmount)
        {
            // Reads the observable's Value at call time rather than calling GetCurrentHappiness.
            currentAmount = this.zoneHappinessService.GetCurrentHappinessObservable(zoneId).Value;

            // E.g. 0.4 against targetValue 0.5 with greater-or-equal fails, and 0.4 is still
            // stored by the caller.
            return this.data.Compare(currentAmount, this.data.targetValue);
        }

        protected override string CreateUILabel()
        {
            var current = this.eventService.GetGoalCurrentValue(this.data);

            var localizationVariables = new Dictionary<string, string>()
            {
                { "target", $"{this.ingameUIService.FormatNormalizedValueToPercentage(current)}/{this.ingameUIService.FormatNormalizedValueToPercentage(data.targetValue)}" }
            };
            var label = this.localizationService.GetLocalization(-1193490831, localizationVariables);

            return label;
        }
    }
}
