/*
 * Compares how many settlers in a zone have the goal's profession with data.targetValue, and
 * stores the count as the goal's current value. Sector checks use the shared base helper, and the
 * parameterless check passes. When the event allows highlighting, uncompleting the goal starts two
 * highlights: a generic one keyed by the profession and the professions UI highlight. Completing
 * the goal stops both. The label shows the plural profession name and current/target.
 */
using Data;
using Framework;
using Framework.Services;
using System.Collections.Generic;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class ProfessionAmountGoalImpl : AmountGoalImpl<Graph.EventGraph.Goals.ProfessionAmountGoal, int>
    {
        #region External Services

        [InjectService] protected ZoneProfession.IZoneProfessionService zoneProfessionService;
        [InjectService] protected Sector.ISectorService sectorService;
        [InjectService] protected Asset.IAssetService assetService;
        [InjectService] protected EventService.IEventService eventService;
        [InjectService] protected UIHighlighting.IUIHighlightingService uiHighlightingService;

        #endregion

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool fulfilled = CompareWithAmountOnZone(zoneId, out int currentAmount);

            // The count is stored before returning, whether or not the goal is met, so the label
            // reflects the last zone check.
            eventService.SetGoalCurrentValue(data, currentAmount);

            return fulfilled;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            // Passes its own sector and event services to the base helper for the sector-wide
            // check.
            return CheckGenericAmountSectorFulfillment(sectorId, sectorService, eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // No zone is available at this level, so the goal never blocks here.
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            // Counts only data.profession in the given zone; other professions do not count.
            currentAmount = zoneProfessionService.GetProfessionCount(zoneId, data.profession);
            return data.Compare(currentAmount, data.targetValue);
        }

        public override void OnGoalCompleted(Graph.EventGraph.Goals.Goal data, Service.EventService.Events.GeneralEvent generalEvent)
        {
            base.OnGoalCompleted(data, generalEvent);
            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                // The generic highlight keyed by the profession and the professions UI highlight
                // are stopped together, which mirrors the pair started on uncompletion.
                uiHighlightingService.StopGenericHighlight(this.data.profession);
                uiHighlightingService.StopUIHighlight(UIHighlighting.IUIHighlightingService.UIHighlightType.Professions);
            }
        }

        public override void OnGoalUncompleted(Graph.EventGraph.Goals.Goal data, Service.EventService.Events.GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);

            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                // this.data.profession is the typed goal's profession; the data parameter here is
                // the base Goal type.
                uiHighlightingService.StartGenericHighlight(this.data.profession);
                uiHighlightingService.StartUIHighlight(UIHighlighting.IUIHighlightingService.UIHighlightType.Professions, null);
            }
                
        }

        protected override string CreateUILabel()
        {
            IngameProfession ingameProfession = assetService.GetProfessionByRandomID(data.profession);
            // The plural name is used even when the target is 1.
            string profession = localizationService.GetLocalization(ingameProfession.ui.namePluralLocaHash);
            int currentAmount = eventService.GetGoalCurrentValue(data);

            Dictionary<string, string> replacements = new Dictionary<string, string>
            {
                { "profession", profession },
                { "target", $"{currentAmount}/{data.targetValue}" },
            };

            return localizationService.GetLocalization(22814325, replacements); //Recruit more <profession>! (<target>/<target>)
        }
    }
}
