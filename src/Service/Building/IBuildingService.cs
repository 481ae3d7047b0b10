/*
 * Declares the building service contract: creating, upgrading, activating, destructing and
 * blueprinting building entities, plus three modes (building, cell production, blueprint) whose
 * state is exposed through ObservableData flags or ref data structs. It also covers production
 * queues, worker occupation, proximity buff and malus recalculation, storage and cleaner radius
 * checks, and ground checks and placement snapping. Entities travel as int ids; some members take
 * only the entity, while others also take an EZEcsWorld, an IGlobalEcsWorld or a raw EcsWorld.
 */
using System.Collections.Generic;
using UnityEngine;
using Components;
using Framework.Services;
using Generator;
using SharedData;
using Service.Asset;
using Service.Cursor;
using Service.Data;
using UserInterface;
using Framework;
using Leopotam.EcsLite;

using static UnityEngine.EventSystems.EventTrigger;
using static UnityEngine.UI.GridLayoutGroup;
using static Service.Localization.ILocalizationService;

namespace Service.Building;

[EZService]

public interface IBuildingService : IService
{
    /// <summary>
    /// Marks a building as inactive
    /// </summary>
    /// <param name="buildingEntity"></param>
    /// <param name="activate"></param>
    /// <param name="autoSetWorkers">Setting this to false overwrites the hardcoded functionality by default,
    /// in order to only set activated proper and mark the entity as active.
    /// if this is set to true it will take all properly positioned workers and mark them as 'proper' ('IsAtValidSlot').
    /// </param>
    void SetBuildingActive(int buildingEntity, bool activate, bool autoSetWorkers = true, bool propagateStateToConstructioSite = true);

    /// <summary>
    /// Takes a plain EcsWorld rather than the EZEcsWorld used by most later members, and returns
    /// the entity ids as a List.
    /// </summary>
    List<int> GetBuildingsInWorld(EcsWorld world);

    void _TriggerNewBuildingFinished(int buildingEntity);

    ObservableData<int> GetNewBuildingFinishedObservable();

    /// <summary>
    /// Checks resources for one definition in one zone, while the adder below takes a params array,
    /// so one call can pass several definition ids or none.
    /// </summary>
    bool HasEnoughResourcesToCreateBuilding(int zoneId, int defId);

    public void _AddResourcesToCreateBuilding(int zoneId, params int[] defId);

    void DestructBuilding(int buildingEntity);

    void ToggleBuildingConstructionCancellation(int buildingEntity);

    /// <summary>
    /// Takes only the entity; _UpgradeBuilding below takes the world explicitly and returns an int.
    /// </summary>
    void UpgradeBuilding(int buildingEntity);

    // BuildingMode
    public void StartBuildingMode(int buildingDefinitionID, int recipeIndex = 0);
    /// <summary>
    /// By default stopping leaves showMenu false.
    /// </summary>
    public void StopBuildingMode(bool showMenu = false);
    public void SetRecipeIndexForCurrentBuildMode(int recipeindex);
    /// <summary>
    /// Writes into a caller-owned BuildingModeData through ref and also returns a bool.
    /// </summary>
    public bool GetBuildingModeData(ref BuildingModeData data);
    public ObservableData<bool> GetBuildingModeActiveObservable();
    public ObservableData<bool> GetBuildingModeHasChangesObservable();

    // CellProductionMode
    void StartCellProductionMode(int entity);

    void StopCellProductionMode();

    bool IsCellProductionModeActive();

    bool GetCellProductionModeData(ref CellProductionModeData data);

    /// <summary>
    /// Takes the start and end world positions, a cell count per axis, and the list of valid cell
    /// positions.
    /// </summary>
    void UpdateCellProductionModeData(Vector3 startPosition, Vector3 endPosition, Vector2Int cellCount, List<Vector3> validCells);

    /// <summary>
    /// The removeCells flag selects between placing and removing cells.
    /// </summary>
    public void ToggleCellProductionPlacementMode(bool removeCells);

    /// <summary>
    /// These two iteration members take an IGlobalEcsWorld instead of an EZEcsWorld.
    /// </summary>
    public int ConsumeIterationOnEntity(int iterationEntity, IGlobalEcsWorld iterationWorld);

    bool HasIterationsOnEntity(int iterationEntity, IGlobalEcsWorld iterationWorld);

    void RemoveTargetEntitygroup(int entityWithGroup);

    /// <summary>
    /// Both occupy and unoccupy take the occupied entity and the occupying entity together.
    /// </summary>
    void OccupyEntity(int occupyEntity, int occupiedByEntity);

    void UnoccupyEntity(int occupiedEntity, int occupiedByEntity);

    /// <summary>
    /// Results go into a caller-supplied dictionary instead of a returned one.
    /// </summary>
    void StoragePeekCategories(StorageComponent storageComponent, Dictionary<int, int> resultSet);
    bool IsHouse(EntityDefinition entityDefinition);

