using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Data of the vehicle selection of the action menu.
    /// </summary>
    public class UIDef_ActionMenu_VehicleSelectionData
    {
        /// <summary>
        /// Where the vehicle list is spawned.
        /// </summary>
        public RectTransform container;

        /// <summary>
        /// The element the tooltips are docked to.
        /// </summary>
        public RectTransform tooltipTarget;
    }
}
