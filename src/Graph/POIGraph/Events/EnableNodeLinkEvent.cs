namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Opens a node link (ID) of the POI's navigation.
    /// </summary>
    [System.Serializable]
    public class EnableNodeLinkEvent : POIEvent
    {
        public string nodeLinkToEnable;
    }
}
