/*
 * Tracks a zone's current health value against the goal's target and shows both as percentages in
 * the goal label. A zone check reads the health observable and compares it with data.targetValue.
 * It then stores the reading through the event service, and CreateUILabel reads it back from
 * there. Sector checks go through the shared amount helper in the base class, and the
 * parameterless check always passes.
 */
using Components;
using Data;
using Framework;
using Framework.Services;
using System.Collections.Generic;
using UnityEngine;
using UserInterface;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class HealthTrendGoalImpl : AmountGoalImpl<Graph.EventGraph.Goals.HealthTrendGoal, float>
    {
        #region External Services

        [InjectService] protected ZoneHealth.IZoneHealthService zoneHealthService;
        [InjectService] protected Sector.ISectorService sectorService;
        [InjectService] protected EventService.IEventService eventService;
        [InjectService] protected IngameUI.IIngameUIService ingameUIService;

        #endregion

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // The reading is stored even when the comparison fails, so the label always shows the
            // value from the last zone check.
            bool fulfilled = CompareWithAmountOnZone(zoneId, out float currentAmount);

            eventService.SetGoalCurrentValue(data, currentAmount);

            return fulfilled;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            // Passes its own sector and event services to the base helper, which runs the per-zone
            // amount comparison across the sector.
            return CheckGenericAmountSectorFulfillment(sectorId, sectorService, eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // Without a zone there is no health value to read, so this level never blocks the
            // goal.
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out float currentAmount)
        {
            currentAmount = zoneHealthService.GetCurrentHealthObservable(zoneId).Value;
            return data.Compare(currentAmount, data.targetValue);
        }

        protected override string CreateUILabel()
        {
            // The stored value is shown, not a fresh read, so the label only changes after the
            // next zone check.
            float currentAmount = eventService.GetGoalCurrentValue(data);

            Dictionary<string, string> replacements = new Dictionary<string, string>
            {
                { "target", $"{ingameUIService.FormatNormalizedValueToPercentage(currentAmount)}/{ingameUIService.FormatNormalizedValueToPercentage(data.targetValue)}"}
            };

            return localizationService.GetLocalization(619292378, replacements);
        }
    }
}
