namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The zone's happiness (0..1), against targetValue.
    /// </summary>
    [System.Serializable]
    public class HappinessGoal : FloatGoal
    {
        public float targetValue;

        public override float Target => targetValue;
    }
}
