/*
 * Holds this system's injected POI service and one entity filter that carries no filter data.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems.POIs
{
    public partial class POIResourceProductionSystem
    {
        [InjectService] private Service.POI.IPOIService poiService;

        private EcsFilter<NoFilterData> resourceProductionPOIs;
    }
}
