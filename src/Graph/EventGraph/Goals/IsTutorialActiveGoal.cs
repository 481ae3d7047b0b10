namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The tutorial is running, or with checkNotActive, it is not.
    /// </summary>
    [System.Serializable]
    public class IsTutorialActiveGoal : Goal
    {
        public bool checkNotActive;
    }
}
