using System.Collections.Generic;
using System.Threading.Tasks;
using Data;
using Framework.Services;
using Generator;
using Service.Grid;
using Service.MapGeneration;
using UnityEngine;

namespace Service.Terrain
{
    /// <summary>
    /// Builds the terrain of a session and answers questions about it: heights, ground types,
    /// the detail meshes on the ground and positions on it.
    /// </summary>
    [EZService]
    public interface ITerrainService : IService
    {
        Task CreateTerrain(IMapGenerationService.MapGeneratorData mapGenData);
        Task CreateDummyTerrain(Vector2 mapSize);
        Task SpawnFluff();
        void Tick(float deltaTime);

        TerrainData GetTerrainData();
        /// <summary>
        /// x and y: the size of the map, z and w: their reciprocals.
        /// </summary>
        Vector4 GetTerrainSize();
        float GetHeight(Vector2 pos2D);
        /// <summary>
        /// The world position on the ground at this X,Z position.
        /// </summary>
        Vector3 GetPosition(Vector2 pos2D);
        Vector3 GetPositionAtPointer();
        Vector2 GetUV(Vector2 pos2D);
        Vector2Int WorldToPixel(Vector2 pos2D);
        Vector2 PixelCenterToWorld(int x, int y);

        GroundType GetGroundTypeAtPoint(Vector3 pos);
        int GetGroundTypeBlockAtPoint(Vector3 position);
        bool IsGroundValid(Vector3 pos, HashSet<int> validGroundTypes);
        bool IsGroundValid(Vector3 pos, Vector2 size, HashSet<int> validGroundTypes);
        void InitializeGroundTypeBlocks();
        void RecalculateGroundTypeBlocks();

        bool FindPointInRadius(Vector3 center, float radius, out Vector3 result, HashSet<int> validGroundTypes, uint cellFlags = 0, CellFlagComperator cellFlagComp = CellFlagComperator.allSet, float cellSizeMultiplier = 1f);
        bool FindRandomPointInRadius(Vector3 center, float radius, out Vector3 result, HashSet<int> validGroundTypes, uint cellFlags = 0, CellFlagComperator cellFlagComp = CellFlagComperator.allSet, int trys = 1000, float cellSizeMultiplier = 1f);

        byte GetDetailMeshIDAtPosition(Vector2 pos2d);
        byte GetDetailMeshIDAtPosition(float worldX, float worldZ);
        void SetDetailMeshIDAtPosition(Vector2 pos2D, byte meshID);
        int GetDetailMeshIDCountPerCell();
        byte[] GetDetailMeshIDsForCell(int cellPosX, int cellPosY);
        void SetDetailMeshIDForCell(int cellPosX, int cellPosY, byte meshID);
        void SetDetailMeshIDsForCell(int cellPosX, int cellPosY, ref byte[] meshIDs, int startIndex);
        /// <summary>
        /// Puts the changed detail mesh IDs onto the ground.
        /// </summary>
        void ApplyDetailMeshIDs(bool recalculateDirtyGroundTypeBlocks = true);
        /// <summary>
        /// Gives the ground under a building back the detail meshes it had before.
        /// </summary>
        void RecoverDetailMeshIDs(int newBuildingEntity);
    }
}
