namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Starts or ends a sickness in the event's zone for the event's duration.
    /// </summary>
    [System.Serializable]
    public class SicknessConsequence : Consequence
    {
        public bool setSicknessActive;
    }
}
