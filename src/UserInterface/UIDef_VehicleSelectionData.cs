using System;
using System.Collections.Generic;

namespace UserInterface
{
    /// <summary>
    /// Data of the window that picks the vehicles of a trade route.
    /// </summary>
    public class UIDef_VehicleSelectionData
    {
        /// <summary>
        /// Selected when the window opens; the list itself is not changed.
        /// </summary>
        public List<int> initialSelectedVehicles;

        /// <summary>
        /// Called with the confirmed selection.
        /// </summary>
        public Action<List<int>> onSelect;
    }
}
