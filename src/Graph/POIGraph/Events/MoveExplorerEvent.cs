using Transform = Graph.POIGraph.Data.Transform;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Moves the explorer to target (relative to the POI); with bidirectional, to whichever of start
    /// and target it is not at.
    /// </summary>
    [System.Serializable]
    public class MoveExplorerEvent : POIEvent
    {
        public Transform start;
        public Transform target;
        public bool bidirectional;
    }
}
