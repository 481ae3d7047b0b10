namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Buildings of the surrounding types that stand near a building of the reference type, against
    /// amount.
    /// </summary>
    [System.Serializable]
    public class BuildingAmountNearBuildingGoal : IntGoal
    {
        public int referenceBuildingType;
        public int[] surroundingBuildingTypes;
        public int amount;

        /// <summary>
        /// Localization hash of a name for the surrounding types; 0 to name the first type.
        /// </summary>
        public int optionalSurroundingBuildingGroupLocaName;

        public override int Target => amount;
    }
}
