/*
 * Keeps a road grid for each zone, in which each byte holds a road type in its low four bits and
 * the level of its connection to the town center in its high four bits. It also drives the
 * interactive road build mode. StartBuildMode arms a shared BuildMode value, GetRoadCells turns a
 * start and end cell into an L-shaped or staircase stroke filtered by CanBuildRoadAtCell, and
 * CalculateBuildingCost prices it. BuildOrDemolishRoads writes the stroke through SetRoadType,
 * which also paints terrain detail texels, and then recomputes town-center connectivity with two
 * flood-fill passes. Zone data lives in RoadServiceData, fetched in OnNewSession or
 * OnSaveGameLoaded, and RestoreRoadVisuals must run after the zones are restored.
 */
using UnityEngine;
using System.Collections.Generic;
using Service.Grid;
using Data;
using System.Threading.Tasks;
using Service.GameplayCamera;
using Framework.Services;
using UserInterface;
using System;
using Components;
using Service.Data;
using Service.Options;
using Service.Render;
using Leopotam.EcsLite;
using GentlyUI;
using System.Runtime.Serialization;

namespace Service.Roads
{
    public partial class RoadsServiceImpl : IRoadsService, IService
    {
        /// <summary>
        /// The injected services are used directly with no null checks, so every method below
        /// relies on them being set before it runs.
        /// </summary>
        [InjectService] private Grid.IGridService       gridService;
        [InjectService] private Input.IInputService input_service;
        [InjectService] private IngameUI.IIngameUIService ingameUIService;
        [InjectService] private Terrain.ITerrainService terrain_service;
        [InjectService] private Pathfinding.IPathfindingService pathfinding_service;
        [InjectService] private Zone.IZoneService               zoneService;
        [InjectService] private Asset.IAssetService               assetService;
        [InjectService] private ZoneInventory.IZoneInventoryService zone_inventory_service;
        [InjectService] private Data.IDataService               dataService;
        [InjectService] private GameplayCamera.IGameplayCameraService gameplay_camera_service;
        [InjectService] private Audio.IAudioService             audioService;
        [InjectService] private UI.IUIService                     uiService;
        [InjectService] private IOptionsService optionsService;
        [InjectService] private IRenderService renderer_service;
        [InjectService] private EntityManager.IEntityManagerService entity_manager_service;

        # region NEW Road System

        /// <summary>
        /// The low BITS_FOR_ROAD_TYPE bits of a road grid byte store the road type, and the
        /// remaining high bits store the town-center connection level.
        /// </summary>
        public const uint BITS_FOR_ROAD_TYPE = 4;
        /// <summary>
        /// 1 &lt;&lt; 4 = 16, so valid road types are 0 to 15, where 0 means no road.
        /// </summary>
        public const uint SUPPORTED_ROAD_TYPES = 1u << (int)BITS_FOR_ROAD_TYPE;
        /// <summary>
        /// 16 - 1 = 15, binary 0000_1111, which isolates the road type nibble of a grid byte.
        /// </summary>
        public const byte BUILD_MASK = (byte)(SUPPORTED_ROAD_TYPES - 1);
        /// <summary>
        /// Grid value for a cell with no road; passing it as the road type to BuildOrDemolishRoads
        /// demolishes.
        /// </summary>
        private const byte NO_ROAD_TYPE = 0;
        /// <summary>
        /// Rejects values of 16 and above, which would spill into the connection nibble of a grid
        /// byte.
        /// </summary>
        public bool IsValidRoadType(uint roadType) => roadType < SUPPORTED_ROAD_TYPES;

        /// <summary>
        /// Session store of zones and the build mode observable; it is replaced in OnNewSession and
        /// OnSaveGameLoaded, so nothing that reads it may run before one of those.
        /// </summary>
        private RoadServiceData serviceData;

        private Material[] roadMaterials;

        private Mesh[] roadMeshPrefabs;

        /// <summary>
        /// Renderer instance ids of the placement preview markers, reused by position in
        /// UpdateRoadPreview so that slot i always shows the i-th previewed cell.
        /// </summary>
        private List<uint> previewInstances = new();

