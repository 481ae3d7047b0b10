/*
 * Checks a zone's current happiness against the goal's targetValue. The zone check stores the
 * happiness as the goal's current value, and the sector check goes through the shared amount
 * helper. The label shows the stored value as a percentage.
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

    public class HappinessGoalImpl : AmountGoalImpl<HappinessGoal, float>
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
        /// Nothing to cache; happiness is read fresh on every check.
        /// </summary>
        public override void InitializeCachedDataForSession()
        {}

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool result = this.CompareWithAmountOnZone(zoneId, out float currentAmount);

            // Stored whether or not the comparison passed.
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
            currentAmount = this.zoneHappinessService.GetCurrentHappiness(zoneId);

            // E.g. happiness 0.6 against targetValue 0.5 with greater-or-equal gives true, and 0.6
            // becomes the stored current value.
            return this.data.Compare(currentAmount, this.data.targetValue);
        }

        protected override string CreateUILabel()
        {
            var current = this.eventService.GetGoalCurrentValue(this.data);

            var localizationVariables = new Dictionary<string, string>()
            {
                { "target", this.ingameUIService.FormatNormalizedValueToPercentage(current)}
            };
            var label = this.localizationService.GetLocalization(1954091306, localizationVariables);

            return label;
        }
    }
}
