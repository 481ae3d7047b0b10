/*
 * Counts all established trade routes and compares the count with the goal's Target, ignoring zone
 * and sector, so all three checks give the same answer. The count is stored as the goal's current
 * value for the label. The trade routes UI is highlighted while the goal is open, if the event
 * allows highlighting.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Framework;
    using Framework.Services;
    using Graph.EventGraph.Goals;
    using Service.Data;
    using Service.EventService;
    using Service.EventService.Events;
    using Service.TradeRoute;
    using Service.UIHighlighting;
    using System.Collections.Generic;
    using UserInterface;

    public class EstablishedTradeRoutesAmountGoalImpl : GoalImpl<EstablishedTradeRoutesAmountGoal>
    {
        [InjectService]
        protected IEventService eventService;

        [InjectService]
        protected ITradeRouteService tradeRouteService;
        
        [InjectService]
        protected IUIHighlightingService uiHighlightingService;

        public override void InitializeCachedDataForSession()
        {
        }

        /// <summary>
        /// The zone id plays no part; the sector check below ignores its id the same way.
        /// </summary>
        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorID)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            var tradeRouteList = this.tradeRouteService.GetTradeRoutes();

            // Stored before comparing, so the label shows the count whether or not the goal
            // passes.
            this.eventService.SetGoalCurrentValue(this.data, tradeRouteList.Value.Count);

            // E.g. 2 routes against Target 3 with greater-or-equal gives false.
            return this.data.Compare(tradeRouteList.Value.Count, this.data.Target);
        }

        public override void OnGoalCompleted(Graph.EventGraph.Goals.Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalCompleted(data, generalEvent);

            if (this.uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                this.uiHighlightingService.StopUIHighlight(IUIHighlightingService.UIHighlightType.TradeRoutes);
            }
        }

        public override void OnGoalUncompleted(Graph.EventGraph.Goals.Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);

            if (this.uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                this.uiHighlightingService.StartUIHighlight(IUIHighlightingService.UIHighlightType.TradeRoutes);
            }
        }

        protected override string CreateUILabel()
        {
            // Both numbers are inserted unformatted, without FormatNumberToString.
            var localizationVariables = new Dictionary<string, string>()
            {
                { "target", $"{this.eventService.GetGoalCurrentValue(this.data)}/{this.data.Target}" }
            };
            var label = this.localizationService.GetLocalization(710949096, localizationVariables);

            return label;
        }
    }
}
