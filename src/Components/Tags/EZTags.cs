// Tag masks of the per-tick tag clearing and the renderer setup (see Components.EntityTagBits).

namespace Components.Tags
{
    /// <summary>
    /// Tag masks cleared by the ClearTagSystems at fixed points of a tick, and the tags a world's
    /// renderers need. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class EZTags
    {
        public const ulong tag_ClearOnChanged = EntityTagBits.CHANGED;
        public const ulong tag_ClearOnIteration = EntityTagBits.PATH_TARGET_REACHED;

        /// <summary>
        /// Cleared at the end of the zone tick together with tag_ClearOnTick.
        /// </summary>
        public const ulong tag_ClearOnLogicTick = EntityTagBits.DIRTY;

        public const ulong tag_ClearOnTick = EntityTagBits.DIRTY;
        public const ulong tag_ClearOnWorldTick = EntityTagBits.NEEDS_INITIALIZING;

        /// <summary>
        /// No tag is needed: every entity with visuals gets a renderer (as in the expedition's
        /// inter world).
        /// </summary>
        public const ulong tag_Highlightreceiver = 0ul;
    }
}
