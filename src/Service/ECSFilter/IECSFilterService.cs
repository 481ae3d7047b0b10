/*
 * Contract that hands out EcsFilter instances, one getter per kind of query. Most building,
 * resource slot and landing stage getters are keyed by zone id. The vehicle, interzone and POI
 * getters take no argument. GetAllLandingStages returns an array of filters, and
 * GetBuildingsWithoutWorkers alone filters on FilterWorkersComponent rather than
 * FilterTransformComponent.
 */
using Framework.Services;
using Generator;
using Leopotam.EcsLite;
using Systems;

namespace Service.ECSFilter;

[EZService]
public interface IECSFilterService : IService
{
    void Setup();

    EcsFilter<FilterTransformComponent> GetInterzoneVehicleWithSettlerFilter();

    EcsFilter<FilterTransformComponent> GetInterzoneSelectedUnitsFilter();

    EcsFilter<FilterTransformComponent> GetVehiclesFilter();

    /// <summary>
    /// The two problem filters split buildings with problems from buildings still in construction
    /// with problems.
    /// </summary>
    EcsFilter<FilterTransformComponent> GetBuildingWithProblemsFilterForZone(int zoneID);
    EcsFilter<FilterTransformComponent> GetBuildingInConstructionWithProblemsFilterForZone(int zoneID);

    EcsFilter<FilterTransformComponent> GetBlueprintBuildingsFilterForZone(int zoneID);

    EcsFilter<FilterTransformComponent> GetPausedBuildingsFilterForZone(int zoneID);

    EcsFilter<FilterTransformComponent> GetResourceSlotsForZone(int zoneID);

    EcsFilter<FilterTransformComponent> GetInhabitableBuildingsForZone(int zoneID);

    EcsFilter<FilterTransformComponent> GetZoneBuffBuildingsForZone(int zoneID);

    EcsFilter<FilterTransformComponent> GetLandingStagesForZone(int zoneID);

    /// <summary>
    /// Returns one filter per entry instead of taking a zone id.
    /// </summary>
    EcsFilter<FilterTransformComponent>[] GetAllLandingStages();

    /// <summary>
    /// POIs without TriggerArea
    /// </summary>
    /// <returns></returns>
    EcsFilter<FilterTransformComponent> GetPOIs();

    /// <summary>
    /// POIs with TriggerArea
    /// </summary>
    /// <returns></returns>
    EcsFilter<FilterTransformComponent> GetResourcePOIs();

    EcsFilter<FilterWorkersComponent> GetBuildingsWithoutWorkers(int zoneID);
}
