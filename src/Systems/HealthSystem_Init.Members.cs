/*
 * Holds this system's single entity filter, which carries no filter data.
 */
using Leopotam.EcsLite;

namespace Systems
{
    public partial class HealthSystem_Init
    {
        private EcsFilter<NoFilterData> filter;
    }
}
