using System.Collections.Generic;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Runs one of the listed events, picked at random; with onlyPickFulfilled, only from those whose
    /// requirements hold.
    /// </summary>
    [System.Serializable]
    public class RandomEvent : POIEvent
    {
        public List<POIEvent> eventsToPickFrom = new List<POIEvent>();
        public bool onlyPickFulfilled;
    }
}
