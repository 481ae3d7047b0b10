namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Trade routes the player has set up, against targetAmount.
    /// </summary>
    [System.Serializable]
    public class EstablishedTradeRoutesAmountGoal : IntGoal
    {
        public int targetAmount;

        public override int Target => targetAmount;
    }
}
