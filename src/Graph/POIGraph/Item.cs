namespace Graph.POIGraph
{
    /// <summary>
    /// A story item of an expedition; its progress is kept per expedition as an ItemState.
    /// </summary>
    [System.Serializable]
    public class Item
    {
        public string id;

        /// <summary>
        /// Localization hashes of the item's name and description.
        /// </summary>
        public int name;
        public int description;

        /// <summary>
        /// Sprite ID; 0 for none.
        /// </summary>
        public int icon;

        /// <summary>
        /// The interactable the item belongs to.
        /// </summary>
        public string interactable;
    }
}
