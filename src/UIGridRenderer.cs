/*
 * Shows a grid overlay that snaps to the world grid and feeds the cell-info shader with terrain
 * data and ground-type buffers. Show resets the rotation, sizes the grid and checks building mode.
 * Building mode uploads a per-cell ground-requirement buffer and turns on the _IS_BUILDING
 * keyword, and cell-production mode uploads a one-entry buffer instead. Each SetPosition snaps the
 * overlay and pushes the textures, buffers and cell count to the instanced material. The class
 * owns its GraphicsBuffer and releases it before each replacement and when neither mode is active.
 */
using Framework.Services;
using Service.Asset;
using Service.Grid;
using Service.Terrain;
using UnityEngine;
using UnityEngine.UI;
using Service.Building;
using Service.Roads;
using Leopotam.EcsLite;
using System.ComponentModel;

public partial class UIGridRenderer : MonoBehaviour
{
    [InjectService]
    private IGridService gridService;
    [InjectService]
    private ITerrainService terrainService;
    [InjectService]
    private IAssetService assetService;
    [InjectService]
    private IBuildingService buildingService;
    [InjectService]
    private IRoadsService roadsService;

    [SerializeField]
    private RawImage grid;
    [SerializeField]
    [Space]
    private RawImage cellInfo;

    [Space]
    [SerializeField]
    private RectTransform edgesContainer;
    [SerializeField]
    private GameObject pointer;

    public bool IsActive => gameObject.activeSelf;

    
    private int cellSize;
    private Vector2 footprint;

    #region Building
    private bool isBuilding = false;
    /// <summary>
    /// Owned here. It is released and disposed before every new allocation and whenever neither
    /// mode is active.
    /// </summary>
    private GraphicsBuffer buildingGroundRequirementBuffer;
    private BuildingModeData buildingModeData;
    private CellProductionModeData cellProductionModeData;
    private Vector2 buildingCellCount;
    #endregion
    
    private void Awake()
    {
        Framework.Core.GetInstance().InjectServicesFor(this);

        // We want our own material instance, is turned into sharedMaterial in UI Editor.
        Material localGridInfoMaterial = new Material(cellInfo.material);
        cellInfo.material = localGridInfoMaterial;

        
        // The edges start hidden until they are explicitly shown.
        HideEdges();
    }

    public void Setup(int cellSize)
    {
        this.cellSize = cellSize;

        SetRotation(0f);
        // Uses integer division, so cellSize 4 repeats the grid 25 times and cellSize 3 gives 33.
        // A cellSize above 100 gives 0, and 0 throws.
        grid.uvRect = new Rect(Vector2.zero, Vector2.one * (100 / cellSize));

        Hide();
    }

    public void Show(Vector2 footprint)
    {

        SetRotation(0f);

        SetGridSize(footprint);

        TryToShowForBuilding();
        // The pointer is shown only while roads building mode is active at the moment Show runs.
        pointer.SetActive(roadsService.GetBuildingModeActiveObservable().Value);

        gameObject.SetActive(true);
    }

