/*
 * Declares the state of BuildingDestructionSystem_Start: injected timer, building,
 * zone-profession, zone-query and worker services, and one entity filter,
 * filterDestructionBuildings, with no render or inventory service.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuildingDestructionSystem_Start
    {
        [InjectService] private Service.Timer.ITimerService timerService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;
        [InjectService] private Service.ZoneQuery.IZoneQueryService zoneQueryService;
        [InjectService] private Service.Worker.IWorkerService workerService;

        private EcsFilter<NoFilterData> filterDestructionBuildings;
    }
}
