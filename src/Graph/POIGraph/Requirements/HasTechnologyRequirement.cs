namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// A technology is unlocked (with invert: is not).
    /// </summary>
    [System.Serializable]
    public class HasTechnologyRequirement : Requirement
    {
        public int technologyID;
        public bool invert;
    }
}
