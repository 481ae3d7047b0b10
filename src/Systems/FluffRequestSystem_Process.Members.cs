/*
 * Declares the state of FluffRequestSystem_Process: injected fluff request and grid services, and
 * three entity filters for buildings with workers, buildings without workers and construction
 * sites. A FilterInOutData queue goes with the construction-site filter.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class FluffRequestSystem_Process
    {
        [InjectService] private Service.FluffRequest.IFluffRequestService fluffRequestService;
        [InjectService] private Service.Grid.IGridService gridService;

        private EcsFilter<NoFilterData> filter_buildingsWithWorkers;
        private EcsFilter<NoFilterData> filter_buildingsWithoutWorkers;
        private EcsFilter<NoFilterData> filter_constructionSites;
        private FilterInOutData filter_constructionSitesQueue;
    }
}
