/*
 * Declares ResourceGrowSystem's two filters, filter_created and filter_grow, and takes no injected
 * services.
 */
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ResourceGrowSystem
    {
        private EcsFilter<NoFilterData> filter_created;
        private EcsFilter<NoFilterData> filter_grow;
    }
}
