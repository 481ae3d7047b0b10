namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Moves the camera to one of the POI set's camera positions (key).
    /// </summary>
    [System.Serializable]
    public class MoveCameraEvent : POIEvent
    {
        public string targetPosition;
    }
}
