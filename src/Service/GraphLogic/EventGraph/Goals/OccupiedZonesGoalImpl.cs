/*
 * Counts every zone the player owns, stores the count as the goal's current value and compares it
 * with data.targetAmount. The count is the same at every check level. Completing or uncompleting
 * the goal stops or starts the occupy-zone UI highlight. In an event chain with UI highlighting
 * enabled and a target of exactly one zone, it also toggles minimap pings on sector 0's zones
 * during the tutorial. On uncompletion in that case it also sets the tutorial directions label.
 */
using Framework;
using Framework.Services;
using Service.EventService.Events;
using System.Collections.Generic;
using UnityEngine;
using UserInterface;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class OccupiedZonesGoalImpl : GoalImpl<Graph.EventGraph.Goals.OccupiedZonesGoal>
    {
        #region External Services

        [InjectService] protected Zone.IZoneService zoneService;
        [InjectService] protected EventService.IEventService eventService;
        [InjectService] protected UIHighlighting.IUIHighlightingService uiHighlightingService;
        [InjectService] protected Sector.ISectorService sectorService;
        [InjectService] protected IngameUI.IIngameUIService ingameUIService;
        [InjectService] protected GameDirector.IGameDirectorService gameDirectorService;
        [InjectService] protected UI.IUIService uiService;

        #endregion

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // The zone id is ignored, because the goal counts all player zones, not one zone.
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            List<int> playerZones = zoneService.GetAllPlayerZones().Value;
            int amount = playerZones.Count;

            eventService.SetGoalCurrentValue(data, amount);

            // Example: with 3 player zones and targetAmount 2, Compare(3, 2) decides the result,
            // and 3 is what the label shows.
            return data.Compare(amount, data.targetAmount);
        }

        public override void OnGoalCompleted(Graph.EventGraph.Goals.Goal data, GeneralEvent generalEvent)
        {
            // The base handling runs before any highlight changes.
            base.OnGoalCompleted(data, generalEvent);
            if(uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
                uiHighlightingService.StopUIHighlight(UIHighlighting.IUIHighlightingService.UIHighlightType.OccupyZone);

            // this.data is the typed goal field; the data parameter of this method shadows it.
            if (generalEvent.parentChain.eventChainData.enableUIHighlighting && this.data.targetAmount == 1)
            {
                ToggleZoneHighlightForFirstSector(false);
            }

        }

        public override void OnGoalUncompleted(Graph.EventGraph.Goals.Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);
            if (uiHighlightingService.IsHighlightingAllowedForEvent(generalEvent))
                uiHighlightingService.StartUIHighlight(UIHighlighting.IUIHighlightingService.UIHighlightType.OccupyZone, null);

            if (generalEvent.parentChain.eventChainData.enableUIHighlighting && this.data.targetAmount == 1)
            {
                // If the event has no localization pack, the directions label gets 0 instead of a
                // title hash.
                ToggleZoneHighlightForFirstSector(true);
                (uiService.GetView(UserInterface.CanvasType.Tutorial, "DIRECTIONS") as UIView_Tutorial_Directions).SetDirectionsLabel(generalEvent.currenLocalizationPack?.title ?? 0);
            }
        }

        /// <summary>
        /// Builds one ping payload for the centres of sector 0's zones. activate chooses whether
        /// the payload adds or removes those pings.
        /// </summary>
        private void ToggleZoneHighlightForFirstSector(bool activate)
        {
            // Outside the tutorial no pings are sent at all, in either direction.
            if(!gameDirectorService.IsTutorialActive())
                return;

            List<int> zoneIds = sectorService.GetZonesForSector(0);
            List<Vector3> zonePositions = new List<Vector3>();
            // Inside this method data is the local ping payload, not the goal field.
            MinimapPingData data = new MinimapPingData();

            for (int i = 0, cnt = zoneIds.Count; i < cnt; i++)
            {
                int zoneId = zoneIds[i];
                // Zones of size None are skipped, so they get no pings.
                if(zoneService.GetZoneSize(zoneId) == global::Data.ZoneSize.None)
                    continue;
                
                Vector3 center = zoneService.GetZoneCenterPosition(zoneIds[i]);
                zonePositions.Add(center);
            }

            // Adding and removing build the position list the same way, so a removal targets the
            // same points an earlier add placed.
            if (activate)
                data.addPings = zonePositions;
            else
                data.removePings = zonePositions;

            ingameUIService.BroadcastMinimapPingData(data, "");
        }

        protected override string CreateUILabel()
        {
            // Shows the count stored by the last check, not a fresh count.
            int currentAmount = eventService.GetGoalCurrentValue(data);

            Dictionary<string, string> replacements = new Dictionary<string, string>
            {
                { "target", $"{ingameUIService.FormatNumberToString(currentAmount)}/{ingameUIService.FormatNumberToString(data.targetAmount)}"}
            };

            return localizationService.GetLocalization(-1142125304, replacements); //Claim <target> territories!
        }
    }
}
