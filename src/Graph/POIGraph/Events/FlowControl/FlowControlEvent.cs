namespace Graph.POIGraph.Events.FlowControl
{
    /// <summary>
    /// An event that only decides which events run next. Its own requirements are not checked
    /// before it runs; it uses them to decide.
    /// </summary>
    [System.Serializable]
    public abstract class FlowControlEvent : POIEvent
    {
    }
}
