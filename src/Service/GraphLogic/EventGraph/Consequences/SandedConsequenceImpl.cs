/*
 * Sets or clears the sanded state for one zone over a window of time inside the parent event's
 * duration. A zone event targets its own zone. A sector event picks a single zone of the sector
 * with the shared game-time-based selection, counting both alive and dead occupied zones. A
 * general event only logs a warning.
 */
using Service.EventService.Events;
using Service.GameTime;
using Service.Sector;
using Service.ZoneState;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class SandedConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.SandedConsequence>
    {
        [Framework.Services.InjectService]
        private IZoneStateService zoneStateService;
        [Framework.Services.InjectService]
        private ISectorService sectorService;
        [Framework.Services.InjectService]
        private IGameTimeService gameTimeService;

        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            int zoneId = parentEvent.zoneId;
            ExecuteForZone(parentEvent, zoneId);
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            // Only one zone of the sector is affected, and calls made at the same game time pick
            // the same zone.
            int zoneId = SelectZoneForSectorEvent(parentEvent, true, true, sectorService, gameTimeService);
            ExecuteForZone(parentEvent, zoneId);
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            Framework.Logger.Warning("Tried to start intermediate area sanded via consequence!");
        }

        /// <summary>
        /// Accepts GeneralEvent so that both zone and sector events can share this method, which
        /// reads only the duration from the event.
        /// </summary>
        private void ExecuteForZone(GeneralEvent parentEvent, int zoneId)
        {
            var zoneSD = zoneStateService.GetZoneStateData(zoneId);
            
            // Does nothing when the zone's sanded state already matches the requested flag, so an
            // active window is not restarted.
            if ((data.setSandedActive && zoneSD.IsSanded()) ||
                (!data.setSandedActive && !zoneSD.IsSanded()))
            {
                return;
            }

            // For example, duration 200 with relative start 0.1 and end 0.6 gives start 20 and
            // length 100.
            float start = parentEvent.duration * data.relativeStart;
            float duration = parentEvent.duration * (data.relativeEnd - data.relativeStart);
            zoneSD.SetSandedActive(data.setSandedActive, start, duration);
        }
    }
}
