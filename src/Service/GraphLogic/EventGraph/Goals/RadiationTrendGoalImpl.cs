/*
 * Compares the trend in a zone's settler radiation with data.targetValue and stores the trend
 * value as the goal's current value. Sector checks use the shared base helper, and the
 * parameterless check passes. The label is empty.
 */
using Framework;
using Framework.Services;
using UnityEngine;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class RadiationTrendGoalImpl : AmountGoalImpl<Graph.EventGraph.Goals.RadiationTrendGoal, float>
    {
        [InjectService] private Radiation.IRadiationService radiationService;
        [InjectService] private Sector.ISectorService sectorService;
        [InjectService] private EventService.IEventService eventService;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool fulfilled = CompareWithAmountOnZone(zoneId, out float currentAmount);

            // The trend is stored even when the comparison fails, so the event service always
            // holds the latest zone reading.
            eventService.SetGoalCurrentValue(data, currentAmount);

            return fulfilled;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return CheckGenericAmountSectorFulfillment(sectorId, sectorService, eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // The trend exists per zone, so this level never blocks the goal.
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out float currentAmount)
        {
            // Reads the value the observable holds right now.
            currentAmount = radiationService.GetSettlerRadiationTrendObservable(zoneId).Value;
            return data.Compare(currentAmount, data.targetValue);
        }

        protected override string CreateUILabel()
        {
            return string.Empty;
        }

    }

}
