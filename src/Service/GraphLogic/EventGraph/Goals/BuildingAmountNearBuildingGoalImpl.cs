/*
 * Tracks a goal about how many buildings stand near a reference building type, per zone. At
 * session start it builds one coarse query per zone world and resets the result list and
 * found-entity set. The zone check runs CompareWithAmountOnZone and stores the reported amount as
 * the goal's current value. CreateUILabel reads that value back to render a "current/target" label
 * with linked building names. The sector check goes through the shared amount helper.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Components;
    using Framework;
    using Framework.Services;
    using Graph.EventGraph.Goals;
    using Service.CoarseGrid;
    using Service.EventService;
    using Service.EventService.Events;
    using Service.IngameUI;
    using Service.Zone;
    using Service.ZoneQuery;
    using System.Collections.Generic;
    using UserInterface;

    public partial class BuildingAmountNearBuildingGoalImpl : AmountGoalImpl<BuildingAmountNearBuildingGoal, int>
    {
        [InjectService]
        protected IZoneQueryService zoneQueryService;

        [InjectService]
        protected Service.EntityManager.IEntityManagerService entityManagerService;

        [InjectService]
        protected Service.Sector.ISectorService sectorService;

        [InjectService]
        protected IEventService eventService;

        [InjectService]
        protected ICoarseGridService coarseGridService;

        [InjectService]
        protected IZoneService zoneService;

        [InjectService]
        protected IIngameUIService ingameUIService;

        [InjectService]
        protected Service.Asset.IAssetService assetService;

        /// <summary>
        /// Indexed by zone id; its length is the zone count read at session start, so only ids
        /// below that count have a query.
        /// </summary>
        private CoarseQuery[] zoneBuildingQueries;
        private List<CoarseQueryResult> coarseQueryResults;

        private HashSet<int> buildingEntitiesFound;

        public override void InitializeCachedDataForSession()
        {
            this.coarseQueryResults = new();
            // All caches are rebuilt from scratch each session, so nothing found in an earlier
            // session carries over.
            this.buildingEntitiesFound = new();

            this.zoneBuildingQueries = new CoarseQuery[this.zoneService.GetZoneCount()];
            for (int i = 0, c = this.zoneBuildingQueries.Length; i < c; ++i)
            {
                // Each query runs on that zone's own world and matches only building-tagged
                // entities with a category and a transform; the BEING_REMOVED exclusion keeps
                // buildings on their way out from being matched.
                this.zoneBuildingQueries[i] = new CoarseQueryBuilder(this.entityManagerService.GetZoneWorld(i))
                    .IncComponent<BuildingCategoryComponent>()
                    .IncComponent<TransformComponent>()
                    .SetTags(Tags.BUILDING)
                    .SetTagsNotSet(Tags.BEING_REMOVED)
                    .Finish();
            }
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // The amount is stored whether or not the comparison passed, so the label shows the
            // latest count for the zone checked last.
            bool result = this.CompareWithAmountOnZone(zoneId, out int currentAmount);

            this.eventService.SetGoalCurrentValue(this.data, currentAmount);

            return result;
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // return true, because we update the cached value of the goal with every scientist view.
            return true;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return this.CheckGenericAmountSectorFulfillment(sectorId, this.sectorService, this.eventService);
        }

        protected override string CreateUILabel()
        {
            // Stays as placeholder text when the reference building's definition has no
            // EntityInfoComponent.
            string buildingsAmountLabel = "???";
            string referenceBuildingName = string.Empty;

            // Only the first surrounding type names and links the surrounding part of the label;
            // an empty list makes this index throw.
            int surroundingBuildingTypeId = this.data.surroundingBuildingTypes[0];

            if (this.assetService.GetEntityDefinition(this.data.referenceBuildingType)
                .GetComponent<EntityInfoComponent>(out EntityInfoComponent refBuildingInfoComponent))
            {
                buildingsAmountLabel = this.localizationService.GetLocalization(refBuildingInfoComponent.namePluralLocaHash);
                buildingsAmountLabel = this.ingameUIService.AddLinkToString(buildingsAmountLabel, this.data.referenceBuildingType.ToString());
            }

            // Zero means no group name was set, so the name comes from the first surrounding type:
            // singular when amount is 1, plural otherwise, e.g. amount 3 picks namePluralLocaHash.
            if (this.data.optionalSurroundingBuildingGroupLocaName == 0)
            {
                if (this.assetService.GetEntityDefinition(surroundingBuildingTypeId)
                .GetComponent<EntityInfoComponent>(out EntityInfoComponent surrBuildingInfoComponent))
                {
                    var localizationHash = this.data.amount == 1 ? surrBuildingInfoComponent.nameLocaHash : surrBuildingInfoComponent.namePluralLocaHash;
                    referenceBuildingName = this.localizationService.GetLocalization(localizationHash);
                }
            }
            else
            {
                referenceBuildingName = this.localizationService.GetLocalization(this.data.optionalSurroundingBuildingGroupLocaName);
            }
            // The link is added in both branches and points at the first surrounding type id, even
            // when a group name replaced its display name.
            referenceBuildingName = this.ingameUIService.AddLinkToString(referenceBuildingName, surroundingBuildingTypeId.ToString());

            var current = this.eventService.GetGoalCurrentValue(this.data);

            // With a stored value of 2 and amount 5 the target placeholder reads "2/5", both
            // numbers passed through FormatNumberToString.
            var localizationVariables = new Dictionary<string, string>()
            {
                { "target", $"{this.ingameUIService.FormatNumberToString(current)}/{this.ingameUIService.FormatNumberToString(data.amount)}" },
                { "reference_plural", buildingsAmountLabel },
                { "surrounding", referenceBuildingName },
            };
            var label = this.localizationService.GetLocalization(-408313124, localizationVariables);

            return label;
        }

        public override UITextLink.LinkType TextLinkType => UITextLink.LinkType.ActionMenu;
    }
}
