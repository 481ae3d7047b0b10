namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The trend of the zone's health, against targetValue.
    /// </summary>
    [System.Serializable]
    public class HealthTrendGoal : FloatGoal
    {
        public float targetValue;

        public override float Target => targetValue;
    }
}
