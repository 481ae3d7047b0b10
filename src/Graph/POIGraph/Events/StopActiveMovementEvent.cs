namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Stops an interactable moving along its path.
    /// </summary>
    [System.Serializable]
    public class StopActiveMovementEvent : POIEvent
    {
        public string movingObject;
    }
}
