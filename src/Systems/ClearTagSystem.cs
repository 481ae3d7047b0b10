/*
 * Removes one tag mask, fixed at construction, from each entity matched by a filter built on that
 * same mask, once per Run; each instance handles a single mask.
 */
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    ///@entrystart MonoTickSystems
    public class ClearTagSystem : DefaultSystem<EcsWorld>
    {
        private EcsFilter<NoFilterData> filterTagEntities;
        private readonly ulong bitmask;

        public ClearTagSystem(EcsWorld world, ulong tagMask) : base(world)
        {
            // The same value selects entities in PreInit and is removed in Run, so the filter and
            // the removal refer to the same tags.
            this.bitmask = tagMask;
        }

        public override void Destroy(EcsSystems systems)
        {

        }

        public override void Init(EcsSystems systems)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            filterTagEntities = world.Filter(this.bitmask).End();
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var other in filterTagEntities)
            {
                int entity = other.entity;
                world.RemoveTag(entity, this.bitmask);
            }
        }
    }
}
