/*
 * Tracks a goal that counts constructed buildings of one or more types on a zone, and drives
 * build-menu highlighting and the goal's progress label. A zone check adds up the constructed
 * count of every type in data.buildingTypes. It stores that sum as the goal's current value in the
 * event service and compares it with data.amount through the inherited Compare. Sector checks go
 * to the shared generic amount check. Completing or uncompleting the goal stops or starts the
 * matching highlights when the event allows highlighting, and the label reads back the value
 * stored by the last zone check.
 */
using Components;
using Framework.Services;
using Graph.EventGraph.Goals;
using Service.Asset;
using Service.EventService;
using Service.EventService.Events;
using Service.IngameUI;
using Service.Sector;
using Service.UIHighlighting;
using Service.ZoneQuery;
using UserInterface;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class BuildingAmountGoalImpl : AmountGoalImpl<BuildingAmountGoal, int>
    {

        [InjectService] protected IZoneQueryService zoneQueryService;
        [InjectService] protected ISectorService sectorService;
        [InjectService] protected IEventService eventService;
        [InjectService] protected IUIHighlightingService uiHighlightingService;
        [InjectService] protected IAssetService assetService;
        [InjectService] protected IIngameUIService ingameUIService;


        /// <summary>
        /// No per-session data is kept, because every zone check queries the zone service afresh.
        /// </summary>
        public override void InitializeCachedDataForSession()
        {

        }

        /// <summary>
        /// The current amount is written to the event service before returning, whether or not the
        /// goal is met, so CreateUILabel can show progress at any time.
        /// </summary>
        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool fulfillsGoal = CompareWithAmountOnZone(zoneId, out int currentAmount);
            eventService.SetGoalCurrentValue(data, currentAmount);
            return fulfillsGoal;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return CheckGenericAmountSectorFulfillment(sectorId, sectorService, eventService);
        }

        /// <summary>
        /// The parameterless check reports fulfilled unconditionally; only the zone and sector
        /// variants compare amounts.
        /// </summary>
        protected override bool ExecuteFulfillmentLogic()
        {
            return true;
        }

        /// <summary>
        /// Sums the constructed buildings over all listed types, e.g. types {A, B} with 2 and 3
        /// built on the zone give 5, which is then compared with data.amount. An empty type list
        /// gives 0.
        /// </summary>
        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            int amount = 0;
            for (int i = 0, count = data.buildingTypes.Length; i < count; i++)
            {
                int thatAmount = zoneQueryService.GetConstructedBuildingAmount(zoneId, data.buildingTypes[i]);
                amount += thatAmount;
            }
            currentAmount = amount;
            return Compare(amount, data.amount);
        }

        /// <summary>
        /// this.data is used in the body because the parameter named data shadows the field. The
        /// build-menu highlight is stopped once, then each listed type's highlight and, where its
        /// definition has a BuildingCategoryComponent, that category's highlight too.
        /// </summary>
        public override void OnGoalCompleted(Graph.EventGraph.Goals.Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalCompleted(data, generalEvent);
            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                uiHighlightingService.StopUIHighlight(IUIHighlightingService.UIHighlightType.BuildMenu);
                for (int i = 0, count = this.data.buildingTypes.Length; i < count; i++)
                {
                    int buildingType = this.data.buildingTypes[i];
                    uiHighlightingService.StopGenericHighlight(buildingType);

                    // Types whose definition has no category component only stop their own
                    // highlight.
                    if (assetService.GetEntityDefinition(buildingType).GetComponent<BuildingCategoryComponent>(out BuildingCategoryComponent buildingCategoryComponent)) uiHighlightingService.StopGenericHighlight(buildingCategoryComponent.category);
                }
            }
        }

        /// <summary>
        /// Mirrors OnGoalCompleted and restarts the same build-menu, type and category highlights
        /// when the goal falls back to uncompleted.
        /// </summary>
        public override void OnGoalUncompleted(Graph.EventGraph.Goals.Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);
            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                uiHighlightingService.StartUIHighlight(IUIHighlightingService.UIHighlightType.BuildMenu, null);
                for (int i = 0, count = this.data.buildingTypes.Length; i < count; i++)
                {
                    int buildingType = this.data.buildingTypes[i];
                    uiHighlightingService.StartGenericHighlight(buildingType);

                    if (assetService.GetEntityDefinition(buildingType).GetComponent<BuildingCategoryComponent>(out BuildingCategoryComponent buildingCategoryComponent)) uiHighlightingService.StartGenericHighlight(buildingCategoryComponent.category);
                }
            }
        }

        /// <summary>
        /// Expects at least one entry in data.buildingTypes, since both the name and the link come
        /// from the first building type only.
        /// </summary>
        protected override string CreateUILabel()
        {
            int buildingId = data.buildingTypes[0];
            string buildingName = "";
            // A value of -1 means no group name is set, so the first building's own name is used.
            // That name is singular only when the target amount is exactly 1 and plural otherwise.
            if (data.optionalBuildingGroupLocaName == -1)
            {
                if (assetService.GetEntityDefinition(buildingId).GetComponent<EntityInfoComponent>(out EntityInfoComponent entityInfoComponent))
                {
                    if (data.amount == 1) buildingName = localizationService.GetLocalization(entityInfoComponent.nameLocaHash);
                    else buildingName = localizationService.GetLocalization(entityInfoComponent.namePluralLocaHash);
                }
            }
            else
            {
                buildingName = localizationService.GetLocalization(data.optionalBuildingGroupLocaName);
            }

            // The name is wrapped as a link keyed by the first building's id; TextLinkType below
            // declares ActionMenu as the kind of link.
            buildingName = ingameUIService.AddLinkToString(buildingName, buildingId.ToString());

            // Progress reads as current/target, e.g. 3/5, using the value stored by the most
            // recent zone check.
            int currentAmount = eventService.GetGoalCurrentValue(data);
            var placeholder = new System.Collections.Generic.Dictionary<string, string>()
            {
                { "target", ingameUIService.FormatNumberToString(currentAmount) + "/" + ingameUIService.FormatNumberToString(data.amount) },
                { "name", buildingName }
            };
            return localizationService.GetLocalization(LOCA.goal_buildingAmount, placeholder);
        }

        public override UITextLink.LinkType TextLinkType => UITextLink.LinkType.ActionMenu;
    }
}
