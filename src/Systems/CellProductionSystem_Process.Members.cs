/*
 * Declares the state of CellProductionSystem_Process: five injected services (entity manager,
 * grid, terrain, render, asset) and four entity filters named for new, loaded, changed and all
 * cell productions. It also keeps an EZVegetationWorld reference.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class CellProductionSystem_Process
    {
        [InjectService] private Service.EntityManager.IEntityManagerService entityManagerService;
        [InjectService] private Service.Grid.IGridService gridService;
        [InjectService] private Service.Terrain.ITerrainService terrainService;
        [InjectService] private Service.Render.IRenderService renderService;
        [InjectService] private Service.Asset.IAssetService assetService;

        private EcsFilter<NoFilterData> filter_newCellProductions;
        private EcsFilter<NoFilterData> filter_loadedCellProductions;
        private EcsFilter<NoFilterData> filter_changedCellProductions;
        private EcsFilter<NoFilterData> filter_cellProductions;
        /// <summary>
        /// Has no initializer, so it stays null until it is assigned.
        /// </summary>
        private EZVegetationWorld vegetationWorld;
    }
}
