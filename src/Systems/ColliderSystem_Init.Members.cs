using Components;

namespace Systems
{
    public partial class ColliderSystem_Init
    {
        // Entities on their way out get no collider. Harvested vegetation, removed and dead
        // entities are all marked for destruction, so the three names share that tag.
        private const ulong TAG_VEGETATION_REMOVED = EntityTagBits.MARKED_FOR_DESTRUCTION;
        private const ulong TAG_REMOVE = EntityTagBits.MARKED_FOR_DESTRUCTION;
        private const ulong TAG_DEATH = EntityTagBits.MARKED_FOR_DESTRUCTION;
    }
}
