/*
 * Compares a zone's number of road cells with a target count, and drives the roads-menu highlight
 * as the goal's state changes. Zone checks store the road cell count as the goal's current value
 * for the label. Sector checks use the shared amount-goal helper, and the check without a zone
 * always passes. Completing the goal stops the roads-menu highlight and uncompleting it starts the
 * highlight again, in each case only when the event allows highlighting.
 */
using Framework.Services;
using Graph.EventGraph.Goals;
using Service.EventService;
using Service.EventService.Events;
using Service.IngameUI;
using Service.Roads;
using Service.Sector;
using Service.UIHighlighting;
using System.Collections.Generic;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class RoadCellsAmountGoalImpl : AmountGoalImpl<RoadCellsAmountGoal, int>
    {
        [InjectService]
        private IRoadsService roadsService;
        [InjectService]
        private ISectorService sectorService;
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private IUIHighlightingService uiHighlightingService;
        [InjectService]
        private IIngameUIService ingameUIService;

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
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            currentAmount = roadsService.GetNumberOfRoadCells(zoneId);
            // The target is targetNumRoadCells, which the label also shows, for example 7/10.
            return data.Compare(currentAmount, data.targetNumRoadCells);
        }

        public override void OnGoalCompleted(Goal data, GeneralEvent generalEvent)
        {
            // The base handling runs before the highlight changes.
            base.OnGoalCompleted(data, generalEvent);

            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                uiHighlightingService.StopUIHighlight(IUIHighlightingService.UIHighlightType.RoadsMenu);
            }
        }

        public override void OnGoalUncompleted(Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);

            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                // The highlight comes back whenever the count drops out of the target range after
                // being met.
                uiHighlightingService.StartUIHighlight(IUIHighlightingService.UIHighlightType.RoadsMenu);
            }
        }

        protected override string CreateUILabel()
        {
            var currentValue = eventService.GetGoalCurrentValue(data);

            Dictionary<string, string> parameters = new()
            {
                { "target" , $"{ingameUIService.FormatNumberToString(currentValue)}/{data.targetNumRoadCells}" },
            };

            return localizationService.GetLocalization(-1588530843, parameters);
        }
    }
}
