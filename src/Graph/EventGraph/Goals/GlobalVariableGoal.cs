namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// A global event variable, against targetValue.
    /// </summary>
    [System.Serializable]
    public class GlobalVariableGoal : IntGoal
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
