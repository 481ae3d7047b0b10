/*
 * Starts or stops rain over a window of time inside the parent event's duration. A zone event
 * changes that zone's state only when it differs from the requested state. A sector event forwards
 * the same window to the sector service without checking the current state. A general event only
 * logs a warning.
 */
using Service.EventService.Events;
using Service.Sector;
using Service.Zone;
using Service.ZoneState;
using UnityEngine;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class RainConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.RainConsequence>
    {
        
        [Framework.Services.InjectService]
        private IZoneStateService zoneStateService;
        [Framework.Services.InjectService]
        private ISectorService sectorService;
        
        
        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            var zoneSD = zoneStateService.GetZoneStateData(parentEvent.zoneId);
            
            // Skips the change when the zone is already raining and rain is requested, or already
            // dry and a stop is requested. This keeps an active rain window from being restarted.
            if ((data.setRainActive && zoneSD.IsRaining()) ||
                (!data.setRainActive && !zoneSD.IsRaining()))
            {
                return;
            }

            // Start and length are fractions of the event duration. For example, duration 60 with
            // start 0.5 and end 1.0 gives start 30 and length 30.
            float start = parentEvent.duration * data.relativeStart;
            float duration = parentEvent.duration * (data.relativeEnd - data.relativeStart);
            zoneSD.SetRainingActive(data.setRainActive, start,duration);
        }
        
        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            float start = parentEvent.duration * data.relativeStart;
            float duration = parentEvent.duration * (data.relativeEnd - data.relativeStart);
            // Whether zones that already have rain are left as they are is decided by the sector
            // service, since this path does no state check.
            sectorService.EnableRain(parentEvent.sectorId, data.setRainActive, start, duration);
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            Framework.Logger.Warning("Tried to start rain in intermediate area via consequence!");
        }
    }
}
