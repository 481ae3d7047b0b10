namespace Graph.POIGraph.Events.FlowControl
{
    /// <summary>
    /// Runs ifEvent when all its requirements are fulfilled, elseEvent otherwise; either may be
    /// null.
    /// </summary>
    [System.Serializable]
    public class ConditionalEvent : FlowControlEvent
    {
        public POIEvent ifEvent;
        public POIEvent elseEvent;
    }
}
