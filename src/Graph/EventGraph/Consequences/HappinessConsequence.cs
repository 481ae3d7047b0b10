namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Changes the happiness of the event's zone (or of the player zones of its sector) by
    /// influenceValue.
    /// </summary>
    [System.Serializable]
    public class HappinessConsequence : Consequence
    {
        public float influenceValue;
    }
}
