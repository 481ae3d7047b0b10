using Graph.EventGraph.Data;

namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Starts another event chain in a region of the given kind.
    /// </summary>
    [System.Serializable]
    public class TriggerEventChainConsequence : Consequence
    {
        public int eventChainToTrigger;
        public TriggerRegion triggerRegion;
    }
}
