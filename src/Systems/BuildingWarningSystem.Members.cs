/*
 * Holds four entity filters for BuildingWarningSystem, each paired with a same-named
 * FilterInOutData, covering construction sites without builders and buildings without workers,
 * missing requirements or at a limit.
 */
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuildingWarningSystem
    {
        private EcsFilter<NoFilterData> constructionSitesWithoutBuilders;
        private EcsFilter<NoFilterData> buildingsWithoutWorkers;
        private EcsFilter<NoFilterData> buildingsWithMissingRequirements;
        private EcsFilter<NoFilterData> buildingsWithLimitReached;
        private FilterInOutData buildingsWithMissingRequirementsInOut;
        private FilterInOutData buildingsWithoutWorkersInOut;
        private FilterInOutData buildingsWithLimitReachedInOut;
        private FilterInOutData constructionSitesWithoutBuildersInOut;
    }
}
