namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Something an event does to the game when it starts, succeeds, fails or is declined. Its
    /// effect lives in the graph logic service, which picks the effect by the consequence's type.
    /// </summary>
    [System.Serializable]
    public abstract class Consequence
    {
    }
}
