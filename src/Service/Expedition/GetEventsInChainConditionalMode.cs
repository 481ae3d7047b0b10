using Graph.POIGraph.Events;
using Service.Expedition;

namespace Service.Expedition
{
    // Mode to decide which links to the children to follow while iterating over the tree
    public enum GetEventsInChainConditionalMode
    {
        /// <summary>
        /// AllPaths is 0, so a default-initialized mode follows every child link.
        /// </summary>
        AllPaths = 0,
        OnlyIf = 1,
        OnlyElse = 2
    }
}
