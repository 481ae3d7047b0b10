/*
 * Declares the state of BuildingConstructionSystem_Start: eight injected services (timer,
 * building, zone profession, zone occupation, zone query, worker, render, zone inventory) and a
 * single entity filter.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuildingConstructionSystem_Start
    {
        [InjectService] private Service.Timer.ITimerService timerService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;
        [InjectService] private Service.ZoneOccupation.IZoneOccupationService zoneOccupationService;
        [InjectService] private Service.ZoneQuery.IZoneQueryService zoneQueryService;
        [InjectService] private Service.Worker.IWorkerService workerService;
        [InjectService] private Service.Render.IRenderService renderService;
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;

        /// <summary>
        /// The only filter this system holds, with NoFilterData as its type argument.
        /// </summary>
        private EcsFilter<NoFilterData> filterBuildingsThatNeedsToBeBuilt;
    }
}