    private void TryToShowForBuilding()
    {
        // Reset first so that, when neither mode applies, the block at the end disables the
        // keyword and frees the buffer.
        isBuilding = false;

        // Building mode takes precedence, and cell-production mode is checked only when building
        // mode is off.
        if(buildingService.GetBuildingModeData(ref buildingModeData))
        {
            EntityDefinition buildingEntityDefinition = assetService.GetEntityDefinition(buildingModeData.buildingDefinitionID);

            // A building without a grid size leaves isBuilding false, which takes the same path as
            // no mode.
            if(buildingEntityDefinition.GetComponent(out Components.GridSizeComponent gridSizeComponent))
            {
                bool hasGroundRequirement = buildingEntityDefinition.GetComponent(out Components.GroundRequirmentComponent gRComp);

                buildingCellCount = gridSizeComponent.cellSize;
                // Holds one int per cell in row-major order: a 3x2 footprint gives 6 entries.
                int length = gridSizeComponent.cellSize.x * gridSizeComponent.cellSize.y;

                if(buildingGroundRequirementBuffer != null)
                {
                    buildingGroundRequirementBuffer.Release();
                    buildingGroundRequirementBuffer.Dispose();
                    buildingGroundRequirementBuffer = null;
                }
                buildingGroundRequirementBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, length, sizeof(int));

                int[] data = new int[length];

                float cellSize = gridService.CellSize();
                // Half the footprint in world units, which turns center-relative point positions
                // into corner-relative ones. For 3x2 cells of size 2, the offset is (3, 0, 2).
                Vector3 offset = new Vector3(buildingCellCount.x * 0.5f * cellSize, 0, buildingCellCount.y * 0.5f * cellSize);

                if(hasGroundRequirement)
                {
                    

                    for(int i = 0; i < data.Length; i++)
                    {
                        // Every cell starts at 255, and only cells hit by a requirement point are
                        // overwritten.
                        data[i] = 255;
                    }

                    for(int i = 0; i < gRComp.points.Length; i++)
                    {
                        Components.GroundRequirmentComponent.LocalGroundPoint gP = gRComp.points[i];

                        Vector3 localCellCoords = gP.pos + offset;

                        // With the example offset, a point at (-1, 0, 0.5) becomes (2, 0, 2.5) and
                        // falls in cell (1, 1), which is index 1*3 + 1 = 4.
                        Vector2Int cellCoords = new Vector2Int((int)(localCellCoords.x / cellSize), (int)(localCellCoords.z / cellSize));
                        // Clamping makes points on or beyond the footprint edge land in the border
                        // cells instead of indexing out of range.
                        cellCoords.x = Mathf.Clamp(cellCoords.x, 0, gridSizeComponent.cellSize.x - 1);
                        cellCoords.y = Mathf.Clamp(cellCoords.y, 0, gridSizeComponent.cellSize.y - 1);
                        // When several points fall in one cell, the last one written wins.
                        data[cellCoords.y * gridSizeComponent.cellSize.x + cellCoords.x] = (int)gP.type;
                    }
                }
                else
                {
                    for(int i = 0; i < data.Length; i++)
                    {
                        // A building without a ground-requirement component fills every cell with
                        // 254 instead.
                        data[i] = 254;
                    }
                }                

                buildingGroundRequirementBuffer.SetData(data);
                buildingCellCount = new Vector2(gridSizeComponent.cellSize.x, gridSizeComponent.cellSize.y);
                cellInfo.materialForRendering.EnableKeyword("_IS_BUILDING");
                isBuilding = true;
            }
        }
        else if(buildingService.GetCellProductionModeData(ref cellProductionModeData))
        {
            Components.CellProductionComponent cellProductionComponent = (EcsWorld.GetPackedWorld(cellProductionModeData.buildingEntity) as Components.EZEcsWorld).GetCellProductionComponent(cellProductionModeData.buildingEntity);

            if(buildingGroundRequirementBuffer != null)
            {
                buildingGroundRequirementBuffer.Release();
                buildingGroundRequirementBuffer.Dispose();
                buildingGroundRequirementBuffer = null;
            }

            // Only the first allowed ground type is uploaded, as one entry for a single 1x1 cell.
            int[] data = new int[1] { (int)cellProductionComponent.allowedGroundTypes[0] };

            buildingGroundRequirementBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, 1, sizeof(int));
            buildingGroundRequirementBuffer.SetData(data);
            cellInfo.materialForRendering.EnableKeyword("_IS_BUILDING");
            buildingCellCount = Vector2.one;
            isBuilding = true;
        }
        
        if(!isBuilding)
        {
            // Turns the keyword off and frees the buffer, so the shader gets no stale requirement
            // data.
            cellInfo.materialForRendering.DisableKeyword("_IS_BUILDING");


            if(buildingGroundRequirementBuffer != null)
            {
                buildingGroundRequirementBuffer.Release();
                buildingGroundRequirementBuffer.Dispose();
                buildingGroundRequirementBuffer = null;
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetPositionAndRotation(Vector3 worldPosition, float rotation)
    {
        SetRotation(rotation);
        SetPosition(worldPosition);
    }

    private void SetRotation(float rotation)
    {
        // Tilting 90 degrees around X lays the UI image flat, and the given rotation turns it
        // around the world Y axis.
        transform.rotation = Quaternion.Euler(new Vector3(90f ,rotation, 0));
    }

    private void UpdateCellInfo()
    {
        if (terrainService != null)
        {
            Service.Terrain.TerrainData data = terrainService.GetTerrainData();

            if (cellInfo.materialForRendering != null)
            {
                // Reads the shared ground-type buffers from IngameUIServiceImpl statics, so they
                // must exist before the first positioning.
                cellInfo.materialForRendering.SetTexture("_TerrainDataTex", data.Datamap);
                cellInfo.materialForRendering.SetBuffer("_MeshIDtoGroundTypeBuffer", Service.IngameUI.IngameUIServiceImpl.meshIDtoGroundTypeBuffer);
                cellInfo.materialForRendering.SetBuffer("_GroundTypeToColorBuffer", Service.IngameUI.IngameUIServiceImpl.groundTypeToColorBuffer);

                if(isBuilding)
                {
                    // Checks the keyword again on each update, so the material state follows
                    // isBuilding.
                    if(!cellInfo.materialForRendering.IsKeywordEnabled("_IS_BUILDING"))
                    {
                        cellInfo.materialForRendering.EnableKeyword("_IS_BUILDING");
                    }
                    cellInfo.materialForRendering.SetBuffer("_BuildingGroundRequirementBuffer", buildingGroundRequirementBuffer);
                    cellInfo.materialForRendering.SetVector("_BuildingCellCount", buildingCellCount);
                }
                else
                {
                    if(cellInfo.materialForRendering.IsKeywordEnabled("_IS_BUILDING"))
                    {
                        cellInfo.materialForRendering.DisableKeyword("_IS_BUILDING");
                    }
                }
            }
        }
    }

    public void SetPosition(Vector3 worldPosition)
    {
        // Snapping uses the current yaw, so the rotation must be set before the position, which is
        // the order SetPositionAndRotation uses.
        Vector3 snappedPosition = gridService.SnapToGridWithFootprint(worldPosition, footprint, transform.rotation.eulerAngles.y);
        transform.position = snappedPosition;

        UpdateCellInfo();
    }

    public void SetPositionWithoutSnapping(Vector3 worldPosition)
    {
        // Skips grid snapping but still pushes the shader data for the new place.
        transform.position = worldPosition;

        UpdateCellInfo();
    }

    public void HideEdges()
    {
        edgesContainer.gameObject.SetActive(false);
    }    
}
