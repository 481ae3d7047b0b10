/*
 * Declares the service contract for zone-scoped lookups: counting, collecting and testing static
 * entities of a query type, optionally within a radius around a point, plus bookkeeping of
 * registered buildings per profession and per definition type. Every query takes a zone id first,
 * so results are kept apart by zone.
 */
namespace Service.ZoneQuery;

using System.Collections.Generic;
using Data;
using Framework.Services;
using global::Generator;
using Leopotam.EcsLite;
using Systems;
using UnityEngine;

/// <summary>
/// Provides access to certain StaticStaticEntityData via query types or their id.
/// </summary>
[EZService]
public interface IZoneQueryService : IService
{
    int GetAmountOfStaticEntitiesInRadius(int zoneId, Vector3 center, float radius, uint queryType);
    /// <summary>
    /// Writes into the caller-owned resultStore instead of returning a new list, so a caller can
    /// reuse one list across queries.
    /// </summary>
    int GetStaticEntitiesInRadius(int zoneId, Vector3 center, float radius, uint queryType,
        int amount, List<int> resultStore);

    bool HasStaticEntitiesOfTypeInRadius(int zoneId, Vector3 center, float radius, uint queryType, int amount);
    EcsFilter<FilterTransformComponent> _GetAllFromQueryType(int zoneId, uint queryType);

    int GetAmountOfStaticEntities(int zoneId, uint queryType);

    bool _IsRegistered(int buildingEntity);
    void _RegisterBuilding(int buildingEntity, Components.EZEcsWorld world);
    void _UnregisterBuilding(int buildingEntity, Components.EZEcsWorld world);
    
    /// <summary>
    /// The two dictionary fields and the proximity-radius field are arrays, but
    /// housingProximityRadius is a single value, matching GetHousingRadius taking no zone id.
    /// </summary>
    public class ZoneQueryServiceData
    {
        public ObservableDictionary<int, ObservableList<int>>[]    buildingsByProfession;
        public ObservableDictionary<int, List<int>>[] buildingAmountByType;
        public float[]                       maxBuildingProximityRadius;
        public float housingProximityRadius;
    }

    ObservableData<List<int>> GetBuildingsForProfession(int zoneId, int professionId);
    int GetBuildingAmount(int zoneId, int entityDefinitionId);
    int GetConstructedBuildingAmount(int zoneId, int entityDefinitionId);
    ObservableDictionary<int, List<int>> GetBuildingsPerTypes(int zoneId);
    EcsFilter<FilterTransformComponent> GetBuildingsWithStreetConnectionToTC(int zoneId);
    float GetMaxProximityRadius(int zoneId);
    float GetHousingRadius();

    void InitDB(int zoneAmount = -1);
}
