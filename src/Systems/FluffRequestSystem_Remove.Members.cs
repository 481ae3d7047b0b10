/*
 * Holds this system's state: a fluff request service, filled through InjectService, and one entity
 * filter.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class FluffRequestSystem_Remove
    {
        [InjectService] private Service.FluffRequest.IFluffRequestService fluffRequestService;

        private EcsFilter<NoFilterData> filter_buildingsMarkedForDestruction;
    }
}
