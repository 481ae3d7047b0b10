using System.Collections.Generic;

namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Production cells in the zone that produce one of the target resources (random IDs), against
    /// targetCount.
    /// </summary>
    [System.Serializable]
    public class ProductionCellCountGoal : IntGoal
    {
        public List<int> targetResources = new List<int>();
        public int targetCount;

        /// <summary>
        /// Localization hash of a text replacing the default one; 0 for the default.
        /// </summary>
        public int optionalLocaText;

        public override int Target => targetCount;
    }
}
