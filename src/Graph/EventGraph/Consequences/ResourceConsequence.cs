using System.Collections.Generic;
using Data;

namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Gives the listed resources (random IDs) to the event's zone, or takes them for negative amounts.
    /// </summary>
    [System.Serializable]
    public class ResourceConsequence : Consequence
    {
        public List<ResourceAmount> resourceReward = new List<ResourceAmount>();
    }
}
