/*
 * Runs the in-game minimap. Each tick it feeds terrain textures and ground-type lookup buffers to
 * the minimap material and draws the camera's ground footprint as a four-point outline. World
 * positions become minimap positions by dividing by the terrain size and multiplying by the
 * minimap size. When interactable is set, holding the left button over the minimap moves the
 * camera there. A right click sends the selected units to that point and spawns a success or
 * failure ping. The component also outlines a given zone and keeps one spawned definition in
 * definitionContainer.
 */
using Data;
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Data;
using Service.ECSFilter;
using Service.GameplayCamera;
using Service.Sector;
using Service.Terrain;
using Service.UIData;
using Service.Unit;
using Service.Zone;
using Systems;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils.DCEL;
using DateTime = System.DateTime;

namespace UserInterface
{
    public partial class UIMinimap : UIBaseEZ2, IUITickable, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public RectTransform MinimapViewport { get { return minimapViewport; } }

        [SerializeField] private RectTransform minimapViewport;
        [SerializeField] private RectTransform definitionContainer;
        [SerializeField] private GMImageComponent minimapOutput;
        [SerializeField] private UILineRenderer cameraViewport;
        [SerializeField] private UILineRenderer zoneOutline;
        [SerializeField] private bool showViewport;
        [SerializeField] private bool interactable;

        [SerializeField] private UIButton resetCamera;

        [InjectService] private IGameplayCameraService gameplayCameraService;
        [InjectService] private ITerrainService terrainService;
        [InjectService] private IUnitService unitService;
        [InjectService] private IECSFilterService filterService;
        [InjectService] private IZoneService zoneService;
        [InjectService] private ISectorService sectorService;

        /// <summary>
        /// Resource paths of the ping prefabs for reachable and unreachable targets.
        /// </summary>
        private string singlePingPath = Path.Join("UI", "Elements", "minimap_singlePing");
        private string singlePingFailPath = Path.Join("UI", "Elements", "minimap_singlePingFail");

        private List<UIMinimapItem> currentSinglePings = new List<UIMinimapItem>();
        /// <summary>
        /// Once this many pings exist, the oldest is returned to the spawner before a new one is
        /// added.
        /// </summary>
        private const int MAX_SIMULTANEOUS_PINGS = 5;

        private float currentScale = 1;
        private bool leftClickPressed = false;
        /// <summary>
        /// Horizontal plane through the origin, set in OnInitialize; the viewport corners are found
        /// by raycasting onto it.
        /// </summary>
        private Plane hPlane = default;
        /// <summary>
        /// Shared out value of the corner raycasts. A corner keeps its previous point when its ray
        /// misses the plane.
        /// </summary>
        private float distance = default;
        Vector3 bottomLeft = default;
        Vector3 topLeft = default;
        Vector3 topRight = default;
        Vector3 bottomRight = default;

        private UIDef_Minimap_Base currentDefinition;

        private MinimapShaderData minimapShaderData = new MinimapShaderData();

        public float CurrentScale { get { return currentScale; } }

        private Vector3 normalizeValueVector = Vector3.zero;
        private Vector2 normalizeValueVector2D = Vector2.zero;

        private Vector2 MapExtents
        {
            get
            {
                return terrainService.GetTerrainSize();
            }
        }

        /// <summary>
        /// Reciprocal terrain size in x and z with y zeroed, so scaling a world position drops its
        /// height. It is computed on the first read that yields a nonzero vector and kept for this
        /// component's lifetime.
        /// </summary>
        public Vector3 NormalizeValueVector
        {
            get
            {
                if (normalizeValueVector == Vector3.zero)
                {
                    normalizeValueVector = new Vector3(1f / MapExtents.x, 0, 1f / MapExtents.y);
                }
                return normalizeValueVector;
            }
        }

        public Vector2 NormalizeValueVector2D
        {
            get
            {
                if (normalizeValueVector2D == Vector2.zero)
                {
                    normalizeValueVector2D = new Vector2(1f / MapExtents.x, 1f / MapExtents.y);
                }
                return normalizeValueVector2D;
            }
        }

