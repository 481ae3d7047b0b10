namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Unlocks a random technology that is still locked, of the allowed type.
    /// </summary>
    [System.Serializable]
    public class RandomTechnologyRewardEvent : POIEvent
    {
        /// <summary>
        /// The kind of technology picked. Values below End also stand for such a random pick in
        /// lists that otherwise hold technology IDs.
        /// </summary>
        public enum RandomTechnologyType
        {
            Building = 0,
            Seed = 1,
            Entity = 2,
            ANY_TECHNOLOGY = 3,
            End = 4,
        }

        public RandomTechnologyType allowedTechnologyTypes;
    }
}
