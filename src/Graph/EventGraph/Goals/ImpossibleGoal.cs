namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Never fulfilled; keeps an event running until it times out or is cancelled.
    /// </summary>
    [System.Serializable]
    public class ImpossibleGoal : Goal
    {
        /// <summary>
        /// Localization hash of the goal's text.
        /// </summary>
        public int goalTextLocaHash;
    }
}
