using Data;

namespace UserInterface
{
    /// <summary>
    /// Data of the construction costs block (UIDef_ConstructionCosts).
    /// </summary>
    public class UIDef_ConstructionCostsData
    {
        public ResourceAmount[] constructionCosts;

        /// <summary>
        /// The construction time in seconds; no time is shown when it is not above zero.
        /// </summary>
        public float constructionTime;

        /// <summary>
        /// The number of columns of the cost grid.
        /// </summary>
        public int columnCount;

        /// <summary>
        /// Adds a warning headline that is shown while resources are missing.
        /// </summary>
        public bool showMissingResourcesWarning;

        /// <summary>
        /// When set, the costs are checked against this unit's inventory instead of the current
        /// zone's.
        /// </summary>
        public int? unitEntity;
    }
}
