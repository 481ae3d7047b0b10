/*
 * Turns sickness on or off for the zone of a zone event and supports cancelling it later. Sector
 * and general events only log warnings. Cancel accepts only zone events, warns and stops for
 * anything else, and also warns when the zone has no active sickness before clearing the flag.
 */
using Framework;
using Service.EventService.Events;
using Service.ZoneState;
using Utils.Extensions;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class SicknessConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.SicknessConsequence>
    {
        [Framework.Services.InjectService]
        private IZoneStateService zoneStateService;
        
        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            var zoneSD = zoneStateService.GetZoneStateData(parentEvent.zoneId);
            
            // Skips the change when the zone is already in the requested sickness state, so an
            // active sickness keeps its duration.
            if ((data.setSicknessActive && zoneSD.IsSicknessActive()) ||
                (!data.setSicknessActive && !zoneSD.IsSicknessActive()))
            {
                return;
            }

            // Passes −1 as the start argument and the full event duration as the length, rather
            // than fractions of the event duration as the weather consequences use.
            zoneSD.SetSicknessActive(data.setSicknessActive, -1f, parentEvent.duration);
        }
        
        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            Logger.Warning($"Tried to set sector {parentEvent.sectorId} sick via consequence!");
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            Framework.Logger.Warning("Tried to set intermediate area sick via consequence!");
        }

        public override void Cancel(Graph.EventGraph.Consequences.Consequence consequence, GeneralEvent generalEvent)
        {
            // The pattern both checks the type and binds zoneEvent, which is needed for the zone
            // id below.
            if(generalEvent is not ZoneEvent zoneEvent)
            {
                Logger.Warning("Tried to cancel a Sickness event on a sector or the intermediate area");
                return;
            }

            var zoneSD = zoneStateService.GetZoneStateData(zoneEvent.zoneId);
            
            if (!zoneSD.IsSicknessActive())
            {
                Logger.Warning($"Trying to cancel a sickness event on zone {zoneEvent.zoneId} but no sickness is active");
                return;
            }

            // Relies on the default arguments of SetSicknessActive for start and duration when
            // clearing.
            zoneSD.SetSicknessActive(false);
        }
    }
}
