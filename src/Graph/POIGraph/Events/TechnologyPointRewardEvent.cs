namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Gives technology points.
    /// </summary>
    [System.Serializable]
    public class TechnologyPointRewardEvent : POIEvent
    {
        public int changeAmount;
    }
}
