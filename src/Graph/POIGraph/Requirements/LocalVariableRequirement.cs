using Graph.Comparer;

namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// A local variable of the expedition compared with targetValue.
    /// </summary>
    [System.Serializable]
    public class LocalVariableRequirement : Requirement
    {
        public string targetVariable;
        public ComparisonType comparisonType;
        public int targetValue;
    }
}
