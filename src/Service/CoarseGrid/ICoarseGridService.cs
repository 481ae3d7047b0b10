using UserInterface;
using Utils.Physics;
using Components;
using Generator;
using Framework.Services;
using Service.Asset;
using UnityEngine;

namespace Service.CoarseGrid;

[EZService]
public interface ICoarseGridService : IService
{
   public  ServiceData __ServiceData { get; }

    int GlobalGridIDAll { get; }
    int GlobalGridIDAudio { get; }

    /// <summary>
    /// creates new grids with certain origin, size and gridratio
    /// </summary>
    /// <param name="gridData"></param>
    /// <returns>number of created grids</returns>
    int[] Setup(System.Collections.Generic.List<GridSetupData> gridData);

    /// <summary>
    /// Get Grid with a certain id
    /// </summary>
    /// <param name="gridID"></param>
    /// <returns></returns>
    GridData GetGridData(int gridID);

    /// <summary>
    /// calculate the index of the grid for the supplied pos.
    /// use this if you frequently need grids for the same grid and you want to avoid 
    /// the lookup into the grid data structure
    /// </summary>
    /// <param name="gridID"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    GridPos WorldToGrid(int gridID, Vector3 pos);

    /// <summary>
    /// calculates origin of a certain grid in world coordinates
    /// </summary>
    /// <param name="gridID"></param>
    /// <returns></returns>
    Vector3 GridToWorld(int gridID, int gridX, int gridY);

    /// set grid to use for intersection tests
    void SetGridFAST(int gridID);

    // add an entity without querying the given structures

    void AddEntity_FAST(int entity, int gridX, int gridY, ref TransformComponent transform, AARect? rect = null);

    /// <summary>
    /// Pass the same gridX and gridY that AddEntity_FAST used for this entity.
    /// </summary>
    void RemoveEntity_FAST(int entity, int gridX, int gridY);

    GridPos WorldToGrid_FAST(Vector3 worldPos, int entity = 0);

    Vector3 GridToWorld_FAST(int gridID, int gridX, int gridY);

    bool GetRandomEntityInRadius(int gridID, Vector3 origin, float radius, ref int entity, int ignoreEntity = 0);

    /// <summary>
    /// Unlike GetRandomEntityInRadius, entity is out here, so it is always assigned, even when
    /// false is returned.
    /// </summary>
    bool GetRandomEntityInBox(
        int gridID,
        Vector3 pos,
        Vector2 size,
        out int entity,
        int ignoreEntity = 0);

    bool GetNearestEntityInRadius(
        int gridID,
        Vector3 origin,
        float radius,
        ref int entity,
        float acceptableRadius = 2.0f,
        int ignoreEntity = 0);

    bool GetNearestEntityInBox(
        int gridID,
        Vector3 origin,
        Vector2 scale,
        out int entity,
        int ignoreEntity = 0);

    /// <summary>
    /// resultEntity is out, so it is always assigned; read it only when the call returns true.
    /// </summary>
    bool QueryNearestEntityInRadius(
        int gridID,
        Vector3 origin,
        float radius,
        CoarseQuery query,
        out CoarseQueryResult resultEntity);


    /// <summary>
    /// Results go into a list the caller owns, so one list can be reused across queries to avoid
    /// allocations.
    /// </summary>
    bool QueryNearestEntitiesInRadius(
        int gridID,
        Vector3 origin,
        float radius,
        CoarseQuery query,
        System.Collections.Generic.List<CoarseQueryResult> result);

    bool QueryRandomEntityInRadius(
        int gridID,
        Vector3 origin,
        float radius,
        CoarseQuery query,
        out CoarseQueryResult resultEntity);

    /// <summary>
    /// amount sets how many random results are requested; results land in the caller's list as in
    /// the nearest-entities variants.
    /// </summary>
    bool QueryRandomEntitiesInRadius(
        int gridID,
        Vector3 origin,
        float radius,
        int amount,
        CoarseQuery query,
        System.Collections.Generic.List<CoarseQueryResult> result);

    /// <summary>
    /// Box queries take a Vector2 size instead of a radius; the single-result form again uses out,
    /// so check the bool first.
    /// </summary>
    bool QueryNearestEntityInBox(
        int gridID,
        Vector3 origin,
        Vector2 size,
        CoarseQuery query,
        out CoarseQueryResult resultEntity);

    bool QueryNearestEntitiesInBox(
        int gridID,
        Vector3 origin,
        Vector2 size,
        CoarseQuery query,
        System.Collections.Generic.List<CoarseQueryResult> result);

    bool QueryRandomEntityInBox(
        int gridID,
        Vector3 origin,
        Vector2 size,
        CoarseQuery query,
        out CoarseQueryResult resultEntity);

    bool QueryRandomEntitiesInBox(
         int gridID,
         Vector3 origin,
         Vector2 size,
         int amount,
         CoarseQuery query,
         System.Collections.Generic.List<CoarseQueryResult> result);

    // Global grid
    GlobalGridData[] GetGlobalGridData();

    int GetEntityCountInRadius(int gridID, Vector3 origin, float radius, int ignoreEntity = 0);
    bool IsEntityInRadiusExt(int entity, Vector3 pos, float radius, IGlobalEcsWorld world);

    AARect _CalculateAARectForEntity(int entity);

    void RefreshGridTransformPtrs();
}
