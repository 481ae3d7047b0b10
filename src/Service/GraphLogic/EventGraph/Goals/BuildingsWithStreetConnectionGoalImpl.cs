/*
 * Tracks how many buildings in a zone have a street connection to TC, using the filter that
 * zoneQueryService returns. Filters are fetched lazily and cached per zone id for the session.
 * Each zone check stores the filter's entity count as the goal's current value for the label. The
 * roads menu is highlighted while the goal is open, if the event allows highlighting.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Systems;
    using Framework;
    using Framework.Services;
    using Graph.EventGraph.Goals;
    using Leopotam.EcsLite;
    using Service.EventService;
    using Service.EventService.Events;
    using Service.IngameUI;
    using Service.UIHighlighting;
    using Service.Zone;
    using Service.ZoneQuery;
    using System.Collections.Generic;

    public class BuildingsWithStreetConnectionGoalImpl : AmountGoalImpl<BuildingsWithStreetConnectionGoal, int>
    {
        [InjectService]
        protected IZoneQueryService zoneQueryService;

        [InjectService]
        protected Service.Sector.ISectorService sectorService;

        [InjectService]
        protected IEventService eventService;

        [InjectService]
        protected IUIHighlightingService uiHighlightingService;

        [InjectService]
        protected IIngameUIService ingameUIService;

        /// <summary>
        /// Zone id to filter; emptied at each session start, so filters from a previous session are
        /// not reused.
        /// </summary>
        private Dictionary<int, EcsFilter<FilterTransformComponent>> streetConnectionFilters;

        public override void InitializeCachedDataForSession()
        {
            this.streetConnectionFilters = new Dictionary<int, EcsFilter<FilterTransformComponent>>();
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool result = this.CompareWithAmountOnZone(zoneId, out int currentAmount);

            this.eventService.SetGoalCurrentValue(this.data, currentAmount);

            return result;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return this.CheckGenericAmountSectorFulfillment(sectorId, this.sectorService, this.eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // return true, because we update the cached value of the goal with every scientist view.
            return true;
        }

        /// <summary>
        /// The first call for a zone fetches and stores its filter; later calls reuse that same
        /// filter object and only count its entities.
        /// </summary>
        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            if (!this.streetConnectionFilters.TryGetValue(zoneId, out var filter))
            {
                filter = this.zoneQueryService.GetBuildingsWithStreetConnectionToTC(zoneId);
                this.streetConnectionFilters[zoneId] = filter;
            }
            currentAmount = filter.GetEntitiesCount();

            // E.g. a count of 4 against targetAmount 3 with a greater-or-equal comparison gives
            // true.
            return this.data.Compare(currentAmount, this.data.targetAmount);
        }

        public override void OnGoalCompleted(Graph.EventGraph.Goals.Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalCompleted(data, generalEvent);

            if (this.uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                this.uiHighlightingService.StopUIHighlight(IUIHighlightingService.UIHighlightType.RoadsMenu);
            }
        }

        /// <summary>
        /// Highlighting starts when the goal becomes uncompleted and stops on completion, in both
        /// cases only if the service allows it for this event.
        /// </summary>
        public override void OnGoalUncompleted(Graph.EventGraph.Goals.Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);

            if (this.uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                this.uiHighlightingService.StartUIHighlight(IUIHighlightingService.UIHighlightType.RoadsMenu);
            }
        }

        protected override string CreateUILabel()
        {
            int current = this.eventService.GetGoalCurrentValue(this.data);

            var localizationVariables = new Dictionary<string, string>()
            {
                { "target", $"{this.ingameUIService.FormatNumberToString(current)}/{this.data.targetAmount}" }
            };
            var label = this.localizationService.GetLocalization(1504685896, localizationVariables);

            return label;
        }
    }
}