        /// <summary>
        /// Screen fraction used for the top edge of the footprint. InverseLerp clamps camera tilt
        /// to 0 to 45 and maps it to 0 to 1. A tilt of 22.5 gives 0.5, and tilts of 45 or more use
        /// the full screen height.
        /// </summary>
        private float ScreenTop => Mathf.InverseLerp(0, 45f, gameplayCameraService.GetCurrentCameraTilt());

        /// <summary>
        /// Ray from the main camera through a screen point given as fractions of screen width and
        /// height.
        /// </summary>
        private Ray ScreenCorner(float x, float y)
        {
            return Camera.main.ScreenPointToRay(new Vector3(Screen.width * x, Screen.height * y));
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The ground plane and shader data are prepared once here; the shader buffers are
            // released in OnDestroy, not OnDisable.
            hPlane = new Plane(Vector3.up, Vector3.zero);
            minimapShaderData.Setup();

            if (resetCamera != null)
            {
                resetCamera.SetClickCallback(ResetCamera);
                resetCamera.SetTooltipData(new TooltipData(resetCamera.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData() { locaHash = 703940799 }));
            }
        }

        private void ResetCamera()
        {
            gameplayCameraService.SetCameraDollyRotation(0);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        /// <summary>
        /// Returns every active ping to the spawner and empties the list, so the next enable starts
        /// with none.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            if (currentSinglePings != null)
            {
                UISpawner<UIMinimapItem>.ReturnCollection(ref currentSinglePings);
                currentSinglePings.Clear();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            minimapShaderData.Dispose();
        }

        private void UpdateMinimapMaterial()
        {
            minimapShaderData.SetDataForMaterial(minimapOutput.materialForRendering);
        }

        private bool ShowViewport()
        {
            return showViewport;
        }

        /// <summary>
        /// The material is refreshed every tick, whether or not the viewport is shown. The corners
        /// are handed to the line renderer in the order top right, bottom right, bottom left, top
        /// left.
        /// </summary>
        public void Tick(float unscaledDeltaTime)
        {
            UpdateMinimapMaterial();

            if (ShowViewport())
            {
                if (hPlane.Raycast(ScreenCorner(0, ScreenTop), out distance))
                {
                    topLeft = ScreenCorner(0, ScreenTop).GetPoint(distance);
                }

                if (hPlane.Raycast(ScreenCorner(1, ScreenTop), out distance))
                {
                    topRight = ScreenCorner(1, ScreenTop).GetPoint(distance);
                }

                if (hPlane.Raycast(ScreenCorner(0, 0), out distance))
                {
                    bottomLeft = ScreenCorner(0, 0).GetPoint(distance);
                }

                if (hPlane.Raycast(ScreenCorner(1, 0), out distance))
                {
                    bottomRight = ScreenCorner(1, 0).GetPoint(distance);
                }

                Vector2[] points = new Vector2[4];

                points[0] = CreateMinimapPositionFromWorldPoint(topRight);
                points[1] = CreateMinimapPositionFromWorldPoint(bottomRight);
                points[2] = CreateMinimapPositionFromWorldPoint(bottomLeft);
                points[3] = CreateMinimapPositionFromWorldPoint(topLeft);

                cameraViewport.Points = points;
                cameraViewport.enabled = true;

                if (interactable)
                {
                    PointerEventData pointerEvent = UIManager.Instance.GetCurrentPointerEventData();
                    // Dragging acts only while the left button is held and the pointer is inside
                    // minimapViewport as seen by the UI camera. OnPointerDown and OnPointerUp set
                    // and clear that flag.
                    if (leftClickPressed == true && RectTransformUtility.RectangleContainsScreenPoint(minimapViewport, pointerEvent.position, UIManager.UICamera))
                    {
                        Vector3 worldPos = MinimapPointerPositionToWorldPosition(pointerEvent.position);
                        Vector2 currentCamPos = new Vector2(gameplayCameraService.GetCurrentCameraDollyPosition().x, gameplayCameraService.GetCurrentCameraDollyPosition().z);
                        // Moves under 5 world units in x and z are ignored. Otherwise the dolly
                        // jumps to the point and stops following any entity.
                        if (Vector2.Distance(new Vector2(worldPos.x, worldPos.z), currentCamPos) > 5)
                        {
                            gameplayCameraService.SetCameraDollyPosition(worldPos);
                            gameplayCameraService.StopFollowEntity();
                        }
                    }
                }
            }
            else
            {
                cameraViewport.enabled = false;
            }
        }

        /// <summary>
        /// Example: with a 2048 x 2048 terrain and a 256 x 256 minimap, world (1024, 30, 512)
        /// normalizes to x 0.5 and z 0.25 and lands at (128, 64). The height of 30 has no effect.
        /// </summary>
        private Vector2 CreateMinimapPositionFromWorldPoint(in Vector3 worldPosition)
        {
            Vector3 normalizedPosition = Vector3.Scale(worldPosition, NormalizeValueVector);

            return new Vector2(MinimapSize.x * normalizedPosition.x, MinimapSize.y * normalizedPosition.z);
        }

        /// <summary>
        /// Scales both components of a 2D point the same way the 3D overload scales x and z.
        /// </summary>
        private Vector2 CreateMinimapPositionFromWorldPoint(in Vector2 worldPosition)
        {
            Vector2 normalizedPosition = Vector2.Scale(worldPosition, NormalizeValueVector2D);

            return Vector2.Scale(MinimapSize, normalizedPosition);
        }

        /// <summary>
        /// -1 means no outline is shown; the id lets repeated calls for the same zone skip
        /// rebuilding its points.
        /// </summary>
        private int currentOutlinedZoneID = -1;
        /// <summary>
        /// Shows the outline only once the zone's fog of war is removed, and hides it otherwise.
        /// Points are rebuilt only when the zone differs from the one shown. The color is refreshed
        /// on every call: the zone color when the player occupies it, grey otherwise.
        /// </summary>
        public void ShowOutlineForZone(int zoneID)
        {
            IZoneService.ZoneMetaData zoneMetaData = zoneService.GetZoneMetaData(zoneID);

            if (zoneMetaData.IsFogOfWarRemoved())
            {
                if (zoneID != currentOutlinedZoneID)
                {
                    List<Vertex> vertices = zoneMetaData.zoneOutline.vertices;

                    // One extra slot repeats the first vertex so the outline closes; a zone with
                    // three vertices yields four points.
                    Vector2[] vertexArray = new Vector2[vertices.Count + 1];
                    for (int i = 0, cnt = vertices.Count; i < cnt; i++)
                    {
                        vertexArray[i] = CreateMinimapPositionFromWorldPoint(vertices[i].position);
                    }

                    vertexArray[vertexArray.Length - 1] = vertexArray[0];

                    zoneOutline.Points = vertexArray;
                    zoneOutline.enabled = true;
                    currentOutlinedZoneID = zoneID;
                }

                zoneOutline.color = zoneMetaData.IsZoneOccupiedByPlayer() ? zoneMetaData.Color : Color.grey;

                return;
            }

            HideZoneOutline();
        }

        public void HideZoneOutline()
        {
            zoneOutline.enabled = false;
            currentOutlinedZoneID = -1;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                leftClickPressed = true;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                leftClickPressed = false;
            }
        }

