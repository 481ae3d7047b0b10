using System;
using Data;

namespace UserInterface
{
    /// <summary>
    /// Data of the slot inventory of an entity (UIDef_SlotBasedInventory).
    /// </summary>
    public class UIDef_SlotBasedInventoryData
    {
        /// <summary>
        /// The entity that carries the SlotBasedInventoryComponent.
        /// </summary>
        public int entity;

        public int slotsPerRow;

        /// <summary>
        /// Settlers in the slots cannot be dragged or sent away.
        /// </summary>
        public bool lockSettlers;

        /// <summary>
        /// Hides the fill bar that shows how full a slot is.
        /// </summary>
        public bool hideSlotLimit;

        /// <summary>
        /// Shows how long the supplies in the inventory last the settlers it carries.
        /// </summary>
        public bool showInventoryConsumption;

        /// <summary>
        /// Called after the slots were refreshed from a changed inventory; may be null.
        /// </summary>
        public Action onInventoryChangedCallback;
    }

    /// <summary>
    /// Data of a slot inventory built from a plain list of resources (UIDef_VirtualSlotBasedInventory).
    /// </summary>
    public class UIDef_VirtualSlotBasedInventoryData
    {
        public ResourceAmount[] resourceAmounts;

        /// <summary>
        /// Builds the temporary inventory entity in the inter world instead of the misc world.
        /// </summary>
        public bool useInterWorld;

        /// <summary>
        /// Splits the resources into slots of the resources' slot limits and shows those limits.
        /// </summary>
        public bool considerSlotLimits;
    }
}
