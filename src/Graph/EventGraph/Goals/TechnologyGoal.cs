namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// A technology is unlocked, or with isLocked, it is still locked.
    /// </summary>
    [System.Serializable]
    public class TechnologyGoal : Goal
    {
        public int technology;
        public bool isLocked;
    }
}
