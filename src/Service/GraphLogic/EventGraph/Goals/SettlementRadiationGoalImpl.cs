/*
 * Compares a zone's settlement-level radiation with a target value. Zone checks store the
 * radiation reading as the goal's current value, and sector checks use the shared amount-goal
 * helper. The check without a zone logs a warning and passes. The goal's label is always empty.
 */
using Framework.Services;
using Graph.EventGraph.Goals;
using Service.EventService;
using Service.IngameUI;
using Service.Radiation;
using Service.Sector;

namespace Service.GraphLogic.EventGraph.Goals
{
    // SETTLEMENT LEVEL RADIATION VALUE!!!!
    public class SettlementRadiationGoalImpl : AmountGoalImpl<SettlementRadiationGoal, float>
    {
        [InjectService]
        private IRadiationService radiationService;
        [InjectService]
        private ISectorService sectorService;
        [InjectService]
        private IEventService eventService;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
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
            // Returns true after the warning, so the goal counts as met outside a zone.
            Framework.Logger.Warning("Tried to check the radiation of the intermediate area via the SettlementRadiationGoal!");
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out float currentAmount)
        {
            // Reads the zone-level value from GetRadiation and compares it as a float against
            // targetRadiation using the goal's configured comparison.
            currentAmount = radiationService.GetRadiation(zoneId);
            return data.Compare(currentAmount, data.targetRadiation);
        }

        protected override string CreateUILabel()
        {
            return string.Empty;
        }
    }
}
