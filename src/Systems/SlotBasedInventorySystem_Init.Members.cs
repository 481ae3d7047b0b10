/*
 * Declares the single filter of SlotBasedInventorySystem_Init; no services are injected.
 */
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SlotBasedInventorySystem_Init
    {
        private EcsFilter<NoFilterData> filter;
    }
}
