/*
 * Adds a happiness change to player zones. A zone event affects only its own zone and only while
 * that zone is alive. A sector event applies the same change to every occupied player zone of the
 * sector. A general event only logs a warning.
 */
using Service.EventService.Events;
using Service.Sector;
using Service.Zone;
using Service.ZoneHappiness;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class HappinessConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.HappinessConsequence>
    {
        [Framework.Services.InjectService]
        private IZoneHappinessService zoneHappinessService;
        [Framework.Services.InjectService]
        private IZoneService zoneService;
        [Framework.Services.InjectService]
        private ISectorService sectorService;
        
        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            IZoneService.ZoneMetaData zMD = zoneService.GetZoneMetaData(parentEvent.zoneId);
            // Dead zones are skipped, so their happiness stays as it is.
            if (!zMD.IsAlive())
            {
                return;
            }
            zoneHappinessService.ChangeCurrentHappiness(parentEvent.zoneId, data.influenceValue);
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            // Both flags are true, so dead occupied zones are included here. The zone-event path,
            // by contrast, checks IsAlive first.
            var zoneIds = sectorService.GetOccupiedPlayerZonesForSector(parentEvent.sectorId, true, true);

            for (int i = 0, iLen = zoneIds.Count; i < iLen; i++)
            {
                // Each zone receives the full influence value. It is not split across the sector's
                // zones.
                zoneHappinessService.ChangeCurrentHappiness(zoneIds[i], data.influenceValue);
            }
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            Framework.Logger.Warning("Tried to influence happiness in the intermediate area via consequence!");
        }
    }
}
