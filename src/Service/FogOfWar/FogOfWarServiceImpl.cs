/*
 * Keeps a 128 by 128 single-channel fog texture on the GPU and updates it with one compute shader
 * of four kernels. Init is dispatched when the texture is created, and FogOfWar is dispatched each
 * Tick with the terrain UVs of all units. The other two kernels apply a zone's mask or a circle.
 * Tick also runs the zone kernel once for each zone a unit enters, flags that zone in its metadata
 * and reports its ID through the observable. InitializeAsync must load the shader before
 * OnNewSession creates the texture and buffer; exit and quit release them.
 */
using Framework.Services;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Service.Data;
using Service.Unit;
using Service.Terrain;
using Service.EntityManager;
using Service.Zone;
using Service.Asset;
using Components;

namespace Service.FogOfWar
{
    public class FogOfWarServiceImpl : IFogOfWarService
    {
        /// <summary>
        /// Set to the zone's ID after each zone removal has been dispatched.
        /// </summary>
        private ObservableData<int> fogOfWarRemovedForZoneId = new ObservableData<int>();
        [InjectService] private IDataService dataService;
        [InjectService] private IUnitService unitService;
        [InjectService] private ITerrainService terrainService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IZoneService zoneService;
        [InjectService] private IAssetService assetService;
        private ServiceData serviceData;
        private ComputeShader fogOfWarCS;
        private int initKernelID;
        private int fogOfWarKernelID;
        private int removeZoneFogOfWarKernelID;
        private int removeCircleFogOfWarKernelID;
        private GraphicsBuffer unitPositionBuffer;
        private const int fogOfWarResolution = 128;
        private int fogOfWarTextureID = Shader.PropertyToID("_FogOfWar");
        private int unitPositionBufferID = Shader.PropertyToID("_UnitPositions");
        private int unitCountID = Shader.PropertyToID("_UnitCount");
        private int fogOfWarTextureSizeID = Shader.PropertyToID("_FogOfWarTextureSize");
        private int zoneMaskTextureID = Shader.PropertyToID("_ZoneMask");
        private int zoneDataID = Shader.PropertyToID("_ZoneData");
        private int circleDataID = Shader.PropertyToID("_CircleData");
        private List<int> allUnits = new List<int>();

        public async Task InitializeAsync()
        {
            fogOfWarCS = Resources.Load<ComputeShader>("Shaders/Compute/FogOfWar");
            initKernelID = fogOfWarCS.FindKernel("Init");
            fogOfWarKernelID = fogOfWarCS.FindKernel("FogOfWar");
            removeZoneFogOfWarKernelID = fogOfWarCS.FindKernel("RemoveZoneFogOfWar");
            removeCircleFogOfWarKernelID = fogOfWarCS.FindKernel("RemoveCircleFogOfWar");
            await Task.Yield();
        }

        public void OnExitSession()
        {
            CleanupRuntimeData();
        }

        /// <summary>
        /// Null checks let exit and quit both call this, even before any session, without releasing
        /// twice.
        /// </summary>
        private void CleanupRuntimeData()
        {
            if (serviceData != null && serviceData.fogOfWarTexture != null)
            {
                serviceData.fogOfWarTexture.Release();
                serviceData.fogOfWarTexture = null;
            }
            if (unitPositionBuffer != null)
            {
                unitPositionBuffer.Release();
                unitPositionBuffer.Dispose();
                unitPositionBuffer = null;
            }
        }

        public void OnNewSession()
        {
            serviceData = dataService.Get<ServiceData>(true);

            // Random write lets the kernels write the texture; bilinear filtering applies when
            // shaders sample it.
            serviceData.fogOfWarTexture = new RenderTexture(fogOfWarResolution, fogOfWarResolution, 0, RenderTextureFormat.R8, 0);
            serviceData.fogOfWarTexture.filterMode = FilterMode.Bilinear;
            serviceData.fogOfWarTexture.enableRandomWrite = true;
            serviceData.fogOfWarTexture.Create();
            fogOfWarCS.SetTexture(initKernelID, fogOfWarTextureID, serviceData.fogOfWarTexture);
            // 128 / 8 gives 16 thread groups per axis, as in every dispatch here.
            fogOfWarCS.Dispatch(initKernelID, serviceData.fogOfWarTexture.width / 8, serviceData.fogOfWarTexture.height / 8, 1);

            // Room for 32 positions of two floats (8 bytes); Tick replaces it when more units
            // exist.
            unitPositionBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, 32, 2 * 4);
            Shader.SetGlobalTexture(fogOfWarTextureID, serviceData.fogOfWarTexture);
        }

        public void OnQuit()
        {
            CleanupRuntimeData();
        }

