namespace Graph.EventGraph.Data
{
    /// <summary>
    /// Where an event may run. Flags, so an event can allow several regions. The regions are
    /// declared from wide to narrow (intermediate area, sector, zone, zone entity), and callers
    /// rely on that order when they compare values; bit n is the n-th region, so
    /// (TriggerRegion)(1 &lt;&lt; n) picks the n-th of them. World is the whole map and lies
    /// outside that order.
    /// </summary>
    [System.Flags]
    public enum TriggerRegion
    {
        None = 0,
        IntermediateAreas = 1 << 0,
        Sectors = 1 << 1,
        Zones = 1 << 2,
        ZoneEntities = 1 << 3,
        World = 1 << 4,
    }
}
