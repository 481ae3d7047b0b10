/*
 * Calls Init on the slot-based inventory of every inter-world entity carrying the slot-inventory
 * init tag, on each Run.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    public partial class SlotBasedInventorySystem_Init : DefaultSystem<EZInterWorld>
    {
        public SlotBasedInventorySystem_Init(EZInterWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            filter = world.Filter<SlotBasedInventoryComponent>().TagsSet(TagID.s_SlotInventoryInit).End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // The tag is not removed here, so an entity is initialized again on every Run for as
            // long as it keeps the tag.
            foreach (var entity in filter)
            {
                ref var slotInventory = ref world.GetSlotBasedInventoryComponent(entity);
                slotInventory.Init();
            }
        }
    }
}
