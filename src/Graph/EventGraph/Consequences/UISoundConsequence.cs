namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Plays a UI sound.
    /// </summary>
    [System.Serializable]
    public class UISoundConsequence : Consequence
    {
        public int sound;
    }
}
