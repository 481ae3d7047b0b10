namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Removes the fog of war in a circle of the given radius around the POI.
    /// </summary>
    [System.Serializable]
    public class RemoveFogOfWarEvent : POIEvent
    {
        public float radius;
    }
}
