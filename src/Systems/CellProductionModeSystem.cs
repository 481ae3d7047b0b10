/*
 * Lets the player drag out a rectangle of grid cells to add to or remove from a cell-producing
 * building, and shows mesh previews of the affected cells. Each frame, Run reads the mode data
 * from the building service and turns pointer input into a drag start and end. It then counts the
 * cells between their snapped centres. When that rectangle or the mode changes, it rebuilds the
 * list of valid cells through ProcessCellPosition and refreshes the previews. The list is reported
 * to the building service every frame. On release it is applied to the building's
 * CellProductionComponent. Drag state, the cached rectangle and the preview handles persist in
 * fields across frames.
 */
using Framework;
using Leopotam.EcsLite;
using Leopotam.EcsLite.ExtendedSystems;
using Service.Building;
using Service.EntityManager;
using Service.GameplayCamera;
using static Service.Input.InputServiceImpl;
using System.Collections.Generic;
using UnityEngine;
using UserInterface;
using Components;
using Service.Grid;
using Data;
using GentlyUI;
using Service;

namespace Systems
{
    [EcsUguiNamedView("Ingame_constructionHUD")]
    public partial class CellProductionModeSystem : DefaultSystem<EZMiscWorld>
    {
        public CellProductionModeSystem(EZMiscWorld world) : base(world)
        {
            // Start and end begin at the origin and the lists begin empty. Preview instance
            // handles are kept so they can be moved or removed later rather than recreated.
            startPoint = Vector3.zero;
            endPoint = Vector3.zero;
            validCellPositions = new List<Vector3>();
            previewInstances = new List<uint>();
        }

