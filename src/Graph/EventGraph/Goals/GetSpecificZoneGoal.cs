namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The player holds a zone with the given traits: a soil type, a resource slot of a resource, scrap
    /// or trees. Only the traits whose check flag is set are tested.
    /// </summary>
    [System.Serializable]
    public class GetSpecificZoneGoal : Goal
    {
        public bool checkSoilType;
        public EZ2EnumPool.SoilType soilType;

        public bool checkResourceSlots;

        /// <summary>
        /// Resource ID the zone needs a slot for.
        /// </summary>
        public int slotResource;

        public bool checkScrap;
        public bool hasScrap;

        public bool checkTrees;
        public bool hasTrees;

        /// <summary>
        /// Localization hash of the goal's text.
        /// </summary>
        public int locaKey;
    }
}