        /// <summary>
        /// Acts on right clicks only, and only when interzone units are selected. Units are moved
        /// to the clicked point even when it is unreachable; reachability only picks the fail ping.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                EcsFilter<FilterTransformComponent> selectedUnitsFilter = filterService.GetInterzoneSelectedUnitsFilter();

                if (selectedUnitsFilter.GetEntitiesCount() > 0)
                {
                    Vector3 worldPosition = MinimapPointerPositionToWorldPosition(eventData.position);

                    bool isUnreachablePos = !IsWorldPositionReachable(worldPosition);

                    // With five pings already shown, the oldest at index 0 is returned and removed
                    // before the new one is added, so at most five remain.
                    if (currentSinglePings.Count >= MAX_SIMULTANEOUS_PINGS)
                    {
                        UISpawner<UIMinimapItem>.ReturnUI(currentSinglePings[0]);
                        currentSinglePings.RemoveAt(0);
                    }

                    UIMinimapItem currentSinglePing;

                    if (isUnreachablePos)
                    {
                        currentSinglePing = UISpawner<UIMinimapItem>.SpawnUI(singlePingFailPath, definitionContainer);
                    }
                    else
                    {
                        currentSinglePing = UISpawner<UIMinimapItem>.SpawnUI(singlePingPath, definitionContainer);
                    }

                    currentSinglePings.Add(currentSinglePing);

                    currentSinglePing.Setup(worldPosition, true);

                    unitService.MoveAndDistributeUnits(worldPosition, selectedUnitsFilter);
                }
            }
        }

        /// <summary>
        /// A position is reachable when its sector is among the sectors the sector service reports
        /// as occupied by the player.
        /// </summary>
        private bool IsWorldPositionReachable(Vector3 worldPos)
        {
            int sectorIndex = sectorService.GetSectorAtPosition(worldPos);

            return sectorService.GetSectorsOccupiedByPlayer(true, true).Contains(sectorIndex);
        }

        public UIDef_Minimap_Base CurrentDefinition { get { return currentDefinition; } }
        /// <summary>
        /// Keeps the newly spawned definition as currentDefinition and also returns it typed.
        /// </summary>
        public T SpawnDefinition<T>(object data = null) where T : UIDef_Minimap_Base
        {
            T _currentDefinition = UIDefinitionSpawner.SpawnDefinition<T>(definitionContainer, data);
            currentDefinition = _currentDefinition;
            return _currentDefinition;
        }

        /// <summary>
        /// Despawns through the container and clears the reference, so CurrentDefinition returns
        /// null.
        /// </summary>
        public void ResetDefinition()
        {
            UIDefinitionSpawner.DespawnDefinition(definitionContainer);
            currentDefinition = null;
        }

        /// <summary>
        /// Owns the GPU buffers and shader property ids the minimap material reads. Setup must run
        /// before SetDataForMaterial, and Dispose releases the buffers.
        /// </summary>
        private class MinimapShaderData : IDisposable
        {
            [InjectService] private Service.Asset.IAssetService assetService;
            [InjectService] private IUIDataService uiDataService;
            [InjectService] private ITerrainService terrainService;

            public Int32 _HeightMap;
            public Int32 _TerrainDataMap;
            public Int32 _MaskMap;
            public Int32 _MeshIDToGroundTypeBuffer;
            public Int32 _GroundTypeToColorBuffer;

            public GraphicsBuffer meshIDtoGroundTypeBuffer;
            public GraphicsBuffer groundTypeToColorBuffer;

            private bool isSetup = false;

            /// <summary>
            /// Repeated calls return early. Services are injected into this object here, before the
            /// asset and UI data services are used below.
            /// </summary>
            public void Setup()
            {
                if (isSetup)
                {
                    return;
                }

                isSetup = true;

                Framework.Core.GetInstance().InjectServicesFor(this, true);

                _HeightMap = Shader.PropertyToID("_HeightMap");
                _TerrainDataMap = Shader.PropertyToID("_TerrainDataMap");
                _MaskMap = Shader.PropertyToID("_MaskMap");
                _MeshIDToGroundTypeBuffer = Shader.PropertyToID("_MeshIDToGroundTypeBuffer");
                _GroundTypeToColorBuffer = Shader.PropertyToID("_GroundTypeToColorBuffer");

                // Copied into an int buffer with one entry per mesh id, holding each ground type's
                // enum value.
                GroundType[] meshIDToGroundType = assetService.GetSettings().environmentFluff.smallDetail.MeshIDToGroundType;

                // convert the enum array into int array to be fed into buffer
                int[] meshIDToGroundTypeInt = new int[meshIDToGroundType.Length];
                for (int i = 0; i < meshIDToGroundType.Length; i++)
                {
                    meshIDToGroundTypeInt[i] = (int)meshIDToGroundType[i];
                }

                meshIDtoGroundTypeBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, meshIDToGroundTypeInt.Length, 4);  // testure with size of # of meshIDs, 4 bytes enough to store a Int32
                meshIDtoGroundTypeBuffer.SetData(meshIDToGroundTypeInt);

                // Table indexed by ground type enum value, so every GroundType value must be below
                // 255; slots never written stay zero. Colors from the UI data service are written
                // first, and the fixed entries below overwrite the listed types.
                Vector4[] groundTypeToColors = new Vector4[255];

                foreach (GroundType groundType in (GroundType[])Enum.GetValues(typeof(GroundType)))
                {
                    if (groundType != GroundType.count)
                    {
                        Color color = uiDataService.GetGroundTypeUIDataPack(groundType).color;
                        groundTypeToColors[(int)groundType] = new Vector4(color.r, color.g, color.b, color.a);
                    }
                }

                // IMPORTANT: these fixed indicies should match with enum
                groundTypeToColors[(int)GroundType.Cliffs] = new Vector4(0.7176471f, 0.46666667f, 0.050980393f, 0.25f);
                groundTypeToColors[(int)GroundType.Forest] = new Vector4(0.43137255f, 0.2509804f, 0.25490198f, 0.75f);
                groundTypeToColors[(int)GroundType.Grass] = new Vector4(0.34509805f, 0.5411765f, 0.22745098f, 0.75f);
                groundTypeToColors[(int)GroundType.OpenGrass] = new Vector4(0.34509805f, 0.5411765f, 0.22745098f, 0.75f);
                groundTypeToColors[(int)GroundType.RockyGround] = new Vector4(0.34509805f, 0.5411765f, 0.22745098f, 0.75f);
                groundTypeToColors[(int)GroundType.ShallowWater] = new Vector4(0.62352943f, 0.6117647f, 0.49411765f, 0.5f);
                groundTypeToColors[(int)GroundType.River] = new Vector4(0.40784314f, 0.67058825f, 0.9137255f, 1);
                groundTypeToColors[(int)GroundType.None] = new Vector4(0f, 0f, 0f, 0f);
                groundTypeToColors[(int)GroundType.Sand] = new Vector4(0.72156864f, 0.69411767f, 0.41960785f, 0.25f);
                groundTypeToColors[(int)GroundType.PackedSand] = new Vector4(0.41960785f, 0.40784314f, 0.27058825f, 0.25f);

                groundTypeToColors[(int)GroundType.PlayerStartingZoneDirt] = new Vector4(0.23529412f, 0.17254902f, 0.08235294f, 0.05f);
                groundTypeToColors[(int)GroundType.PlayerCamp_StoneBrick] = new Vector4(0.3372549f, 0.3137255f, 0.2901961f, 0.15f);
                groundTypeToColors[(int)GroundType.PlayerCamp_Stonebrick] = new Vector4(0.5294118f, 0.49411765f, 0.45882353f, 0.15f);
                groundTypeToColors[(int)GroundType.PlayerCamp_Dirt] = new Vector4(0.27450982f, 0.21176471f, 0.12156863f, 0.05f);
                groundTypeToColors[(int)GroundType.PlayerCamp_Rugs] = new Vector4(0f, 0f, 0f, 0f);
                groundTypeToColors[(int)GroundType.PlayerCamp_Parquet] = new Vector4(0f, 0f, 0f, 0f);
                groundTypeToColors[(int)GroundType.PlayerCamp_StoneFloorwork] = new Vector4(0f, 0f, 0f, 0f);
                groundTypeToColors[(int)GroundType.PlayerCamp_Paving] = new Vector4(0.16470589f, 0.34117648f, 0.21176471f, 1f);

                groundTypeToColorBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, groundTypeToColors.Length, 4 * 4); // 16 bytes enough to store a Vector4 assuming floats
                groundTypeToColorBuffer.SetData(groundTypeToColors);
            }

            /// <summary>
            /// Binds the three textures and both buffers only when terrain data exists; otherwise
            /// the material keeps its current bindings.
            /// </summary>
            public void SetDataForMaterial(Material material)
            {
                Service.Terrain.TerrainData terrainData = terrainService.GetTerrainData();

                if (terrainData != null)
                {
                    material.SetTexture(_HeightMap, terrainData.heightmap);
                    material.SetTexture(_TerrainDataMap, terrainData.Datamap);
                    material.SetTexture(_MaskMap, terrainData.maskmap);
                    material.SetBuffer(_MeshIDToGroundTypeBuffer, meshIDtoGroundTypeBuffer);
                    material.SetBuffer(_GroundTypeToColorBuffer, groundTypeToColorBuffer);
                }
            }

            /// <summary>
            /// Each buffer is released and disposed only if Setup created it.
            /// </summary>
            public void Dispose()
            {
                if (meshIDtoGroundTypeBuffer != null)
                {
                    meshIDtoGroundTypeBuffer.Release();
                    meshIDtoGroundTypeBuffer.Dispose();
                }

                if (groundTypeToColorBuffer != null)
                {
                    groundTypeToColorBuffer.Release();
                    groundTypeToColorBuffer.Dispose();
                }
            }
        }
    }
}
