using Graph.POIGraph.Events;
using UnityEngine;

namespace Graph.POIGraph.Trigger
{
    /// <summary>
    /// A box (relative to the POI) that runs poiEvent when an explorer walks in and
    /// poiExitEvent when one walks out; without alwaysTrigger only for the first one in and the
    /// last one out.
    /// </summary>
    [System.Serializable]
    public class TriggerArea : Trigger
    {
        public Bounds bounds;
        public POIEvent poiExitEvent;
        public bool alwaysTrigger;
    }
}
