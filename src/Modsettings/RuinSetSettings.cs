using System.Collections.Generic;

namespace Modsettings
{
    /// <summary>
    /// How the loot points of ruin sets are filled when a ruin set has no fixed loot.
    /// </summary>
    public class RuinSetSettings
    {
        /// <summary>
        /// Distribution per sector; sectors past the end use the last entry.
        /// </summary>
        public List<LootPointDistributionData> lootPointDistributionData = new List<LootPointDistributionData>();

        /// <summary>
        /// Loot amount factor per ruin set size; sizes past the end use the last entry.
        /// </summary>
        public List<float> lootPointRuinSizeFactors = new List<float>();

        public class LootPointDistributionData
        {
            /// <summary>
            /// A loot point gets between minResourceCount and maxResourceCount - 1 different
            /// resources, drawn from resourceAmounts.
            /// </summary>
            public int minResourceCount;
            public int maxResourceCount;
            public List<LootPointResourceAmount> resourceAmounts = new List<LootPointResourceAmount>();
        }

        public struct LootPointResourceAmount
        {
            public int resourceID;
            public float minAmount;
            public float maxAmount;
        }
    }
}
