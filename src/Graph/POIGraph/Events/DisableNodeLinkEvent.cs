namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Closes a node link (ID) of the POI's navigation, or with disableGroup, every link of a group.
    /// </summary>
    [System.Serializable]
    public class DisableNodeLinkEvent : POIEvent
    {
        public string nodeLinkToDisable;
        public bool disableGroup;
        public string nodeLinkGroup;
    }
}
