/*
 * Compares the settler radiation of a zone, as read from the radiation service, with a target
 * value. Zone checks store the reading as the goal's current value, and sector checks go through
 * the shared amount-goal helper. The check without a zone logs a warning and reports the goal as
 * met. The label is always empty.
 */
using Framework.Services;
using Graph.EventGraph.Goals;
using Service.EventService;
using Service.IngameUI;
using Service.Radiation;
using Service.Sector;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class SettlerRadiationGoalImpl : AmountGoalImpl<SettlerRadiationGoal, float>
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
            Framework.Logger.Warning("Tried to check the radiation of the intermediate area via the SettlementRadiationGoal!");
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out float currentAmount)
        {
            // Reads GetSettlerRadiation and compares it against targetRadiation using the goal's
            // configured comparison.
            currentAmount = radiationService.GetSettlerRadiation(zoneId);
            return data.Compare(currentAmount, data.targetRadiation);
        }

        protected override string CreateUILabel()
        {
            // The label is empty whatever value is stored.
            return string.Empty;
        }
    }
}
