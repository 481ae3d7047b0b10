namespace Systems
{
    /// <summary>
    /// The play options the systems pass to the audio service for sounds placed at an entity.
    /// The audio service reads bit 0 as "loop" and bit 1 as "play on awake"; the higher bits name
    /// the kind of sound and are not read by it.
    /// </summary>
    public static class AudioType
    {
        /// <summary>
        /// A sound that keeps playing at the entity (it loops), e.g. an engine running.
        /// </summary>
        public const int ENTITY_LOCALIZED = 101;

        /// <summary>
        /// A sound played once at the entity.
        /// </summary>
        public const int ENTITY_LOCALIZED_ONESHOT = 100;
    }
}
