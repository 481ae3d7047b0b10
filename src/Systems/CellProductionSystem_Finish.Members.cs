/*
 * Declares the state of CellProductionSystem_Finish: injected terrain and render services and the
 * filter_destroyCellProduction entity filter.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class CellProductionSystem_Finish
    {
        [InjectService] private Service.Terrain.ITerrainService terrainService;
        [InjectService] private Service.Render.IRenderService renderService;

        private EcsFilter<NoFilterData> filter_destroyCellProduction;
    }
}
