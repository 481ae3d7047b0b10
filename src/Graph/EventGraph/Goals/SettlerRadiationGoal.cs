namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The radiation the settlers carry, against targetRadiation.
    /// </summary>
    [System.Serializable]
    public class SettlerRadiationGoal : FloatGoal
    {
        public float targetRadiation;

        public override float Target => targetRadiation;
    }
}
