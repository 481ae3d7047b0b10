namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Applies a factor to the radiation the game director brings over the whole map.
    /// </summary>
    [System.Serializable]
    public class GlobalRadiationFactorConsequence : Consequence
    {
        public float factor = 1f;
    }
}
