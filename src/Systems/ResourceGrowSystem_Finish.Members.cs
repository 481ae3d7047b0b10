/*
 * Declares the single filter of ResourceGrowSystem_Finish; the class injects no services.
 */
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ResourceGrowSystem_Finish
    {
        private EcsFilter<NoFilterData> filter;
    }
}
