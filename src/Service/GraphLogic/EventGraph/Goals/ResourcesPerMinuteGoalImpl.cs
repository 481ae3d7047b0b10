/*
 * Compares a zone's resources-per-minute rate for one resource with a target, and builds a label
 * showing the resource followed by an up or down trend arrow. Zone checks read the rate from the
 * zone inventory service and store it as the goal's current value. Sector checks use the shared
 * amount-goal helper. The check without a zone only logs a warning and reports the goal as met.
 * The label reads the rate live instead of using the stored value, and for sector events it
 * combines the rates of the sector's zones.
 */
using Framework.Services;
using GentlyUI;
using Graph.EventGraph.Goals;
using Service.Asset;
using Service.EventService;
using Service.EventService.Events;
using Service.Sector;
using Service.IngameUI;
using Service.Technology;
using Service.UIHighlighting;
using Service.UI;
using Service.ZoneInventory;
using System.Collections.Generic;
using Systems;
using UnityEngine;
using static UserInterface.UIData;
using static System.Collections.Specialized.BitVector32;

namespace Service.GraphLogic.EventGraph.Goals
{
    //This goal DOES NOT WORK ON THE INTERMEDIATE AREA!
    public class ResourcesPerMinuteGoalImpl : AmountGoalImpl<ResourcesPerMinuteGoal, float>
    {
        [InjectService]
        private IZoneInventoryService zoneInventoryService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private ISectorService sectorService;
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private IIngameUIService ingameUIService;


        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            var result = CompareWithAmountOnZone(zoneId, out var currentAmount);
            eventService.SetGoalCurrentValue(data, currentAmount);
            return result;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return CheckGenericAmountSectorFulfillment(sectorId, sectorService, eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            Framework.Logger.Warning("Tried to check RPM via an event goal in the intermediate area!");
            // Returns true after the warning, so the goal counts as met when checked outside a
            // zone.
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out float currentAmount)
        {
            currentAmount = zoneInventoryService.GetRPM(zoneId, data.resource.ResourceID);
            // The integer target amount is cast to float so that it compares with the fractional
            // rate.
            return data.Compare(currentAmount, (float)data.resource.Amount);
        }

        protected override string CreateUILabel()
        {
            var iRes = assetService.GetResourceByRandomID(data.resource.ResourceID);
            var resourceType = localizationService.GetLocalization(iRes.ui.namePluralLocaHash);

            // Stays 0 for events that are neither zone nor sector events, and 0 selects the down
            // arrow.
            float tempRPM = 0;
            //Three cases: zone event, sector event, global event (no current one though). We only care about the zone or sector case here!
            if (generalEvent is ZoneEvent zoneEvent)
            {
                tempRPM = zoneInventoryService.GetRPM(zoneEvent.zoneId, iRes.resourceID);
            } else if (generalEvent is SectorEvent sectorEvent)
            {
                var zonesInSector = sectorService.GetZonesForSector(sectorEvent.sectorId);
                for (int i = 0, c = zonesInSector.Count; i < c; i++)
                {
                    // The first zone seeds the value and each later zone replaces it if its rate
                    // is higher; rates of 2, -1 and 5 give 5, and a sector with no zones leaves 0.
                    float zoneRPM = zoneInventoryService.GetRPM(zonesInSector[i], iRes.resourceID);

                    //first one determines minimum value or there will be nothing at all. That's why i > 0 is important
                    tempRPM = i == 0 ? zoneRPM : Mathf.Max(zoneRPM, tempRPM);
                }
            }

            // Any positive rate shows the up arrow in the positive color; zero or a negative rate
            // shows the down arrow in the negative color.
            var iconTotal = tempRPM > 0 ? UIIcons.GetIcon("trendArrow_up") : UIIcons.GetIcon("trendArrow_down");
            // Wraps the colored icon in rich-text tags that shrink it and raise it slightly, so it
            // sits inline after the resource name.
            var clipped = "<voffset=0.075em><size=12>" + ingameUIService.PutStringIntoQuotes(iconTotal, tempRPM > 0 ? UIManager.UISettings.GetColor("positive") : UIManager.UISettings.GetColor("negative")) + "</voffset></size>";

            Dictionary<string, string> parameters = new()
            {
                { "resource", resourceType + " " + clipped },
            };

            return localizationService.GetLocalization(-1280707716, parameters);
        }
    }
}
