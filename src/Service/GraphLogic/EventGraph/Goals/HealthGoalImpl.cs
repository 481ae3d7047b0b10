/*
 * Checks a zone's current health from the zone health service against the goal's targetValue. The
 * zone check stores the health as the goal's current value whether or not it passes, and the
 * sector check goes through the shared amount helper. Nothing is cached between checks.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Framework;
    using Framework.Services;
    using Graph.Comparer;
    using Graph.EventGraph.Goals;
    using Service.EventService;
    using Service.EventService.Events;
    using Service.GraphLogic.EventGraph;
    using Service.IngameUI;
    using System.Collections.Generic;

    public class HealthGoalImpl : AmountGoalImpl<HealthGoal, float>
    {
        [InjectService]
        protected Service.ZoneHealth.IZoneHealthService zoneHealthService;

        [InjectService]
        protected Service.Sector.ISectorService sectorService;

        [InjectService]
        protected IEventService eventService;

        [InjectService]
        protected IIngameUIService ingameUIService;

        /// <summary>
        /// No per-session data is needed; health is read fresh each time.
        /// </summary>
        public override void InitializeCachedDataForSession()
        {}

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool result = this.CompareWithAmountOnZone(zoneId, out float currentAmount);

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
            // Read fresh on each call from the health service.
            currentAmount = this.zoneHealthService.GetCurrentHealth(zoneId);

            // E.g. health 0.3 against targetValue 0.5 with a Less comparison passes.
            return this.data.Compare(currentAmount, this.data.targetValue);
        }

        protected override string CreateUILabel()
        {
            var current = this.eventService.GetGoalCurrentValue(this.data);

            var localizationVariables = new Dictionary<string, string>()
            {
                { "target", this.ingameUIService.FormatNormalizedValueToPercentage(current)}
            };
            var label = this.localizationService.GetLocalization(653260071, localizationVariables);

            return label;
        }
    }
}
