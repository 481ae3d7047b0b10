namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// A technology can be unlocked (with invert: cannot).
    /// </summary>
    [System.Serializable]
    public class CanUnlockTechnologyRequirement : Requirement
    {
        public int technologyID;
        public bool invert;
    }
}
