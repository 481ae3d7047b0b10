using System.Collections.Generic;
using Graph.POIGraph.Events;
using Graph.POIGraph.Requirements;

namespace Graph.POIGraph
{
    /// <summary>
    /// One thing an explorer can do at an interactable: it starts poiEvent when its requirements
    /// are fulfilled.
    /// </summary>
    [System.Serializable]
    public class InteractionPoint
    {
        /// <summary>
        /// When the point is shown and when it can be used. Without a visibility flag the point
        /// is shown once its visual requirements hold; without an interactable flag it can always
        /// be used.
        /// </summary>
        [System.Flags]
        public enum VisibilityType
        {
            None = 0,

            /// <summary>
            /// Shown only while it may still trigger (see singleInteraction).
            /// </summary>
            VisibleIfNotTriggerable = 1 << 0,

            /// <summary>
            /// Shown only while its requirements are fulfilled.
            /// </summary>
            VisibleIfTriggerable = 1 << 1,

            /// <summary>
            /// Usable only while it may still trigger.
            /// </summary>
            InteractableIfNotTriggerable = 1 << 2,

            /// <summary>
            /// Usable only while its requirements are fulfilled.
            /// </summary>
            InteractableIfTriggerable = 1 << 3
        }

        /// <summary>
        /// Unique within the story; executions are counted per ID.
        /// </summary>
        public string id;

        public POIEvent poiEvent;

        /// <summary>
        /// Must all hold for the point to trigger.
        /// </summary>
        public List<Requirement> requirements = new List<Requirement>();

        /// <summary>
        /// Must all hold for the point to be shown.
        /// </summary>
        public List<Requirement> visualRequirements = new List<Requirement>();

        public VisibilityType visibilityType;

        /// <summary>
        /// The point triggers only once per expedition data.
        /// </summary>
        public bool singleInteraction;

        /// <summary>
        /// Sprite ID of the point's button; 0 for the default icon.
        /// </summary>
        public int buttonIcon;

        /// <summary>
        /// Localization hashes of what the explorer says when the point triggers and when it
        /// cannot (0 for nothing).
        /// </summary>
        public int successMessage;
        public int failMessage;
    }
}
