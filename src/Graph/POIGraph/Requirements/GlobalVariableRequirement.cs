using Graph.Comparer;

namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// A global event variable compared with targetValue.
    /// </summary>
    [System.Serializable]
    public class GlobalVariableRequirement : Requirement
    {
        public string targetVariable;
        public ComparisonType comparisonType;
        public int targetValue;
    }
}
