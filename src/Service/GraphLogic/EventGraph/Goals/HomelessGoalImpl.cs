/*
 * Compares the number of homeless settlers in a zone with data.targetAmount and stores the count
 * as the goal's current value. Sector checks go through the shared base helper. The parameterless
 * check logs a warning and passes, because homelessness is only measured per zone. The label is
 * empty.
 */
using Framework;
using Framework.Services;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class HomelessGoalImpl : AmountGoalImpl<Graph.EventGraph.Goals.HomelessGoal, int>
    {
        #region External Services

        [InjectService] protected Settler.ISettlerService settlerService;
        [InjectService] protected Sector.ISectorService sectorService;
        [InjectService] protected EventService.IEventService eventService;

        #endregion

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // The count is stored whether or not the goal is met, so the event service always
            // holds the latest zone reading.
            bool fulfilled = CompareWithAmountOnZone(zoneId, out int currentAmount);

            eventService.SetGoalCurrentValue(data, currentAmount);

            return fulfilled;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return CheckGenericAmountSectorFulfillment(sectorId, sectorService, eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // This level returns true after the warning, so placing this goal outside a zone never
            // stalls an event.
            Logger.Warning("Tried to check for homeless settlers in the intermediate area via event goal!");
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            currentAmount = settlerService.GetHomelessSettler(zoneId);
            // Which direction counts as fulfilled (at most or at least the target) depends on
            // data.Compare, not on this class.
            return data.Compare(currentAmount, data.targetAmount);
        }

        protected override string CreateUILabel()
        {
            return string.Empty;
        }
    }
}
