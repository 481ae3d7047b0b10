using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using Framework.Services;
using Generator;
using Leopotam.EcsLite;
using Service.Asset;
using SharedData;
using Service.Pathfinding;
using UserInterface;
using Framework;
using EZ2EnumPool;
using Utils;
using Components;

namespace Service.EntityManager;

[SuppressMessage("ReSharper", "PossibleNullReferenceException")]
[SuppressMessage("ReSharper", "NotAccessedField.Local")]
[EZService]
public interface IEntityManagerService : IService
{
    void Tick();

    bool HasInterWorld();

    EZEcsWorld GetZoneWorld(int zoneId);
    EZVegetationWorld GetVegetationWorld(int zoneId);
    EZInterWorld GetInterWorld();
    EZMiscWorld GetMiscWorld();
    System.Collections.Generic.List<EZEcsWorld> GetZoneWorlds();
    System.Collections.Generic.List<EZVegetationWorld> GetVegetationWorlds();

    /// <summary>
    /// Zone ids passed to other methods are expected to refer to zones created by
    /// CreateWorldsAndZoneData.
    /// </summary>
    int GetZoneAmount();

    void CreateWorldsAndZoneData(int amountZones = 1);

    void CreateInterWorld();

    T CreateWorld<T>(int zoneId = 0, int idx = -1, bool force = false) where T : EcsWorld, new();

    /// <summary>
    /// The new() constraint lets a missing world be created when createIfNotPresent is true; with
    /// the default false nothing is created.
    /// </summary>
    T GetWorld<T>(int idx, bool createIfNotPresent = false) where T : EcsWorld, new();

    // retrigger all hockups set up with the dataservice. Hint: The dataservice needs to be loaded with valid data
    // in order to function correctly
    void SetupFromDataService();

    // from engines.
    EntityDefinition GetEntityDefinitionFromEntity(int entity);

    /// <summary>
    /// This method expects Entity Asset Components.
    /// </summary>
    /// <param name="world">The world in which the entity is instantiated.</param>
    /// <param name="entDef"></param>
    /// <param name="setActive">if true it will set the entity active in a following auto dirty cycle</param>
    /// <returns>-1 if the entity could not be create (reason could be virtual height not being properly set)</returns>
    int CreateEntityFromAsset(EcsWorld world, EntityDefinition entDef, bool setActive = true);


    /// <summary>
    /// This method expects Entity Asset Components.
    /// </summary>
    /// <param name="world">The world in which the entity is instantiated.</param>
    /// <param name="entDef"></param>
    /// <param name="position">The position of the <see cref="GameObject"/> when instantiated.</param>
    /// <param name="rotation">The rotation of the <see cref="GameObject"/> when instantiated.</param>
    /// <param name="scale">The <see cref="Vector3.x"/> value of the <see cref="GameObject"/> when instantiated.
    /// <br/><see cref="Vector3.y"/> and <see cref="Vector3.z"/> are calculated based on the <see cref="Vector3.x"/> value.</param>
    /// <param name="setActive">if true it will set the entity active in a following auto dirty cycle</param>
    /// <returns>-1 if the entity could not be create (reason could be virtual height not being properly set)</returns>
    int CreateEntityFromAsset(EcsWorld world, EntityDefinition entDef, Vector3 position, Quaternion rotation, float scale = 1f, bool setActive = true);


    /// <summary>
    /// Components arrive as object, so every struct component is boxed, one allocation each.
    /// </summary>
    int CreateEntityFromComponents(EcsWorld world, object[] components, ulong ecsEntityType, bool setActive = true);

    /// <summary>
    /// Only marks the entity, so callers should not assume it is gone when this returns.
    /// </summary>
    void MarkEntityForDestruction(EcsWorld world, int entity);

    // Mark component to dirty that is already there
    void _MarkComponentDirty(int entity, int bitmaskIdx, ulong bitmask, EcsWorld world = null);

    /// <summary>
    /// Tags fit in one ulong, so there are at most 64 of them; component masks need bitmaskIdx to
    /// pick a word.
    /// </summary>
    void _MarkTagDirty(int entity, ulong tag, EcsWorld world = null);

    void ResetAllFiltersFromChangedFlags();

    void ResetAllFiltersFromChangedFlags_InterWorldOnly();

    int CreateRandomTree(int zoneId, Vector3 position);
    int CreateRandomTree(EZVegetationWorld vegWorld, Vector3 position);

    int CreateRandomScrap(int zoneId, Vector3 position);
    int CreateRandomScrap(EZVegetationWorld vegWorld, Vector3 position);

    int CreateRandomPlant(int zoneID, Vector3 position);

    int DestroyResourceEntities(EZVegetationWorld vegWorld, Vector3 origin, Vector2 fullsize);


    void AddChild(int parentEntity, int childEntity);
    int RemoveChildren(int parentEntity, ulong filter);
    EcsWorld GetWorldForEntityType(ulong entityType, int currentZoneId);
    void DestroyWorlds();

    #region Locks
    /// <summary>
    /// Locks an entity with the specified lock type.
    /// </summary>
    /// <param name="entity">The entity to lock.</param>
    /// <param name="type">The type of the lock.</param>
    /// <param name="addTagOnLock">Optional tag to add when locking the entity.</param>
    /// <param name="removeTagOnLock">Optional tag to remove when locking the entity.</param>
    void LockEntity(int entity, LockedEntityComponent.LockType type,
        ulong? addTagOnLock = null, ulong? removeTagOnLock = null);

    /// <summary>
    /// Unlocks all entities with the specified lock type.
    /// </summary>
    /// <param name="lockType">The type of the lock to unlock.</param>
    void _UnlockAllEntitiesWithLocktype(LockedEntityComponent.LockType lockType);

    /// <summary>
    /// Answers for any lock type, while LockEntity and the unlock calls work per LockType.
    /// </summary>
    bool IsEntityLocked(int entity);

    void RequestUnlock(LockedEntityComponent.LockType lockType);
    #endregion

    #region Entity Tags

    /// <summary>
    /// Adds a tag for entities in all zones based on the current selection action.
    /// </summary>
    /// <param name="entityType">The entity type to filter by.</param>
    /// <param name="tag">The tag to add.</param>
    void AddTagForEntitiesInAllZones(ulong entityType, ulong tag);

    /// <summary>
    /// Removes a tag for entities in all zones.
    /// </summary>
    /// <param name="tag">The tag to remove.</param>
    void RemoveTagForEntitiesInAllZones(ulong tag);

    /// <summary>
    /// Adds a tag for entities in the inter area.
    /// </summary>
    /// <param name="entityType">The entity type to filter by.</param>
    /// <param name="tag">The tag to add.</param>
    void AddTagForEntitiesInInterArea(ulong entityType, ulong tag);

    /// <summary>
    /// Removes a tag for entities in the inter area.
    /// </summary>
    /// <param name="tag">The tag to remove.</param>
    void RemoveTagForEntitiesInInterArea(ulong tag);
    #endregion

    #region Destroy Entities

    /// <summary>
    /// Deletes all entities in all zones, based on the given tag.
    /// </summary>
    void DeleteEntitiesWithTag(ulong tag);
    #endregion

    /// <summary>
    /// The timeout counts game time in seconds, so speed changes alter real duration, e.g. 10 s at
    /// 2x speed lasts 5 real seconds.
    /// </summary>
    void AddTimeoutToEntityForGameTimeSec(int entity, float deltaGameTime);

    void OnPostSavegameLoaded();
}
