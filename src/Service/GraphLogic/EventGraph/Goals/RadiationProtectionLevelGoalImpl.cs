/*
 * Converts a zone's settler radiation protection into a level from 0 to 4 and compares it with
 * data.targetLevel. The level is scaled against the highest protection that all radiation resource
 * buffs together can give. That maximum is computed once in InitializeCachedDataForSession, which
 * has to run before any zone check. Only zones are checked: the sector and parameterless levels
 * always fail. The label is empty.
 */
using Framework;
using Framework.Services;
using UnityEngine;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class RadiationProtectionLevelGoalImpl : GoalImpl<Graph.EventGraph.Goals.RadiationProtectionLevelGoal>
    {
        [InjectService] private EventService.IEventService eventService;
        [InjectService] private Asset.IAssetService assetService;
        [InjectService] private Radiation.IRadiationService radiationService;

        /// <summary>
        /// The sum of all buff reductions, capped at 1; zone checks divide by this value.
        /// </summary>
        private float maxRadiationProtectionValue;

        public override void InitializeCachedDataForSession()
        {
            SetupMaxRadaiationProtectionValue();
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // Example: protection 0.3 with a maximum of 0.8 gives 0.375 × 4 = 1.5, which rounds up
            // to level 2.
            int fulfilledProtectionLevel = Mathf.CeilToInt(radiationService.GetSettlerProtection(zoneId) / maxRadiationProtectionValue * 4);

            // The level, not the raw protection, is stored as the goal's current value.
            eventService.SetGoalCurrentValue(data, fulfilledProtectionLevel);
            return data.Compare(fulfilledProtectionLevel, data.targetLevel);
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return false;
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            return false;
        }

        private void SetupMaxRadaiationProtectionValue()
        {
            var resourceBuffsList = assetService.GetSettings().radiation.resourceBuffs;
            // Reset before summing, so a new session does not add to the previous total.
            maxRadiationProtectionValue = 0;

            for (int i = 0, cnt = resourceBuffsList.Count; i < cnt; i++)
            {
                var resource = resourceBuffsList[i];
                // Example: buffs of 0.4 and 0.8 add up to 1.2, which the cap below lowers to 1.
                maxRadiationProtectionValue += resource.radiationEffectReduction;
            }

            maxRadiationProtectionValue = Mathf.Min(maxRadiationProtectionValue, 1.0f); //never allow bigger than one
        }

        protected override string CreateUILabel()
        {
            return string.Empty;
        }
    }
}
