namespace Graph.EventGraph.Data
{
    /// <summary>
    /// When an event chain is offered: the event service keeps one pool of chains per value.
    /// </summary>
    public enum TriggerTime
    {
        Game_Start = 0,
        OnActivation = 1,
        Intermediate = 2,
        Random = 3,
        OnZoneDiscovery = 4,
        OnZoneOccupied = 5,
        OnBridgeDiscovered = 6,
        AfterINTZoneExplored = 7,
    }
}
