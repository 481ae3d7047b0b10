using Data;
using Graph.Comparer;

namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// One entity of a given definition holds the listed resources (random IDs) in its slot
    /// inventory: each held amount is compared with its listed amount, and all must pass.
    /// </summary>
    [System.Serializable]
    public class ResourcesInSlotInventoryGoal : AmountGoal<int[]>
    {
        public ResourceAmount[] resources;

        /// <summary>
        /// The entity definition whose entities are checked.
        /// </summary>
        public int entityDefinition;

        /// <summary>
        /// Localization hash of the name of the checked entities.
        /// </summary>
        public int locaKey;

        /// <summary>
        /// The listed amounts, in the order of resources.
        /// </summary>
        public override int[] Target
        {
            get
            {
                var target = new int[resources.Length];
                for (int i = 0, c = resources.Length; i < c; i++)
                {
                    target[i] = resources[i].Amount;
                }

                return target;
            }
        }

        /// <summary>
        /// Every amount must pass the comparison with the target at the same index; arrays of
        /// different length never pass.
        /// </summary>
        public override bool Compare(int[] current, int[] target)
        {
            if (current == null || target == null || current.Length != target.Length)
            {
                return false;
            }

            for (int i = 0, c = current.Length; i < c; i++)
            {
                if (!comparisonType.Matches(current[i].CompareTo(target[i])))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// How far the amounts are from fulfilling the goal: the summed distance of every amount
        /// that does not pass its comparison yet. 0 when all pass.
        /// </summary>
        public float DifferenceFromTarget(int[] current)
        {
            var target = Target;
            float difference = 0f;
            for (int i = 0, c = target.Length; i < c; i++)
            {
                int amount = current != null && i < current.Length ? current[i] : 0;
                if (!comparisonType.Matches(amount.CompareTo(target[i])))
                {
                    // A failing amount counts at least 1, e.g. an equal amount under NotEqual.
                    difference += System.Math.Max(1, System.Math.Abs(target[i] - amount));
                }
            }

            return difference;
        }
    }
}
