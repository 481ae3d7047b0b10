using System.Collections.Generic;
using Graph.Comparer;
using Graph.POIGraph.Data;

namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// The POI inventory holds the listed resources: for every package, one of its resources compared
    /// with its amount must pass.
    /// </summary>
    [System.Serializable]
    public class ResourceRequirement : Requirement
    {
        public List<ResourcePackage> resourcePackages = new List<ResourcePackage>();
        public ComparisonType comparisonType = ComparisonType.GreaterEqual;

        /// <summary>
        /// The resources are a cost the expedition must bring (recorded as acquired once the
        /// interaction runs), not just a check.
        /// </summary>
        public bool isRequired;
    }
}