        public override void Destroy(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void Init(Leopotam.EcsLite.EcsSystems systems)
        {
            // cellSize is an integer number of world units, used both to step between cell centres
            // and to turn offsets into cell counts.
            cellSize = gridService.CellSize();
        }

        public override void PreInit(Leopotam.EcsLite.EcsSystems systems)
        {
            filter = world.Filter<CellProductionModeComponent>()
                .Inc<TransformComponent>()
                .End(512);
        }

        public override void Run(Leopotam.EcsLite.EcsSystems systems, float deltaTime = 0f)
        {
            // When the mode is off, the drag state resets so a later activation starts fresh, and
            // any leftover previews are removed.
            if (!buildingService.GetCellProductionModeData(ref cellProductionModeData))
            {
                dragging = false;
                tryToPlace = false;
                currentMainAxis = -1;
                if (previewInstances.Count > 0)
                {
                    ResetPreviewCells();
                }
                return;
            }

            // The drag fields belong to the system, so every entity the filter yields shares them.
            foreach ((int entity, _) in filter)
            {
                CurrentInputState currentInput = inputService.GetCurrentInputState();
                int zoneID = zoneService.GetZoneAtPointer();
                Vector3 pointerPositionAtPlateauHeight = ingameUIService.GetPointerPositionAtPlateauHeightOfCurrentZoneInHUD();

                // get start and end point regarding drag state
                if (currentInput.place.performed && !currentInput.isPointerOverUI)
                {
                    // A press that starts off the UI begins a drag anchored at the pointer's
                    // plateau-height position.
                    dragging = true;
                    startPoint = pointerPositionAtPlateauHeight;
                }
                else if (dragging && !currentInput.place.held)
                {
                    // Releasing while dragging fixes the end point and asks for placement later in
                    // this same frame.
                    tryToPlace = true;
                    endPoint = pointerPositionAtPlateauHeight;
                }
                else if (dragging)
                {
                    // While the button is held, the end point follows the pointer.
                    endPoint = pointerPositionAtPlateauHeight;
                }
                else
                {
                    // Without a drag, start and end coincide, so the preview covers only the
                    // single cell under the pointer.
                    startPoint = endPoint = pointerPositionAtPlateauHeight;
                }

                // get amount of cells to fill based on start and end positions
                Vector3 snappedStartPoint = gridService.SnapToCellCenterInGrid(startPoint);
                Vector3 snappedEndPoint = gridService.SnapToCellCenterInGrid(endPoint);

                // For example, with a cellSize of 4, snapped start x 0 and end x -8,
                // RoundToInt(-2) is -2, which gives 2 + 1 = 3 cells. Equal points give 1, so a
                // count is never zero.
                int cellCountX = Mathf.Abs(Mathf.RoundToInt((snappedEndPoint.x - snappedStartPoint.x) / cellSize)) + 1;
                int cellCountZ = Mathf.Abs(Mathf.RoundToInt((snappedEndPoint.z - snappedStartPoint.z) / cellSize)) + 1;

                Vector2Int currentCellCount = new Vector2Int(cellCountX, cellCountZ);

                // The main axis is fixed once per drag, on the first frame the rectangle exceeds
                // one cell, and it stays until placement resets it to -1. x wins only when it is
                // strictly longer, so a square drag picks z.
                if (dragging && currentMainAxis < 0 && currentCellCount != Vector2Int.one)
                {
                    // -> determine main axis
                    if (currentCellCount.x > currentCellCount.y)
                    {
                        currentMainAxis = 0; // fill cells along x-axis first
                    }
                    else
                    {
                        currentMainAxis = 1; // fill cells along z-axis first
                    }
                }

                // get cell filling start position
                ref TransformComponent buildingTransformComponent = ref world.GetTransformComponent(entity);
                ref GridSizeComponent buildingGridSizeComponent = ref world.GetGridSizeComponent(entity);
                // The mode entity refers to the building whose cells are edited. That building's
                // world is recovered from the packed entity, and its CellProductionComponent is
                // read there.
                int buildingEntity = world.GetCellProductionModeComponent(entity).buildingEntity;
                EZEcsWorld buildingWorld = EcsWorld.GetPackedWorld<EZEcsWorld>(buildingEntity);
                ref CellProductionComponent cellProductionComponent = ref buildingWorld.GetCellProductionComponent(buildingEntity);

                // The cell list is rebuilt only when the cell count, the end cell or the place/remove
                // mode changes, or when a single cell moves, so an unchanged drag skips the ground
                // scans.
                if (currentCellCount != lastCellCount || lastFillingEndPoint != snappedEndPoint || lastRemoveCells != cellProductionModeData.removeCells ||
                    (currentCellCount == Vector2Int.one && lastFillingStartPoint != snappedStartPoint))
                {
                    // -> cells or mode have changed, clear list and fill new
                    validCellPositions.Clear();

                    // startPoint's height is replaced by the zone plateau height when the pointer
                    // is in a zone and the ground type there compares below Water. Each candidate
                    // cell below takes its height from the terrain instead.
                    if (zoneID >= 0 && terrainService.GetGroundTypeAtPoint(startPoint) < GroundType.Water)
                    {
                        startPoint.y = zoneService.GetZonePlateauHeight(zoneID);
                    }

                    // The direction signs make the loops walk from the start cell toward the end
                    // cell, whichever side of it the end lies on.
                    int dirX = (snappedStartPoint.x > snappedEndPoint.x ? -1 : 1);
                    int dirZ = (snappedStartPoint.z > snappedEndPoint.z ? -1 : 1);

                    // -1 (no axis yet) and 0 both fill row by row along x. The order matters:
                    // ProcessCellPosition stops accepting cells once the building's count plus the
                    // accepted cells reaches maxCells, so the cells visited first are the ones
                    // kept.
                    if (currentMainAxis < 1)
                    {
                        for (int j = 0; j < cellCountZ; j++)
                        {
                            float posZ = snappedStartPoint.z + j * cellSize * dirZ;

                            for (int i = 0; i < cellCountX; i++)
                            {
                                float posX = snappedStartPoint.x + i * cellSize * dirX;
                                // Each candidate takes its height from the terrain at its x/z.
                                Vector3 currentPos = new Vector3(posX, terrainService.GetHeight(new Vector2(posX, posZ)), posZ);

                                ProcessCellPosition(currentPos, entity, buildingEntity, buildingWorld, zoneID, ref cellProductionComponent, ref buildingGridSizeComponent, ref buildingTransformComponent);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < cellCountX; i++)
                        {
                            float posX = snappedStartPoint.x + i * cellSize * dirX;

                            for (int j = 0; j < cellCountZ; j++)
                            {
                                float posZ = snappedStartPoint.z + j * cellSize * dirZ;
                                Vector3 currentPos = new Vector3(posX, terrainService.GetHeight(new Vector2(posX, posZ)), posZ);

                                ProcessCellPosition(currentPos, entity, buildingEntity, buildingWorld, zoneID, ref  cellProductionComponent, ref buildingGridSizeComponent, ref buildingTransformComponent);
                            }
                        }
                    }

                    // Previews are refreshed only after a rebuild. An unchanged drag leaves them
                    // where they are.
                    UpdateCurrentValidCellsPreviews();

                    // Caching the snapped values lets the condition above skip the rebuild on the
                    // next frame when nothing has changed.
                    lastCellCount = currentCellCount;
                    lastFillingStartPoint = snappedStartPoint;
                    lastFillingEndPoint = snappedEndPoint;
                    lastRemoveCells = cellProductionModeData.removeCells;
                }

                // This is reported every frame, even when the list was not rebuilt.
                buildingService.UpdateCellProductionModeData(snappedStartPoint, snappedEndPoint, currentCellCount, validCellPositions);

                // tryToPlace -> place/remove all cells in list
                if (tryToPlace)
                {
                    if (cellProductionModeData.removeCells)
                    {
                        RemoveCurrentValidCells(buildingEntity, buildingWorld, ref cellProductionComponent);
                    }
                    else
                    {
                        PlaceCurrentValidCells(buildingEntity, buildingWorld, ref cellProductionComponent);
                    }

                    // Drag state resets after the attempt, whether or not any cell was accepted.
                    dragging = false;
                    tryToPlace = false;
                    currentMainAxis = -1;
                }
            }
        }

        /// <summary>
        /// Adds worldPos to validCellPositions if it passes the mode's test. In remove mode, the
        /// cell must already be one of the building's cell positions, compared by grid x/y. In
        /// place mode, the candidate must keep the total below maxCells, lie inside the field of
        /// influence if the building has one, and pass the ground check at the footprint-snapped
        /// position.
        /// </summary>
        private void ProcessCellPosition(Vector3 worldPos, int entity, int buildingEntity, EZEcsWorld buildingWorld, int zoneID, ref CellProductionComponent cellProductionComp, ref GridSizeComponent gridSizeComp, ref TransformComponent transformComp)
        {
            if (cellProductionModeData.removeCells)
            {
                var pos = gridService.WorldToCell(worldPos);
                bool cellFound = false;
                for (int j = 0, len = cellProductionComp.cellPositions.Length; j < len; j++)
                {
                    var cellPos = cellProductionComp.cellPositions[j];
                    if (cellPos.x == pos.x && cellPos.y == pos.y)
                    {
                        cellFound = true;
                        break;
                    }
                }
                if (!cellFound)
                    return;
            }
            else
            {
                // For example, with maxCells 10, cellCount 7 and 3 cells already accepted, 7 + 3
                // >= 10 rejects the fourth and every later candidate.
                if (cellProductionComp.cellCount + validCellPositions.Count >= cellProductionComp.maxCells)
                    return;

                if (buildingWorld.HasFieldOfInfluenceComponent(buildingEntity, out FieldOfInfluenceComponent fieldOfInfluenceComp) && IsOutsideFoi(worldPos, fieldOfInfluenceComp))
                    return;

                Vector3 snappedCellPos = gridService.SnapToGridWithFootprint(worldPos, gridSizeComp.cellSize, transformComp._rotation.eulerAngles.y);
                // SetPosition is called on the mode entity's transform before the ground check,
                // which samples the footprint from that transform's position and rotation.
                transformComp.SetPosition(entity, snappedCellPos, EntityManager.ezecsWorld);
                if (!CheckForValidGround(zoneID, buildingWorld.ZoneID, in transformComp, in gridSizeComp, in cellProductionComp))
                    return;
            }
            // The stored position is the unsnapped cell-centre candidate, not the
            // footprint-snapped one.
            validCellPositions.Add(worldPos);
        }

        /// <summary>
        /// Reuses preview instances by index. The first ones are moved to the new cell positions.
        /// Extra cells get new instances with the mode's mesh and highlight colour. Surplus
        /// instances are removed from the end backwards, so RemoveAt never shifts entries still to
        /// be visited.
        /// </summary>
        private void UpdateCurrentValidCellsPreviews()
        {
            int meshIndex = cellProductionModeData.removeCells ? Data.ModIndexAccess.cellRemovalMesh : Data.ModIndexAccess.cellPlacementMesh;
            HighlightingComponent.HighlightingColor highlightCol = (cellProductionModeData.removeCells ? HighlightingComponent.HighlightingColor.Negative_Color : HighlightingComponent.HighlightingColor.Positive_Color);
            for (int i = 0, count = validCellPositions.Count; i < count; i++)
            {
                // Previews sit a quarter unit above the cell position.
                Vector3 cellPos = validCellPositions[i] + (Vector3.up * 0.25f);
                if (i < previewInstances.Count)
                {
                    renderService.UpdateMeshInstanceTRS(previewInstances[i], cellPos, Quaternion.identity, 1);
                }
                else
                {
                    uint instance = renderService.AddMeshInstance(meshIndex, cellPos, Quaternion.identity, 1);
                    renderService.SetInstanceHighlighting(instance, true, highlightCol, 1);
                    previewInstances.Add(instance);
                }
            }

            for (int i = previewInstances.Count - 1; i >= validCellPositions.Count; i--)
            {
                renderService.RemoveMeshInstance(previewInstances[i]);
                previewInstances.RemoveAt(i);
            }
        }

        private void ResetPreviewCells()
        {
            for (int i = 0, count = previewInstances.Count; i < count; i++)
            {
                renderService.RemoveMeshInstance(previewInstances[i]);
            }
            previewInstances.Clear();
        }

        /// <summary>
        /// Each accepted cell is added with the current seed technology's initial ripeness. The
        /// building is flagged for a visuals update only when at least one cell was added, and the
        /// list is cleared afterwards.
        /// </summary>
        private void PlaceCurrentValidCells(int buildingEntity, EZEcsWorld buildingWorld, ref CellProductionComponent cellProductionComp)
        {
            Data.Technology.TechnologySeed seedTechnology = assetService.GetSeedTechnology(cellProductionComp.currentSeedTechnology);
            for (int i = 0, count = validCellPositions.Count; i < count; i++)
            {
                var pos = gridService.WorldToCell(validCellPositions[i]);
                cellProductionComp.AddCell(pos.x, pos.y, seedTechnology.initialRipeness);
            }

            if (validCellPositions.Count > 0)
            {
                buildingWorld.GetOrAddChangedComponent(buildingEntity).MarkAsChanged(ChangedComponent.ChangedFlags.Visuals);
                audioService.PlaySoundUI(VelviRix.Runtime.SoundEffectKeys.ui_menu_clk_o_placebuilding, false);

                // Camera shake follows the game's options setting.
                if (optionsService.GetGameOptions().EnableScreenShake.Value)
                {
                    gameplayCameraService.ShakeCamera(GameplayCameraServiceImpl.Settings.placementShake);
                }
            }
            else if (cellProductionComp.cellCount == cellProductionComp.maxCells)
            {
                // When nothing was accepted, the max-cells message appears only if the building is
                // exactly at its limit. Other empty results stay silent.
                audioService.PlaySoundUI(VelviRix.Runtime.SoundEffectKeys.ui_main_imp_o_placebuildingfail, clip: true);
                uiService.OpenView(CanvasType.Ingame, "OverlayFlyUp", new UIView_OverlayFlyUpData()
                {
                    textColor = UIManager.UISettings.GetColor("negative"),
                    locaKey = LocaText.Get_Build_MaxCellsReached_ID,
                    usePointerWorldPosition = true
                });
            }

            validCellPositions.Clear();
        }

        /// <summary>
        /// Removes each listed cell by its grid coordinates. Unlike placement, this leaves the list
        /// as it is.
        /// </summary>
        private void RemoveCurrentValidCells(int buildingEntity, EZEcsWorld buildingWorld, ref CellProductionComponent cellProductionComp)
        {
            for (int i = 0, count = validCellPositions.Count; i < count; i++)
            {
                var pos = gridService.WorldToCell(validCellPositions[i]);
                cellProductionComp.RemoveCell(pos.x, pos.y);
            }

            if (validCellPositions.Count > 0)
            {
                buildingWorld.GetOrAddChangedComponent(buildingEntity).MarkAsChanged(ChangedComponent.ChangedFlags.Visuals);
            }
        }

        /// <summary>
        /// Pulls a point outside the field of influence back along the line from the centre to just
        /// inside the radius (radius minus 0.001), keeping its height. For example, centre (0,0),
        /// radius 10 and point (20,0) becomes (9.999,0).
        /// </summary>
        private void SnapPositionToFieldOfInfluence(ref Vector3 position, FieldOfInfluenceComponent fieldOfInfluenceComp)
        {
            if (IsOutsideFoi(position, fieldOfInfluenceComp))
            {
                Vector2 dir = (new Vector2(position.x, position.z) - new Vector2(fieldOfInfluenceComp.center.x, fieldOfInfluenceComp.center.z)).normalized * (fieldOfInfluenceComp.radius - 0.001f);
                position.x = fieldOfInfluenceComp.center.x + dir.x;
                position.z = fieldOfInfluenceComp.center.z + dir.y;
            }
        }

        /// <summary>
        /// Distance is measured on the x/z plane only, and a point exactly on the radius counts as
        /// inside.
        /// </summary>
        private bool IsOutsideFoi(Vector3 position, FieldOfInfluenceComponent fieldOfInfluenceComp)
        {
            return Vector2.Distance(new Vector2(position.x, position.z), new Vector2(fieldOfInfluenceComp.center.x, fieldOfInfluenceComp.center.z)) > fieldOfInfluenceComp.radius;
        }

        /// <summary>
        /// Succeeds as soon as any sampled point in the footprint has one of the building's allowed
        /// ground types.
        /// </summary>
        private bool CheckForValidGround(int zoneID, int buildingZoneID, in TransformComponent trans, in GridSizeComponent gridSizeComp, in CellProductionComponent cellProductionComp)
        {
            // The pointer's zone must be valid and equal to the building's own zone. Cells cannot
            // be added across zones.
            if (zoneID < 0 || zoneID != buildingZoneID)
            {
                return false;
            }

            // Check if zone has even been created
            if (zoneService.GetZoneMetaData(zoneID).IsAlive() == false && (zoneOccupationService.IsZoneOccupationModeActive() == false && zoneID != ingameUIService.GetCurrentZoneForHUD().Value))
                return false;

            // Create position array with center point of all required grid cells
            Matrix4x4 trs = Matrix4x4.TRS(trans._position, trans._rotation, Vector3.one);

            int cellDimX = gridSizeComp.cellSize.x;
            int cellDimY = gridSizeComp.cellSize.y;

            // Create scanning area (width) (with slack)
            int valueX = (cellSize * cellDimX) / 2;
            // Integer example: a cellSize of 4 and a footprint 2 cells wide give valueX 4 and
            // limits -2..2, so x samples at -2 and 2. That is one sample per cell, each 2 units in
            // from the edge. A 1-cell footprint gives limits 0..0, a single sample at the centre.
            Vector2Int limitsX = new Vector2Int(-valueX + 2, valueX - 2);

            // Create scanning area (depth) (with slack)
            int valueZ = (cellSize * cellDimY) / 2;
            Vector2Int limitsZ = new Vector2Int(-valueZ + 2, valueZ - 2);

            // Scan for ground (takes some time)
            for (int x = limitsX.x; x <= limitsX.y; x += cellSize)
            {
                for (int z = limitsZ.x; z <= limitsZ.y; z += cellSize)
                {
                    // Sample points are local offsets moved into world space by the transform's
                    // position and rotation, so the sampling grid follows the building's rotation.
                    Vector3 point = trs.MultiplyPoint(new Vector3(x, 0f, z));
                    GroundType groundType = terrainService.GetGroundTypeAtPoint(point);

                    for (int i = 0; i < cellProductionComp.allowedGroundTypes.Length; i++)
                    {
                        if (groundType == cellProductionComp.allowedGroundTypes[i])
                            return true;
                    }
                }
            }

            return false;
        }
    }
}
