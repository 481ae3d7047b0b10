namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Unlocks a technology.
    /// </summary>
    [System.Serializable]
    public class TechnologyRewardEvent : POIEvent
    {
        public int technologyID;
    }
}
