using System;
using Data;
using Service.TradeRoute;

namespace UserInterface
{
    /// <summary>
    /// Data of the window that picks a resource and an amount for a trade route waypoint.
    /// </summary>
    public class UIDef_ResourceAmountSelectionData
    {
        /// <summary>
        /// Called with the chosen resource and amount.
        /// </summary>
        public Action<ResourceAmount> onSelect;

        /// <summary>
        /// Preselected when its amount is above zero.
        /// </summary>
        public ResourceAmount initalResourceAmount;

        /// <summary>
        /// The localization hash of the title; a default title is used when it has no value.
        /// </summary>
        public int? title;

        /// <summary>
        /// The waypoint whose zone or entity offers the resources.
        /// </summary>
        public TradeRouteWaypoint waypoint;
    }
}
