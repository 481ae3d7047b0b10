/*
 * Adds or removes the consequence's list of resource amounts in zone inventories. A zone event
 * applies the list to its own zone. A sector event applies it to every zone the sector service
 * returns for that sector, occupied or not. A general event only logs a warning. Removals are
 * capped at what the zone currently holds.
 */
using Framework.Services;
using Service.EventService.Events;
using Service.Asset;
using Service.Sector;
using Service.Statistics;
using Service.ZoneInventory;
using UnityEngine;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class ResourceConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.ResourceConsequence>
    {
        [InjectService]
        private IZoneInventoryService zoneInventoryService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private ISectorService sectorService;

        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            AddResourcesToZone(parentEvent.zoneId);
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            // Uses the full zone list of the sector rather than only occupied player zones.
            var zonesInSector = sectorService.GetZonesForSector(parentEvent.sectorId);
            
            for (int i = 0, iLen = zonesInSector.Count; i < iLen; i++)
            {
                AddResourcesToZone(zonesInSector[i]);
            }
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            Framework.Logger.Warning("Tried to add resources to the intermediate area via consequence!");
        }

        private void AddResourcesToZone(int zoneId)
        {
            for (int i = 0, iLen = data.resourceReward.Count; i < iLen; i++)
            {
                global::Data.ResourceAmount resource = data.resourceReward[i];
                // Only strictly positive amounts are added. Zero or negative amounts go to the
                // removal branch, where zero removes nothing.
                if (resource.Amount > 0)
                {
                    zoneInventoryService.AddResourceAmount(zoneId, resource.ResourceID, resource.Amount);
                }
                else
                {
                    int curOnPlanet = zoneInventoryService.GetResourceAmount(zoneId, resource.ResourceID);
                    // Negating the amount gives the count to take, capped at the stock. For
                    // example, stock 5 and amount −8 remove 5, leaving 0.
                    int removalCount = Mathf.Min(curOnPlanet, -resource.Amount);
                    // DontWrite is passed so this removal is not recorded in statistics.
                    zoneInventoryService.RemoveResourceAmount(zoneId, resource.ResourceID, removalCount,
                        IStatisticsService.StatisticsRemoveType.DontWrite);
                }
            }
            
        }
    }
}
