/*
 * Turns the untyped consequence calls into typed ones. Each public entry casts the incoming
 * consequence to T, stores it in a shared field, and then calls the matching abstract logic
 * method, so subclasses read their settings from that field. A helper picks one zone of a sector,
 * seeded by game time.
 */
using Framework;
using Graph.EventGraph.Consequences;
using Service.EventService.Events;
using Service.GameDirector;
using Service.GameTime;
using Service.Sector;
using UnityEngine;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public abstract class ConsequenceImpl<T> : ConsequenceImpl where T : Consequence
    {
        /// <summary>
        /// Overwritten on every Execute call and read by subclass logic during that same call, so
        /// it holds only the most recent consequence.
        /// </summary>
        protected T data;
        [Framework.Services.InjectService]
        private IGameDirectorService gameDirectorService;

        protected abstract void ExecuteConsequenceLogic(ZoneEvent parentEvent);
        protected abstract void ExecuteSectorConsequenceLogic(SectorEvent parentEvent);
        protected abstract void ExecuteConsequenceLogic(GeneralEvent parentEvent);

        protected ConsequenceImpl()
        {
            // Fills the fields marked with the inject attribute on this instance and its
            // subclasses before any Execute call uses them.
            Core.GetInstance().InjectServicesFor(this);
        }

        public override void Execute(Consequence data, ZoneEvent parentEvent)
        {
            // A consequence of the wrong type for T makes this cast throw InvalidCastException
            // before any logic runs.
            this.data = (T)data;
            ExecuteConsequenceLogic(parentEvent);
        }

        public override void ExecuteInSector(Consequence data, SectorEvent parentEvent)
        {
            this.data = (T)data;
            ExecuteSectorConsequenceLogic(parentEvent);
        }

        public override void Execute(Consequence data, GeneralEvent parentEvent)
        {
            this.data = (T)data;
            ExecuteConsequenceLogic(parentEvent);
        }

        /// <summary>
        /// Index is floor(frac(totalSeconds) × count), so the same game time always picks the same
        /// zone. For example, 125.73 s with 4 zones gives floor(0.73 × 4) = 2. The zone list must
        /// contain at least one entry.
        /// </summary>
        public int SelectZoneForSectorEvent(SectorEvent sectorEvent, bool includeAlive, bool includeDead, ISectorService sectorService, IGameTimeService gameTimeService)
        {
            var zonesInSector = sectorService.GetOccupiedPlayerZonesForSector(sectorEvent.sectorId, includeAlive, includeDead);
            //Selecting a zone at random
            float fracTime = gameTimeService.GetTotalSeconds();
            fracTime -= (int)fracTime;
            return zonesInSector[Mathf.FloorToInt(fracTime * zonesInSector.Count)];
        }
    }
}
