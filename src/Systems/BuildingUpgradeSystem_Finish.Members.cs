/*
 * Declares the state of BuildingUpgradeSystem_Finish: seven injected services (zone query, worker,
 * zone profession, entity manager, building, zone inventory, render), a material property ID and
 * block, and two entity filters.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuildingUpgradeSystem_Finish
    {
        [InjectService] private Service.ZoneQuery.IZoneQueryService zoneQueryService;
        [InjectService] private Service.Worker.IWorkerService workerService;
        [InjectService] private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;
        [InjectService] private Service.EntityManager.IEntityManagerService em;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.Render.IRenderService renderService;

        private int matPropBuildingProgressID;
        /// <summary>
        /// Has no initializer, so it stays null until it is assigned.
        /// </summary>
        private UnityEngine.MaterialPropertyBlock buildingMatProp;
        private EcsFilter<NoFilterData> filterFinishedUpgrade;
        private EcsFilter<NoFilterData> filterShowMesh;
    }
}
