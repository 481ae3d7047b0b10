namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The trend of the zone's radiation, against targetValue.
    /// </summary>
    [System.Serializable]
    public class RadiationTrendGoal : FloatGoal
    {
        public float targetValue;

        public override float Target => targetValue;
    }
}