        /// <summary>
        /// Maps an 8-bit neighbor mask to a road part index. It has an entry for each of the 256
        /// byte values, so GetRoadPartType never misses a key, and every value it yields is below
        /// 25, a valid index into roadPartTypeToUVLUT.
        /// </summary>
        readonly Dictionary<byte, byte> bitmaskToRoadPartTypeLUT = new()
        {
            { 0b0000_0000, 0 }, { 0b0000_0001, 0 }, { 0b0000_0010, 10 }, { 0b0000_0011, 10 },
            { 0b0000_0100, 0 }, { 0b0000_0101, 0 }, { 0b0000_0110, 10 }, { 0b0000_0111, 10 },
            { 0b0000_1000, 7 }, { 0b0000_1001, 7 }, { 0b0000_1010, 6 }, { 0b0000_1011, 6 },
            { 0b0000_1100, 7 }, { 0b0000_1101, 7 }, { 0b0000_1110, 22 }, { 0b0000_1111, 22 },
            { 0b0001_0000, 0 }, { 0b0001_0001, 0 }, { 0b0001_0010, 10 }, { 0b0001_0011, 10 },
            { 0b0001_0100, 0 }, { 0b0001_0101, 0 }, { 0b0001_0110, 10 }, { 0b0001_0111, 10 },
            { 0b0001_1000, 7 }, { 0b0001_1001, 7 }, { 0b0001_1010, 6 }, { 0b0001_1011, 6 },
            { 0b0001_1100, 7 }, { 0b0001_1101, 7 }, { 0b0001_1110, 22 }, { 0b0001_1111, 22 },
            { 0b0010_0000, 9 }, { 0b0010_0001, 9 }, { 0b0010_0010, 1 }, { 0b0010_0011, 1 },
            { 0b0010_0100, 9 }, { 0b0010_0101, 9 }, { 0b0010_0110, 1 }, { 0b0010_0111, 1 },
            { 0b0010_1000, 3 }, { 0b0010_1001, 3 }, { 0b0010_1010, 11 }, { 0b0010_1011, 11 },
            { 0b0010_1100, 3 }, { 0b0010_1101, 3 }, { 0b0010_1110, 23 }, { 0b0010_1111, 23 },
            { 0b0011_0000, 9 }, { 0b0011_0001, 9 }, { 0b0011_0010, 1 }, { 0b0011_0011, 1 },
            { 0b0011_0100, 9 }, { 0b0011_0101, 9 }, { 0b0011_0110, 1 }, { 0b0011_0111, 1 },
            { 0b0011_1000, 16 }, { 0b0011_1001, 16 }, { 0b0011_1010, 23 }, { 0b0011_1011, 23 },
            { 0b0011_1100, 16 }, { 0b0011_1101, 16 }, { 0b0011_1110, 23 }, { 0b0011_1111, 23 },
            { 0b0100_0000, 0 }, { 0b0100_0001, 0 }, { 0b0100_0010, 10 }, { 0b0100_0011, 10 },
            { 0b0100_0100, 0 }, { 0b0100_0101, 0 }, { 0b0100_0110, 10 }, { 0b0100_0111, 10 },
            { 0b0100_1000, 7 }, { 0b0100_1001, 7 }, { 0b0100_1010, 6 }, { 0b0100_1011, 6 },
            { 0b0100_1100, 7 }, { 0b0100_1101, 7 }, { 0b0100_1110, 22 }, { 0b0100_1111, 22 },
            { 0b0101_0000, 0 }, { 0b0101_0001, 0 }, { 0b0101_0010, 10 }, { 0b0101_0011, 10 },
            { 0b0101_0100, 0 }, { 0b0101_0101, 0 }, { 0b0101_0110, 10 }, { 0b0101_0111, 10 },
            { 0b0101_1000, 7 }, { 0b0101_1001, 7 }, { 0b0101_1010, 6 }, { 0b0101_1011, 6 },
            { 0b0101_1100, 7 }, { 0b0101_1101, 7 }, { 0b0101_1110, 22 }, { 0b0101_1111, 22 },
            { 0b0110_0000, 9 }, { 0b0110_0001, 9 }, { 0b0110_0010, 1 }, { 0b0110_0011, 1 },
            { 0b0110_0100, 9 }, { 0b0110_0101, 9 }, { 0b0110_0110, 1 }, { 0b0110_0111, 1 },
            { 0b0110_1000, 3 }, { 0b0110_1001, 3 }, { 0b0110_1010, 11 }, { 0b0110_1011, 11 },
            { 0b0110_1100, 3 }, { 0b0110_1101, 3 }, { 0b0110_1110, 23 }, { 0b0110_1111, 23 },
            { 0b0111_0000, 9 }, { 0b0111_0001, 9 }, { 0b0111_0010, 1 }, { 0b0111_0011, 1 },
            { 0b0111_0100, 9 }, { 0b0111_0101, 9 }, { 0b0111_0110, 1 }, { 0b0111_0111, 1 },
            { 0b0111_1000, 16 }, { 0b0111_1001, 16 }, { 0b0111_1010, 23 }, { 0b0111_1011, 23 },
            { 0b0111_1100, 16 }, { 0b0111_1101, 16 }, { 0b0111_1110, 23 }, { 0b0111_1111, 23 },
            { 0b1000_0000, 8 }, { 0b1000_0001, 8 }, { 0b1000_0010, 5 }, { 0b1000_0011, 20 },
            { 0b1000_0100, 8 }, { 0b1000_0101, 8 }, { 0b1000_0110, 5 }, { 0b1000_0111, 5 },
            { 0b1000_1000, 2 }, { 0b1000_1001, 2 }, { 0b1000_1010, 13 }, { 0b1000_1011, 21 },
            { 0b1000_1100, 2 }, { 0b1000_1101, 2 }, { 0b1000_1110, 21 }, { 0b1000_1111, 21 },
            { 0b1001_0000, 8 }, { 0b1001_0001, 8 }, { 0b1001_0010, 5 }, { 0b1001_0011, 20 },
            { 0b1001_0100, 8 }, { 0b1001_0101, 8 }, { 0b1001_0110, 5 }, { 0b1001_0111, 20 },
            { 0b1001_1000, 2 }, { 0b1001_1001, 2 }, { 0b1001_1010, 13 }, { 0b1001_1011, 21 },
            { 0b1001_1100, 2 }, { 0b1001_1101, 2 }, { 0b1001_1110, 21 }, { 0b1001_1111, 21 },
            { 0b1010_0000, 4 }, { 0b1010_0001, 4 }, { 0b1010_0010, 12 }, { 0b1010_0011, 19 },
            { 0b1010_0100, 4 }, { 0b1010_0101, 4 }, { 0b1010_0110, 12 }, { 0b1010_0111, 19 },
            { 0b1010_1000, 14 }, { 0b1010_1001, 14 }, { 0b1010_1010, 15 }, { 0b1010_1011, 15 },
            { 0b1010_1100, 14 }, { 0b1010_1101, 14 }, { 0b1010_1110, 15 }, { 0b1010_1111, 24 },
            { 0b1011_0000, 4 }, { 0b1011_0001, 4 }, { 0b1011_0010, 12 }, { 0b1011_0011, 19 },
            { 0b1011_0100, 4 }, { 0b1011_0101, 4 }, { 0b1011_0110, 12 }, { 0b1011_0111, 19 },
            { 0b1011_1000, 17 }, { 0b1011_1001, 17 }, { 0b1011_1010, 15 }, { 0b1011_1011, 24 },
            { 0b1011_1100, 17 }, { 0b1011_1101, 17 }, { 0b1011_1110, 24 }, { 0b1011_1111, 24 },
            { 0b1100_0000, 8 }, { 0b1100_0001, 8 }, { 0b1100_0010, 5 }, { 0b1100_0011, 20 },
            { 0b1100_0100, 8 }, { 0b1100_0101, 8 }, { 0b1100_0110, 5 }, { 0b1100_0111, 20 },
            { 0b1100_1000, 2 }, { 0b1100_1001, 2 }, { 0b1100_1010, 13 }, { 0b1100_1011, 21 },
            { 0b1100_1100, 2 }, { 0b1100_1101, 2 }, { 0b1100_1110, 13 }, { 0b1100_1111, 21 },
            { 0b1101_0000, 8 }, { 0b1101_0001, 8 }, { 0b1101_0010, 5 }, { 0b1101_0011, 20 },
            { 0b1101_0100, 8 }, { 0b1101_0101, 8 }, { 0b1101_0110, 5 }, { 0b1101_0111, 20 },
            { 0b1101_1000, 2 }, { 0b1101_1001, 2 }, { 0b1101_1010, 13 }, { 0b1101_1011, 13 },
            { 0b1101_1100, 2 }, { 0b1101_1101, 2 }, { 0b1101_1110, 13 }, { 0b1101_1111, 21 },
            { 0b1110_0000, 18 }, { 0b1110_0001, 18 }, { 0b1110_0010, 19 }, { 0b1110_0011, 19 },
            { 0b1110_0100, 18 }, { 0b1110_0101, 18 }, { 0b1110_0110, 19 }, { 0b1110_0111, 19 },
            { 0b1110_1000, 17 }, { 0b1110_1001, 17 }, { 0b1110_1010, 15 }, { 0b1110_1011, 24 },
            { 0b1110_1100, 17 }, { 0b1110_1101, 17 }, { 0b1110_1110, 24 }, { 0b1110_1111, 24 },
            { 0b1111_0000, 18 }, { 0b1111_0001, 18 }, { 0b1111_0010, 19 }, { 0b1111_0011, 19 },
            { 0b1111_0100, 18 }, { 0b1111_0101, 18 }, { 0b1111_0110, 19 }, { 0b1111_0111, 19 },
            { 0b1111_1000, 17 }, { 0b1111_1001, 17 }, { 0b1111_1010, 24 }, { 0b1111_1011, 24 },
            { 0b1111_1100, 17 }, { 0b1111_1101, 17 }, { 0b1111_1110, 24 }, { 0b1111_1111, 24 },
        };

        /// <summary>
        /// Side length of one tile in the road atlas as a fraction of texture space; the entries of
        /// the UV table below are multiples of it.
        /// </summary>
        private const float ROAD_UV_SIZE = 0.125f;

        /// <summary>
        /// One UV offset per road part index from 0 to 24, each coordinate a multiple of
        /// ROAD_UV_SIZE, with x from 0 to 0.875 and y from 0 down to -0.375.
        /// </summary>
        readonly Vector2[] roadPartTypeToUVLUT = new Vector2[25]
        {
            new Vector2( 0.000f, -0.375f), new Vector2( 0.625f,  0.000f), new Vector2( 0.500f, -0.250f), new Vector2( 0.375f,  0.000f),
            new Vector2( 0.500f,  0.000f), new Vector2( 0.500f, -0.125f), new Vector2( 0.375f, -0.125f), new Vector2(  ROAD_UV_SIZE, -0.375f),
            new Vector2( 0.250f, -0.375f), new Vector2( 0.500f, -0.375f), new Vector2( 0.375f, -0.375f), new Vector2( 0.750f,  0.000f),
            new Vector2( 0.875f, -0.125f), new Vector2( 0.750f, -0.125f), new Vector2( 0.875f,  0.000f), new Vector2( 0.625f, -0.250f),
            new Vector2( 0.000f,  0.000f), new Vector2(  ROAD_UV_SIZE,  0.000f), new Vector2( 0.250f,  0.000f), new Vector2( 0.250f, -0.125f),
            new Vector2( 0.250f, -0.250f), new Vector2(  ROAD_UV_SIZE, -0.250f), new Vector2( 0.000f, -0.250f), new Vector2( 0.000f, -0.125f),
            new Vector2(  ROAD_UV_SIZE, -0.125f),
        };

        /// <summary>
        /// Road state of one zone: a row-major grid of width by height cells in zone-local
        /// coordinates, plus cellOffset to convert to and from world cells. Index = y * width + x,
        /// so for width 10 the cell (3, 2) sits at 23.
        /// </summary>
        public class ZoneData
        {
            public int zoneId;
            public CellPosition cellOffset;
            // Border
            public Vector2Int gridSize;
            /// <summary>
            /// One byte per cell, packing the road type in the low nibble and the connection level
            /// in the high nibble; terrainMeshID uses the same indexing.
            /// </summary>
            public byte[] roadGrid;
            // Statistics
            public int roadCellCount;
            // Detail Mesh IDs
            public byte[] terrainMeshID;
            // Cells that belong to the TC or are adjacent to the TC
            public RectInt townCenterCellsAndAdjacent;
            // Road state tracking
            public bool roadsChanged;

