namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Sets a local variable of the expedition to targetValue, or with increase, adds targetValue to it.
    /// </summary>
    [System.Serializable]
    public class SetLocalVariableEvent : POIEvent
    {
        public string targetVariable;
        public bool increase;
        public int targetValue;
    }
}
