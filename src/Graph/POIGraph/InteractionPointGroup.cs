using System.Collections.Generic;

namespace Graph.POIGraph
{
    /// <summary>
    /// What an explorer can do at one interactable: its interaction points, offered in a dialog
    /// when there is a choice.
    /// </summary>
    [System.Serializable]
    public class InteractionPointGroup
    {
        public string interactableId;

        /// <summary>
        /// Localization hash of the group's label.
        /// </summary>
        public int name;

        /// <summary>
        /// Cursor shown over the interactable; every generic cursor kind shows as the generic one.
        /// </summary>
        public EZ2EnumPool.CursorEnum cursor;

        /// <summary>
        /// Further interactables that belong to the group and lead to it.
        /// </summary>
        public List<string> interactableChildren = new List<string>();

        /// <summary>
        /// Localization hash of what the explorer says on arrival; 0 for nothing.
        /// </summary>
        public int dialogText;

        /// <summary>
        /// Camera position (key of the POI set's camera positions) used while the group's dialog
        /// is open; empty to keep the camera.
        /// </summary>
        public string fixedCameraPosition;

        public List<InteractionPoint> interactionPoints = new List<InteractionPoint>();
    }
}
