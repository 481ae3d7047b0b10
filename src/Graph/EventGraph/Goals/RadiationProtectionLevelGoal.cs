namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The level of radiation protection the zone's settlers have, against targetLevel.
    /// </summary>
    [System.Serializable]
    public class RadiationProtectionLevelGoal : IntGoal
    {
        public int targetLevel;

        public override int Target => targetLevel;
    }
}
