namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The radiation of the settlement, against targetRadiation.
    /// </summary>
    [System.Serializable]
    public class SettlementRadiationGoal : FloatGoal
    {
        public float targetRadiation;

        public override float Target => targetRadiation;
    }
}
