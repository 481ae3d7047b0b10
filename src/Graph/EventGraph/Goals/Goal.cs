namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Something the player has to reach for an event to succeed, or a condition a region has to
    /// meet for a chain to start there. Its check lives in the graph logic service, which picks
    /// the check by the goal's type.
    /// </summary>
    [System.Serializable]
    public abstract class Goal
    {
        /// <summary>
        /// Whether the goal gets a line in the event's goal list.
        /// </summary>
        public virtual bool ShowInUI => true;
    }
}
