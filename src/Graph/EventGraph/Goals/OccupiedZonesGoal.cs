namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Zones the player holds, against targetAmount.
    /// </summary>
    [System.Serializable]
    public class OccupiedZonesGoal : IntGoal
    {
        public int targetAmount;

        public override int Target => targetAmount;
    }
}
