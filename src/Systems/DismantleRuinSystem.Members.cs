/*
 * Declares DismantleRuinSystem's injected POI and terrain services; it holds no filters.
 */
using Framework.Services;

namespace Systems
{
    public partial class DismantleRuinSystem
    {
        [InjectService] private Service.POI.IPOIService poiService;
        [InjectService] private Service.Terrain.ITerrainService terrainService;
    }
}
