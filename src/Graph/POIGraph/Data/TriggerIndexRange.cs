using Graph.POIGraph.Events;

namespace Graph.POIGraph.Data
{
    /// <summary>
    /// A stretch of a moving object's path, from node start to node end (both indices into the
    /// path; equal for a single node), and the event that runs when the object stops there.
    /// </summary>
    [System.Serializable]
    public class TriggerIndexRange
    {
        public int start;
        public int end;
        public POIEvent poiEvent;
    }
}
