namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The game year, against targetYear; whole years unless checkAsFloat is set.
    /// </summary>
    [System.Serializable]
    public class YearGoal : FloatGoal
    {
        public float targetYear;
        public bool checkAsFloat;

        /// <summary>
        /// Localization hash of the goal's text.
        /// </summary>
        public int goalTextLocaHash;

        public override float Target => targetYear;
    }
}
