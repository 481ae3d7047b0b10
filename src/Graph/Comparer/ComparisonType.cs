namespace Graph.Comparer
{
    /// <summary>
    /// How a current value is compared with a target value: "current [type] target".
    /// </summary>
    public enum ComparisonType
    {
        Equal = 0,
        NotEqual = 1,
        Greater = 2,
        GreaterEqual = 3,
        Less = 4,
        LessEqual = 5,
    }

    internal static class ComparisonTypeExtensions
    {
        /// <summary>
        /// Applies the comparison to the result of a three-way compare of current with target
        /// (negative: current is smaller, 0: equal, positive: current is larger).
        /// </summary>
        public static bool Matches(this ComparisonType comparisonType, int compareResult)
        {
            switch (comparisonType)
            {
                case ComparisonType.Equal:
                    return compareResult == 0;
                case ComparisonType.NotEqual:
                    return compareResult != 0;
                case ComparisonType.Greater:
                    return compareResult > 0;
                case ComparisonType.GreaterEqual:
                    return compareResult >= 0;
                case ComparisonType.Less:
                    return compareResult < 0;
                case ComparisonType.LessEqual:
                    return compareResult <= 0;
                default:
                    return false;
            }
        }
    }
}
