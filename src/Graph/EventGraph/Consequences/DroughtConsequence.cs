namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Starts or ends a drought in the event's zone or sector, over part of the event's duration.
    /// </summary>
    [System.Serializable]
    public class DroughtConsequence : Consequence
    {
        public bool setDroughtActive;

        /// <summary>
        /// Start and end of the effect as fractions of the event's duration.
        /// </summary>
        public float relativeStart;
        public float relativeEnd = 1f;
    }
}