            /// <summary>
            /// Allocates both per-cell arrays at width * height with every byte zero, so a new zone
            /// starts with no roads, no connections and no cached terrain mesh ids.
            /// </summary>
            public ZoneData(int zoneId, int width, int height, CellPosition offset)
            {
                this.zoneId = zoneId;
                this.cellOffset = offset;
                this.gridSize = new Vector2Int(width, height);
                this.roadGrid = new byte[width * height];
                this.terrainMeshID = new byte[width * height];
                this.roadCellCount = 0;
            }

            /// <summary>
            /// Runs before serialized members are filled in; if the saved data has no road cell
            /// count, the value stays at -1, which RestoreRoadVisuals treats as a request to
            /// recount from roadGrid.
            /// </summary>
            [OnDeserializing]
            void OnDeserializing()
            {
                this.roadCellCount = -1;
            }

            /// <summary>
            /// Bounds test in zone-local cells; for ints, -1 &lt; x is the same as 0 &lt;= x, so
            /// this matches IsCellValid.
            /// </summary>
            public bool IsValidCellCoordinate(ref CellPosition local)
            {
                return (-1 < local.x && local.x < this.gridSize.x && -1 < local.y && local.y < this.gridSize.y);
            }

            /// <summary>
            /// Has no bounds check, so callers must pass a local cell inside the grid; for width
            /// 10, the cell (10, 0) gives index 10, which is the cell (0, 1) on the next row.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            public int GetIndex(ref CellPosition cell)
            {
                return cell.y * this.gridSize.x + cell.x;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            public bool IsCellValid(ref CellPosition localCell)
            {
                return (0 <= localCell.x && localCell.x < this.gridSize.x && 0 <= localCell.y && localCell.y < this.gridSize.y);
            }

            /// <summary>
            /// Inverse of GetIndex: for width 10, index 23 gives x = 3 and y = 2.
            /// </summary>
            public void GetCellPosition(int index, ref CellPosition cell)
            {
                cell.x = index % this.gridSize.x;
                cell.y = index / this.gridSize.x;
            }

            /// <summary>
            /// Subtracts cellOffset, so with offset (10, 10) the world cell (14, 12) becomes the
            /// local cell (4, 2); ToWorld adds the offset back.
            /// </summary>
            public CellPosition ToLocal(CellPosition cellPosWS)
            {
                cellPosWS.x -= this.cellOffset.x;
                cellPosWS.y -= this.cellOffset.y;
                return cellPosWS;
            }

            public CellPosition ToWorld(CellPosition cellPosZS)
            {
                cellPosZS.x += this.cellOffset.x;
                cellPosZS.y += this.cellOffset.y;
                return cellPosZS;
            }

            /// <summary>
            /// Half-open rectangle test on a zone-local cell, with xMax and yMax excluded; the
            /// rectangle comes from InitializeTownCenter and covers the footprint plus a one-cell
            /// ring.
            /// </summary>
            public bool IsTowncenterCell(ref CellPosition cell)
            {
                return (this.townCenterCellsAndAdjacent.xMin <= cell.x && cell.x < this.townCenterCellsAndAdjacent.xMax
                     && this.townCenterCellsAndAdjacent.yMin <= cell.y && cell.y < this.townCenterCellsAndAdjacent.yMax);
            }

            /// <summary>
            /// Four edge neighbors in the order x-1, x+1, y-1, y+1, with no bounds check, so
            /// results can lie outside the zone.
            /// </summary>
            public static Grid.CellPosition[] GetNeighbors(ref Grid.CellPosition cell)
            {
                return new Grid.CellPosition[]
                {
                    new Grid.CellPosition(cell.x - 1, cell.y),
                    new Grid.CellPosition(cell.x + 1, cell.y),
                    new Grid.CellPosition(cell.x,     cell.y - 1),
                    new Grid.CellPosition(cell.x,     cell.y + 1),
                };
            }

            /// <summary>
            /// Eight neighbors, starting at (x-1, y+1) and going around the cell without gaps to
            /// end at (x-1, y), with no bounds check.
            /// </summary>
            public static Grid.CellPosition[] GetNeighbors8(ref Grid.CellPosition cell)
            {
                return new Grid.CellPosition[]
                {
                    new Grid.CellPosition(cell.x - 1, cell.y + 1),
                    new Grid.CellPosition(cell.x,     cell.y + 1),
                    new Grid.CellPosition(cell.x + 1, cell.y + 1),
                    new Grid.CellPosition(cell.x + 1, cell.y),
                    new Grid.CellPosition(cell.x + 1, cell.y - 1),
                    new Grid.CellPosition(cell.x,     cell.y - 1),
                    new Grid.CellPosition(cell.x - 1, cell.y - 1),
                    new Grid.CellPosition(cell.x - 1, cell.y),
                };
            }
        }

        /// <summary>
        /// Breadth-first flood fill over 4-connected zone cells. The visited set outlives single
        /// calls, so repeated TraverseFromCell calls on one instance never visit a cell twice until
        /// Reset is called.
        /// </summary>
        private class FloodFillTraverser
        {
            private ZoneData zoneGridData;
            /// <summary>
            /// Holds only accepted cells; cells refused by canTraverse are not added, so they are
            /// tested again if the flood reaches them from another side.
            /// </summary>
            private HashSet<Grid.CellPosition> traversedCells = new HashSet<Grid.CellPosition>();
            private Queue<Grid.CellPosition> workingSetCells = new Queue<Grid.CellPosition>();

            /// <summary>
            /// initialTraversed pre-marks cells, so the flood treats them as already visited and
            /// never enters them.
            /// </summary>
            public FloodFillTraverser(ZoneData grid, IEnumerable<Grid.CellPosition> initialTraversed = null)
            {
                this.zoneGridData = grid;
                if (initialTraversed != null)
                {
                    foreach (var cell in initialTraversed)
                    {
                        this.traversedCells.Add(cell);
                    }
                }
            }

            public bool HasTraversed(Grid.CellPosition cell)
            {
                return this.traversedCells.Contains(cell);
            }

