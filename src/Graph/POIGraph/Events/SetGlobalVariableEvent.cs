using Graph.EventGraph.Consequences;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Sets a global event variable to value, or adds value to it.
    /// </summary>
    [System.Serializable]
    public class SetGlobalVariableEvent : POIEvent
    {
        public string targetVariable;
        public GlobalVariableConsequence.Mode mode;
        public int value;
    }
}
