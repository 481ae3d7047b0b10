/*
 * Maps world positions to square cells of one fixed size on a grid centred by a half-map offset,
 * snaps positions to cell corners or centres, and keeps one word of bit flags per cell in a
 * row-major array. Session state lives in GridServiceData, which OnNewSession or OnSaveGameLoaded
 * fetches from the data service. Setup then sizes the flag array and the offset from the terrain,
 * so it must run after one of those and before any flag method. The snapping methods are built on
 * WorldToCell and CellToWorld. The entity methods set or clear resource bits in the cell under an
 * entity's transform.
 */
using Components;
using Framework.Services;
using Generator;
using Leopotam.EcsLite;
using Service.CoarseGrid;
using Service.Data;
using Service.EntityManager;
using Service.Terrain;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using UnityEngine;
using Service.UI;

namespace Service.Grid
{
    [EZService]
    public interface IGridService : IService
    {
        [EZServiceData]
        public partial class GridServiceData
        {
            /// <summary>
            /// One word of bit flags per cell, indexed x + y * cellsPerRow; Setup sizes it to
            /// cellsPerRow squared, so the grid is square.
            /// </summary>
            public uint[] terrainCellFlags;
            /// <summary>
            /// Added to world X/Z before dividing into cells and subtracted when converting back;
            /// Setup sets both parts to half the terrain's X size.
            /// </summary>
            public Vector2 halfMapOffset;
            /// <summary>
            /// Row stride of terrainCellFlags: the terrain's X size divided by the cell size,
            /// truncated.
            /// </summary>
            public int cellsPerRow;
        }

        int CellSize();

        /// <summary>
        /// Converts a world position (X,Z) to the cell it lies in
        /// </summary>
        /// <param name="worldPosition">In Worldspace</param>
        /// <returns>Live World cell</returns>
        CellPosition WorldToCell(Vector3 worldPosition);

        /// <summary>
        /// Converts a world position (X,Y as X,Z) to the cell it lies in
        /// </summary>
        /// <param name="worldPosition">In Worldspace</param>
        /// <returns>Live World cell</returns>
        CellPosition WorldToCell(Vector2 worldPosition);
        /// <summary>
        /// Converts a cell to the world position of its corner, always returns pos X,Z
        /// </summary>
        /// <param name="cellPosition">Cell Index</param>
        /// <returns>Vector in LiveWorld</returns>
        Vector3 CellToWorld(CellPosition cellPosition);

        /// <summary>
        /// Converts a cell to the world position of its center, always returns pos X,Z
        /// </summary>
        /// <param name="cellPosition">Cell Index</param>
        /// <returns>Vector center in LiveWorld</returns>
        Vector3 CellCenterToWorld(CellPosition cellPosition);

        /// <summary>
        /// Converts a cell to the world position of its center, always returns pos X,Z
        /// </summary>
        /// <returns>Vector center in LiveWorld</returns>
        Vector3 CellCenterToWorld(short cellPosX, short cellPosY);

        /// <summary>
        /// Snaps a world position to the corner of its cell, keeping its height
        /// </summary>
        /// <returns>Snapped vector in LiveWorld</returns>
        Vector3 SnapToGrid(Vector3 worldPosition);
        Vector3 SnapToCellCenterInGrid(Vector3 worldPosition);

        /// <summary>
        /// All Z(third) Axis tasks and worldspace positions alignment to its equivalent cell and footprint
        /// </summary>
        /// <param name="worldPosition">Current requested World Position</param>
        /// <param name="footprint">Current requested buildings dimensions</param>
        /// <param name="rotation">Current requested buildings rotation</param>
        /// <returns>Snapped vector in LiveWorld by incorporating the footprint of the building</returns>
        Vector3 SnapToGridWithFootprint(Vector3 worldPosition, Vector2 footprint, float rotation);

        void SetHalfMapOffset(Vector2 offset);

        public GridServiceData GetServiceData();

        /// <summary>
        /// The flag methods index the array without bounds checks, so x and y must lie in
        /// 0..cellsPerRow-1; an index outside the array throws IndexOutOfRangeException.
        /// </summary>
        public void AddCellFlag(int cellX, int cellY, uint flag);
        public void OverwriteCellFlags(int cellX, int cellY, uint flags);
        public void RemoveCellFlag(int cellX, int cellY, uint flag);
        public uint GetCellFlags(int cellX, int cellY);
        /// <summary>
        /// With flags 0 this is always true, while HasCellFlagsSome with 0 is always false.
        /// </summary>
        public bool HasCellFlagsAll(int cellX, int cellY, uint flags);
        public bool HasCellFlagsSome(int cellX, int cellY, uint flags);
       
        /// <summary>
        /// Only resource entities change the grid: trees use bit 2u and scrap uses bit 4u, in the
        /// cell under the transform position.
        /// </summary>
        public void AddCellFlagsForEntity(int entity);
        public void RemoveCellFlagsForEntity(int entity);

        /// <summary>
        /// Needs serviceData fetched first, through OnNewSession or OnSaveGameLoaded; otherwise its
        /// fields cannot be written.
        /// </summary>
        public void Setup();
    }

