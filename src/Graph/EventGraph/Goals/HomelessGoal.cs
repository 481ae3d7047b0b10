namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Homeless settlers in the zone, against targetAmount.
    /// </summary>
    [System.Serializable]
    public class HomelessGoal : IntGoal
    {
        public int targetAmount;

        public override int Target => targetAmount;
    }
}
