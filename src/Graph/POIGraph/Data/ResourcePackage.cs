using System.Collections.Generic;
using Data;

namespace Graph.POIGraph.Data
{
    /// <summary>
    /// A group of resources (random IDs) of which one is picked, e.g. "3 wood or 2 scrap" in a
    /// cost; a package with one entry is a plain amount.
    /// </summary>
    [System.Serializable]
    public class ResourcePackage
    {
        public List<ResourceAmount> resources = new List<ResourceAmount>();
    }
}
