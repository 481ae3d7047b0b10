/*
 * Restores the terrain under ruins that are marked for destruction. Destroyed ruins are first
 * grouped by their ruin set, counting for each local cell how many destroyed ruins cover it. Each
 * ruin set's texel bounds are then walked, and each terrain texel is mapped into the set's local
 * grid. Any cell with destructions has its cached entity count lowered; when the count reaches
 * zero, the cell leaves the cache and the texel's detail mesh returns to the original ground type.
 * Detail meshes are reapplied once at the end if anything changed.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;
using Utils;
using System.Collections.Generic;
using static SharedData.Data.RuinSets.RuinVisual;

namespace Systems
{
    public partial class DismantleRuinSystem : DefaultSystem<EZVegetationWorld>
    {
        private EcsFilter<NoFilterData> filter_destroyedRuins;

        public DismantleRuinSystem(EZVegetationWorld world) : base(world)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            filter_destroyedRuins = world.Filter<RuinSetEntityComponent>().TagsSet(EntityTagBits.MARKED_FOR_DESTRUCTION)
                .End();
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // Skips the dictionary allocation and the service lookups on frames with nothing
            // destroyed.
            if (filter_destroyedRuins.GetEntitiesCount() == 0)
                return;

            // Keyed by ruin set entity, then by local cell, holding the number of destroyed ruins
            // that cover that cell.
            var cellDestructionData = new Dictionary<int, Dictionary<Vector2Byte, byte>>();

            foreach (var (destroyedRuinEntity, _) in filter_destroyedRuins)
            {
                ref var ruinComponent = ref world.GetRuinSetEntityComponent(destroyedRuinEntity);
                poiService.GetRuinSetEntityForRuinEntity(world, destroyedRuinEntity, out var ruinSetEntity);

                if (!cellDestructionData.TryGetValue(ruinSetEntity, out var set))
                {
                    set = new Dictionary<Vector2Byte, byte>();
                    cellDestructionData[ruinSetEntity] = set;
                }

                // Accumulate destroyed cells.
                for (int i = 0, count = ruinComponent.localCells.Length; i < count; i++)
                {
                    ref var localCell = ref ruinComponent.localCells[i];
                    // A missing key leaves destructionCount at 0, so the first hit stores 1; two
                    // destroyed ruins sharing cell (2,3) store 2.
                    set.TryGetValue(localCell, out var destructionCount);
                    destructionCount++;
                    set[localCell] = destructionCount;
                }
            }

            var allCellData = poiService.GetZoneRuinSetsCellData();

            var mustReapplyDetailMeshes = false;
            foreach (var destructionKVPs in cellDestructionData)
            {
                var destructionData = destructionKVPs.Value;
                var ruinSetEntity = destructionKVPs.Key;

                allCellData.TryGetValue(ruinSetEntity, out var cellToEntityDict);

                ref var ruinSetGroundTypes = ref world.GetRuinSetGroundTypesComponent(ruinSetEntity);
                ref var transformComponent = ref world.GetTransformComponent(ruinSetEntity);

                var width = ruinSetGroundTypes.Width;
                var height = ruinSetGroundTypes.Height;

                // Half the set's size; it is added after the inverse transform so local
                // coordinates run from 0 to width and from 0 to height instead of being centred on
                // the set's position.
                var cellOffset = new Vector2(width * 0.5f, height * 0.5f);
                // Calculate inner bounds
                poiService.CalculateRuinSetTexelBounds(ref transformComponent._position,
                    ref transformComponent._rotation, ref cellOffset, out var texelMin, out var texelMax);

                var rotMatrix = Matrix4x4.TRS(transformComponent._position, transformComponent._rotation, Vector3.one);
                // The inverse of the set's position and rotation (at unit scale) maps world points
                // back into the set's own frame.
                var invMatrix = rotMatrix.inverse;

                for (var height_y = texelMin.y; height_y <= texelMax.y; height_y++)
                    for (var width_x = texelMin.x; width_x <= texelMax.x; width_x++)
                    {
                        var worldPos = terrainService.PixelCenterToWorld(width_x, height_y);

                        // The texel centre is projected onto the XZ plane of the set's local
                        // space.
                        Vector2 localCellPosSpace = invMatrix.MultiplyPoint3x4(worldPos.ToVector3XZ()).XZ();
                        localCellPosSpace.x += cellOffset.x;
                        localCellPosSpace.y += cellOffset.y;
                        if (localCellPosSpace.x >= 0 && localCellPosSpace.x < width &&
                            localCellPosSpace.y >= 0 && localCellPosSpace.y < height)
                        {
                            // The casts truncate: with width 10, a local x of -0.3 becomes 4.7
                            // after the offset and lands in cell 4.
                            var vector2Byte = new Vector2Byte((byte)localCellPosSpace.x, (byte)localCellPosSpace.y);
                            ruinSetGroundTypes.GetCellIndex(ref vector2Byte);
                            if (destructionData.TryGetValue(vector2Byte, out var destructionCount))
                            {
                                if (cellToEntityDict.TryGetValue(vector2Byte, out var cellData))
                                {
                                    cellData.entityCount -= destructionCount;
                                    // A count at or below zero means no ruin in the set still
                                    // covers the cell, so the cell's original ground type is
                                    // written back.
                                    if (cellData.entityCount <= 0)
                                    {
                                        cellToEntityDict.Remove(vector2Byte);
                                        mustReapplyDetailMeshes = true;
                                        terrainService.SetDetailMeshIDAtPosition(worldPos, cellData.originalGroundType);
                                    }
                                }
                                else
                                {
                                    Debug.LogError(
                                        "Cell not cached for ruin set. All cells stored in a ruin set's entity should be cached for the ruin set!");
                                }
                            }
                        }
                    }
            }

            // Batched so the terrain applies detail mesh changes once per frame rather than once
            // per texel.
            if (mustReapplyDetailMeshes)
                terrainService.ApplyDetailMeshIDs();
        }
    }
}
