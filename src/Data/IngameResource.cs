using Assets;

namespace Data
{
    /// <summary>
    /// A resource as defined by a mod (entry of the IngameResources package). Settlers, corpses,
    /// water and items are resources too.
    /// </summary>
    public class IngameResource
    {
        public int resourceID;
        public int categoryID;

        /// <summary>
        /// Items go into the item slots of slot inventories, other resources into the normal slots.
        /// </summary>
        public bool isItem;
        public int maxAmountPerInventorySlot;

        /// <summary>
        /// Base trade price of one unit.
        /// </summary>
        public float pricePerUnit;

        /// <summary>
        /// The kind of zone resource slot a deposit of this resource is placed in.
        /// </summary>
        public ZoneAsset.MetaData.ResourceSlot.ResourceSlotType slotType;

        /// <summary>
        /// Mesh and animation of a settler carrying the resource (0 for none).
        /// </summary>
        public int carryMesh;
        public int carryAnimation;

        public UI ui = new UI();

        /// <summary>
        /// How the HUD shows the resource.
        /// </summary>
        public enum HUDBehaviour
        {
            General,
            KeyIndicator,
            ObviousWhenStored,
        }

        public class UI
        {
            public int nameLocaHash;
            public int namePluralLocaHash;
            public int descriptionLocaHash;

            /// <summary>
            /// Position of the resource in sorted lists; lower comes first.
            /// </summary>
            public int sorting;
            public HUDBehaviour hudBehaviour;
        }
    }
}
