namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Fulfilled while the wrapped goal is not.
    /// </summary>
    [System.Serializable]
    public class NegateGoal : Goal
    {
        public Goal goal;
    }
}
