namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Replaces what the explorer says on arriving at an interactable.
    /// </summary>
    [System.Serializable]
    public class ChangeDialogTextEvent : POIEvent
    {
        public string targetInteractable;

        /// <summary>
        /// Localization hash.
        /// </summary>
        public int newDialogText;
    }
}
