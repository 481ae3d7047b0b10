namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Settlers of a profession (random ID) in the zone, against targetValue.
    /// </summary>
    [System.Serializable]
    public class ProfessionAmountGoal : IntGoal
    {
        public int profession;
        public int targetValue;

        public override int Target => targetValue;
    }
}
