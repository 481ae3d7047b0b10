namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Starts or ends sanding in the event's zone, over part of the event's duration.
    /// </summary>
    [System.Serializable]
    public class SandedConsequence : Consequence
    {
        public bool setSandedActive;

        /// <summary>
        /// Start and end of the effect as fractions of the event's duration.
        /// </summary>
        public float relativeStart;
        public float relativeEnd = 1f;
    }
}
