namespace UserInterface
{
    /// <summary>
    /// Data of the inventory of a point of interest (UIDef_POIInventory).
    /// </summary>
    public class UIDef_POIInventoryData
    {
        public int poiEntity;

        /// <summary>
        /// The inventory that resources dragged out of the point of interest go to; may be null.
        /// </summary>
        public UIDef_SlotBasedInventory targetInventory;
    }
}
