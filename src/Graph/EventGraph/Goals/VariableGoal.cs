namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// An event variable of the zone, sector or intermediate area, against targetValue.
    /// </summary>
    [System.Serializable]
    public class VariableGoal : IntGoal
    {
        public string targetVariable;
        public int targetValue;

        /// <summary>
        /// Localization hash of the goal's text.
        /// </summary>
        public int goalTextLocaHash;

        public override int Target => targetValue;
    }
}
