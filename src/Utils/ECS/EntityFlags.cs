using Components;

namespace Utils.ECS
{
    /// <summary>
    /// Tags of units and rendered entities (see Components.EntityTagBits).
    /// </summary>
    public static class EntityFlags
    {
        /// <summary>
        /// A vehicle is driving.
        /// </summary>
        public const ulong TAG_AUDIO_UNIT_IS_DRIVING = EntityTagBits.AUDIO_DRIVING;

        /// <summary>
        /// A driving vehicle has its engine sound source attached.
        /// </summary>
        public const ulong TAG_AUDIO_UNIT_IS_DRIVING_WITH_AUDIO_SOURCE = EntityTagBits.AUDIO_SOURCE_ATTACHED;

        /// <summary>
        /// A coarse grid cell lies within the camera view.
        /// </summary>
        public const ulong TAG_RENDERER_VISIBLE = EntityTagBits.RENDERER_VISIBLE;
    }
}