    void EnableBlueprintMode(bool enable);
    bool IsBlueprintModeEnabled();
    /// <summary>
    /// Unlike EnableBlueprintMode, the toggle returns a bool.
    /// </summary>
    bool ToggleBlueprintMode();
    ObservableData<bool> GetBlueprintModeObservable();
    float CalculateConstructionMalusForEntity(int entity, EZEcsWorld world);
    void RecalculateProximityBuffsForBuildingsInMaxProximityRadius(Vector3 position, EZEcsWorld world, int ignoreEntity = 0);
    /// <summary>
    /// recalculateOthers defaults to true, so by default a single call may reach beyond the given
    /// building.
    /// </summary>
    void RecalculateProximityBuffForBuilding(int buildingEntity, EZEcsWorld world, bool recalculateOthers = true);
    void RecalculateHousingProximityForRadius(EZEcsWorld world, Vector3 center, float radius, bool added);
    bool IsInAnyCleanerRadius(int buildingEntity, EZEcsWorld world);
    void RemoveTargetFromBuilding(int buildingEntity, EZEcsWorld world);
    void RecalculateSameBuildingsNearbyMalusForBuilding(int buildingEntity, EZEcsWorld world, bool recalculateOthers = true);
    void RecalculateFoIMalusForBuilding(int buildingEntity, EZEcsWorld world);
    /// <summary>
    /// The match comes back through out result; customTagsToCheck defaults to
    /// EZ2EnumPool.TagEnum.Empty.
    /// </summary>
    bool GetNearestBuildingInWorld(EZEcsWorld world, int buildingEntityDefinition, Vector3 position, out int result, ulong customTagsToCheck = EZ2EnumPool.TagEnum.Empty);
    /// <summary>
    /// Returns the new entity id. With no optional arguments the building uses uniformScale 0.001f,
    /// is not built immediately, is set active, is not a blueprint and skips UX.
    /// </summary>
    int CreateBuilding(EZEcsWorld world, int buildingResourceID, Vector3 position, Quaternion rotation, float uniformScale = 0.001f, bool buildImmediately = false, bool setActive = true, bool blueprintMode = false, bool doUX = false);
    int _UpgradeBuilding(EZEcsWorld world, int oldBuildingEntity);
    /// <summary>
    /// The production queue is addressed by int index: pop returns one, while add and remove take
    /// one.
    /// </summary>
    int ProductionQueuePopNextIdx(EZEcsWorld world, int productionBuildingEntity);
    void BuildBluePrintBuilding(int entity, EZEcsWorld world, bool force = false);
    void SetBuildingWorkerDistributionPriority(int building, bool setPriority, EZEcsWorld world, bool autoSelectConstructionSite = false);
    bool HasBuildingWorkerDistributionPriority(int building, EZEcsWorld world, bool autoSelectConstructionSite = false);
    bool IsInAnyStorageRadius(int buildingEntity, EZEcsWorld world, out int foundStorageEntity);
    void _RecalculateGenericAllBuffsForEntity(int entity, EZEcsWorld world);
    void RemoveBluePrintBuilding(int entity, EZEcsWorld world);
    void ChangeRecipe(int buildingEntity, int recipeIdx, EZEcsWorld world);
    void ProductionQueueAddIdx(EZEcsWorld world, int productionBuildingEntity, int idx);
    void ProductionQueueRemoveIdx(EZEcsWorld world, int productionBuildingEntity, int idx);
    float CalculateFoIMalusFactorForBuilding(int buildingEntity, Vector3 center, EZEcsWorld world);
    float _CalculateConstructionMalusForPosition(EZEcsWorld world, Vector3 position);
    /// <summary>
    /// The caller supplies the list of nearby coarse query results; ignoreEntity defaults to 0.
    /// </summary>
    float CalculateSameBuildingsNearbyMalus(int defId, Vector3 position, float radius, EZEcsWorld world, List<Service.CoarseGrid.CoarseQueryResult> nearbyBuildings, int ignoreEntity = 0);

    /// <summary>
    /// The two CheckForGround overloads differ only in whether the footprint comes from a
    /// GroundRequirmentComponent or a GridSizeComponent.
    /// </summary>
    bool CheckForGround(Vector3 position, Quaternion rotation, GroundRequirmentComponent groundReqComp);

    bool CheckForGround(Vector3 position, Quaternion rotation, GridSizeComponent gridSizeComp);

    /// <summary>
    /// Returns whether snapping succeeded and hands back the snapped position and rotation as an
    /// out tuple; the overload below takes a GridSizeComponent instead.
    /// </summary>
    bool TrySnapBuildingToValidPlacementPosition(
        Vector3 initialPosition,
        Quaternion initialRotation,
        GroundRequirmentComponent groundRequirmentComponentout,
        out (Vector3 position, Quaternion rotation) snappedData);

    bool TrySnapBuildingToValidPlacementPosition(
        Vector3 initialPosition,
        Quaternion initialRotation,
        GridSizeComponent gridSizeComponent,
        out (Vector3 position, Quaternion rotation) snappedData);
}
