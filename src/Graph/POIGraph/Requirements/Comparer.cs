using Graph.Comparer;

namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// Compares a current value with a target value the way a requirement asks for.
    /// </summary>
    public static class Comparer
    {
        /// <summary>
        /// Whether "current [comparisonType] target" holds, e.g. 5 GreaterEqual 3 holds.
        /// </summary>
        public static bool Compare(int current, ComparisonType comparisonType, int target)
        {
            return comparisonType.Matches(current.CompareTo(target));
        }
    }
}
