namespace UserInterface
{
    /// <summary>
    /// Data of the trade route waypoint markers on a minimap.
    /// </summary>
    public class UIDef_Minimap_TradeRouteWaypointsData
    {
        /// <summary>
        /// Whether clicking a marker adds it as a waypoint.
        /// </summary>
        public bool addCallback;

        public bool interactable;
    }
}
