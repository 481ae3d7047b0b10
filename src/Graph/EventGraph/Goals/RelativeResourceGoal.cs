using Data;

namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// Gain resource.Amount of a resource on top of what was held when the event was accepted. The
    /// target is set then, from the amount held plus resource.Amount.
    /// </summary>
    [System.Serializable]
    public class RelativeResourceGoal : IntGoal
    {
        public ResourceAmount resource;

        private int target;

        public override int Target => target;

        public void SetTarget(int target)
        {
            this.target = target;
        }
    }
}
