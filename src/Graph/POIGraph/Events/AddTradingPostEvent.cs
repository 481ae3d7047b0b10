namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Turns the POI into a trading post of a trader.
    /// </summary>
    [System.Serializable]
    public class AddTradingPostEvent : POIEvent
    {
        public int traderID;
    }
}
