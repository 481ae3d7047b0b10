namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Wraps a goal so that it is checked like any other but gets no line in the goal list.
    /// </summary>
    [System.Serializable]
    public class HiddenGoal : Goal
    {
        public Goal goal;

        public override bool ShowInUI => false;
    }
}
