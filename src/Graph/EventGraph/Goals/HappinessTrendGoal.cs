namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The trend of the zone's happiness, against targetValue.
    /// </summary>
    [System.Serializable]
    public class HappinessTrendGoal : FloatGoal
    {
        public float targetValue;

        public override float Target => targetValue;
    }
}
