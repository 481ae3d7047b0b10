namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Changes the radiation of the event's zone (or of its sector's player zones) by influenceValue at
    /// once, or, without applyInstantly, leaves the radiation to the game director.
    /// </summary>
    [System.Serializable]
    public class RadiationConsequence : Consequence
    {
        public bool applyInstantly;
        public float influenceValue;

        /// <summary>
        /// The game director does not start the chain in a sector whose settlers' radiation trend
        /// is above this threshold already.
        /// </summary>
        public float settlerRadiationTrendSkipThreshold = 1f;
    }
}
