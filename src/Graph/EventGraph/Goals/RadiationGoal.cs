namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The zone's radiation, against targetValue.
    /// </summary>
    [System.Serializable]
    public class RadiationGoal : FloatGoal
    {
        public float targetValue;

        public override float Target => targetValue;
    }
}
