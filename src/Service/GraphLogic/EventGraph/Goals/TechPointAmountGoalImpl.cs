/*
 * Compares the player's tech point total with a target. When the target is 1, it also pings the
 * nearest open point of interest on the minimap while the goal is uncompleted. All three check
 * paths run the same global comparison and store the total as the goal's current value. The ping
 * position is searched for on first use and cached in pingPositions, so later activations reuse
 * it. Removing the ping clears the cache, so the next activation searches again. Activation also
 * sets the tutorial directions label to the event's localized title.
 */
using Framework.Services;
using Graph.EventGraph.Goals;
using Service.EventService;
using Service.EventService.Events;
using Service.Technology;
using Leopotam.EcsLite;
using Service.Sector;
using Service.IngameUI;
using Service.ECSFilter;
using Service.UI;
using SharedData.Data.POIs;
using Systems;
using UserInterface;
using UnityEngine;
using Components;
using Service.EntityManager;
using System.Collections.Generic;
using Service.UIHighlighting;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class TechPointAmountGoalImpl : AmountGoalImpl<TechPointAmountGoal, int>
    {
        [InjectService]
        private ISectorService sectorService;
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private ITechnologyService technologyService;
        [InjectService]
        private IEntityManagerService entityManagerService;
        [InjectService]
        private IECSFilterService ecsFilterService;
        [InjectService]
        private IIngameUIService ingameUIService;
        [InjectService] 
        private IUIService uiService;
        
        /// <summary>
        /// Null until a toggle needs it; it holds at most one position, that of the nearest
        /// qualifying point of interest.
        /// </summary>
        private List<Vector3> pingPositions;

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
            // The tech point total is global, so no zone or sector narrows it.
            var amount = technologyService.GetTechpoints();
            var result = data.Compare(amount, data.Target);
            eventService.SetGoalCurrentValue(data, amount);
            return result;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            currentAmount = 0;
            return false;
        }

        public override void OnGoalCompleted(Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalCompleted(data, generalEvent);

            // Checks this.data, the typed goal data, rather than the data parameter; the ping
            // requires both the chain's highlighting flag and a target of exactly 1.
            if (generalEvent.parentChain.eventChainData.enableUIHighlighting && this.data.Target == 1)
            {
                TogglePOIHighlightForSector(false);
            }
        }

        public override void OnGoalUncompleted(Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);
            
            // Besides starting the ping, uncompleting points the tutorial directions view at the
            // event's title, or at 0 when no localization pack is set.
            if (generalEvent.parentChain.eventChainData.enableUIHighlighting && this.data.Target == 1)
            {
                TogglePOIHighlightForSector(true);
                ((uiService.GetView(CanvasType.Tutorial, "DIRECTIONS")) as UIView_Tutorial_Directions).SetDirectionsLabel(generalEvent.currenLocalizationPack?.title ?? 0);
            }
        }
        
        private void TogglePOIHighlightForSector(bool activate)
        {
            // The search runs only while nothing is cached; a second activation in a row reuses
            // the same list.
            if (pingPositions == null)
            {
                pingPositions = new List<Vector3>();

                var inter = entityManagerService.GetInterWorld();
                // Selects units carrying the tag set given by the constant; the first such
                // entity's position is the reference point for distances.
                var playerFilter = inter.Filter<UnitComponent>().TagsSet(37ul).End();

                var allPOIs = ecsFilterService.GetPOIs();

                // If no such unit exists, the method returns before any broadcast and leaves an
                // empty list cached.
                if (playerFilter.GetEntitiesCount() == 0)
                {
                    return;
                }

                var playerPos = inter.GetTransformComponent(playerFilter.GetRawEntities()[0])._position;
                
                // Entity 0 means none found yet, so the first qualifying point of interest is
                // taken regardless of its distance.
                var nearestPOIEntity = 0;
                var shortestDistance = float.MaxValue;
                Vector3 nearestPOIPosition = Vector3.zero;

                foreach (var i in allPOIs)
                {
                    int entity = i.Item1;
                    var poiFilterComp = i.Item2;
                    
                    var poiComp = inter.GetPOIComponent(entity);
                    // Points of interest without metadata, already completed ones and bridge ones
                    // are all skipped.
                    if (!poiComp.hasMetadata || poiComp.poiState == POIState.COMPLETED)
                    {
                        continue;
                    }

                    if (ingameUIService.IsBridgePOI(entity, poiComp))
                    {
                        continue;
                    }
                    
                    var poiPosition = poiFilterComp.GetTransformComponent()._position;
                    var sector = sectorService.GetSectorAtPosition(poiPosition);
                    
                    // Only points of interest whose position lies in sector 0 qualify.
                    if (sector != 0)
                    {
                        continue;
                    }

                    var distance = Vector3.Distance(poiPosition, playerPos);

                    if (distance < shortestDistance || nearestPOIEntity == 0)
                    {
                        nearestPOIEntity = entity;
                        shortestDistance = distance;
                        nearestPOIPosition = poiPosition;
                    }
                }

                // If nothing qualified, no ping is added and nothing is broadcast.
                if (nearestPOIEntity == 0)
                {
                    return;
                }
                
                pingPositions.Add(nearestPOIPosition);
            }
            
            // Activation puts the cached list into addPings and deactivation puts it into
            // removePings, so the removed ping matches the one that was added.
            var pingData = new MinimapPingData();

            if (activate)
            {
                pingData.addPings = pingPositions;
            }
            else
            {
                pingData.removePings = pingPositions;
            }
            
            ingameUIService.BroadcastMinimapPingData(pingData);

            if (!activate)
            {
                // Clearing after removal makes the next activation search again from the player's
                // current position.
                pingPositions = null;
            }
        }
        
        protected override string CreateUILabel()
        {
            // The label shows the stored value and the target as current/target, without number
            // formatting.
            Dictionary<string, string> parameters = new()
            {
                { "target", $"{eventService.GetGoalCurrentValue(data)}/{data.Target}" },
            };

            return localizationService.GetLocalization(-1408327260, parameters);
        }
    }
}
