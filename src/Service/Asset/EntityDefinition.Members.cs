namespace Service.Asset
{
    public partial class EntityDefinition
    {
        /// <summary>
        /// The tags the definition's entities start with: the tag word of ecsEntityType (entity type
        /// and subtype tag).
        /// </summary>
        public TagSet tags => new TagSet(ecsEntityType);

        public readonly struct TagSet
        {
            private readonly ulong mask;

            public TagSet(ulong mask)
            {
                this.mask = mask;
            }

            /// <summary>
            /// Whether every bit of the tag (or of each tag of a combined value) is set.
            /// </summary>
            public bool Contains(ulong tag) => (mask & tag) == tag;
        }
    }
}
