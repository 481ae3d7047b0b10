namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Road cells in the zone, against targetNumRoadCells.
    /// </summary>
    [System.Serializable]
    public class RoadCellsAmountGoal : IntGoal
    {
        public int targetNumRoadCells;

        public override int Target => targetNumRoadCells;
    }
}
