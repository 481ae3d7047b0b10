using Service.EventService.Events;
using Service.Sector;
using Service.Zone;
using Service.ZoneHealth;

namespace Service.GraphLogic.EventGraph.Consequences
{
    /// <summary>
    /// Sets base health to an absolute value rather than adding to it.
    /// </summary>
    public class AbsoluteHealthConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.AbsoluteHealthConsequence>
    {
        [Framework.Services.InjectService]
        private IZoneHealthService zoneHealthService;
        [Framework.Services.InjectService]
        private IZoneService zoneService;
        [Framework.Services.InjectService]
        private ISectorService sectorService;
        
        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            IZoneService.ZoneMetaData zMD = zoneService.GetZoneMetaData(parentEvent.zoneId);
            // Dead zones are skipped so the event cannot overwrite their health.
            if (!zMD.IsAlive())
            {
                return;
            }
            zoneHealthService.SetBaseHealth(parentEvent.zoneId, data.targetValue);
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            // Unlike the single-zone path, the sector path has no alive check here, because the
            // call asks for both alive and dead occupied zones.
            var zoneIds = sectorService.GetOccupiedPlayerZonesForSector(parentEvent.sectorId, true, true);

            for (int i = 0, iLen = zoneIds.Count; i < iLen; i++)
            {
                zoneHealthService.SetBaseHealth(zoneIds[i], data.targetValue);
            }
        }

        /// <summary>
        /// Health has no meaning for the intermediate area, so only a warning is logged.
        /// </summary>
        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            Framework.Logger.Warning("Tried to influence happiness in the intermediate area via consequence!");
        }
    }
}
