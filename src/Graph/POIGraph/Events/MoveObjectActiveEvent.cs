using System.Collections.Generic;
using Graph.POIGraph.Data;
using Transform = Graph.POIGraph.Data.Transform;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Sets an interactable moving along a path (relative to the POI), carrying child interactables
    /// and explorers standing on it.
    /// </summary>
    [System.Serializable]
    public class MoveObjectActiveEvent : POIEvent
    {
        public string movingObject;

        /// <summary>
        /// Local variable deciding the direction: above 0 forward, else backward. Empty to always
        /// move forward.
        /// </summary>
        public string movingForwardVariable;

        public List<Transform> path = new List<Transform>();
        public List<string> movingChildObjects = new List<string>();

        /// <summary>
        /// The object stops at the next node instead of running to the end of the path.
        /// </summary>
        public bool stopAtNode;
        public bool loop;
        public float speed;

        /// <summary>
        /// Degrees per second.
        /// </summary>
        public float rotationSpeed;

        public List<TriggerIndexRange> triggerIndexRanges = new List<TriggerIndexRange>();
    }
}
