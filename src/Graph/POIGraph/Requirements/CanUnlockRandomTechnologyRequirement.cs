using Graph.POIGraph.Events;

namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// A random technology of the given type can still be unlocked (with invert: cannot).
    /// </summary>
    [System.Serializable]
    public class CanUnlockRandomTechnologyRequirement : Requirement
    {
        public RandomTechnologyRewardEvent.RandomTechnologyType technologyType;
        public bool invert;
    }
}
