/*
 * Compares a zone's radiation value with data.targetValue and stores the reading as the goal's
 * current value. Sector checks use the shared base helper, and the parameterless check passes. The
 * label shows only the current reading as a percentage, without the target.
 */
using Framework;
using Framework.Services;
using System.Collections.Generic;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class RadiationGoalImpl : AmountGoalImpl<Graph.EventGraph.Goals.RadiationGoal, float>
    {
        #region External Services

        [InjectService] protected Radiation.IRadiationService radiationService;
        [InjectService] protected Sector.ISectorService sectorService;
        [InjectService] protected EventService.IEventService eventService;
        [InjectService] protected IngameUI.IIngameUIService ingameUIService;

        #endregion

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool fulfilled = CompareWithAmountOnZone(zoneId, out float currentAmount);

            // The reading is stored even on failure, so the label shows the radiation from the
            // last zone check.
            eventService.SetGoalCurrentValue(data, currentAmount);

            return fulfilled;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return CheckGenericAmountSectorFulfillment(sectorId, sectorService, eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // Radiation is read per zone, so this level never blocks the goal.
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out float currentAmount)
        {
            // Which side of the target counts as met is decided by data.Compare.
            currentAmount = radiationService.GetRadiation(zoneId);
            return data.Compare(currentAmount, data.targetValue);
        }

        protected override string CreateUILabel()
        {
            float currentAmount = eventService.GetGoalCurrentValue(data);

            Dictionary<string, string> replacements = new Dictionary<string, string>
            {
                { "target", $"{ingameUIService.FormatNormalizedValueToPercentage(currentAmount)}"},
            };
            return localizationService.GetLocalization(-823257688, replacements); //Reduce rads! (<target>)
        }
    }
}
