using Data;

namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The stored amount of a resource (random ID) in the zone, against resource.Amount.
    /// </summary>
    [System.Serializable]
    public class ResourceGoal : IntGoal
    {
        public ResourceAmount resource;

        public override int Target => resource.Amount;
    }
}
