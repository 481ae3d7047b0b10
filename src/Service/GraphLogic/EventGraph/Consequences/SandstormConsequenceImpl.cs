/*
 * Sets or clears a sandstorm for one zone over a window of time inside the parent event's
 * duration. A zone event targets its own zone. A sector event picks a single zone of the sector
 * with the shared game-time-based selection, counting alive and dead occupied zones. A general
 * event only logs a warning.
 */
using Service.EventService.Events;
using Service.GameTime;
using Service.Sector;
using Service.ZoneState;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class SandstormConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.SandstormConsequence>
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
            // A single zone of the sector gets the storm, picked from the fractional part of the
            // current game time.
            int zoneId = SelectZoneForSectorEvent(parentEvent, true, true, sectorService, gameTimeService);
            ExecuteForZone(parentEvent, zoneId);
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            Framework.Logger.Warning("Tried to start a sandstorm in the intermediate area via consequence!");
        }

        /// <summary>
        /// Takes GeneralEvent so that zone and sector events share it. Only the parent's duration
        /// is used.
        /// </summary>
        private void ExecuteForZone(GeneralEvent parentEvent, int zoneId)
        {
            var zoneSD = zoneStateService.GetZoneStateData(zoneId);
            
            // Exits when the zone's sandstorm state already equals the requested one, so a running
            // storm keeps its original timing.
            if ((data.setSandstormActive && zoneSD.InSandstorm()) ||
                (!data.setSandstormActive && !zoneSD.InSandstorm()))
            {
                return;
            }

            // For example, duration 80 with relative start 0.25 and end 0.75 gives start 20 and
            // length 40.
            float start = parentEvent.duration * data.relativeStart;
            float duration = parentEvent.duration * (data.relativeEnd - data.relativeStart);
            zoneSD.SetSandstormActive(data.setSandstormActive, start, duration);
        }
    }
}
