using Graph.POIGraph.Events;

namespace Graph.POIGraph.Trigger
{
    /// <summary>
    /// Something during an expedition that starts a POI event by itself.
    /// </summary>
    [System.Serializable]
    public abstract class Trigger
    {
        public POIEvent poiEvent;
    }
}
