namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Lets the POI produce resources from now on, at the given production stage of its POI set.
    /// </summary>
    [System.Serializable]
    public class AddResourceProductionEvent : POIEvent
    {
        public int resourceProductionStage;
    }
}
