namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The technology points the player has, against targetAmount.
    /// </summary>
    [System.Serializable]
    public class TechPointAmountGoal : IntGoal
    {
        public int targetAmount;

        public override int Target => targetAmount;
    }
}
