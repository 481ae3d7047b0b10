using System.Collections.Generic;
using Graph.POIGraph.Requirements;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// One step of what happens at a POI during an expedition. It runs only when its requirements
    /// are fulfilled, then the following event (nextEvent) runs; a null next event ends the
    /// chain. Its effect lives in the graph logic service, which picks it by the event's type.
    /// </summary>
    [System.Serializable]
    public abstract class POIEvent
    {
        public List<Requirement> requirements = new List<Requirement>();
        public POIEvent nextEvent;
    }
}
