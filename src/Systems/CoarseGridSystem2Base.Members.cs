using Components;

namespace Systems
{
    public abstract partial class CoarseGridSystem2Base
    {
        /// <summary>
        /// New entities: the entity manager tags every entity it creates as dirty, so the grid
        /// picks them up in the frame they appear; entities without it are already in the grid.
        /// </summary>
        protected const ulong TAG_COARSE_INIT = EntityTagBits.DIRTY;

        /// <summary>
        /// Entities on their way out leave the grid.
        /// </summary>
        protected const ulong TAG_COARSE_DEL = EntityTagBits.MARKED_FOR_DESTRUCTION;
    }
}
