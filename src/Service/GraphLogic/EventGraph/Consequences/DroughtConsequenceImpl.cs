/*
 * Starts or stops a drought over a window of time inside the parent event's duration. A zone event
 * changes that zone's state and skips the change when the zone is already in the requested state.
 * A sector event hands the window to the sector service without that check and then logs the
 * sector's zone ids. A general event only logs a warning.
 */
using Service.EventService.Events;
using Service.Sector;
using Service.ZoneState;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class DroughtConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.DroughtConsequence>
    {
        [Framework.Services.InjectService]
        private IZoneStateService zoneStateService;
        [Framework.Services.InjectService]
        private ISectorService sectorService;

        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            var zoneSD = zoneStateService.GetZoneStateData(parentEvent.zoneId);
            
            // Returns early when the requested flag already matches the zone's drought state, so
            // an active drought's timing is never reset and an inactive zone is never stopped
            // again.
            if ((data.setDroughtActive && zoneSD.InDrought()) ||
                (!data.setDroughtActive && !zoneSD.InDrought()))
            {
                return;
            }

            // Both values scale the event duration by relative fractions. For example, duration
            // 100, start 0.2 and end 0.7 give start 20 and duration 50.
            float start = parentEvent.duration * data.relativeStart;
            float duration = parentEvent.duration * (data.relativeEnd - data.relativeStart);
            zoneSD.SetDroughtActive(data.setDroughtActive, start,duration);
        }
        
        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            float start = parentEvent.duration * data.relativeStart;
            float duration = parentEvent.duration * (data.relativeEnd - data.relativeStart);
            // Unlike the zone path, this call runs without comparing against the current drought
            // state.
            sectorService.EnableDrought(parentEvent.sectorId, data.setDroughtActive, start, duration);

            string output = "";
            var zIds = sectorService.GetZonesForSector(parentEvent.sectorId);
            // Builds a space-separated id list that ends with a trailing space, used only for the
            // log message.
            for (int i = 0, iLen = zIds.Count; i < iLen; i++)
            {
                output += zIds[i].ToString() + " ";
            }
            Framework.Logger.Log($"Triggering drought in sector {parentEvent.sectorId} (zones: {output})");
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            Framework.Logger.Warning("Tried to start drought in intermediate area via consequence!");
        }
    }
}
