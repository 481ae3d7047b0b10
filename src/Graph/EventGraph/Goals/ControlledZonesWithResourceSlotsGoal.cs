namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Player zones that have a resource slot of the given resource (random ID), against targetValue.
    /// </summary>
    [System.Serializable]
    public class ControlledZonesWithResourceSlotsGoal : IntGoal
    {
        public int resourceId;
        public int targetValue;

        public override int Target => targetValue;
    }
}
