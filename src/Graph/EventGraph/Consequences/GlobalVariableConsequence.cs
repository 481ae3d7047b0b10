namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Sets a global event variable to value, or adds value to it.
    /// </summary>
    [System.Serializable]
    public class GlobalVariableConsequence : Consequence
    {
        public enum Mode
        {
            Set = 0,
            Increment = 1
        }

        public string targetVariable;
        public Mode mode;
        public int value;
    }
}
