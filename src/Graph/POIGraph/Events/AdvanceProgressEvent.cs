namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Counts one progress interaction of the story.
    /// </summary>
    [System.Serializable]
    public class AdvanceProgressEvent : POIEvent
    {
    }
}
