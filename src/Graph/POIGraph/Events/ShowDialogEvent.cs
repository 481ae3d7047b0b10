namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Shows what the first explorer says.
    /// </summary>
    [System.Serializable]
    public class ShowDialogEvent : POIEvent
    {
        /// <summary>
        /// Localization hash.
        /// </summary>
        public int dialog;
    }
}
