/*
 * Lists candidate positions on a cell-sized lattice inside a circle and filters them by ground
 * type and grid cell flags. The constructor fixes the circle and the filters. FindAllPositions
 * refills possiblePositions by testing each lattice point with IsWorldPositionValid, which callers
 * can also use for single points.
 */
using Framework.Services;
using Service.Terrain;
using System.Collections.Generic;
using UnityEngine;
using Utils.Physics;
using static Service.Terrain.ITerrainService;

namespace Service.Grid
{
    public class SearchArea
    {
        [InjectService]
        ITerrainService terrainService;

        [InjectService]
        IGridService gridService;

        Circle radiusArea;
        HashSet<int> validGroundTypes;
        uint cellFlags;
        CellFlagComperator cellFlagComp;

        public SearchArea(Vector2 center, float radius, HashSet<int> validGroundTypes, uint cellFlags = 0, CellFlagComperator cellFlagComp = CellFlagComperator.allSet)
        {
            // Services must be injected before any validity check, since the checks use both the
            // terrain and the grid service.
            Framework.Core.GetInstance().InjectServicesFor(this);
            this.radiusArea = new Circle(center.x, center.y, radius);
            this.validGroundTypes = validGroundTypes;
            this.cellFlagComp = cellFlagComp;
            this.cellFlags = cellFlags;
        }

        public List<Vector2> possiblePositions = new List<Vector2>();
        public int PossiblePositionsAmount => possiblePositions.Count;

        public bool IsCellPositionValid(Vector3 worldPos) => IsWorldPositionValid(new Vector2(worldPos.x, worldPos.z));
        /// <summary>
        /// Passes x and y straight through as a world position.
        /// </summary>
        public bool IsCellPositionValid(int x,int y) => IsWorldPositionValid(new Vector2(x, y));
        public bool IsWorldPositionValid(Vector2 pos)
        {
            // A null ground-type set or a zero flag mask switches that filter off.
            if (!Intersection.PointInside(pos, radiusArea))
                return false;

            if (validGroundTypes != null)
            {
                if (!terrainService.IsGroundValid(pos, Vector2.one, validGroundTypes))
                    return false;
            }

            if (cellFlags != 0)
            {
                CellPosition cellPosition = gridService.WorldToCell(pos);
                // allSet needs every bit of cellFlags, someSet needs at least one, and nonSet
                // needs none; any other comparator value passes.
                switch (cellFlagComp)
                {
                    case CellFlagComperator.allSet:
                        {
                            if (!gridService.HasCellFlagsAll(cellPosition.x, cellPosition.y, cellFlags))
                                return false;
                        }
                        break;
                    case CellFlagComperator.nonSet:
                        {
                            if (gridService.HasCellFlagsSome(cellPosition.x, cellPosition.y, cellFlags))
                                return false;
                        }
                        break;
                    case CellFlagComperator.someSet:
                        {
                            if (!gridService.HasCellFlagsSome(cellPosition.x, cellPosition.y, cellFlags))
                                return false;
                        }
                        break;
                }
            }

            return true;
        }

        public void FindAllPositions()
        {
            possiblePositions.Clear();

            int cellSize = gridService.CellSize();
            // The int cast truncates toward zero, giving a multiple of the cell size. With centre
            // 10, radius 5 and size 4: 5 / 4 = 1.25, cast to 1, so the start is 4, just below the
            // edge at 5. With centre -10: -15 / 4 = -3.75, cast to -3, so the start is -12, inside
            // the edge at -15.
            float startX = (int)((radiusArea.center.x - radiusArea.radius) / cellSize) * cellSize;
            float startY = (int)((radiusArea.center.y - radiusArea.radius) / cellSize) * cellSize;
            float endX = radiusArea.center.x + radiusArea.radius;
            float endY = radiusArea.center.y + radiusArea.radius;

            // Steps one cell at a time up to, but not including, the far edge; corners of the
            // bounding box are dropped by the circle test.
            for (float x = startX; x < endX; x += cellSize)
                for (float y = startY; y < endY; y += cellSize)
                {
                    Vector2 pos = new Vector2(x, y);
                    if (IsWorldPositionValid(pos))
                        possiblePositions.Add(pos);
                }
        }
    }
}
