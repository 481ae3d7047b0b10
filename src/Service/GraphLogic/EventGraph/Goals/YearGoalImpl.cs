/*
 * Checks whether the current game year meets the goal's target year, the same way for zone, sector
 * and general checks. Before comparing, it writes the current year to the event service as the
 * goal's current value. The comparison uses either the fractional year or the whole year,
 * depending on a flag in the goal data.
 */
using Framework.Services;
using Service.EventService;
using Service.GameTime;
using UnityEngine;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class YearGoalImpl : GoalImpl<Graph.EventGraph.Goals.YearGoal>
    {
        [InjectService]
        private IGameTimeService gameTimeService;
        [InjectService]
        private IEventService eventService;

        /// <summary>
        /// Left empty, since the goal depends only on the current game time and needs nothing
        /// cached.
        /// </summary>
        public override void InitializeCachedDataForSession()
        {
        }
        
        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            //Floating point year checks
            if (data.checkAsFloat)
            {
                float year = gameTimeService.GetCurrentYearF();
                eventService.SetGoalCurrentValue(data, year);
                // In float mode the fractional target year is compared as is.
                return data.Compare(year, data.targetYear);
            }

            int currentYear = gameTimeService.GetCurrentYear();
            eventService.SetGoalCurrentValue(data, currentYear);
            // In integer mode the target is floored. For example, target 3.8 is compared with
            // whole year 3.
            return data.Compare(currentYear, Mathf.FloorToInt(data.targetYear));
        }

        protected override string CreateUILabel()
        {
            return localizationService.GetLocalization(data.goalTextLocaHash);
        }

        /// <summary>
        /// Returns false, so this goal never shows a checkmark in the UI.
        /// </summary>
        public override bool ShowUICheckmark => false;
    }
}
