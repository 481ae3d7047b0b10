using Data.Technology;

namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The level reached in a technology branch, against targetLevel.
    /// </summary>
    [System.Serializable]
    public class TechBranchLevelGoal : IntGoal
    {
        public TechnologyBranch techBranch;
        public int targetLevel;

        public override int Target => targetLevel;
    }
}
