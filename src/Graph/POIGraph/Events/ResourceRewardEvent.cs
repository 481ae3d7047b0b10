using System.Collections.Generic;
using Data;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Puts resources (random IDs) into the POI inventory.
    /// </summary>
    [System.Serializable]
    public class ResourceRewardEvent : POIEvent
    {
        public List<ResourceAmount> resourceAmount = new List<ResourceAmount>();
    }
}
