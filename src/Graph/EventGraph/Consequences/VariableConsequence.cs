namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Raises (increase) or lowers the event variable of the event's zone, sector or intermediate area
    /// by targetValue.
    /// </summary>
    [System.Serializable]
    public class VariableConsequence : Consequence
    {
        public string targetVariable;
        public bool increase;
        public int targetValue;
    }
}
