using Data;

namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// The amount of a resource (random ID) produced while the event runs, against resource.Amount.
    /// </summary>
    [System.Serializable]
    public class ResourcesProducedGoal : IntGoal
    {
        public ResourceAmount resource;

        public override int Target => resource.Amount;
    }
}
