using UnityEngine;

namespace SharedData.Data.Expeditions
{
    /// <summary>
    /// A link the explorer can walk between two navigation graph points that are not connected
    /// otherwise, e.g. a ladder. relativeEnd is relative to start's object.
    /// </summary>
    public struct NodeLinkData
    {
        public Vector3 start;
        public Vector3 relativeEnd;
        public bool enabled;

        /// <summary>
        /// Links of one group are switched together.
        /// </summary>
        public string groupId;

        public NodeLinkData(Vector3 start, Vector3 relativeEnd, bool enabled, string groupId)
        {
            this.start = start;
            this.relativeEnd = relativeEnd;
            this.enabled = enabled;
            this.groupId = groupId;
        }
    }

    /// <summary>
    /// The box an interactable cuts out of the navigation mesh while it is in place.
    /// </summary>
    public struct NavmeshCutData
    {
        public Vector3 center;
        public Vector2 rectangleSize;
        public float height;
        public Vector3 parentScale;
        public bool useRotationAndScale;
    }
}
