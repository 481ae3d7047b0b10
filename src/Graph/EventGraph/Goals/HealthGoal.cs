namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The zone's health (0..1), against targetValue.
    /// </summary>
    [System.Serializable]
    public class HealthGoal : FloatGoal
    {
        public float targetValue;

        public override float Target => targetValue;
    }
}
