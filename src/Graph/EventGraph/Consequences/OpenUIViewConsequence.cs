namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Opens a UI view: targetView on the canvas named canvasType.
    /// </summary>
    [System.Serializable]
    public class OpenUIViewConsequence : Consequence
    {
        /// <summary>
        /// The canvas identifier (see the UI service).
        /// </summary>
        public string canvasType;
        public string targetView;
    }
}
