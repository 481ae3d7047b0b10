using UnityEngine;

namespace Graph.POIGraph.Data
{
    /// <summary>
    /// A position and a rotation (Euler angles in degrees) stored in POI data, usually relative
    /// to the POI.
    /// </summary>
    [System.Serializable]
    public struct Transform
    {
        public Vector3 position;
        public Vector3 rotation;

        public Transform(Vector3 position, Vector3 rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }
}
