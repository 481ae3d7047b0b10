namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Unlocks a technology at once.
    /// </summary>
    [System.Serializable]
    public class TechnologyConsequence : Consequence
    {
        public int technology;
    }
}
