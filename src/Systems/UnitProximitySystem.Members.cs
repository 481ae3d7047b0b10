using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class UnitProximitySystem
    {
        [InjectService] private Service.CoarseGrid.ICoarseGridService coarseGridService;
        [InjectService] private Service.POI.IPOIService poiService;

        private List<Service.CoarseGrid.CoarseQueryResult> entitiesToQueryResult;
        private List<Service.CoarseGrid.CoarseQueryResult> unitQueryResults;
        private List<int> entitiesInProximity;
        private float timeUntilNextQuery;
        private EcsFilter<NoFilterData> unitFilter;
        private Service.CoarseGrid.CoarseQuery entitiesToQueryQuery;
        private Service.CoarseGrid.CoarseQuery unitQuery;

        /// <summary>How far around a unit relevant entities are searched; large enough for the widest site radius.</summary>
        private const float ENTITIES_TO_QUERY_RADIUS = 100f;

        /// <summary>How close a unit must come to notice an entity that has no radius of its own.</summary>
        private const float DEFAULT_UNIT_QUERY_RADIUS = 15f;
    }
}
