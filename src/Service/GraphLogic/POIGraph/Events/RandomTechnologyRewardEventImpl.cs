/*
 * Unlocks one still-locked technology at random as an expedition reward. ExecuteStartLogic picks
 * the candidate list by the allowed technology type, or joins every technology list for any other
 * value. TryUnlockRandomTechFromList unlocks the first locked entry found from a random starting
 * point, opens the unlock view and remembers the entry in unlockedTech. ExecuteEndLogic then shows
 * a fly-up with that technology's sprite at the explorer's position, so End must follow Start on
 * the same instance.
 */
using System.Collections.Generic;
using Data;
using Data.Technology;
using Framework;
using Framework.Services;
using Service.Asset;
using Service.Expedition;
using Service.GraphLogic.POIGraph;
using Service.Technology;
using Service.UI;
using Service.EntityManager;
using UnityEngine;
using UserInterface;

namespace Service.GraphLogic.POIGraph.Events
{
    public class RandomTechnologyRewardEventImpl : POIEventImpl<Graph.POIGraph.Events.RandomTechnologyRewardEvent>
    {
        [InjectService] private IUIService uiService;
        [InjectService] private IAssetService assetService;
        [InjectService] private ITechnologyService technologyService;
        [InjectService] private IEntityManagerService entityManagerService;

        /// <summary>
        /// Carries the technology unlocked by Start over to End. It is not assigned when no locked
        /// technology is found.
        /// </summary>
        private TechnologyBase unlockedTech;

        public RandomTechnologyRewardEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            if (data.allowedTechnologyTypes == Graph.POIGraph.Events.RandomTechnologyRewardEvent.RandomTechnologyType.Building)
            {
                TryUnlockRandomTechFromList(assetService.GetAllBuildingTechnologies());
            }
            else if (data.allowedTechnologyTypes == Graph.POIGraph.Events.RandomTechnologyRewardEvent.RandomTechnologyType.Seed)
            {
                TryUnlockRandomTechFromList(assetService.GetAllSeedTechnologies());
            }
            else if (data.allowedTechnologyTypes == Graph.POIGraph.Events.RandomTechnologyRewardEvent.RandomTechnologyType.Entity)
            {
                TryUnlockRandomTechFromList(assetService.GetAllEntityTechnologies());
            }
            else
            {
                // Any other type value joins every list returned by the asset service into one
                // candidate list.
                List<TechnologyBase> allTechs = new List<TechnologyBase>();
                var techLists = assetService.GetAllTechnologies().Values;
                foreach (var techList in techLists)
                {
                    allTechs.AddRange(techList);
                }

                TryUnlockRandomTechFromList(allTechs);
            }
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
        }

        private void TryUnlockRandomTechFromList<T>(List<T> technologies) where T : TechnologyBase
        {
            // Reseeds Unity's shared random state from the current tick count, truncated to int.
            // This also changes the sequence seen by any other code using UnityEngine.Random.
            Random.InitState((int)System.DateTime.Now.Ticks);
            // On an empty list, Random.Range(0, 0) returns 0 and the loop below does not run, so
            // nothing is unlocked.
            int startingIndex = Random.Range(0, technologies.Count);

            // Roll until a tech is unlocked that's still locked
            for (int i = 0, count = technologies.Count; i < count; ++i)
            {
                // Walks the list once as a ring from the random start, so each entry is checked at
                // most once. Example: count 5 with start 3 visits 3, 4, 0, 1, 2.
                int index = (startingIndex + i) % count;
                var tech = technologies[index];
                // Technologies unlocked from the start, or already unlocked, are passed over.
                if (tech.startUnlocked || technologyService.IsTechnologyUnlocked(tech.technologyID)) continue;

                // Fake unlocked, still needs to be unlocked at end of expedition
                technologyService.UnlockTechnologyImmediately(tech.technologyID);

                // The title is one of two fixed values, chosen by whether the technology is a
                // seed.
                uiService.OpenView(
                    CanvasType.Expedition,
                    "EXPEDITIONUNLOCK",
                    new UIView_ExpeditionUnlockData_Technology()
                    {
                        title = tech is TechnologySeed ? -274806435 : 1738843640,
                        technologyID = tech.technologyID,
                    });

                unlockedTech = tech;
                // Only one technology is unlocked per call.
                break;
            }
        }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity,
            GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            // Without an unlocked technology no fly-up is shown and the fluff data passes through.
            if (unlockedTech == null) return fluffData;

            var worldPosition = entityManagerService.GetInterWorld().GetTransformComponent(explorerEntity)._position;

            Sprite unlockedSprite = null;
            if (unlockedTech is TechnologyBuilding buildingTech)
            {
                // Building technologies show the building's sprite; all others show the sprite
                // looked up by technology ID.
                unlockedSprite = assetService.GetSprite(buildingTech.building);
            }
            else
            {
                unlockedSprite = assetService.GetSprite(unlockedTech.technologyID);
            }

            // The fly-up carries only the sprite, with a value of 0.
            uiService.BroadcastDataToView(CanvasType.Expedition, "FlyUps", new UIFlyUpData_Values()
            {
                values = new Dictionary<Sprite, float>() { { unlockedSprite, 0f } },
                worldPosition = worldPosition,
                isExpeditionFlyUp = true,
            });

            return fluffData;
        }
    }
}
