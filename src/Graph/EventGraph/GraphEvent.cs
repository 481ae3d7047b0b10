namespace Graph.EventGraph
{
    /// <summary>
    /// Names for the steps a running event goes through (Service.EventService.EventState).
    /// </summary>
    public static class GraphEvent
    {
        public static class EventState
        {
            /// <summary>
            /// The event is active: it has been offered and waits for the player to accept it.
            /// Every later state means the player has taken the event on.
            /// </summary>
            public const global::Service.EventService.EventState Active = global::Service.EventService.EventState.Acceptance;
        }
    }
}
