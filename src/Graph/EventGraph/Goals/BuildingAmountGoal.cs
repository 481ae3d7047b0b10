namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Constructed buildings of the listed types in the zone, counted together, against amount.
    /// </summary>
    [System.Serializable]
    public class BuildingAmountGoal : IntGoal
    {
        public int[] buildingTypes;
        public int amount;

        /// <summary>
        /// Localization hash of a name for the whole group of types; -1 to name the first type.
        /// </summary>
        public int optionalBuildingGroupLocaName = -1;

        public override int Target => amount;
    }
}
