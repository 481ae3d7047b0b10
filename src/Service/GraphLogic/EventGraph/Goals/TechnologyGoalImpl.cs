/*
 * Checks whether a technology's unlock state matches the goal, and drives the research highlights.
 * The goal is met when the technology is unlocked and isLocked is false, or when it is still
 * locked and isLocked is true, and the same check runs for zone, sector and no-zone calls.
 * Completing the goal stops both the highlight on the technology and the research-menu highlight;
 * uncompleting starts both, in each case only when the event allows highlighting. No current value
 * is stored, and the label names the building that a building technology unlocks.
 */
using Framework.Services;
using Graph.EventGraph.Goals;
using Service;
using Service.Asset;
using Service.EventService;
using Service.EventService.Events;
using Service.IngameUI;
using Service.Technology;
using Service.UI;
using Service.UIHighlighting;
using Systems;
using UnityEngine;
using Data.Technology;
using Components;
using Service.EntityManager;
using Service.Terrain;
using SharedData;
using Service.Sector;
using System.Collections.Generic;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class TechnologyGoalImpl : GoalImpl<TechnologyGoal>
    {
        [InjectService]
        private ITechnologyService technologyService;
        [InjectService]
        private IUIHighlightingService uiHighlightingService;
        [InjectService]
        private IAssetService assetService;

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
            // For example, an unlocked technology with isLocked false gives true == true, so the
            // goal passes; the same technology with isLocked true fails.
            return technologyService.IsTechnologyUnlocked(data.technology) == !data.isLocked;
        }

        public override void OnGoalCompleted(Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalCompleted(data, generalEvent);

            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                uiHighlightingService.StopGenericHighlight(this.data.technology);
                uiHighlightingService.StopUIHighlight(IUIHighlightingService.UIHighlightType.Research);    
            }
        }

        public override void OnGoalUncompleted(Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);

            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
            {
                uiHighlightingService.StartGenericHighlight(this.data.technology);
                uiHighlightingService.StartUIHighlight(IUIHighlightingService.UIHighlightType.Research);
            }
        }

        protected override string CreateUILabel()
        {
            var tech = assetService.GetTechnology(data.technology);

            var entityName = "";
            // Only building technologies whose entity definition carries an info component get a
            // name; every other technology leaves the name empty.
            if (tech is TechnologyBuilding building && assetService.GetEntityDefinition(building.building)
                    .GetComponent<EntityInfoComponent>(out var component))
            {
                entityName = localizationService.GetLocalization(component.nameLocaHash);
            }

            Dictionary<string, string> parameters = new()
            {
                { "technology", entityName },
            };

            return localizationService.GetLocalization(-526443615, parameters);
        }
    }
}
