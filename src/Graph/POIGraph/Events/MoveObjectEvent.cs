using UnityEngine;
using Transform = Graph.POIGraph.Data.Transform;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Moves an interactable to targetTransform (relative to the POI); a retractable object moves back
    /// to where it started when it is already there. The start is recorded in startPosition and
    /// startRotation the first time it moves.
    /// </summary>
    [System.Serializable]
    public class MoveObjectEvent : POIEvent
    {
        public string movingObject;
        public Transform targetTransform;
        public bool retractable;

        public Vector3 startPosition;
        public Quaternion startRotation;
    }
}
