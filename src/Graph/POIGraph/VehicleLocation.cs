using System.Collections.Generic;
using Transform = Graph.POIGraph.Data.Transform;

namespace Graph.POIGraph
{
    /// <summary>
    /// A spot where the expedition vehicle stops at a POI, and where its explorers get out
    /// (relative to the POI).
    /// </summary>
    [System.Serializable]
    public class VehicleLocation
    {
        public Transform transform;
        public List<Transform> explorerSpawns = new List<Transform>();
    }
}
