using Components;

namespace Systems
{
    public partial class ColliderSystem_Cleanup
    {
        /// <summary>
        /// Colliders are torn down for entities that are marked for destruction.
        /// </summary>
        private const ulong TAG_COLLIDER_REMOVE = EntityTagBits.MARKED_FOR_DESTRUCTION;
    }
}
