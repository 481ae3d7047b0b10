using System.Collections.Generic;
using Graph.POIGraph.Data;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Takes resources from the POI inventory: one entry of each package, as picked by the player.
    /// </summary>
    [System.Serializable]
    public class ResourceCostEvent : POIEvent
    {
        public List<ResourcePackage> resourcePackages = new List<ResourcePackage>();
    }
}
