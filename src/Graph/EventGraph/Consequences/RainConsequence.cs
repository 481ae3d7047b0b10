namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Starts or ends rain in the event's zone or sector, over part of the event's duration.
    /// </summary>
    [System.Serializable]
    public class RainConsequence : Consequence
    {
        public bool setRainActive;

        /// <summary>
        /// Start and end of the effect as fractions of the event's duration.
        /// </summary>
        public float relativeStart;
        public float relativeEnd = 1f;
    }
}
