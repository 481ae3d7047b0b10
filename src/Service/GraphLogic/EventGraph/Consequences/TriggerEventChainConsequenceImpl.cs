/*
 * Starts another event chain through the event service, using the chain and trigger region stored
 * in the consequence. Zone, sector and general events all take the same path and ignore their
 * parent event.
 */
using Service.EventService.Events;
using Service.Sector;
using Service.Zone;
using Service.EventService;
using Service.EntityManager;
using Service.Building;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class TriggerEventChainConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.TriggerEventChainConsequence>
    {
        [Framework.Services.InjectService]
        private IZoneService zoneService;

        [Framework.Services.InjectService]
        private ISectorService sectorService;

        [Framework.Services.InjectService]
        private IEventService eventService;

        [Framework.Services.InjectService]
        private IEntityManagerService entityManager;

        [Framework.Services.InjectService]
        private IBuildingService buildingService;

        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            TriggerEventChain();
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            TriggerEventChain();
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            TriggerEventChain();
        }

        private void TriggerEventChain()
        {
            // The region comes from the consequence data, not from the zone or sector of the
            // parent event that fired it.
            eventService.TriggerEventChain(data.eventChainToTrigger,data.triggerRegion);
        }
    }
}
