/*
 * Declares the state of BuildingDestructionSystem_Finish: nine injected services (entity manager,
 * zone inventory, building, asset, settler, zone query, zone profession, worker, render), a
 * material property ID and the filterFinishedDestruction entity filter.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuildingDestructionSystem_Finish
    {
        [InjectService] private Service.EntityManager.IEntityManagerService em;
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Settler.ISettlerService settlerService;
        [InjectService] private Service.ZoneQuery.IZoneQueryService zoneQueryService;
        [InjectService] private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;
        [InjectService] private Service.Worker.IWorkerService workerService;
        [InjectService] private Service.Render.IRenderService renderService;

        /// <summary>
        /// No MaterialPropertyBlock field sits beside this ID, unlike in the construction and
        /// upgrade finish systems.
        /// </summary>
        private int matPropBuildingProgressID;
        private EcsFilter<NoFilterData> filterFinishedDestruction;
    }
}
