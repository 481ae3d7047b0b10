namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Sets the lowest height of the expedition camera; 0 or less keeps the default.
    /// </summary>
    [System.Serializable]
    public class SetCameraPositionEvent : POIEvent
    {
        public float minYPosition;
    }
}
