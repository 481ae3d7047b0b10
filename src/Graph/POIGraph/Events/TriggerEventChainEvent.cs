using Graph.EventGraph.Data;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Starts an event chain (ID) of the settlement in a region of the given kind.
    /// </summary>
    [System.Serializable]
    public class TriggerEventChainEvent : POIEvent
    {
        public int eventChain;
        public TriggerRegion triggerRegion;
    }
}
