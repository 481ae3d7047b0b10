/*
 * Buckets rendered entities into a square grid of cells in the XZ plane and tags the entities in
 * cells that the camera frustum touches as visible. Each Run first places renderers that have no
 * grid component yet, then moves entities whose transform changed between cells, then tests every
 * cell's box against the frustum. The cells seen last frame are kept in a set. Tags are removed
 * only from entities in cells that left the view, while entities in visible cells get the tag
 * again each frame.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.GameplayCamera;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Utils.ECS;
using static UnityEngine.ParticleSystem;

namespace Systems
{
    public class CoarseGridSystem : DefaultSystem<EcsWorld>
    {
        private EcsFilter<NoFilterData> filter_renderersThatNeedCullingComponent;
        private EcsFilter<NoFilterData> filter;

        [InjectService]
        private IGameplayCameraService gameplayCameraService;

        int gridSize = 0;
        int cellSize = 0;
        float halfCellSize = 0f;
        int cellsOnXAxis = 0;
        int cellsOnYAxis = 0;
        Vector2 worldToGrid;
        Vector2 gridToWorld;
        /// <summary>
        /// Holds one set of entity ids per cell, indexed y * cellsOnXAxis + x, the same index the
        /// frustum pass builds.
        /// </summary>
        HashSet<int>[] gridArray;
        HashSet<int> cellsVisibleLastFrame = null;

        public CoarseGridSystem(EcsWorld world, int gridSize, Vector2 gridWorldOrigin, int cellSize = 100) : base(world)
        {
            this.gridSize = gridSize;
            this.cellSize = cellSize;
            this.halfCellSize = this.cellSize * 0.5f;
            // With gridSize 1000 and cellSize 100 there are 10 cells per axis and 100 sets; a
            // gridSize of 1050 rounds up to 11 per axis.
            this.cellsOnXAxis = Mathf.CeilToInt((float)gridSize / (float)cellSize);
            this.cellsOnYAxis = Mathf.CeilToInt((float)gridSize / (float)cellSize);
            this.gridArray = new HashSet<int>[cellsOnXAxis * cellsOnYAxis];
            for (int i = 0; i < gridArray.Length; ++i)
            {
                gridArray[i] = new HashSet<int>();
            }
            this.cellsVisibleLastFrame = new HashSet<int>(cellsOnXAxis * cellsOnYAxis);


            // Added to a position, this gives the offset from the grid's minimum corner: origin
            // (0,0) and gridSize 1000 give (500,500), so x = 250 becomes 750 / 100, which is cell
            // 7.
            this.worldToGrid = new Vector2(-gridWorldOrigin.x + (this.gridSize * 0.5f), -gridWorldOrigin.y + (this.gridSize * 0.5f));
            // World center of cell (0,0); with the same numbers it is (-450,-450), so cell 7 is
            // centered at 7 × 100 − 450 = 250.
            this.gridToWorld = new Vector2(gridWorldOrigin.x - (this.gridSize * 0.5f) + halfCellSize,
                                           gridWorldOrigin.y - (this.gridSize * 0.5f) + halfCellSize);
        }

        public override void Destroy(EcsSystems systems)
        {

        }

        public override void Init(EcsSystems systems)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            filter = world.Filter<TransformComponent>().Inc<CoarseGridComponent>().Inc<TransformChangedComponent>().Inc<RenderComponent>().End();
            // Selects renderers without a CoarseGridComponent; adding that component in Run takes
            // them out of this filter, so each entity is placed once.
            filter_renderersThatNeedCullingComponent = world.Filter<TransformComponent>().Inc<RenderComponent>().Exc<CoarseGridComponent>().End();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void AddEntity(int x, int y, int entity)
        {
            this.gridArray[(y * cellsOnXAxis) + x].Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void RemoveEntity(int x, int y, int entity)
        {
            this.gridArray[(y * cellsOnXAxis) + x].Remove(entity);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0.0f)
        {
            //if new entities need to be added, add them first
            foreach (var entry in this.filter_renderersThatNeedCullingComponent)
            {
                var entity = entry.entity;
                // The ref lets the cell coordinates be written straight into the stored component.
                ref var coarseGrid = ref gworld.AddCoarseGridComponent(entity);
                var positionComponent = gworld.GetTransformComponent(entity);

                // Positions must lie inside the grid square for the cell to index gridArray; the
                // int cast truncates toward zero.
                int x = (int)((positionComponent._position.x + this.worldToGrid.x) / cellSize);
                int y = (int)((positionComponent._position.z + this.worldToGrid.y) / cellSize);

                coarseGrid.cellX = x;
                coarseGrid.cellY = y;

                AddEntity(x, y, entity);
            }

            //move entities around the grid if they moved between the cells
            foreach (var entry in this.filter)
            {
                var entity = entry.entity;
                var positionComponent = gworld.GetTransformComponent(entity);

                //pull the coarse grid once to prevent the ecs from doing a lookup for each arg
                ref var coarseGrid = ref gworld.GetCoarseGridComponent(entity);
                int x = (int)((positionComponent._position.x + this.worldToGrid.x) / cellSize);
                int y = (int)((positionComponent._position.z + this.worldToGrid.y) / cellSize);

                // The stored cell is the set the entity is in now, so it is read before being
                // overwritten, to remove the entity from the right set.
                if (x != coarseGrid.cellX || y != coarseGrid.cellY)
                {
                    int oldX = coarseGrid.cellX;
                    int oldY = coarseGrid.cellY;

                    RemoveEntity(oldX, oldY, entity);
                    AddEntity(x, y, entity);
                    coarseGrid.cellX = x;
                    coarseGrid.cellY = y;
                }
            }

            List<int> frustumHighLightCells = new List<int>();
            Plane[] frustum = gameplayCameraService.GetFrustum();
            for (int y = 0; y < cellsOnYAxis; ++y)
            {
                for (int x = 0; x < cellsOnXAxis; ++x)
                {
                    // Each cell is tested as a box spanning y = 0 to 200 around height 100, so the
                    // frustum must reach that band for the cell to count as visible.
                    var cellCenter = new Vector3((x * cellSize) + gridToWorld.x, 100, (y * cellSize) + gridToWorld.y);
                    var bounds = new Bounds(cellCenter, new Vector3(cellSize, 200f, cellSize));

                    if (GeometryUtility.TestPlanesAABB(frustum, bounds))
                    {
                        frustumHighLightCells.Add((y * cellsOnXAxis) + x);
                    }
                }
            }

            //add tags to all entities within visible cells

            List<int> cellsToAdd = new List<int>();
            for (int i = 0; i < frustumHighLightCells.Count; ++i)
            {
                var visibleCell = frustumHighLightCells[i];

                if (cellsVisibleLastFrame.Contains(visibleCell))
                {
                    //if we already handled this cells entities, we can remove this index from cellsVisibleLastFrame
                    //so at the end we know which cells are no longer visible
                    cellsVisibleLastFrame.Remove(visibleCell);
                    continue;
                }
                else
                {
                    cellsToAdd.Add(visibleCell);
                }


            }

            // Every visible cell's entities are tagged, not only those in newly visible cells, so
            // an entity that moved into an already visible cell is tagged as well.
            for (int i = 0; i < frustumHighLightCells.Count; ++i)
            {
                var visibleCell = frustumHighLightCells[i];
                var cellEntities = gridArray[visibleCell];
                foreach (var visibleCellEntity in cellEntities)
                {
                    gworld.AddTag(visibleCellEntity, EntityFlags.TAG_RENDERER_VISIBLE);
                }
            }


            //for cells visible last frame that are not visible this frame, remove
            //tags from their entities
            //This also removes visibility tags from elements going from visible to not visible
            foreach (var cell in cellsVisibleLastFrame)
            {
                var cellEntities = gridArray[cell];
                foreach (var visibleCellEntity in cellEntities)
                {
                    gworld.RemoveTag(visibleCellEntity, EntityFlags.TAG_RENDERER_VISIBLE);
                }
            }

            //clear the cells visible last frame and fill them with this frames cells
            cellsVisibleLastFrame.Clear();
            for (int i = 0; i < frustumHighLightCells.Count; ++i)
            {
                var visibleCell = frustumHighLightCells[i];
                cellsVisibleLastFrame.Add(visibleCell);
            }
        }
    }
}