    public class GridServiceImpl : IGridService, IService
    {
        static readonly StaticReadonlyData staticReadonlyData = new StaticReadonlyData();
        class StaticReadonlyData { public readonly int cellSize = 4; }

        /// <summary>
        /// Replaced on each new session or save load, and every conversion and flag method reads
        /// through it.
        /// </summary>
        IGridService.GridServiceData serviceData;

        [InjectService]
        Data.IDataService dataService;

        [InjectService]
        ITerrainService terrainService;

        public async Task InitializeAsync() => await Task.Yield();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public int CellSize() => CellSizeInline();
        /// <summary>
        /// Example with a 1024-unit terrain, so an offset of 512: x = -510 gives (-510 + 512) / 4 =
        /// 0.5, floored to cell 0. x = -513 gives -0.25, floored to -1, so points off the map give
        /// negative cells instead of being clamped.
        /// </summary>
        public CellPosition WorldToCell(Vector3 worldPosition)
        {
            return new CellPosition
            {
                x = Mathf.FloorToInt((worldPosition.x + serviceData.halfMapOffset.x) / CellSizeInline()),
                y = Mathf.FloorToInt((worldPosition.z + serviceData.halfMapOffset.y) / CellSizeInline()),
            };
        }
        public CellPosition WorldToCell(Vector2 worldPosition)
        {
            return new CellPosition
            {
                x = Mathf.FloorToInt((worldPosition.x + serviceData.halfMapOffset.x) / CellSizeInline()),
                y = Mathf.FloorToInt((worldPosition.y + serviceData.halfMapOffset.y) / CellSizeInline()),
            };
        }
        /// <summary>
        /// Inverse of WorldToCell at the cell corner: cell 0 with offset 512 gives -512. Height is
        /// always 0.
        /// </summary>
        public Vector3 CellToWorld(CellPosition cellPosition)
        {
            return new Vector3(cellPosition.x * CellSizeInline() - serviceData.halfMapOffset.x, 0, cellPosition.y * CellSizeInline() - serviceData.halfMapOffset.y);
        }
        /// <summary>
        /// Adds half a cell before scaling: cell 0 with offset 512 gives 0.5 * 4 - 512 = -510 on
        /// each axis.
        /// </summary>
        public Vector3 CellCenterToWorld(CellPosition cellPosition)
        {
            return new Vector3((cellPosition.x + 0.5f) * CellSizeInline() - serviceData.halfMapOffset.x, 0, (cellPosition.y + 0.5f) * CellSizeInline() - serviceData.halfMapOffset.y);
        }
        public Vector3 CellCenterToWorld(short cellPosX, short cellPosY)
        {
            return new Vector3((cellPosX + 0.5f) * CellSizeInline() - serviceData.halfMapOffset.x, 0, (cellPosY + 0.5f) * CellSizeInline() - serviceData.halfMapOffset.y);
        }
        /// <summary>
        /// Goes through a cell index to drop the part of the position inside the cell, then puts
        /// the original height back because CellToWorld returns y = 0.
        /// </summary>
        public Vector3 SnapToGrid(Vector3 worldPosition)
        {
            float y = worldPosition.y;
            Vector3 toReturn = CellToWorld(WorldToCell(worldPosition));
            toReturn.y = y;
            return toReturn;
        }
        public Vector3 SnapToCellCenterInGrid(Vector3 worldPosition)
        {
            float y = worldPosition.y;
            Vector3 toReturn = SnapToGrid(worldPosition);
            // Vector3.one also shifts Y, which is why the height is restored next; X and Z move
            // half a cell, so corner -512 becomes -510.
            toReturn += Vector3.one * (CellSizeInline() * 0.5f);
            toReturn.y = y;
            return toReturn;
        }
        /// <summary>
        /// Even footprint sides snap to a cell corner, so the building straddles cell lines evenly;
        /// odd sides snap to a cell centre, so its middle cell is centred. Example with rotation 0
        /// and footprint (3, 2): X takes the centre and Z the corner. Y is kept from worldPosition.
        /// </summary>
        public Vector3 SnapToGridWithFootprint(Vector3 worldPosition, Vector2 footprint, float rotation)
        {
            Vector3 cellAligend = this.SnapToGrid(worldPosition);
            Vector3 cellCenterAligned = this.SnapToCellCenterInGrid(worldPosition);
            Vector3 worldPositionAligned = worldPosition;

            // A rotation that is not a multiple of 180, such as 90 or 270, swaps the footprint
            // axes: footprint.y then governs X and footprint.x governs Z. This is a float
            // remainder, so 45 also takes this branch.
            if ((rotation % 180 != 0))
            {
                if (footprint.y % 2 == 0)
                    worldPositionAligned.x = cellAligend.x;
                else
                    worldPositionAligned.x = cellCenterAligned.x;

                if (footprint.x % 2 == 0)
                    worldPositionAligned.z = cellAligend.z;
                else
                    worldPositionAligned.z = cellCenterAligned.z;
            }
            else
            {
                if (footprint.x % 2 == 0)
                    worldPositionAligned.x = cellAligend.x;
                else
                    worldPositionAligned.x = cellCenterAligned.x;

                if (footprint.y % 2 == 0)
                    worldPositionAligned.z = cellAligend.z;
                else
                    worldPositionAligned.z = cellCenterAligned.z;
            }

            return worldPositionAligned;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        int CellSizeInline() => staticReadonlyData.cellSize;

        public void SetHalfMapOffset(Vector2 offset) => serviceData.halfMapOffset = offset;

        /// <summary>
        /// Row-major index: cell (3, 2) on a 256-wide grid is 3 + 2 * 256 = 515.
        /// </summary>
        public void AddCellFlag(int cellX, int cellY, uint flag)
        {
            int index = cellX + cellY * serviceData.cellsPerRow;
            serviceData.terrainCellFlags[index] |= flag;
        }
        public void OverwriteCellFlags(int cellX, int cellY, uint flags)
        {
            int index = cellX + cellY * serviceData.cellsPerRow;
            serviceData.terrainCellFlags[index] = flags;
        }
        public void RemoveCellFlag(int cellX, int cellY, uint flag)
        {
            int index = cellX + cellY * serviceData.cellsPerRow;
            serviceData.terrainCellFlags[index] &= ~flag;
        }
        public uint GetCellFlags(int cellX, int cellY)
        {
            int index = cellX + cellY * serviceData.cellsPerRow;
            return serviceData.terrainCellFlags[index];
        }
        public bool HasCellFlagsAll(int cellX, int cellY, uint flags)
        {
            int index = cellX + cellY * serviceData.cellsPerRow;
            return (serviceData.terrainCellFlags[index] & flags) == (flags);
        }
        public bool HasCellFlagsSome(int cellX, int cellY, uint flags)
        {
            int index = cellX + cellY * serviceData.cellsPerRow;
            return (serviceData.terrainCellFlags[index] & flags) != 0;
        }
        public void AddCellFlagsForEntity(int entity)
        {
            EcsWorld global = EcsWorld.GetPackedWorld(entity);
            TransformComponent transformComponent = ((IGlobalEcsWorld)global).GetTransformComponent(entity);

            // Non-resource entities are ignored. Tree is checked before scrap, so an entity that
            // is both gets only 2u.
            if (global.IsResource(entity))
            {
                CellPosition cell = WorldToCell(transformComponent._position);
                if (global.IsTree(entity))
                {
                    AddCellFlag(cell.x, cell.y, 2u);
                }
                else if (global.IsScrap(entity))
                {
                    AddCellFlag(cell.x, cell.y, 4u);
                }
            }
        }
        public void RemoveCellFlagsForEntity(int entity)
        {
            EcsWorld global = EcsWorld.GetPackedWorld(entity);
            IGlobalEcsWorld castedWorld = (IGlobalEcsWorld)global;

            // Unlike the add path, an entity without a transform is skipped here instead of being
            // read.
            if (castedWorld.HasTransformComponent(entity))
            {
                TransformComponent transformComponent = castedWorld.GetTransformComponent(entity);
                if (global.IsResource(entity))
                {
                    CellPosition cell = WorldToCell(transformComponent._position);
                    if (global.IsTree(entity))
                    {
                        // Each flag is one bit per cell with no count, so removing one tree clears
                        // the bit for the whole cell.
                        RemoveCellFlag(cell.x, cell.y, 2u);
                    }
                    else if (global.IsScrap(entity))
                    {
                        RemoveCellFlag(cell.x, cell.y, 4u);
                    }
                }
            }
        }

        /// <summary>
        /// GridServiceData is a class, so callers get the live object and their changes reach the
        /// service.
        /// </summary>
        public IGridService.GridServiceData GetServiceData() => serviceData;

        public void OnNewSession()
        {
            // Swaps in this session's data object; its flag array and offset are filled by Setup.
            serviceData = dataService.Get<IGridService.GridServiceData>(true);
        }

        public void Setup()
        {
            // Truncates: a 1022-unit terrain gives 255 cells per row. Only the X size is used, and
            // it serves both axes.
            int cellsInRow = (int)(terrainService.GetTerrainSize().x / CellSize());
            serviceData.cellsPerRow = cellsInRow;
            serviceData.terrainCellFlags = new uint[cellsInRow * cellsInRow];

            Vector4 terrainSize = terrainService.GetTerrainSize();
            // Half the X size on both axes, matching the square grid; for example, 1024 gives
            // (512, 512).
            this.SetHalfMapOffset(new Vector2(terrainSize.x * 0.5f, terrainSize.x * 0.5f));
        }

        public async Task OnSaveGameLoaded()
        {
            // Replaces serviceData with the loaded object, so the conversions use its stored
            // offset from here on.
            serviceData = dataService.Get<IGridService.GridServiceData>(false);
            await Task.Yield();
        }

        public void OnQuit()
        {
        }

        public void OnExitSession()
        {
        }
    }
}
