using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Data of the building category selection of the action menu.
    /// </summary>
    public class UIDef_ActionMenu_BuildingSelectionData
    {
        /// <summary>
        /// The toggle group the category toggles join.
        /// </summary>
        public GMToggleGroup toggleGroup;

        /// <summary>
        /// Where the building list of the chosen category is spawned.
        /// </summary>
        public RectTransform container;

        /// <summary>
        /// The element the category tooltips are docked to.
        /// </summary>
        public RectTransform tooltipTarget;

        /// <summary>
        /// The category opened at once, if any.
        /// </summary>
        public int? categoryToOpen;
    }
}
