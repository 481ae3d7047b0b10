namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Sets the base health of the event's zone (or of every player zone of its sector) to targetValue.
    /// </summary>
    [System.Serializable]
    public class AbsoluteHealthConsequence : Consequence
    {
        public float targetValue;
    }
}
