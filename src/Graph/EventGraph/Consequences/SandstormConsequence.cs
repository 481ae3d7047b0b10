namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Starts or ends a sandstorm in the event's zone, over part of the event's duration.
    /// </summary>
    [System.Serializable]
    public class SandstormConsequence : Consequence
    {
        public bool setSandstormActive;

        /// <summary>
        /// Start and end of the effect as fractions of the event's duration.
        /// </summary>
        public float relativeStart;
        public float relativeEnd = 1f;
    }
}
