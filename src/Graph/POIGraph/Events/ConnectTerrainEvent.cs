namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Connects the POI to the main navigation graph, so vehicles can reach it.
    /// </summary>
    [System.Serializable]
    public class ConnectTerrainEvent : POIEvent
    {
    }
}
