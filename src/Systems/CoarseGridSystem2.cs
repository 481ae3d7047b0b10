/*
 * Keeps entities registered in a coarse grid service's main grid and in any global grids whose
 * query accepts them, in three stages. The init system adds entities tagged TAG_COARSE_INIT. The
 * update system re-registers entities whose transform changed once their cell differs from the
 * stored one. The finish system removes entities tagged TAG_COARSE_DEL. All three share the base
 * class's add and remove helpers, which cover one cell for most entities and every cell under an
 * outline rectangle for buildings. A remove reads the cells and rectangle that the matching add
 * saved in CoarseGridComponent, so it must run before any add overwrites them.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using Service.CoarseGrid;
using Service.EntityManager;
using Service.Grid;
using UnityEngine;
using Utils.ECS;
using Utils.Physics;
using static UnityEngine.UI.GridLayoutGroup;

namespace Systems
{
    public abstract partial class CoarseGridSystem2Base : DefaultSystem<EcsWorld>
    {
        [InjectService]
        public ICoarseGridService coarseGridService;

        [InjectService]
        public IGridService gridService;

        protected int cellSize = 0;
        public CoarseGridSystem2Base(EcsWorld world) : base(world)
        {
            // Read once at construction; it turns building footprints from cell counts into world
            // units in _AddEntity.
            cellSize = gridService.CellSize();
        }

        /// <summary>
        /// Only entities that EcsEntityType reports as buildings get a rectangular footprint; all
        /// others occupy a single cell.
        /// </summary>
        public bool IsValidForRectangularProcessing(int entity)
        {
            return EcsEntityType.IsBuilding(world, entity);
        }

        /// <summary>
        /// Selects the target grid, then registers the entity in every cell of an inclusive range;
        /// the entity's own cell is saved into the global or the local fields, depending on
        /// isGlobal.
        /// </summary>
        protected void _AddEntity(int entity, int grid, ref TransformComponent transform, ref CoarseGridComponent coarseGridComp, bool isGlobal = false)
        {
            // Selecting the grid first lets the following _FAST calls, which take no grid id, act
            // on it.
            coarseGridService.SetGridFAST(grid);
            GridPos gridPos = coarseGridService.WorldToGrid_FAST(transform._position);
            int cellXStart, cellXEnd, cellYStart, cellYEnd;

            if (world is EZEcsWorld && IsValidForRectangularProcessing(entity))
            {
                var w = (EZEcsWorld)world;
                var euler = transform._rotation.eulerAngles;
                // A quarter or three-quarter turn about y swaps the footprint's width and depth;
                // other angles keep the unrotated footprint.
                bool rotated = Mathf.Approximately(euler.y, 90) || Mathf.Approximately(euler.y, 270);
                var comp = w.GetGridSizeComponent(entity);

                float sizeX = comp.cellSize.x;
                // With cellSize 4 and a size of (3, 2), the footprint becomes 12 by 8 world units
                // with halves 6 and 4, which turn into 4 and 6 at 90 degrees.
                float scaleX = cellSize * comp.cellSize.x;
                float sizeY = comp.cellSize.y;
                float scaleY = cellSize * comp.cellSize.y;
                float halfX = scaleX * 0.5f;
                float halfY = scaleY * 0.5f;

                AARect rect = rotated
                    ? new AARect(transform._position.x, transform._position.z, halfY, halfX)
                    : new AARect(transform._position.x, transform._position.z, halfX, halfY);

                // Saved so that _RemoveEntity can find the same cells later, even after the entity
                // has moved.
                coarseGridComp.outlineRect = rect;

                // The rectangle's corners map to the first and last cells, and the loops below
                // cover every cell between them, ends included; a footprint inside one cell gives
                // a range of one.
                var gridPos0 = coarseGridService.WorldToGrid_FAST(new Vector3(rect.min.x, 0, rect.min.y));
                var gridPos1 = coarseGridService.WorldToGrid_FAST(new Vector3(rect.max.x, 0, rect.max.y));

                cellXStart = gridPos0.x;
                cellYEnd = gridPos1.y;
                cellXEnd = gridPos1.x;
                cellYStart = gridPos0.y;
            }
            else
            {
                cellXStart = gridPos.x;
                cellXEnd = cellXStart;
                cellYStart = gridPos.y;
                cellYEnd = cellYStart;
                // Single-cell entities also get cell flags from the grid service, which
                // _RemoveEntity clears in its matching branch.
                gridService.AddCellFlagsForEntity(entity);
            }

            if (isGlobal)
            {
                coarseGridComp.globalCellX = gridPos.x;
                coarseGridComp.globalCellY = gridPos.y;
            }
            else
            {
                coarseGridComp.cellX = gridPos.x;
                coarseGridComp.cellY = gridPos.y;
            }

            for (int r = cellYStart; r <= cellYEnd; r++)
            {
                for (int c = cellXStart; c <= cellXEnd; c++)
                {
                    coarseGridService.AddEntity_FAST(entity, c, r, ref transform);
                }
            }
        }

        /// <summary>
        /// Undoes _AddEntity from the stored data rather than the current transform, so it must run
        /// before any add that overwrites the stored cells or rectangle.
        /// </summary>
        protected void _RemoveEntity(int entity, int grid, ref TransformComponent transform, ref CoarseGridComponent coarseGridComp, bool isGlobal = false)
        {
            // A saved rectangle marks an entity that was added with a footprint, so this branch
            // follows the one _AddEntity took.
            bool rect = coarseGridComp.outlineRect != null;

            coarseGridService.SetGridFAST(grid);

            int cellXStart, cellXEnd, cellYStart, cellYEnd;

            if (rect)
            {
                var w = (EZEcsWorld)world;
                var rc = coarseGridComp.outlineRect.Value;

                var gridPos0 = coarseGridService.WorldToGrid_FAST(new Vector3(rc.min.x, 0, rc.min.y));
                var gridPos1 = coarseGridService.WorldToGrid_FAST(new Vector3(rc.max.x, 0, rc.max.y));

                cellXStart = gridPos0.x;
                cellYEnd = gridPos1.y;
                cellXEnd = gridPos1.x;
                cellYStart = gridPos0.y;
            }
            else
            {
                // Global and local cells are stored separately, so removal from one kind of grid
                // never reads the other kind's position.
                if (isGlobal)
                {
                    cellXStart = coarseGridComp.globalCellX;
                    cellYStart = coarseGridComp.globalCellY;
                }
                else
                {
                    cellXStart = coarseGridComp.cellX;
                    cellYStart = coarseGridComp.cellY;
                }
                cellXEnd = cellXStart;
                cellYEnd = cellYStart;

                gridService.RemoveCellFlagsForEntity(entity);
            }

            for (int r = cellYStart; r <= cellYEnd; r++)
            {
                for (int c = cellXStart; c <= cellXEnd; c++)
                {
                    coarseGridService.RemoveEntity_FAST(entity, c, r);
                }
            }
        }
    }

    public class CoarseGridSystem2_Init : CoarseGridSystem2Base
    {
        private EcsFilter<FilterCoarseGridComponents> filter;
        private GlobalGridData[] globalGridDatas;
        int gridID;

        public CoarseGridSystem2_Init(EcsWorld world, int gridID) : base(world)
        {
            this.gridID = gridID;
        }

        public override void Destroy(EcsSystems systems)
        {

        }

        public override void Init(EcsSystems systems)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            // Only entities tagged TAG_COARSE_INIT are placed here; the update system excludes
            // that tag.
            filter = world.Filter<TransformComponent>().Inc<CoarseGridComponent>().TagsSet(TAG_COARSE_INIT).End<FilterCoarseGridComponents>();
            globalGridDatas = coarseGridService.GetGlobalGridData();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0.0f)
        {
            if (this.filter.GetEntitiesCount() > 0)
            {
                coarseGridService.SetGridFAST(gridID);
                foreach (var kp in this.filter)
                {
                    var entity = kp.entity;
                    var fcomp = kp.comp1;

                    ref var tc = ref fcomp.GetTransformComponent();
                    ref var cc = ref fcomp.GetCoarseGridComponent();

                    _AddEntity(entity, this.gridID, ref tc, ref cc);

                    // Each global grid's query decides membership; a match adds the entity to that
                    // grid and records the grid's bit, which the update and finish systems read to
                    // know which global grids hold the entity.
                    for (int i = 0, len = this.globalGridDatas.Length; i < len; ++i)
                    {
                        ref var ggrid = ref globalGridDatas[i];
                        bool result = ggrid.query.CheckEntity(world, entity, true);

                        if (result)
                        {
                            _AddEntity(entity, ggrid.gridID, ref tc, ref cc, true);
                            cc.globalGridMask |= ggrid.globalGridBit;
                        }
                    }
                }
            }
        }
    }

    public class CoarseGridSystem2 : CoarseGridSystem2Base
    {
        private EcsFilter<FilterCoarseGridComponents> filter;

        private GlobalGridData[] globalGridDatas;

        int gridID;

        public CoarseGridSystem2(EcsWorld world, int gridID) : base(world)
        {
            this.gridID = gridID;
        }

        public override void Destroy(EcsSystems systems)
        {

        }

        public override void Init(EcsSystems systems)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            // Requires a changed transform and excludes TAG_COARSE_INIT, so entities still being
            // placed by the init system are left alone here.
            filter = world.Filter<TransformComponent>().Inc<CoarseGridComponent>().Inc<TransformChangedComponent>().TagsNotSet(TAG_COARSE_INIT).End<FilterCoarseGridComponents>();
            globalGridDatas = coarseGridService.GetGlobalGridData();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0.0f)
        {
            if (this.filter.GetEntitiesCount() > 0)
            {
                coarseGridService.SetGridFAST(gridID);
                foreach (var kp in this.filter)
                {
                    var entity = kp.entity;
                    var fcomp = kp.comp1;

                    ref var tc = ref fcomp.GetTransformComponent();
                    ref var cc = ref fcomp.GetCoarseGridComponent();

                    GridPos currentNewCell = coarseGridService.WorldToGrid_FAST(tc._position, entity);

                    // A copy keeps the old global cell and outline rect for every grid in the loop,
                    // since the adds into cc overwrite them.
                    var cachedComp = cc;

                    // Only a change of the stored cell triggers a move; the remove comes first
                    // because it reads the old cell or rectangle from cc.
                    if (currentNewCell.x != cc.cellX || currentNewCell.y != cc.cellY)
                    {
                        _RemoveEntity(entity, gridID, ref tc, ref cc);
                        _AddEntity(entity, gridID, ref tc, ref cc);
                    }

                    // Entities that belong to no global grid are finished once the main grid is
                    // updated.
                    if (cc.globalGridMask == 0)
                    {
                        continue;
                    }

                    GridPos prevGlobalCell = new GridPos();
                    bool prevGlobalCellValid = false;
                    for (int i = 0, len = this.globalGridDatas.Length; i < len; ++i)
                    {
                        ref var ggrid = ref globalGridDatas[i];
                        if ((cc.globalGridMask & ggrid.globalGridBit) > 0)
                        {
                            //cache conversion if multiple grids work with the same size
                            if (!prevGlobalCellValid)
                            {
                                prevGlobalCell = coarseGridService.WorldToGrid(ggrid.gridID, tc._position);
                                prevGlobalCellValid = true;
                            }


                            // For example, a stored global cell of (3,5) and a new cell of (4,5)
                            // make the entity leave cell (3,5) of this grid and join (4,5).
                            if (prevGlobalCell.x != cachedComp.globalCellX || prevGlobalCell.y != cachedComp.globalCellY)
                            {
                                _RemoveEntity(entity, ggrid.gridID, ref tc, ref cachedComp, true);
                                _AddEntity(entity, ggrid.gridID, ref tc, ref cc, true);
                            }
                        }
                    }
                }
            }
        }
    }

    public class CoarseGridSystem2_Finish : CoarseGridSystem2Base
    {
        private EcsFilter<FilterCoarseGridComponents> filter;
        int gridID;
        GlobalGridData[] globalGridDatas;

        public CoarseGridSystem2_Finish(EcsWorld world, int gridID) : base(world)
        {
            this.gridID = gridID;
        }

        public override void Destroy(EcsSystems systems)
        {

        }

        public override void Init(EcsSystems systems)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            // Entities tagged TAG_COARSE_DEL are removed from the main grid and from every global
            // grid whose bit is set in the mask.
            filter = world.Filter<TransformComponent>().Inc<CoarseGridComponent>().TagsSet(TAG_COARSE_DEL).End<FilterCoarseGridComponents>();
            globalGridDatas = coarseGridService.GetGlobalGridData();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0.0f)
        {
            if (this.filter.GetEntitiesCount() > 0)
            {
                coarseGridService.SetGridFAST(gridID);
                foreach (var kp in this.filter)
                {
                    var entity = kp.entity;
                    var fcomp = kp.comp1;


                    ref var cc = ref fcomp.GetCoarseGridComponent();
                    ref var tc = ref fcomp.GetTransformComponent();

                    _RemoveEntity(entity, gridID, ref tc, ref cc);

                    if (cc.globalGridMask == 0)
                    {
                        continue;
                    }

                    for (int i = 0, len = globalGridDatas.Length; i < len; ++i)
                    {
                        ref var ggrid = ref globalGridDatas[i];

                        if ((cc.globalGridMask & ggrid.globalGridBit) > 0)
                        {
                            _RemoveEntity(entity, ggrid.gridID, ref tc, ref cc, true);
                        }
                    }

                    // With the mask cleared, a later pass over the same entity skips the global
                    // grids.
                    cc.globalGridMask = 0;
                }
            }
        }
    }
}
