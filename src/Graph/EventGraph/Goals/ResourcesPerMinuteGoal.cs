using Data;

namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The zone's production of a resource (random ID) per minute, against resource.Amount.
    /// </summary>
    [System.Serializable]
    public class ResourcesPerMinuteGoal : FloatGoal
    {
        public ResourceAmount resource;

        public override float Target => resource.Amount;
    }
}
