/*
 * Declares the state of BuildingConstructionSystem_Finish: nine injected services for zone state,
 * workers, buildings, settlers, zone inventory, entities, professions, zone queries and rendering.
 * It also holds two entity filters, a material property block with a property ID, and a stored
 * zone-state value.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuildingConstructionSystem_Finish
    {
        [InjectService] private Service.ZoneState.IZoneStateService zoneStateService;
        [InjectService] private Service.Worker.IWorkerService workerService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.Settler.ISettlerService settlerService;
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.EntityManager.IEntityManagerService em;
        [InjectService] private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;
        [InjectService] private Service.ZoneQuery.IZoneQueryService zoneQueryService;
        [InjectService] private Service.Render.IRenderService renderService;

        /// <summary>
        /// An int with no initializer, so it reads 0 until it is assigned.
        /// </summary>
        private int matPropBuildingProgressID;
        /// <summary>
        /// Starts null because it has no initializer, so it must be assigned before use.
        /// </summary>
        private UnityEngine.MaterialPropertyBlock buildingMatProp;
        private EcsFilter<NoFilterData> filterFinishedConstruction;
        private EcsFilter<NoFilterData> filterCancelBlueprint;
        private Service.ZoneState.IZoneStateService.ZoneStateData zonestateData;
    }
}
