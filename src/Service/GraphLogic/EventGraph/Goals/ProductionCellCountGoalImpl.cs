/*
 * Sums the production cells of a zone's buildings whose current recipe outputs any of the goal's
 * target resources, and compares the sum with data.targetCount. Zone checks store the sum as the
 * goal's current value. Sector checks use the shared base helper, and the parameterless check
 * passes. Uncompleting the goal starts the cell-production UI highlight for the target resources,
 * and completing it stops that highlight. The label names the first target resource, in singular
 * or plural form. It uses an optional override text when one is set.
 */
using Components;
using Data;
using Framework;
using Framework.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class ProductionCellCountGoalImpl : AmountGoalImpl<Graph.EventGraph.Goals.ProductionCellCountGoal, int>
    {
        #region External Services

        [InjectService] private Building.IBuildingService buildingService;
        [InjectService] private Sector.ISectorService sectorService;
        [InjectService] private EntityManager.IEntityManagerService entityManager;
        [InjectService] private Asset.IAssetService assetService;
        [InjectService] private EventService.IEventService eventService;
        [InjectService] private UIHighlighting.IUIHighlightingService uiHighlightingService;
        [InjectService] private IngameUI.IIngameUIService ingameUIService;

        #endregion

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool fulfilled = CompareWithAmountOnZone(zoneId, out int currentAmount);

            // The sum is stored even when the goal is not met, so the label tracks progress.
            eventService.SetGoalCurrentValue(data, currentAmount);

            return fulfilled;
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
            // Buildings are read from the zone's own ECS world, so only buildings in this zone
            // count.
            EZEcsWorld world = entityManager.GetZoneWorld(zoneId);
            List<int> buildings = buildingService.GetBuildingsInWorld(world);
            // The sum starts at zero, so a zone with no matching buildings reports 0.
            currentAmount = 0;

            for (int i = 0, cnt = buildings.Count; i < cnt; i++)
            {
                int buildingEId = buildings[i];

                if (!world.HasCellProductionComponent(buildingEId) || !world.HasConvertResourcesComponent(buildingEId))
                    continue; //Should never happen anyway, because we iterate just on buildings with these components

                // Only the recipe currently selected counts; other recipes the building could run
                // are ignored.
                ConvertResourceRecipe currentRecipe = world.GetConvertResourcesComponent(buildingEId).currentRecipe;

                // Cells are added once when any output matches, so a recipe that outputs two target
                // resources counts its cells once. Example: 3 cells and 2 matching outputs add 3.
                for (int j = 0, innerCnt = currentRecipe.outputResources.Length; j < innerCnt; j++)
                {
                    ResourceAmount output = currentRecipe.outputResources[j];
                    if (data.targetResources.Contains(output.ResourceID))
                    {
                        // The break stops any second matching output from adding the cells again.
                        currentAmount += world.GetCellProductionComponent(buildingEId).cellCount;
                        break;
                    }
                }
            }

            // Example: buildings with 3 and 2 cells on matching recipes give 5, which is then
            // compared with targetCount.
            return data.Compare(currentAmount, data.targetCount);
        }

        public override void OnGoalCompleted(Graph.EventGraph.Goals.Goal data, Service.EventService.Events.GeneralEvent generalEvent)
        {
            base.OnGoalCompleted(data, generalEvent);
            // The cell-production highlight is stopped only when the event allows highlighting.
            if(uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
                uiHighlightingService.StopUIHighlight(UIHighlighting.IUIHighlightingService.UIHighlightType.StartCellProduction);
        }

        public override void OnGoalUncompleted(Graph.EventGraph.Goals.Goal data, Service.EventService.Events.GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);

            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
                uiHighlightingService.StartUIHighlight(UIHighlighting.IUIHighlightingService.UIHighlightType.StartCellProduction, this.data.targetResources);
        }

        protected override string CreateUILabel()
        {
            // Only the first target resource is named, so the list needs at least one entry.
            IngameResource ingameResource = assetService.GetResourceByRandomID(data.targetResources[0]);
            string resourceName;
            // The singular name is used only when targetCount is exactly 1; 0 and larger counts
            // use the plural.
            if (data.targetCount == 1)
                resourceName = localizationService.GetLocalization(ingameResource.ui.nameLocaHash);
            else
                resourceName = localizationService.GetLocalization(ingameResource.ui.namePluralLocaHash);

            int currentAmount = eventService.GetGoalCurrentValue(data);

            Dictionary<string, string> replacements = new Dictionary<string, string>
            {
                { "target", $"{ingameUIService.FormatNumberToString(currentAmount)}/{data.targetCount}" },
                { "resourceType", resourceName },
            };

            int localizationHash = -720939919; //Start <target> cell production to produce enough <resourceType>! (<target>/<target>)
            // A value of 0 means no override, so the default text hash stays in use.
            if (data.optionalLocaText != 0)
                localizationHash = data.optionalLocaText;
            return localizationService.GetLocalization(localizationHash, replacements);
        }
    }
}
