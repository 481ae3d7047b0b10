/*
 * Declares ChildEntityRespawnSystem's only state, one entity filter named filter.
 */
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ChildEntityRespawnSystem
    {
        private EcsFilter<NoFilterData> filter;
    }
}
