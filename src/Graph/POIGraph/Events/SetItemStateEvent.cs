using Graph.POIGraph.Data;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Sets the state of a story item (ID).
    /// </summary>
    [System.Serializable]
    public class SetItemStateEvent : POIEvent
    {
        public string itemId;
        public ItemState newState;
    }
}
