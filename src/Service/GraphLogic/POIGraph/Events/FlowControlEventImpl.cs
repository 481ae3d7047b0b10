/*
 * Shared base for flow-control events; it adds no members of its own.
 */
using Graph.POIGraph.Events.FlowControl;

namespace Service.GraphLogic.POIGraph.Events
{
    public abstract class FlowControlEventImpl<T> : POIEventImpl<T> where T : FlowControlEvent
    {}
}