            /// <summary>
            /// Calls onTraverse once for each reachable cell that is in bounds, not yet visited and
            /// accepted by canTraverse (with a null predicate, every cell is accepted). The start
            /// cell goes through the same tests, so a refused start visits nothing.
            /// </summary>
            public void TraverseFromCell(Grid.CellPosition start, Action<Grid.CellPosition> onTraverse, Predicate<Grid.CellPosition> canTraverse = null)
            {
                this.workingSetCells.Enqueue(start);
                while (this.workingSetCells.Count > 0)
                {
                    var currentCell = this.workingSetCells.Dequeue();
                    // Neighbors are enqueued without checks, so out-of-bounds and duplicate
                    // entries are filtered out here when they are dequeued.
                    if (this.zoneGridData.IsValidCellCoordinate(ref currentCell) && !this.HasTraversed(currentCell))
                    {
                        if (canTraverse == null || canTraverse(currentCell))
                        {
                            // onTraverse runs before the cell is marked visited and before its
                            // neighbors are queued, so any change the callback makes to this
                            // cell's grid byte is in place before a neighbor is tested.
                            onTraverse(currentCell);
                            this.traversedCells.Add(currentCell);
                            
                            var currentCell1 = currentCell;
                            var neighbors = ZoneData.GetNeighbors(ref currentCell1);
                            for (int i = 0, n = neighbors.Length; i < n; i++)
                            {
                                this.workingSetCells.Enqueue(neighbors[i]);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Clears both the queue and the visited set, then optionally pre-marks cells, so one
            /// instance can run a fresh flood.
            /// </summary>
            public void Reset(IEnumerable<Grid.CellPosition> initialTraversed = null)
            {
                workingSetCells.Clear();
                traversedCells.Clear();
                if (initialTraversed != null)
                {
                    foreach (var cell in initialTraversed)
                    {
                        this.traversedCells.Add(cell);
                    }
                }
            }
        }

        /// <summary>
        /// Interactive build state, held in RoadServiceData.buildMode and changed in place through
        /// its ValueRef; roadType is -1 while build mode is inactive.
        /// </summary>
        public struct BuildMode
        {
            /// <summary>
            /// Axis of the first leg of an L-shaped stroke; GetRoadCells locks it once it is
            /// chosen, so the stroke does not flip while dragging.
            /// </summary>
            public enum PrimaryAxis
            {
                Undefined,
                X,
                Y
            }

            public int                  roadType;
            public PrimaryAxis          primaryAxis;
            public bool                 startCellDefined;
            public CellPosition         startCell;
            public CellPosition         cursorCell;
            public bool                 clickAndDrag;
            public bool                 diagonalModeActive;
            public ResourceAmount[]     currentCosts;
            /// <summary>
            /// Costs of a zero-length stroke, given at activation and copied back into currentCosts
            /// by Reset.
            /// </summary>
            private ResourceAmount[]    initialCosts;
            public bool                 canBuild;
            public ZoneData             zone;
            public ObservableData<bool> isActive;

            /// <summary>
            /// Starts a fresh stroke for the given road type and zone, with no start cell and no
            /// locked axis.
            /// </summary>
            public void Activate(uint roadType, ResourceAmount[] initialCosts, ZoneData zone)
            {
                this.initialCosts = initialCosts;
                this.roadType = (int)roadType;
                this.primaryAxis = PrimaryAxis.Undefined;
                this.startCellDefined = false;
                this.clickAndDrag = false;
                this.diagonalModeActive = false;
                this.zone = zone;
                this.isActive.Value = true;
                this.currentCosts = initialCosts;
            }

            /// <summary>
            /// Clears only the current stroke. Road type and zone stay, and isActive is set to
            /// true, so build mode continues with the next stroke.
            /// </summary>
            public void Reset()
            {
                this.primaryAxis = PrimaryAxis.Undefined;
                this.startCellDefined = false;
                this.clickAndDrag = false;
                this.diagonalModeActive = false;
                this.isActive.Value = true;
                this.currentCosts = initialCosts;
            }

            /// <summary>
            /// Marks the mode inactive and sets roadType to -1, the value GetBuildModeRoadType then
            /// reports; zone and costs are left unchanged.
            /// </summary>
            public void Deactivate()
            {
                this.isActive.Value = false;
                this.roadType = -1;
            }
        }

        /// <summary>
        /// Returns only the low nibble, so connection bits never show; a byte of 0x32 gives 2.
        /// </summary>
        public byte GetRoadType(int zoneID, ref CellPosition cell)
        {
            return this.GetRoadType(this.serviceData.GetZone(zoneID), ref cell);
        }

        /// <summary>
        /// Same masking as the public overload, but takes the ZoneData directly, which the
        /// flood-fill predicates use.
        /// </summary>
        private byte GetRoadType(ZoneData zone, ref CellPosition cell)
        {
            var index = zone.GetIndex(ref cell);
            return (byte)(zone.roadGrid[index] & BUILD_MASK);
        }

        /// <summary>
        /// Writes the whole byte, so it also clears the cell's connection level, which
        /// BuildOrDemolishRoads recomputes afterwards. It also paints the cell's terrain detail
        /// texels; these take effect after ApplyDetailMeshIDs.
        /// </summary>
        public void SetRoadType(int zoneID, ref CellPosition cell, byte roadType)
        {
            ZoneData zone = this.serviceData.GetZone(zoneID);

            var index = zone.GetIndex(ref cell);

            // Statistics
            bool oldTypeWasRoad = zone.roadGrid[index] != NO_ROAD_TYPE;
            // The old byte is compared whole, so a cell with any connection bits counts as road.
            // roadCellCount changes only when a cell goes from empty to road or back, so replacing
            // type 1 with type 3 leaves it unchanged.
            bool newTypeIsRoad = roadType != NO_ROAD_TYPE;
            zone.roadGrid[index] = roadType;
            if (oldTypeWasRoad && !newTypeIsRoad)
            {
                zone.roadCellCount--;
            }
            else if (!oldTypeWasRoad && newTypeIsRoad)
            {
                zone.roadCellCount++;
            }

            // Detail mesh
            byte detailMeshID = (byte)(64 + (roadType & BUILD_MASK) - 1);
            // The detail id for a road is 64 + type - 1, so type 2 gives 65. Removing a road
            // restores the id cached when a road was first placed on the cell; if none was cached,
            // the value is 0.
            if (roadType == NO_ROAD_TYPE)
            {
                detailMeshID = zone.terrainMeshID[index];
            }
            else
            {
                // The terrain's own id is cached only the first time a road covers the cell, so
                // later type changes never overwrite it with a road id.
                if (zone.terrainMeshID[index] == 0)
                {
                    var posWS = this.gridService.CellCenterToWorld(zone.ToWorld(cell));
                    zone.terrainMeshID[index] = this.terrain_service.GetDetailMeshIDAtPosition(posWS.x, posWS.z);
                }
            }

            float cellSize = this.gridService.CellSize();
            var terrainData = this.terrain_service.GetTerrainData();
            var detailTexelSize = terrainData.datamap_texelSize;
            // Number of detail texels along one cell edge, truncated; a cell size of 4 and a texel
            // size of 0.5 give 8, so 64 texels are written.
            int detailTextureCellCount = (int)(cellSize / detailTexelSize);
            // The loop starts at the cell's corner from CellToWorld, not its center, and steps one
            // texel at a time in world x and z.
            var originWS = this.gridService.CellToWorld(zone.ToWorld(cell));
            for (int y = 0; y < detailTextureCellCount; y++)
            {
                for (int x = 0; x < detailTextureCellCount; x++)
                {
                    var posWS = new Vector2(originWS.x + x * detailTexelSize, originWS.z + y * detailTexelSize);
                    this.terrain_service.SetDetailMeshIDAtPosition(posWS, detailMeshID);
                }
            }

            // Visual updates
            this.UpdateDebugObjects(zone, cell, roadType, index);
        }

        /// <summary>
        /// Hook with the town center entity to get its coverage area and store it in the zone's data
        /// </summary>
        public void InitializeTownCenter(int townCenterEntityID)
        {
            // Reads the entity's footprint and pose from its packed EZEcsWorld; that world's
            // ZoneID selects the zone whose town-center rectangle is replaced.
            var world = EcsWorld.GetPackedWorld<EZEcsWorld>(townCenterEntityID);
            ref var gridSize = ref world.GetGridSizeComponent(townCenterEntityID);
            ref var transform = ref world.GetTransformComponent(townCenterEntityID);
            var zone = this.serviceData.GetZone(world.ZoneID);
            // The stored rectangle is zone-local and one cell larger on each side than the
            // footprint, and IsTowncenterCell tests against it.
            zone.townCenterCellsAndAdjacent = this.CalculateGridAreaForEntityPlusAdjacentCells(ref gridSize, transform, zone);
        }

        /**
         * Restore serialized road-relevant information from the save state.
         * 
         * This includes zones (and their offsets), street grid data and town center positions.
         * Note that this method expects zones to have been already restored properly.
         * 
         * You can call this method during initialization when OnGameSaveLoaded was called.
         */
        public async Task RestoreRoadVisuals()
        {
            // Zone visuals are rebuilt first; the recount below touches only zones whose
            // roadCellCount is still the -1 left by OnDeserializing.
            await this.serviceData.InitializeRoadVisuals(this, this.zoneService);

            // Handle older save states that don't have road cell count serialized yet
            for (int zoneIndex = 0, nZones = this.serviceData.GetZoneCount(); zoneIndex < nZones; zoneIndex++)
            {
                // The loop index is passed to GetZone as the zone id.
                var zone = this.serviceData.GetZone(zoneIndex);
                // A negative count means the save had no stored count. Any byte other than 0,
                // including one with only connection bits, counts as road.
                if (zone.roadCellCount < 0)
                {
                    zone.roadCellCount = 0;
                    for (int i = 0, nCells = zone.roadGrid.Length; i < nCells; i++)
                    {
                        zone.roadCellCount += (zone.roadGrid[i] != NO_ROAD_TYPE) ? 1 : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the entity footprint as a zone-local RectInt placed around the entity's cell.
        /// </summary>
        private RectInt CalculateGridAreaForEntity(ref GridSizeComponent gridSize, TransformComponent transform, ZoneData zone)
        {
            // calculate rotation
            int zRotFactor = Mathf.RoundToInt(transform._rotation.eulerAngles.y / 90) % 2;

            Vector2Int cellSize = gridSize.cellSize;

            // RoundToInt(y / 90) % 2 is 1 for rotations of 90 or 270 degrees, which swaps width
            // and height, so a 2x3 footprint rotated by 90 becomes 3x2; 0 and 180 degrees keep it
            // as it is.
            if (zRotFactor == 1) // swap values
            {
                cellSize = new Vector2Int(cellSize.y, cellSize.x);
            }

            CellPosition cellPosition = gridService.WorldToCell(transform._position);

            var gridArea = new RectInt(cellPosition.x, cellPosition.y, cellSize.x, cellSize.y);

            // Move to zone position
            gridArea.x -= zone.cellOffset.x;
            // Both offsets move the rectangle from world cells into zone-local cells.
            gridArea.y -= zone.cellOffset.y;

            // adjust for grid center
            gridArea.x -= cellSize.x / 2;
            // Centers on the entity cell using integer halves. An entity at cell (20, 30), zone
            // offset (10, 10) and size 3x2 gives (10, 20) minus (1, 1), so x 9 and y 19. With an
            // even size, the extra cell lies on the negative side: width 2 covers the cells c-1
            // and c.
            gridArea.y -= cellSize.y / 2;
            return gridArea;
        }

        private RectInt CalculateGridAreaForEntityPlusAdjacentCells(ref GridSizeComponent gridSize, TransformComponent transform, ZoneData zone)
        {
            var gridArea = this.CalculateGridAreaForEntity(ref gridSize, transform, zone);
            // Grows the rectangle by one cell on each side, so the 3x2 rectangle at (9, 19)
            // becomes 5x4 at (8, 18).
            gridArea.x -= 1;
            gridArea.y -= 1;
            gridArea.width += 2;
            gridArea.height += 2;
            return gridArea;
        }

        /// <summary>
        /// Returns the zone-local cells to probe for a road connection: the four edge neighbors of
        /// each accepted footprint cell, where those neighbors lie on ground that allows zone
        /// streets. A footprint cell is itself included only as a neighbor of another footprint
        /// cell, so a 1x1 footprint yields only the four cells around it.
        /// </summary>
        private CellPosition[] CellsToCheckForRoads(ref GridSizeComponent gridSize, TransformComponent transform, ZoneData zone, bool buildMode)
        {
            var gridArea = this.CalculateGridAreaForEntity(ref gridSize, transform, zone);
            var gridAreaCell = new CellPosition();

            var cells = new HashSet<CellPosition>();
            // In build mode, footprint cells must lie on street-placeable ground; otherwise they
            // must lie on building ground types.
            var acceptedGroundTypes = buildMode ? Terrain.TerrainData.GROUNDTYPES_CAN_PLACE_ZONE_STREET : Terrain.TerrainData.GROUNDTYPES_BUILDINGS;
            for (gridAreaCell.y = gridArea.yMin; gridAreaCell.y < gridArea.yMax; ++gridAreaCell.y)
            {
                for (gridAreaCell.x = gridArea.xMin; gridAreaCell.x < gridArea.xMax; ++gridAreaCell.x)
                {
                    // Footprint cells are turned into world cells here and back into local cells
                    // only at the end; the hash sets drop duplicates.
                    var cellOnTerrain = gridAreaCell + zone.cellOffset;
                    // Although we only care about the groundtype in the center of the cell for the entity check at the end, we want to add the entire radius to the set of new cells.
                    var worldPosCellCenter = this.gridService.CellCenterToWorld(cellOnTerrain);
                    // Footprint cells outside the zone are dropped, even when their ground is
                    // valid.
                    if (this.terrain_service.IsGroundValid(worldPosCellCenter, acceptedGroundTypes) && zone.IsCellValid(ref gridAreaCell))
                    {
                        cells.Add(cellOnTerrain);
                    }
                }
            }

            // Also check neighbors for actual existing roads
            var cellsPlusNeighborCheck = new HashSet<CellPosition>();
            // Neighbors are tested only for ground type, not for zone bounds, so the result can
            // hold local cells outside the grid; GetRoadConnectionToTownCenter skips those with
            // IsCellValid.
            foreach (var cell in cells)
            {
                var north = cell.North;
                var south = cell.South;
                var east = cell.East;
                var west = cell.West;
                var northWorldPos = this.gridService.CellCenterToWorld(north);
                var southWorldPos = this.gridService.CellCenterToWorld(south);
                var eastWorldPos = this.gridService.CellCenterToWorld(east);
                var westWorldPos = this.gridService.CellCenterToWorld(west);
                if (this.terrain_service.IsGroundValid(northWorldPos, Terrain.TerrainData.GROUNDTYPES_CAN_PLACE_ZONE_STREET))
                {
                    cellsPlusNeighborCheck.Add(north);
                }

                if (this.terrain_service.IsGroundValid(southWorldPos, Terrain.TerrainData.GROUNDTYPES_CAN_PLACE_ZONE_STREET))
                {
                    cellsPlusNeighborCheck.Add(south);
                }

                if (this.terrain_service.IsGroundValid(eastWorldPos, Terrain.TerrainData.GROUNDTYPES_CAN_PLACE_ZONE_STREET))
                {
                    cellsPlusNeighborCheck.Add(east);
                }

                if (this.terrain_service.IsGroundValid(westWorldPos, Terrain.TerrainData.GROUNDTYPES_CAN_PLACE_ZONE_STREET))
                {
                    cellsPlusNeighborCheck.Add(west);
                }
            }

            var localCells = new CellPosition[cellsPlusNeighborCheck.Count];
            int i = 0;
            foreach (var cell in cellsPlusNeighborCheck)
            {
                // Converts each collected world cell back to zone-local coordinates for the
                // caller.
                localCells[i++] = cell - zone.cellOffset;
            }
            return localCells;
        }

        public int GetNumberOfRoadCells(int zoneId)
        {
            return this.serviceData.GetZone(zoneId).roadCellCount;
        }

        public byte GetRoadConnectionToTownCenter(int zoneID, ref CellPosition cellZoneLocal)
        {
            return this.GetRoadConnectionToTownCenter(this.serviceData.GetZone(zoneID), ref cellZoneLocal);
        }

        private byte GetRoadConnectionToTownCenter(ZoneData zone,  ref CellPosition cellZoneLocal)
        {
            var index = zone.GetIndex(ref cellZoneLocal);
            // The high nibble is the connection level, so a byte of 0x32 gives 3, and 0 means no
            // connection.
            return (byte)(zone.roadGrid[index] >> 4);
        }

        /// <summary>
        /// Returns whether the cell is connected to the town center.
        /// Ignores road type
        /// </summary>
        public bool IsCellConnectedToTownCenter(int zoneID, ref Grid.CellPosition cellZoneLocal)
        {
            return this.IsCellConnectedToTownCenter(this.serviceData.GetZone(zoneID), ref cellZoneLocal);
        }

        public bool IsCellConnectedToTownCenter(ZoneData zone, ref Grid.CellPosition cellZoneLocal)
        {
            var index = zone.GetIndex(ref cellZoneLocal);
            // Any bit above the low nibble makes the byte exceed 15, so this ignores both the road
            // type and the level.
            return zone.roadGrid[index] > BUILD_MASK;
        }

        /// <summary>
        /// Returns the highest road connection to the town center among the cells covered by the entity and their neighbors.
        /// 0 means no connection, 255 means the entity is not on valid terrain.
        /// </summary>
        public byte GetRoadConnectionToTownCenter(int entity, int zoneID, bool buildMode)
        {
            // Transform and grid size come from whichever of the two world types owns the entity;
            // any other world returns 0, the same as no connection.
            Components.TransformComponent transform;
            Components.GridSizeComponent gridSize;
            EcsWorld world = EcsWorld.GetPackedWorld(entity, true);

            switch (world)
            {
                case EZEcsWorld ezEcsWorld:
                    transform = ezEcsWorld.GetTransformComponent(entity);
                    gridSize = ezEcsWorld.GetGridSizeComponent(entity);
                    break;

                case EZMiscWorld ezMiscWorld:
                    transform = ezMiscWorld.GetTransformComponent(entity);
                    gridSize = ezMiscWorld.GetGridSizeComponent(entity);
                    break;

                default:
                    return 0;
            }

            var zone = this.serviceData.GetZone(zoneID);
            var cellsTocheck = this.CellsToCheckForRoads(ref gridSize, transform, zone, buildMode);
            // Empty when no footprint cell is on accepted ground inside the zone, or when none of
            // their neighbors is on street ground.
            if (cellsTocheck.Length == 0)
            {
                // No cells found: Entity not on valid terrain
                return 255;
            }

            // Keeps the maximum connection level over the probed cells, so levels 0, 2 and 1 give
            // 2.
            byte roadType = 0;
            for (int i = 0, n = cellsTocheck.Length; i < n; i++)
            {
                if (!zone.IsCellValid(ref cellsTocheck[i]))
                {
                    continue;
                }
                byte nextRoadInLength = this.GetRoadConnectionToTownCenter(zone, ref cellsTocheck[i]);
                roadType = (nextRoadInLength > roadType) ? nextRoadInLength : roadType;
            }
            return roadType;
        }

        private void SetRoadConnectionToTownCenter(ZoneData zone, ref CellPosition cellZoneLocal, byte connectionType)
        {
            var index = zone.GetIndex(ref cellZoneLocal);
            // Replaces the high nibble and keeps the road type, so level 3 on a type-2 cell gives
            // 0x32 (50); connectionType must be below 16, or its upper bits are lost in the byte
            // cast.
            zone.roadGrid[index] = (byte)((connectionType << 4) | (byte)(zone.roadGrid[index] & BUILD_MASK));
        }

        /// <summary>
        /// Opens build mode for the zone shown in the HUD, only if that zone id is valid, the zone
        /// is alive and the road type is below 16; otherwise it returns false with no state change.
        /// </summary>
        public bool StartBuildMode(uint roadType)
        {
            var zoneId = this.ingameUIService.GetCurrentZoneForHUD().Value;
            if (!this.serviceData.IsValidZoneID(zoneId))
            {
                return false;
            }

            if (!this.zoneService.GetZoneMetaData(zoneId).IsAlive())
            {
                return false;
            }
            if (!this.IsValidRoadType(roadType))
            {
                return false;
            }

            // An empty cell list gives a factor of ceil(0 / length) = 0, so the starting costs are
            // the base costs scaled by 0.
            var buildModeCost = this.CalculateBuildingCost(new CellPosition[0], (byte)roadType);

            // Activate runs on the stored value through ValueRef; the Value read after it is what
            // the Inspector and Instructions views receive.
            this.serviceData.buildMode.ValueRef.Activate(roadType, buildModeCost, this.serviceData.GetZone(zoneId));
            var buildMode = this.serviceData.buildMode.Value;

            this.ingameUIService.ShowGrid();

            this.uiService.CloseView(CanvasType.Ingame, "ActionMenu");
            this.uiService.OpenView(CanvasType.Ingame, "Inspector", buildMode);
            this.uiService.OpenView(CanvasType.Ingame, "Instructions", buildMode);
            // World canvas interaction and entity selection stay disabled while building;
            // StopBuildMode turns both back on.
            this.uiService.ToggleCanvasInteractability("IngameWorld", false);

            var inputState = this.input_service.GetCurrentInputState();
            inputState.selectEntity.Action.Disable();

            return true;
        }

        public void StopBuildMode(bool showMenu, bool forceCompleteStop)
        {
            var buildMode = this.serviceData.buildMode.Value;
            // With a stroke in progress and no forced stop, only the stroke is cancelled and build
            // mode stays on; a second call, or forceCompleteStop, leaves build mode entirely.
            if (buildMode.startCellDefined && !forceCompleteStop)
            {
                this.ResetBuildMode();
                return;
            }

            this.serviceData.buildMode.ValueRef.Deactivate();

            this.ingameUIService.HideGrid();
            // Null cells make UpdateRoadPreview remove every preview instance.
            this.UpdateRoadPreview(null, null, true);
            this.uiService.CloseInspector();
            this.uiService.CloseView(CanvasType.Ingame, "Instructions");
            this.uiService.ToggleCanvasInteractability("IngameWorld", true);
            if (showMenu)
            {
                this.uiService.OpenView(CanvasType.Ingame, "ActionMenu_Roads");
            }
            // Restores entity selection, which StartBuildMode disabled.
            var inputState = this.input_service.GetCurrentInputState();
            inputState.selectEntity.Action.Enable();
        }

        public ObservableData<bool> GetBuildingModeActiveObservable()
        {
            return this.serviceData.buildMode.ValueRef.isActive;
        }

        public ObservableData<RoadsServiceImpl.BuildMode> GetBuildModeChangedObservable()
        {
            return this.serviceData.buildMode;
        }

        public int GetBuildModeRoadType()
        {
            return this.serviceData.buildMode.Value.roadType;
        }

        /// <summary>
        /// Checks if a zone has changed roads
        /// </summary>
        public bool GetRoadsChanged(int zoneID)
        {
            // Unknown zone ids read as unchanged instead of failing.
            if (!this.serviceData.IsValidZoneID(zoneID))
                return false;
            
            return this.serviceData.GetZone(zoneID).roadsChanged;
        }

        /// <summary>
        /// Resets the changed roads flag
        /// </summary>
        public void ClearRoadsChanged(int zoneID)
        {
            // Unknown zone ids are ignored, so the flag can be cleared without checking first.
            if (this.serviceData.IsValidZoneID(zoneID))
            {
                this.serviceData.GetZone(zoneID).roadsChanged = false;
            }
        }

        /// <summary>
        /// Compares by position and Amount only, so equal amounts in a different order count as a
        /// change, and arrays of different lengths always do.
        /// </summary>
        private bool BuildingCostsChanged(in ResourceAmount[] currentCosts, in ResourceAmount[] newCosts)
        {
            if (currentCosts.Length != newCosts.Length)
                return true;

            for (int i = 0, n = currentCosts.Length; i < n; i++)
            {
                if (currentCosts[i].Amount != newCosts[i].Amount)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the cells of a stroke from start to end in zone-local coordinates. Cells refused
        /// by CanBuildRoadAtCell are skipped while the walk goes on, so the result may have gaps,
        /// and it is empty if no cell qualifies.
        /// </summary>
        private CellPosition[] GetRoadCells(
            ref CellPosition startCellZoneLocal,
            ref CellPosition endCellZoneLocal,
            ref BuildMode.PrimaryAxis primaryAxis,
            bool diagonal,
            ZoneData zone,
            byte roadType)
        {
            var dist = endCellZoneLocal - startCellZoneLocal;
            int absX = Mathf.Abs(dist.x);
            int absY = Mathf.Abs(dist.y);
            int signX = System.Math.Sign(dist.x);
            int signY = System.Math.Sign(dist.y);

            // Used as the list capacity: a stroke has at most 1 + |dx| + |dy| cells, the count of
            // a full L-shape.
            int mapDimensionMax = 1 + absX + absY; // dimension should be at most n + 1 x n + 1

            var detectedPrimaryAxis = (absY > absX) ? BuildMode.PrimaryAxis.Y : BuildMode.PrimaryAxis.X;
            // primaryAxis is written only while it is still Undefined, so the axis picked on the
            // first update sticks for the rest of the drag; a tie with |dy| = |dx| picks X.
            primaryAxis = (primaryAxis == BuildMode.PrimaryAxis.Undefined) ? detectedPrimaryAxis : primaryAxis;

            var cells = new List<CellPosition>(mapDimensionMax);
            
            var cell = startCellZoneLocal;
            // L-shape: the first leg runs along the primary axis, the second along the other.
            // Start (0,0), end (3,1) and axis X give (0,0), (1,0), (2,0), (3,0), (3,1), which is 5
            // = 1 + 3 + 1 cells.
            if (!diagonal)
            {
                if (CanBuildRoadAtCell(zone, ref cell, roadType))
                {
                    cells.Add(cell);
                }
                                
                if (primaryAxis == BuildMode.PrimaryAxis.X)
                {
                    for (int x = 0; x < absX; ++x)
                    {
                        cell.x += signX;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }
                    }

                    for (int y = 0; y < absY; ++y)
                    {
                        cell.y += signY;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }
                    }
                }
                else
                {
                    for (int y = 0; y < absY; ++y)
                    {
                        cell.y += signY;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }
                    }

                    for (int x = 0; x < absX; ++x)
                    {
                        cell.x += signX;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }
                    }
                }
            }
            else
            {
                // Diagonal mode draws a straight run of ||dx| - |dy|| cells along the detected
                // axis, then a staircase. When the locked axis differs from the detected one, the
                // walk starts at the end cell with flipped signs, so the straight run sits at the
                // other end.
                if (detectedPrimaryAxis != primaryAxis)
                {
                    // Reverse direction: Start diagonal mode from end
                    cell = endCellZoneLocal;
                    signX *= -1;
                    signY *= -1;
                }
                if (CanBuildRoadAtCell(zone, ref cell, roadType))
                {
                    cells.Add(cell);
                }
                
                // Draw diagonal cells to meet target x/y dimension
                if (detectedPrimaryAxis == BuildMode.PrimaryAxis.X)
                {
                    // Start (0,0) and end (4,2) give the straight cells (1,0), (2,0) and then the
                    // staircase (3,0), (3,1), (4,1), (4,2), so 7 cells with the start.
                    for (int i = 0, n = (absX - absY); i < n; ++i)
                    {
                        cell.x += signX;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }
                    }

                    // Diagonal
                    for (int i = 0; i < absY; ++i)
                    {
                        // Each staircase step adds two cells, one along x and one along y, so
                        // consecutive diagonal cells are always joined through a cell that shares
                        // an edge with both.
                        cell.x += signX;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }

                        cell.y += signY;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }
                    }
                }
                else
                {
                    for (int i = 0, n = (absY - absX); i < n; ++i)
                    {
                        cell.y += signY;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }
                    }

                    // Draw diagonal cells to connect new cells
                    for (int i = 0; i < absX; ++i)
                    {
                        // Same staircase with y stepped first, matching the Y-detected straight
                        // run above.
                        cell.y += signY;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }

                        cell.x += signX;
                        if (CanBuildRoadAtCell(zone, ref cell, roadType))
                        {
                            cells.Add(cell);
                        }
                    }
                }
            }

            return cells.ToArray();
        }

        /// <summary>
        /// A cell accepts the new type only if it is inside the zone, its center lies on
        /// street-placeable ground and its current type differs. With a new type of 0, only cells
        /// that have a road pass, and building the same type again is skipped.
        /// </summary>
        private bool CanBuildRoadAtCell(ZoneData zone, ref CellPosition cellZoneLocal, byte newRoadType)
        {
            if (!zone.IsValidCellCoordinate(ref cellZoneLocal))
            {
                return false;
            }

            // Terrain must be road buildable
            var cellPosWS = zone.ToWorld(cellZoneLocal);
            var centerPosWS = this.gridService.CellCenterToWorld(cellPosWS);
            var groundType = this.terrain_service.GetGroundTypeAtPoint(centerPosWS);
            if (!Terrain.TerrainData.GROUNDTYPES_CAN_PLACE_ZONE_STREET.Contains((int)groundType))
            {
                return false;
            }
            
            // Cannot rebuild road
            var roadType = GetRoadType(zone, ref cellZoneLocal);
            return (newRoadType != roadType);
        }

        /// <summary>
        /// Scales each base cost by ceil(cells / lengthForCost), so 7 cells with a lengthForCost of
        /// 5 give a factor of 2, and 0 cells give 0.
        /// </summary>
        private ResourceAmount[] CalculateBuildingCost(CellPosition[] cells, byte roadType)
        {
            var type = this.GetRoadTypeModSettings(roadType);
            var costs = type.buildingCost;
            uint lengthForCost = type.lengthForCost;

            var applicationFactor = Mathf.CeilToInt(cells.Length / (float)lengthForCost);
            var appliedCosts = new ResourceAmount[costs.Length];
            for (int i = 0, n = costs.Length; i < n; i++)
            {
                appliedCosts[i] = costs[i].NewWithAppliedFactor(applicationFactor);
            }

            return appliedCosts;
        }

        /// <summary>
        /// Picks the last settings entry whose roadType is not above the request, stopping at the
        /// first larger one, which assumes ascending order; types 1, 2, 4 with a request of 3 give
        /// the entry for 2. If the first entry is already larger, entry 0 is returned, and an empty
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public Modsettings.Roads.RoadType GetRoadTypeModSettings(byte roadType)
        {
            var roadTypes = this.assetService.GetSettings().roads.roadTypes;
            
            int typeIndex = 0;
            for (int i = 0, n = roadTypes.Length; i < n && roadTypes[i].roadType <= roadType; ++i)
            {
                typeIndex = i;
            }

            return roadTypes[typeIndex];
        }

        /// <summary>
        /// Plays a UI sound and shows a fly-up message in the negative color at the pointer; a
        /// click-and-drag stroke is also cancelled, so the next drag starts clean.
        /// </summary>
        private void OnBuildRoadsFailed()
        {
            this.audioService.PlaySoundUI(-914027105, true);
            this.uiService.OpenView(CanvasType.Ingame, "OverlayFlyUp", new UIView_OverlayFlyUpData
            {
                textColor = UIManager.UISettings.GetColor("negative"),
                locaKey = -550507849,
                usePointerWorldPosition = true
            }, true);
            if (this.serviceData.buildMode.Value.clickAndDrag)
            {
                this.ResetBuildMode();
            }
        }

        /// <summary>
        /// Applies a stroke, where a road type of 0 demolishes and any other value builds or
        /// replaces. After the grid writes, it commits detail meshes, recomputes connectivity for
        /// the road networks it touched, sets roadsChanged, plays feedback and resets the stroke.
        /// </summary>
        private void BuildOrDemolishRoads(ZoneData zone, CellPosition[] cells, byte roadType)
        {
            float cellSize = gridService.CellSize();
            var cellArea = new Vector2(cellSize, cellSize);

            var world = this.entity_manager_service.GetVegetationWorld(zone.zoneId);

            // An empty stroke returns before any grid write, effect or build mode reset.
            if (cells.Length == 0)
            {
                return;
            }

            var visualUpdateSet = new HashSet<CellPosition>();

            if (roadType != NO_ROAD_TYPE)
            {
                // Set road type
                for (int i = 0, n = cells.Length; i < n; ++i)
                {
                    // Cells outside the zone are skipped when building.
                    if (zone.IsValidCellCoordinate(ref cells[i]))
                    {
                        // SetRoadType clears this cell's connection bits; the flood passes below
                        // restore them.
                        this.SetRoadType(zone.zoneId, ref cells[i], roadType);
                        var posZS = zone.ToWorld(cells[i]);
                        var worldPos = this.gridService.CellCenterToWorld((short)posZS.x, (short)posZS.y);
                        // DestroyResourceEntities clears a cell-sized area around the cell center
                        // in the zone's vegetation world, and the pathfinding graph is asked to
                        // update at the same point.
                        this.entity_manager_service.DestroyResourceEntities(world, worldPos, cellArea);
                        this.pathfinding_service.RequestZoneStreetGraphUpdate(zone.zoneId, worldPos);
                    }
                }
                
                // Update road visuals
                for (int i = 0, n = cells.Length; i < n; ++i)
                {
                    if (zone.IsValidCellCoordinate(ref cells[i]))
                    {
                        var index = zone.GetIndex(ref cells[i]);
                        this.UpdateDebugObjects(zone, cells[i], roadType, index);
                    }
                }
                
                // Every new cell is a seed, since gaps in the stroke can split it into separate
                // segments that the flood fill cannot reach from a single cell.
                visualUpdateSet.UnionWith(cells);
            }
            else
            {
                // Set of the demolished cells, used to keep them out of the seed set.
                var cellSet = new HashSet<CellPosition>(cells);

                // Selectively remove cells from road grid and Visuals
                for (int i = 0, n = cells.Length; i < n; i++)
                {
                    // Demolished cells get no bounds check here, so this path requires cells
                    // inside the zone.
                    CellPosition cell = cells[i];

                    // Update type
                    this.SetRoadType(zone.zoneId, ref cell, NO_ROAD_TYPE);
                    zone.roadGrid[zone.GetIndex(ref cell)] = NO_ROAD_TYPE;
                    var posZS = zone.ToWorld(cells[i]);
                    var worldPos = this.gridService.CellCenterToWorld((short)posZS.x, (short)posZS.y);
                    this.pathfinding_service.RequestZoneStreetGraphUpdate(zone.zoneId, worldPos);
                    // Update visuals: visuals of this and neighboring cells should be updated.
                    var neighborCells = ZoneData.GetNeighbors(ref cell);
                    // Removing a road can split a network, so each connected edge neighbor that is
                    // not itself being removed becomes a seed; the removed cells are no longer
                    // roads and would be refused by the flood.
                    for (int c = 0, nc = neighborCells.Length; c < nc; c++)
                    {
                        if (!cellSet.Contains(neighborCells[c]) && 
                            zone.IsValidCellCoordinate(ref neighborCells[c]) && 
                            this.IsCellConnectedToTownCenter(zone, ref neighborCells[c]))
                            visualUpdateSet.Add(neighborCells[c]);
                    }
                }
            }
                    
            // Commits the detail texels written by every SetRoadType call above in one step.
            this.terrain_service.ApplyDetailMeshIDs(true);

            // Recalculate connectivity for the affected roads of the zone
            var affectedRoadTypes = new HashSet<byte>();
            // Town-center cells found on the affected networks; the second pass floods outward
            // from them.
            var tcCells = new List<CellPosition>();
            var traverser = new FloodFillTraverser(zone);

            // Remove recent connectivity flags so road will not be processed as "already attached"
            foreach (var v in visualUpdateSet)
            {
                // Pass 1 floods each seed's network through cells with a road type above 0,
                // stripping connection bits and collecting the road types present. The shared
                // traverser visits each network once even when it holds many seeds, and seeds that
                // are not roads visit nothing.
                traverser.TraverseFromCell(v, c =>
                {
                    // Remove previous connectity flags
                    zone.roadGrid[zone.GetIndex(ref c)] &= BUILD_MASK;
                        
                    // Mark it as updated
                    affectedRoadTypes.Add(this.GetRoadType(zone, ref c));
                        
                    // Found a TC Cell
                    if (zone.IsTowncenterCell(ref c))
                    {
                        // Only town-center cells inside the flooded networks are collected, so a
                        // network without one ends with every level at 0.
                        tcCells.Add(c);
                    }
                }, c => this.GetRoadType(zone, ref c) > 0);
            }
                    
            List<byte> affectedRoadTypesList = new List<byte>(affectedRoadTypes);
            // Ascending order matters, because each later, higher pass overwrites the level of the
            // cells it reaches. A cell therefore ends with the highest type t for which a path of
            // roads with type t or higher links it to a town-center cell.
            affectedRoadTypesList.Sort((a, b) => a - b);

            traverser = new FloodFillTraverser(zone);
            for (int k = 0, nRoadTypes = affectedRoadTypesList.Count; k < nRoadTypes; k++)
            {
                // Visited state is cleared for each type, because every pass must be able to
                // revisit cells.
                traverser.Reset();
                byte currentRoadType = affectedRoadTypesList[k];

                // Use breadth-first, starting from the town center cells, only traverse ground cells of same type or better
                for (int l = 0, nTc = tcCells.Count; l < nTc; l++)
                {
                    var tcCell = tcCells[l];
                    // A town-center cell of type 3, a type-3 road next to it and then a type-1
                    // road give the types [1, 3]. Pass 1 sets all three cells to level 1, and pass
                    // 3 raises the first two to 3, leaving the type-1 cell at 1.
                    if (this.GetRoadType(zone, ref tcCell) >= currentRoadType)
                    {
                        // Floods from this town-center cell through cells whose type reaches the
                        // current type, writing that type as their connection level.
                        traverser.TraverseFromCell(tcCell, c =>
                            this.SetRoadConnectionToTownCenter(zone, ref c, currentRoadType), c => this.GetRoadType(zone, ref c) >= currentRoadType);
                    }
                }
            }

            // Read by GetRoadsChanged until ClearRoadsChanged resets it.
            zone.roadsChanged = true;
            // Effects + Sound
            if (this.optionsService.GetGameOptions().EnableScreenShake.Value)
            {
                // Camera shake happens only when the screen-shake game option is on; the placement
                // sound below always plays.
                this.gameplay_camera_service.ShakeCamera(GameplayCameraServiceImpl.Settings.placementShake);
            }

            this.audioService.PlaySoundUI(37920053, false);
            // Ends the stroke, clears the preview and notifies observers, but stays in build mode.
            this.ResetBuildMode();
        }

        /// <summary>
        /// Clears the stroke but keeps build mode; MarkDirty follows the in-place Reset made
        /// through ValueRef so that observers of buildMode see the change.
        /// </summary>
        private void ResetBuildMode()
        {
            this.serviceData.buildMode.ValueRef.Reset();
            // Null cells remove every preview marker.
            this.UpdateRoadPreview(null, null);
            this.serviceData.buildMode.MarkDirty();
        }

        /// <summary>
        /// Reconciles previewInstances with the given cells: existing slots are moved, missing ones
        /// are added and surplus ones are removed from the end. zone may be null only when
        /// cellPositions is null or empty.
        /// </summary>
        private void UpdateRoadPreview(ZoneData zone, CellPosition[] cellPositions, bool canBuild = true)
        {
            int cellCount = cellPositions == null ? 0 : cellPositions.Length;
            for (int i = 0; i < cellCount; i++)
            {
                var roadPosWS = zone.ToWorld(cellPositions[i]);
                var worldPos = this.gridService.CellCenterToWorld(roadPosWS);
                // Markers sit 0.25 units above the terrain height at the cell center.
                worldPos = this.terrain_service.GetPosition(new Vector2(worldPos.x, worldPos.z)) + (Vector3.up * 0.25f);
                if (i < this.previewInstances.Count)
                {
                    // Update existing visuals
                    var visualInstanceId = this.previewInstances[i];
                    this.renderer_service.UpdateMeshInstanceTRS(visualInstanceId, worldPos, Quaternion.identity, 1.0f);
                }
                else
                {
                    // Create new preview element
                    var prefabIndex = ModIndexAccess.cellPlacementMesh;
                    // New slots use the cell placement mesh and are appended, so slot i keeps
                    // matching the cell i.
                    var visualInstanceId = this.renderer_service.AddMeshInstance(prefabIndex, worldPos, Quaternion.identity, 1.0f);
                    this.previewInstances.Add(visualInstanceId);
                }
            }

            // Remove surplus existing instances from renderer, model and mapping
            for (int i = this.previewInstances.Count - 1; i >= cellCount; i--)
            {
                // Removing from the end keeps the remaining indices aligned with cellPositions;
                // with 0 cells, every instance is removed.
                this.renderer_service.RemoveMeshInstance(this.previewInstances[i]);
                this.previewInstances.RemoveAt(i);
            }
        }

        #endregion

        #region Lifetime

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnNewSession()
        {
            // A new session gets the road data from the data service, which creates it when
            // absent.
            this.serviceData = this.dataService.Get<RoadServiceData>(createIfNotPresent: true);
        }

        public void OnExitSession()
        {
            // The null-conditional makes an exit before any session has started do nothing.
            this.serviceData?.ClearZones();
        }

        public async Task OnSaveGameLoaded()
        {
            // With createIfNotPresent set to false, a loaded save is expected to already hold road
            // data.
            this.serviceData = this.dataService.Get<RoadServiceData>(createIfNotPresent: false);
            // Build mode is never restored from the save; a fresh inactive value with roadType -1,
            // no start cell and an undefined axis replaces it.
            this.serviceData.buildMode = new ObservableData<BuildMode>(new BuildMode { startCellDefined = false, primaryAxis = BuildMode.PrimaryAxis.Undefined, roadType = -1, isActive = new ObservableData<bool>(false) });
            
            await Task.Yield();
        }

        public void OnQuit()
        {
        }

        #endregion

        private byte GetRoadPartType(byte bitmask)
        {
            // The dictionary indexer cannot miss here, because the table has a key for every byte
            // value.
            return this.bitmaskToRoadPartTypeLUT[bitmask];
        }

        private void UpdateDebugObjects(ZoneData zone, CellPosition cell, byte roadType, int index, bool updateNeightbors = true)
        {
        }
    }
}
