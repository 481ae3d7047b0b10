using System.Collections.Generic;
using Graph.POIGraph.Requirements;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Puts a floating button over an interactable; clicking it sends an explorer there, who then runs
    /// customEvents.
    /// </summary>
    [System.Serializable]
    public class ShowFloatingUIEvent : POIEvent
    {
        /// <summary>
        /// The interactable (ID).
        /// </summary>
        public string objectReference;

        /// <summary>
        /// Sprite ID of the button.
        /// </summary>
        public int buttonIcon;

        public List<POIEvent> customEvents = new List<POIEvent>();

        /// <summary>
        /// Must all hold for the button to be usable.
        /// </summary>
        public List<Requirement> interactableRequirements = new List<Requirement>();
    }
}
