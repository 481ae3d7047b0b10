/*
 * Declares the untyped entry points for running one consequence against a zone event, a sector
 * event or a general event, plus a cancel hook that does nothing unless a subclass overrides it.
 */
using Graph.EventGraph.Consequences;
using Service.EventService.Events;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public abstract class ConsequenceImpl
    {
        public abstract void Execute(Consequence data, ZoneEvent parentEvent);
        public abstract void ExecuteInSector(Consequence data, SectorEvent parentEvent);
        public abstract void Execute(Consequence data, GeneralEvent parentEvent);

        public virtual void Cancel(Consequence consequence, GeneralEvent generalEvent){}
    }
}