        /// <summary>
        /// The fog texture is a GPU resource that no save holds (it loads as null): it is made
        /// anew as for a new session.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            OnNewSession();
            serviceData = dataService.Get<ServiceData>(true);
            unitPositionBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, 32, 2 * 4);

            await Task.Yield();
        }

        /// <summary>
        /// The dispatch waits for the zone definition to load, and callers cannot await it. Tick
        /// therefore sets the zone's flag before calling, so a zone is not requested twice.
        /// </summary>
        public async void _RemoveFogOfWarForZone(int zoneID)
        {
            Service.Terrain.TerrainData.ZoneData zone = terrainService.GetTerrainData().zoneData[zoneID];
            ZoneDefinition zoneDefinition = await assetService.GetZoneDefinitionByID(zone.zoneDefID);
            Texture2D zoneMaskTexture = zoneDefinition.textureData[1];

            Vector2 zonePositionUV = terrainService.GetUV(new Vector2(zone.position.x, zone.position.z));
            // The last component is zone size as a fraction of terrain width, e.g. 256 on a 1024
            // wide terrain gives 0.25.
            Vector4 zoneData = new Vector4(zonePositionUV.x, zonePositionUV.y, zone.rotation, zone.size / terrainService.GetTerrainSize().x);

            fogOfWarCS.SetFloat(fogOfWarTextureSizeID, fogOfWarResolution);
            fogOfWarCS.SetVector(zoneDataID, zoneData);
            fogOfWarCS.SetTexture(removeZoneFogOfWarKernelID, zoneMaskTextureID, zoneMaskTexture);
            fogOfWarCS.Dispatch(removeZoneFogOfWarKernelID, serviceData.fogOfWarTexture.width / 8, serviceData.fogOfWarTexture.height / 8, 1);

            // Disposed only after its mask texture has been bound and dispatched.
            zoneDefinition.Dispose();
            fogOfWarRemovedForZoneId.Value = zoneID;
        }

        public void _RemoveFogOfWarForCircle(Vector3 position, float radius, float softness)
        {
            Vector2 xzPosition = terrainService.GetUV(new Vector2(position.x, position.z));
            // Radius relative to terrain width, capped at 1. The shader gets the inverse: a radius
            // of 128 on a 1024 terrain gives 0.125, then 8.
            float scale = Mathf.Min(1.0f, radius / terrainService.GetTerrainSize().x);
            fogOfWarCS.SetFloat(fogOfWarTextureSizeID, fogOfWarResolution);
            fogOfWarCS.SetVector(circleDataID, new Vector4(xzPosition.x, xzPosition.y, 1.0f / scale, softness));
            fogOfWarCS.Dispatch(removeCircleFogOfWarKernelID, serviceData.fogOfWarTexture.width / 8, serviceData.fogOfWarTexture.height / 8, 1);
        }

        public ObservableData<int> GetFogOfWarRemovedObservable()
        {
            return fogOfWarRemovedForZoneId;
        }

        public void Tick()
        {
            // Always set the fog of war texture in case it was changed while the scene was unloaded, e.g. when loading a session.
            Shader.SetGlobalTexture(fogOfWarTextureID, serviceData.fogOfWarTexture);

            EZInterWorld interWorld = entityManagerService.GetInterWorld();

            allUnits.Clear();
            unitService.GetAllUnits(allUnits);

            // With no units nothing is dispatched, though the global texture is still set.
            if (allUnits.Count > 0)
            {
                Vector2[] unitPositions = new Vector2[allUnits.Count];

                for (int i = 0; i < unitPositions.Length; ++i)
                {
                    Vector3 worldPosition = interWorld.GetTransformComponent(allUnits[i])._position;
                    unitPositions[i] = terrainService.GetUV(new Vector2(worldPosition.x, worldPosition.z));

                    // Remove fog of war at the zone the unit is currently in.
                    int zoneID = zoneService.GetZoneAtPosition(worldPosition);
                    // A negative ID means the position lies in no zone.
                    if (zoneID >= 0)
                    {
                        IZoneService.ZoneMetaData metaData = zoneService.GetZoneMetaData(zoneID);
                        if (!metaData.IsFogOfWarRemoved())
                        {
                            metaData.SetFogOfWarRemoved(true);
                            _RemoveFogOfWarForZone(zoneID);
                        }
                    }
                }

                // The buffer grows to the exact unit count and never shrinks. The unit count is
                // passed on its own because the buffer may hold more slots than units.
                if (unitPositionBuffer.count < unitPositions.Length)
                {
                    unitPositionBuffer.Release();
                    unitPositionBuffer.Dispose();
                    unitPositionBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, unitPositions.Length, 2 * 4);
                }

                unitPositionBuffer.SetData(unitPositions);

                fogOfWarCS.SetBuffer(fogOfWarKernelID, unitPositionBufferID, unitPositionBuffer);
                fogOfWarCS.SetInt(unitCountID, allUnits.Count);
                fogOfWarCS.SetTexture(fogOfWarKernelID, fogOfWarTextureID, serviceData.fogOfWarTexture);
                fogOfWarCS.SetFloat(fogOfWarTextureSizeID, fogOfWarResolution);
                fogOfWarCS.Dispatch(fogOfWarKernelID, serviceData.fogOfWarTexture.width / 8, serviceData.fogOfWarTexture.height / 8, 1);
            }
        }

        public RenderTexture GetFogOfWarTexture()
        {
            return serviceData.fogOfWarTexture;
        }
    }
}
