/*
 * Declares the two entity filters of DebuffComponentSystem_Init, filter_newDebuffComponents and
 * filter_newEntitiesWithoutDebufComponent.
 */
using Leopotam.EcsLite;

namespace Systems
{
    public partial class DebuffComponentSystem_Init
    {
        private EcsFilter<NoFilterData> filter_newDebuffComponents;
        private EcsFilter<NoFilterData> filter_newEntitiesWithoutDebufComponent;
    }
}
