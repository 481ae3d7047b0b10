using System.Collections.Generic;
using Graph.EventGraph;

namespace Data
{
    /// <summary>
    /// A set of event chains shipped by a mod (entry of the IngameEventContainers package).
    /// </summary>
    public class IngameEventContainer
    {
        public List<EventChainContainer> eventChains = new List<EventChainContainer>();
    }
}
