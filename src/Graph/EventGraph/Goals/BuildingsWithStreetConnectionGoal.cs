namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Buildings connected to the town center by road, against targetAmount.
    /// </summary>
    [System.Serializable]
    public class BuildingsWithStreetConnectionGoal : IntGoal
    {
        public int targetAmount;

        public override int Target => targetAmount;
    }
}
