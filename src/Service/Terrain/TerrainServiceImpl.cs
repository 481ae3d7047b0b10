/*
 * Builds and owns the session's terrain. CreateTerrain runs TerrainBuilder, copies its textures
 * and zone/sector data into the persisted TerrainServiceData, and creates a Unity Terrain (for
 * collision), road geometry and a river mesh. CreateDummyTerrain instead makes a flat 8×8 terrain.
 * World XZ positions are mapped to UVs by centring the map on the origin, then heights, normals
 * and per-pixel detail mesh IDs are read from the heightmap and Datamap. Detail mesh IDs live in
 * the Datamap alpha channel; writing one marks its 16×16-pixel ground-type block dirty, and
 * ApplyDetailMeshIDs uploads the texture and recomputes each dirty block's most common ground
 * type. OnNewSession or OnSaveGameLoaded must set serviceData before nearly any other call, and
 * Tick rebinds every terrain texture to the material each frame.
 */
using UnityEngine;
using Service.Asset;
using System;
using System.Threading.Tasks;
using Utils;
using Service.GameplayCamera;
using System.Collections.Generic;
using Service.MapGeneration;
using Data;
using Service.Zone;
using Service.POI;
using Service.Grid;
using Service.Render;
using Components;
using Service.EntityManager;
using Service.GameDirector;
using Service.SessionOptions;
using System.Runtime.CompilerServices;
using Framework.Services;

namespace Service.Terrain
{
    public class TerrainServiceImpl : ITerrainService
    {
        [InjectService]
        Data.IDataService dataService;
        [InjectService]
        IAssetService assetService;
        [InjectService]
        IGameplayCameraService gameplayCameraService;
        [InjectService]
        IMapGenerationService mapGenerationService;
        [InjectService]
        IZoneService zoneService;
        [InjectService]
        IPOIService poiService;
        [InjectService]
        IGridService gridService;
        [InjectService]
        IRenderService renderService;
        [InjectService]
        IEntityManagerService entityManagerService;
        [InjectService]
        IGameDirectorService gameDirectorService;
        [InjectService]
        ISessionOptionsService sessionOptionsService;
        
        /// <summary>
        /// Detail mesh ID written under the trees placed by SpawnInterAreaMediumFluff.
        /// CalculateMeshIDsInBlock maps this ID straight to GroundType.Forest instead of looking it
        /// up in meshIDToGroundType.
        /// </summary>
        public const byte INTERAREA_TREE_MESHID = 153;
        /// <summary>
        /// Side length, in Datamap pixels, of one ground-type block. GetGroundTypeBlockPos and
        /// CreateGroundTypeBlockLookup divide with a hard-coded &gt;&gt; 4, so they rely on this
        /// staying 16.
        /// </summary>
        public const int GROUND_TILE_SIZE = 16;

        /// <summary>
        /// Persisted per-session state from dataService: terrain textures, zone and sector data,
        /// spawned fluff and the ground-type block lookup. Almost every method dereferences it, so
        /// it must be assigned by OnNewSession or OnSaveGameLoaded first.
        /// </summary>
        TerrainServiceData serviceData;

        /// <summary>
        /// Per-frame cache for GetPositionAtPointer. Tick clears the flag, so the pointer raycast
        /// runs at most once between two Ticks however often the position is asked for.
        /// </summary>
        bool hasPointerPositionForThisFrame;
        Vector3 pointerPositionForThisFrame;

        /// <summary>
        /// Unity Terrain built from the heightmap. Its collider is only used for the pointer
        /// raycast; heights returned to callers are always sampled from the heightmap texture
        /// instead.
        /// </summary>
        GameObject unityTerrainRendererGO;
        TerrainCollider unityTerrainCollider;
        Material terrainMaterial;

        GameObject riverMeshGO;

        Texture2D noisemap;

        /// <summary>
        /// Scratch histogram reused by CalculateMeshIDsInBlock, keyed by ground type and cleared at
        /// the start of every block, so block calculations must not run concurrently.
        /// </summary>
        Dictionary<byte, int> alphaCounter = new Dictionary<byte, int>();

        /// <summary>
        /// x holds the height range (max minus min) and y the minimum height. CalculateHeight maps
        /// a normalised heightmap value h to x*h + y; for example, min 10, max 50 and h 0.5 give
        /// 40*0.5 + 10 = 30. It is not stored in serviceData, so only CreateTerrain and
        /// CreateDummyTerrain set it.
        /// </summary>
        Vector4 heightDeltaAndOffset;

        /// <summary>
        /// Lookup indexed by detail mesh ID (the 0–255 value from the Datamap alpha). Only
        /// CreateTerrain assigns it, and ground-type queries and block calculations index into it.
        /// </summary>
        GroundType[] meshIDToGroundType;
        
        TerrainBuilder.Data terrainBuilderData;
        public TerrainBuilder.Data TerrainGenData => terrainBuilderData;

        /// <summary>
        /// Creates the material that CreateTerrain and CreateDummyTerrain assign to the Unity
        /// Terrain. Tick skips all material updates until this has run.
        /// </summary>
        public async Task InitializeAsync()
        {
            terrainMaterial = new Material(Shader.Find("Custom/Terrain"));
            await Task.Yield();
        }
        
        /// <summary>
        /// Order matters: the builder output must exist before SetupTerrainData copies it into
        /// serviceData, and that must happen before GetTerrainData or GetTerrainSize are read
        /// below.
        /// </summary>
        public async Task CreateTerrain(IMapGenerationService.MapGeneratorData mapGenData)
        {
            mapGenerationService.SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps.CreateTerrain);
            
            // Must be set before any ground-type query or block calculation, since those index
            // this array by mesh ID.
            meshIDToGroundType = assetService.GetSettings().environmentFluff.smallDetail.MeshIDToGroundType;
            
            global::Data.SessionOptions sessionOptions = sessionOptionsService.GetSessionOptions();
            
            MapGeneratorSettings mapGenSettings = mapGenerationService.GetSettings();
            terrainBuilderData = await TerrainBuilder.BuildTerrain(assetService, poiService, mapGenSettings, sessionOptions, mapGenData, gameDirectorService);

            noisemap = Resources.Load("Terrain/TerrainNoise") as Texture2D;

            // Height range and offset, used by CalculateHeight and sent to the shader as
            // _DeltaHeightAndOffset.
            heightDeltaAndOffset.x = terrainBuilderData.maxHeight - terrainBuilderData.minHeight;
            heightDeltaAndOffset.y = terrainBuilderData.minHeight;

            SetupTerrainData(mapGenData, terrainBuilderData);

            // Awaited after each heightmap row so the helper gets a chance to yield during the
            // copy.
            TimedYieldHelper breather = new TimedYieldHelper(500L);
            await breather.TryBreathe();

            UnityEngine.TerrainData terrainData = new UnityEngine.TerrainData();
            
            IMapGenerationService.RuntimeSettings runtimeSettings = mapGenData.runtimeSettings;
            Vector2 halfMapOffset = runtimeSettings.GetHalfMapOffset();

            int terrainTextureResolution = runtimeSettings.GetTextureSize().x;
            terrainData.heightmapResolution = terrainTextureResolution;
            terrainData.baseMapResolution = 64;

            Texture2D heightmap = GetTerrainData().heightmap;
            float[,] heights = new float[terrainTextureResolution, terrainTextureResolution];
            for (int y = 0; y < terrainTextureResolution; y++)
            {
                for (int x = 0; x < terrainTextureResolution; x++)
                {
                    // Unity's SetHeights expects the array indexed as [row, column], that is [z,
                    // x], so the pixel coordinates are swapped. For example, pixel column 3, row 7
                    // lands in heights[7, 3]. The red channel is already normalised to 0–1.
                    heights[x, y] = heightmap.GetPixel(y, x).r;
                }
                
                await breather.TryBreathe();
            }

            terrainData.SetHeights(0, 0, heights);
            unityTerrainRendererGO = UnityEngine.Terrain.CreateTerrainGameObject(terrainData);
            
            // Offsets the terrain by minus half the map size, so its centre sits at the world
            // origin, matching GetUV, which adds half the size back.
            unityTerrainRendererGO.transform.position = (-halfMapOffset).ToVector3XZ();
            UnityEngine.Terrain unityTerrain = unityTerrainRendererGO.GetComponent<UnityEngine.Terrain>();
            
            // Lower pixel error means Unity renders the terrain closer to the heightmap. The dummy
            // terrain uses 70 because it is flat.
            unityTerrain.heightmapPixelError = 6f;
            unityTerrain.materialTemplate = terrainMaterial;

            // The X and Z extents come from the map size, and Y scales the normalised heights up
            // to maxHeight.
            unityTerrain.terrainData.size = new Vector3(GetTerrainSize().x, GetTerrainData().maxHeight, GetTerrainSize().y);
            unityTerrainCollider = unityTerrainRendererGO.GetComponent<TerrainCollider>();
            
            mapGenerationService.SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps.BuildRoads);
            // build road mesh
            await RoadBuilder.BuildRoadGeometry(mapGenData.roadsData, mapGenData.transientDataRNG, assetService);

            // build river
            riverMeshGO = new GameObject("Rivers");
            // The river object is raised to the water level, so the river mesh is generated
            // relative to that height.
            riverMeshGO.transform.position = Vector3.up * mapGenSettings.riverSettings.GetWaterLevel();
            MeshFilter riverMeshFilter = riverMeshGO.AddComponent<MeshFilter>();
            MeshRenderer riverMeshRenderer = riverMeshGO.AddComponent<MeshRenderer>();
            
            // The river mesh is generated from the sector DCEL with the configured half width, and
            // the builder is told whether the map data came from a save.
            riverMeshFilter.sharedMesh = RiverBuilder.GenerateRiverMesh(mapGenData.serializationData.sectorData.sectorDCEL, 
                                                                        mapGenSettings.riverSettings.halfWidth,
                                                                        mapGenData.serializationData.WasLoaded);
            riverMeshRenderer.sharedMaterial = Resources.Load("Rivers") as Material;

            // housekeeping
            gridService.SetHalfMapOffset(halfMapOffset);
        }

        /// <summary>
        /// A fresh map has no recorded fluff, so trees are generated and recorded. After a save
        /// load the recorded list is replayed instead, so the same trees reappear.
        /// </summary>
        public async Task SpawnFluff()
        {
            if (serviceData.fluffVisuals == null || serviceData.fluffVisuals.Count == 0)
                SpawnInterAreaMediumFluff();
            else
                Savegame_SpawnInterAreaMediumFluff();

            await Task.Yield();
        }
        
        /// <summary>
        /// Overwrites the shared runtime settings' map size and recomputes their derived values, so
        /// GetHalfMapOffset below reflects the new size.
        /// </summary>
        public async Task CreateDummyTerrain(Vector2 mapSize)
        {
            IMapGenerationService.RuntimeSettings runtimeSettings = mapGenerationService.GetRuntimeSettings();
            runtimeSettings.mapSize = mapSize;
            runtimeSettings.UpdateDerived();
            
            noisemap = Resources.Load("Terrain/TerrainNoise") as Texture2D;
            
            // A zero range and offset make CalculateHeight return 0 everywhere, giving a flat
            // terrain.
            heightDeltaAndOffset.x = 0;
            heightDeltaAndOffset.y = 0;

            SetupDummyTerrainData(runtimeSettings);
            
            UnityEngine.TerrainData terrainData = new UnityEngine.TerrainData();
            terrainData.heightmapResolution = 8;
            terrainData.baseMapResolution = 64;

            // The heightmap is the 8×8 texture created by SetupDummyTerrainData; the same swapped
            // [z, x] copy is used as in CreateTerrain.
            Texture2D heightmap = GetTerrainData().heightmap;
            float[,] heights = new float[8, 8];
            for (int y = 0; y < 8; y++)
            {
                for (int x = 0; x < 8; x++)
                {
                    heights[x, y] = heightmap.GetPixel(y, x).r;
                }
            }
        
            terrainData.SetHeights(0, 0, heights);
            unityTerrainRendererGO = UnityEngine.Terrain.CreateTerrainGameObject(terrainData);
            Vector2 mapOffset = runtimeSettings.GetHalfMapOffset();
            unityTerrainRendererGO.transform.position = new Vector3(-mapOffset.x, 0, -mapOffset.y);
            UnityEngine.Terrain unityTerrain = unityTerrainRendererGO.GetComponent<UnityEngine.Terrain>();
        
            unityTerrain.heightmapPixelError = 70f;
            unityTerrain.materialTemplate = terrainMaterial;

            unityTerrain.terrainData.size = new Vector3(GetTerrainSize().x, GetTerrainData().maxHeight, GetTerrainSize().y);
            unityTerrainCollider = unityTerrainRendererGO.GetComponent<TerrainCollider>();
            gridService.SetHalfMapOffset(runtimeSettings.GetHalfMapOffset());
            
            await Task.Yield();
        }

        /// <summary>
        /// Rebinds every terrain texture and parameter each frame. Once the material exists, this
        /// requires serviceData.terrainData to be set, because it reads its textures
        /// unconditionally.
        /// </summary>
        public void Tick(float deltaTime)
        {
            if (terrainMaterial != null)
            {
                terrainMaterial.SetTexture("_Tex0Array", assetService.TerrainTextures(0));
                terrainMaterial.SetTexture("_Tex1Array", assetService.TerrainTextures(1));

                terrainMaterial.SetTexture("_HeightMap", serviceData.terrainData.heightmap);
                terrainMaterial.SetTexture("_TerrainDataMap", serviceData.terrainData.Datamap);
                terrainMaterial.SetTexture("_MaskMap", serviceData.terrainData.maskmap);
                terrainMaterial.SetTexture("_GroundTypesMap", serviceData.terrainData.groundTypesMap);
                terrainMaterial.SetTexture("_NoiseMap", noisemap);
                terrainMaterial.SetVector("_DeltaHeightAndOffset", heightDeltaAndOffset);
                // Set as a global, so any shader can read the terrain size, not only the terrain
                // material.
                Shader.SetGlobalVector("_TerrainSize", serviceData.terrainData.terrainSize);
                
                terrainMaterial.SetTexture("_GenericTex0Array", assetService.GenericTextures(0));
                terrainMaterial.SetTexture("_GenericTex1Array", assetService.GenericTextures(1));
                terrainMaterial.SetTexture("_GenericTex2Array", assetService.GenericTextures(2));

                GraphicsBuffer mapMeshIDtoTextureIDBuffer = renderService.GetMeshIDtoTextureIDBuffer();
                // The buffer can be null before the render service creates it; binding is skipped
                // in that case and retried on the next Tick.
                if (mapMeshIDtoTextureIDBuffer != null)
                    terrainMaterial.SetBuffer("_DetailMeshIDToTextureBuffer", mapMeshIDtoTextureIDBuffer);
            }

            // Invalidates the pointer cache, so the next GetPositionAtPointer call raycasts again.
            hasPointerPositionForThisFrame = false;
        }
        
        public void OnNewSession()
        {
            serviceData = dataService.Get<TerrainServiceData>(true);
        }

        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<TerrainServiceData>(false);
            await Task.Yield();
        }

        public void OnQuit()
        {
        }
        
        /// <summary>
        /// Casts the camera ray against the terrain collider up to 2000 units. On a miss the
        /// distance stays 0, so the XZ of the ray origin is used. In both cases the height comes
        /// from GetPosition, not from the collider hit.
        /// </summary>
        public Vector3 GetPositionAtPointer()
        {
            if (!hasPointerPositionForThisFrame)
            {
                Ray ray = gameplayCameraService.CreateRayAtPointer();
                float hitDistance = 0;
                if (unityTerrainCollider.Raycast(ray, out RaycastHit hit, 2000))
                {
                    hitDistance = hit.distance;
                }

                Vector3 position = ray.origin + ray.direction * hitDistance;
                pointerPositionForThisFrame = GetPosition(new Vector2(position.x, position.z));
                hasPointerPositionForThisFrame = true;
            }

            return pointerPositionForThisFrame;
        }
        
        /// <summary>
        /// Combines the given XZ with the bilinearly sampled heightmap height.
        /// </summary>
        public Vector3 GetPosition(Vector2 pos2D)
        {
            float height = GetHeight(pos2D);
            return new Vector3(pos2D.x, height, pos2D.y);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Vector2 GetUV(Vector2 pos2D)
        {
            return GetUV(pos2D.x, pos2D.y);
        }
        
        public float GetHeight(Vector2 pos2D)
        {
            Vector2 uv = GetUV(pos2D.x, pos2D.y);
            return CalculateHeight(ref uv);
        }

        /// <summary>
        /// Writes the terrain height at pos.x/pos.z into pos.y in place, leaving X and Z untouched.
        /// </summary>
        public void UpdateHeight(ref Vector3 pos)
        {
            Vector2 uv = GetUV(pos.x, pos.z);
            pos.y = CalculateHeight(ref uv);
        }

        /// <summary>
        /// Samples the heightmap bilinearly at uv and scales the red channel by
        /// heightDeltaAndOffset (range × value + minimum). Because GetUV clamps the UV, positions
        /// outside the map return the height at the nearest edge.
        /// </summary>
        float CalculateHeight(ref Vector2 uv)
        {
            return heightDeltaAndOffset.x * serviceData.terrainData.heightmap.GetPixelBilinear(uv.x, uv.y).r + heightDeltaAndOffset.y;
        }

        public Vector3 GetNormal(Vector2 worldPos2D)
        {
            return GetNormalUV(GetUV(worldPos2D.x, worldPos2D.y));
        }

        /// <summary>
        /// Datamap red and green store the normal's X and Z remapped from [-1, 1] to [0, 1]. Y is
        /// rebuilt from the unit-length condition, assuming the normal points up. For example, r =
        /// g = 0.5 decodes to (0, 1, 0). Sampling is bilinear.
        /// </summary>
        public Vector3 GetNormalUV(Vector2 uv)
        {
            Color normalEncoded = serviceData.terrainData.Datamap.GetPixelBilinear(uv.x, uv.y);

            Vector2 normalDecoded = new Vector2(normalEncoded.r * 2 - 1, normalEncoded.g * 2 - 1);
    
            // Reconstruct Z for Up component
            float z = Mathf.Sqrt(1.0f - Vector2.Dot(normalDecoded, normalDecoded));
    
            return new Vector3(normalDecoded.x, z, normalDecoded.y);
        }
        
        /// <summary>
        /// Faster variant: reads the single nearest Datamap pixel without filtering, at the integer
        /// pixel computed from TERRAIN_TEXTURE_RESOLUTION.
        /// </summary>
        public Vector3 GetNormalFast(Vector2 worldPos2D)
        {
            Vector2Int uv = GetIntUV(worldPos2D.x, worldPos2D.y);
            return GetNormalUVFast(uv.x, uv.y);
        }
        
        public Vector3 GetNormalUVFast(int uvX, int uvY)
        {
            Color normalEncoded = serviceData.terrainData.Datamap.GetPixel(uvX, uvY);

            Vector2 normalDecoded = new Vector2(normalEncoded.r * 2 - 1, normalEncoded.g * 2 - 1);
    
            // Reconstruct Z for Up component
            float z = Mathf.Sqrt(1.0f - Vector2.Dot(normalDecoded, normalDecoded));
    
            return new Vector3(normalDecoded.x, z, normalDecoded.y);
        }

        /// <summary>
        /// Shifts world XZ by half the map size and divides by the size, clamping to [0, 1]. For
        /// example, with a map width of 1024, x = -512 gives 0, x = 0 gives 0.5, and x = 600 gives
        /// 1112/1024, which is clamped to 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        Vector2 GetUV(float worldX, float worldZ)
        {
            Vector4 mapSize = GetTerrainSize();
            Vector2 planePos = new Vector2(worldX + mapSize.x * 0.5f, worldZ + mapSize.y * 0.5f);
            return new Vector2(Mathf.Clamp01(planePos.x / mapSize.x), Mathf.Clamp01(planePos.y / mapSize.y));
        }
        
        /// <summary>
        /// Inverse of GetUV without clamping: uv 0.5 maps to world 0, and uv 0 maps to minus half
        /// the map size.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        Vector2 UV2World(Vector2 uv)
        {
            Vector4 mapSize = GetTerrainSize();
            return new Vector2( (uv.x - 0.5f) * mapSize.x, (uv.y - 0.5f) * mapSize.y);
        }
        
        /// <summary>
        /// Truncates UV × TERRAIN_TEXTURE_RESOLUTION to a pixel index. A clamped UV of exactly 1
        /// yields the resolution itself, one past the last pixel. The setter's bounds check drops
        /// such writes; readers do not check.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        Vector2Int GetIntUV(float worldX, float worldZ)
        {
            Vector2 uv = GetUV(worldX, worldZ);
            return new Vector2Int((int)(uv.x * TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION), (int)(uv.y * TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION));
        }

        public Vector2Int WorldToPixel(Vector2 pos2D)
        {
            Vector2 uv = GetUV(pos2D);
            return new Vector2Int((int)(uv.x * TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION), (int)(uv.y * TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION));
        }

        /// <summary>
        /// Adds 0.5 so the result is the pixel's centre, not its corner. For example, with a
        /// resolution of 1024 and a map width of 2048, pixel 0 gives (0.5/1024 - 0.5) * 2048 =
        /// -1023.
        /// </summary>
        public Vector2 PixelCenterToWorld(int x, int y)
        {
            Vector2 uv = new Vector2(( x+ 0.5f) / TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION, ( y + .5f) / TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION);
            return UV2World(uv);
        }
        
        public TerrainData GetTerrainData()
        {
            return serviceData.terrainData;
        }

        public Vector4 GetTerrainSize()
        {
            return serviceData.terrainData.terrainSize;
        }

        /// <summary>
        /// Packed as (minX, minZ, maxX, maxZ), centred on the origin; SetupTerrainData and
        /// SetupDummyTerrainData fill it.
        /// </summary>
        public Vector4 GetTerrainBounds()
        {
            return serviceData.terrainData.terrainBounds2D;
        }
        
        /// <summary>
        /// Changes only the CPU copy of the Datamap. The change reaches the GPU and the ground-type
        /// blocks only when ApplyDetailMeshIDs runs.
        /// </summary>
        public void SetDetailMeshIDAtPosition(Vector2 pos2D, byte meshID)
        {
            Vector2Int intUV = WorldToPixel(pos2D);
            SetDetailMeshIDAtIntUV(intUV, meshID);
        }
        
        void SetDetailMeshIDAtIntUV(Vector2Int intUV, byte meshID)
        {
            SetDetailMeshIDAtIntUV(intUV.x, intUV.y, meshID);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void SetDetailMeshIDAtIntUV(int x, int y, byte meshID)
        {
            // Pixels outside the Datamap are skipped silently, yet the unlock request below is
            // still made for every call.
            if (x >= 0 && x < TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION && y >= 0 && y < TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION)
            {
                Color oldValue = serviceData.terrainData.Datamap.GetPixel(x, y);
                // The mesh ID is stored as a normalised alpha value, keeping the normal in red and
                // green. GetDetailMeshIDAtIntUV reads it back as alpha × 255.
                oldValue.a = meshID / 255f;
                serviceData.terrainData.Datamap.SetPixel(x, y, oldValue);
                AddDirtyGroundTypeBlock(x, y);
            }
            
            // Requests an unlock of LockType.Terrain on every write, including out-of-range ones,
            // so bulk setters issue one request per pixel.
            entityManagerService.RequestUnlock(LockedEntityComponent.LockType.Terrain);
        }

        /// <summary>
        /// Texture2D.Apply uploads the pending SetPixel changes to the GPU. Passing false leaves
        /// the dirty blocks queued, so a later call can recalculate them all at once.
        /// </summary>
        public void ApplyDetailMeshIDs(bool recalculateDirtyGroundTypeBlocks = true)
        {
            serviceData.terrainData.Datamap.Apply();
            
            if (recalculateDirtyGroundTypeBlocks && serviceData.groundTypeBlockData.dirtyGroundTypeBlock != null)
                FlushDirtyGroundTypeBlocks();
        }

        /// <summary>
        /// Rebuilds the whole block lookup from the current Datamap and starts an empty dirty set.
        /// It creates the block data if none exists. meshIDToGroundType must already be set.
        /// </summary>
        public void RecalculateGroundTypeBlocks()
        {
            if (serviceData.groundTypeBlockData == null)
                serviceData.groundTypeBlockData = new GroundTypeBlockData();
                
            serviceData.groundTypeBlockData.dirtyGroundTypeBlock = new HashSet<CellPosition>();
            serviceData.groundTypeBlockData.groundTypeBlocks = CreateGroundTypeBlockLookup(serviceData.terrainData.Datamap);
        }

        /// <summary>
        /// Only turns dirty tracking on; it expects groundTypeBlockData and its lookup to exist
        /// already, for example from a loaded save.
        /// </summary>
        public void InitializeGroundTypeBlocks()
        {
            serviceData.groundTypeBlockData.dirtyGroundTypeBlock = new HashSet<CellPosition>();
        }

        /// <summary>
        /// Shifting right by 4 divides by 16 for non-negative pixels; for example, pixel (37, 5)
        /// falls in block (2, 0).
        /// </summary>
        CellPosition GetGroundTypeBlockPos(int px, int py)
        {
            return new CellPosition(px >> 4, py >> 4);
        }

        /// <summary>
        /// A null dirty set means tracking is off (before initialisation or after OnExitSession),
        /// so the write is not recorded.
        /// </summary>
        void AddDirtyGroundTypeBlock(int x, int y)
        {
            if (serviceData.groundTypeBlockData.dirtyGroundTypeBlock == null)
                return;
            
            CellPosition pos = GetGroundTypeBlockPos(x, y);
            serviceData.groundTypeBlockData.dirtyGroundTypeBlock.Add(pos);
        }
        
        /// <summary>
        /// The HashSet holds each block once however many of its pixels changed, so every dirty
        /// block is recalculated exactly once, and the set is emptied afterwards.
        /// </summary>
        void FlushDirtyGroundTypeBlocks()
        {
            if (serviceData.groundTypeBlockData.dirtyGroundTypeBlock == null)
                return;
            
            Texture2D texture = serviceData.terrainData.Datamap;
            byte[] alphaValues = serviceData.groundTypeBlockData.groundTypeBlocks;
            
            foreach (CellPosition pos in serviceData.groundTypeBlockData.dirtyGroundTypeBlock)
            {
                CalculateMeshIDsInBlock(texture, alphaValues, pos.x, pos.y);
            }
            serviceData.groundTypeBlockData.dirtyGroundTypeBlock.Clear();
        }
        
        /// <summary>
        /// Repeats GetUV and GetIntUV inline, then divides by the block size and indexes the lookup
        /// row-major. For example, pixel (40, 70) lands in block (2, 4), at index 2 + 4 *
        /// groundTypeBlocksPerLine. The returned value is the block's most common ground type, not
        /// a mesh ID.
        /// </summary>
        public int GetGroundTypeBlockAtPoint(Vector3 position)
        {
            Vector4 mapSize = serviceData.terrainData.terrainSize;
            Vector2 planePos = new Vector2(position.x + mapSize.x * 0.5f, position.z + mapSize.y * 0.5f);
            Vector2 uv = new Vector2(Mathf.Clamp01(planePos.x / mapSize.x), Mathf.Clamp01(planePos.y / mapSize.y));
            
            Vector2Int intUV = new Vector2Int((int)(uv.x * TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION), 
                (int)(uv.y  * TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION));

            int x = intUV.x / GROUND_TILE_SIZE;
            int y = intUV.y / GROUND_TILE_SIZE;
            int index = x + (y * serviceData.groundTypeBlockData.groundTypeBlocksPerLine);
            return serviceData.groundTypeBlockData.groundTypeBlocks[index];
        }

        public byte GetDetailMeshIDAtPosition(Vector2 pos2d)
        {
            return GetDetailMeshIDAtPosition(pos2d.x, pos2d.y);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public byte GetDetailMeshIDAtPosition(float worldX, float worldZ)
        {
            Vector2Int intUV = GetIntUV(worldX, worldZ);
            return GetDetailMeshIDAtIntUV(intUV);
        }
        
        byte GetDetailMeshIDAtIntUV(Vector2Int intUV)
        {
            return GetDetailMeshIDAtIntUV(intUV.x, intUV.y);
        }
        
        /// <summary>
        /// Reads the pixel without a bounds check and truncates alpha × 255 back to a byte.
        /// </summary>
        byte GetDetailMeshIDAtIntUV(int x, int y)
        {
            Color pixel = serviceData.terrainData.Datamap.GetPixel(x, y);
            return (byte)(pixel.a * 255);
        }

        /// <summary>
        /// Splits the texture into 16×16 blocks; for example, a 1024-pixel-wide texture gives 64
        /// blocks per line. groundTypeBlocksPerLine must be stored before CalculateMeshIDsInBlock
        /// runs, because it uses that value for indexing. Pixels past the last full block are
        /// ignored.
        /// </summary>
        byte[] CreateGroundTypeBlockLookup(Texture2D texture)
        {
            int lineLength = texture.width >> 4;
            serviceData.groundTypeBlockData.groundTypeBlocksPerLine = lineLength;
            int columnLength = texture.height >> 4;

            byte[] alphaValues = new byte[lineLength * columnLength];
            Dictionary<int, int> alphaCounter = new Dictionary<int, int>();

            for (int x = 0; x < lineLength; x++)
            {
                for (int y = 0; y < columnLength; y++)
                {
                    alphaCounter.Clear();
                    CalculateMeshIDsInBlock(texture, alphaValues, x, y);
                }
            }

            return alphaValues;
        }

        /// <summary>
        /// Builds a histogram of the ground types of the 256 pixels in block (x, y) and stores the
        /// most frequent one at x + y * groundTypeBlocksPerLine. Only a strictly larger count
        /// replaces the current best, so a tie keeps whichever type the enumeration reaches first.
        /// </summary>
        void CalculateMeshIDsInBlock(Texture2D texture, byte[] alphaValues, int x, int y)
        {
            alphaCounter.Clear();

            for (int pixelX = 0; pixelX < GROUND_TILE_SIZE; pixelX++)
            {
                for (int pixelY = 0; pixelY < GROUND_TILE_SIZE; pixelY++)
                {
                    int meshID = (int)(texture.GetPixel(x * GROUND_TILE_SIZE + pixelX, y * GROUND_TILE_SIZE + pixelY).a * 255);
                    // Tree pixels count as Forest regardless of what meshIDToGroundType holds for
                    // their ID.
                    byte groundType = meshID == INTERAREA_TREE_MESHID ? (byte)GroundType.Forest : (byte)meshIDToGroundType[meshID];
                    if (alphaCounter.ContainsKey(groundType))
                        alphaCounter[groundType]++;
                    else
                        alphaCounter[groundType] = 1;
                }
            }

            // find the most common type in this block
            byte mostCommonType = 0;
            // Starting at 0 guarantees that the first counted type replaces the initial value,
            // because every block contributes 256 counts.
            int mostCommonTypeCount = 0;
            foreach (KeyValuePair<byte, int> pair in alphaCounter)
            {
                if (pair.Value > mostCommonTypeCount)
                {
                    mostCommonType = pair.Key;
                    mostCommonTypeCount = pair.Value;
                }
            }
            
            alphaValues[x + (y * serviceData.groundTypeBlockData.groundTypeBlocksPerLine)] = mostCommonType;
        }
        
        /// <summary>
        /// terrainSize packs the size and its reciprocals; for example, a 2048×1024 map gives
        /// (2048, 1024, 1/2048, 1/1024). terrainBounds2D is the same size centred on the origin.
        /// </summary>
        void SetupTerrainData(IMapGenerationService.MapGeneratorData mapGenData, TerrainBuilder.Data terrainBuilderData)
        {
            serviceData.terrainData = new TerrainData();
            serviceData.terrainData.terrainSize = new Vector4(mapGenData.runtimeSettings.mapSize.x,
                                                              mapGenData.runtimeSettings.mapSize.y,
                                                              1f / mapGenData.runtimeSettings.mapSize.x, 
                                                              1f / mapGenData.runtimeSettings.mapSize.y);

            serviceData.terrainData.terrainBounds2D = new Vector4(
                -serviceData.terrainData.terrainSize.x * 0.5f,
                -serviceData.terrainData.terrainSize.y * 0.5f,
                 serviceData.terrainData.terrainSize.x * 0.5f,
                 serviceData.terrainData.terrainSize.y * 0.5f);
            
            // Copies each sector's zone list, so later changes to the builder's lists do not reach
            // the persisted data.
            serviceData.terrainData.sectorZones = new List<List<int>>();
            for (int i = 0; i < terrainBuilderData.sectorZones.Length; i++)
            {
                List<int> zoneIDsForSector = terrainBuilderData.sectorZones[i];
                serviceData.terrainData.sectorZones.Add(new List<int>(zoneIDsForSector));
            }
            
            int numZones = mapGenData.zones.Length;
            serviceData.terrainData.zoneData = new TerrainData.ZoneData[numZones];
            
            IMapGenerationService.MapGenerationSerializationData.SerializedZoneData[] zoneData = 
                mapGenData.serializationData.zoneData;
            
            // Zone IDs equal their index in mapGenData.zones. halfZoneSize is half the larger side
            // of the serialized bounds; for example, 300×200 bounds give 150.
            for (int i = 0; i < numZones; i++)
            {
                ref Rect bounds = ref zoneData[i].bounds;
                TerrainData.ZoneData td = new TerrainData.ZoneData
                {
                    zoneID = i,
                    halfZoneSize = Mathf.Max(bounds.width, bounds.height) * .5f,
                    center = bounds.center
                };

                Zone z = mapGenData.zones[i];
                td.zoneSize = z.zoneSize;
                td.zoneDefID = z.zoneDefinition.ID;
                td.rotation = z.rotation.eulerAngles.y;
                td.position = z.position;
                // Starts with the large zone size and overrides it for medium and small zones.
                td.size = mapGenerationService.GetSettings().largeZoneSize;
                if (z.zoneSize == ZoneSize.Medium)
                    td.size = mapGenerationService.GetSettings().mediumZoneSize;
                else if (z.zoneSize == ZoneSize.Small)
                    td.size = mapGenerationService.GetSettings().smallZoneSize;


                // Scans every sector without stopping, so if a zone appeared in several sectors
                // the last one would win.
                for (int j = 0; j < serviceData.terrainData.sectorZones.Count; j++)
                {
                    if (serviceData.terrainData.sectorZones[j].Contains(td.zoneID))
                        td.sectorID = j;
                }

                serviceData.terrainData.zoneData[i] = td;
            }
            
            serviceData.terrainData.maxHeight = terrainBuilderData.maxHeight;

            // The builder's normal map becomes the Datamap: red and green hold the normal, and
            // alpha holds the detail mesh IDs written by this service.
            serviceData.terrainData.Datamap = terrainBuilderData.normalMap;
            serviceData.terrainData.Datamap.name = "Terrain_Datamap";
            // World units per Datamap pixel; for example, a 2048-wide map at a resolution of 1024
            // gives 2. RecoverDetailMeshIDs steps through footprints by this amount.
            serviceData.terrainData.datamap_texelSize = serviceData.terrainData.terrainSize.x / TerrainBuilder.TERRAIN_TEXTURE_RESOLUTION;
            
            serviceData.terrainData.heightmap = terrainBuilderData.heightMap;
            serviceData.terrainData.heightmap.name = "Terrain_Heightmap";

            serviceData.terrainData.maskmap = terrainBuilderData.splatMaskMap;
            serviceData.terrainData.maskmap.name = "Terrain_Maskmap";
            // Only textures that are never written per pixel here are compressed. The Datamap
            // stays uncompressed because SetPixel needs an uncompressed format, and the heightmap
            // stays uncompressed for CPU height sampling.
            serviceData.terrainData.maskmap.Compress(true);
            
            serviceData.terrainData.groundTypesMap = terrainBuilderData.groundTypesMap;
            serviceData.terrainData.groundTypesMap.name = "Terrain_GroundTypesMap";
            serviceData.terrainData.groundTypesMap.Compress(true);

            serviceData.terrainData.sectormap = terrainBuilderData.sectorMap;
            serviceData.terrainData.sectormap.name = "Terrain_Sectormap";
            serviceData.terrainData.sectormap.Compress(true);

            serviceData.terrainData.zonemap = terrainBuilderData.zoneMap;
            serviceData.terrainData.zonemap.name = "Terrain_Zonemap";
        }
        
        
        /// <summary>
        /// Writes the backed up detail mesh IDs of a building's footprint back into the terrain
        /// </summary>
        public void RecoverDetailMeshIDs(int newBuildingEntity)
        {
            // The number of samples per axis is the footprint size divided by the texel size. For
            // example, a 3×2-cell footprint with cell size 2 and a texel size of 1 gives 6 × 4 =
            // 24 samples. backupData is consumed row by row in that order, so it must hold at
            // least that many entries.
            float texelSize = GetTerrainData().datamap_texelSize;
            EZEcsWorld world = newBuildingEntity.GetEZEcsWorld();
            ChangeGroundTypeComponent changeGrountTypeComponent = world.GetChangeGroundTypeComponent(newBuildingEntity);
            GridSizeComponent gridSizeComponent = world.GetGridSizeComponent(newBuildingEntity);
            TransformComponent transform = world.GetTransformComponent(newBuildingEntity);
            
            float gridSizeX = gridSizeComponent.cellSize.x;
            float gridSizeY = gridSizeComponent.cellSize.y;
            float totalSizeX = gridService.CellSize() * gridSizeX;
            float totalSizeY = gridService.CellSize() * gridSizeY;
            float halfSizeX = totalSizeX * 0.5f;
            float halfSizeY = totalSizeY * 0.5f;
            
            int pointsInXDirection = (int)(totalSizeX / texelSize);
            int pointsInYDirection = (int)(totalSizeY / texelSize);
            
            int index = 0;
            
            // The building's position and rotation turn local footprint offsets into world
            // positions, so rotated footprints are restored correctly.
            Matrix4x4 tranformMatrix = Matrix4x4.TRS(transform._position, transform._rotation, Vector3.one);
            for (int y = 0; y < pointsInYDirection; y++)
            {
                for (int x = 0; x < pointsInXDirection; x++)
                {
                    // The loop offset moves by one texel per sample from the footprint's corner at
                    // the half size, as GroundplaneSystem wrote the backup.
                    Vector3 pos = tranformMatrix.MultiplyPoint(new Vector3(x * texelSize - halfSizeX, 0, y * texelSize - halfSizeY));
                    SetDetailMeshIDAtPosition(new Vector2(pos.x, pos.z), changeGrountTypeComponent.backupData[index]);
                    CellPosition cellPos = gridService.WorldToCell(pos);
                    // Clears the copied marker for the cell under each sample once its mesh ID has
                    // been written back.
                    gridService.RemoveCellFlag(cellPos.x, cellPos.y, (uint)OutpostCellFlags.DetailMeshIDCopied);
                    index++;
                }
            }

            // A single upload and block recalculation after all writes, instead of one per sample.
            ApplyDetailMeshIDs();
        }

        /// <summary>
        /// One entry per pixel of a CellSize × CellSize pixel square, matching the loops in
        /// GetDetailMeshIDsForCell and SetDetailMeshIDsForCell.
        /// </summary>
        public int GetDetailMeshIDCountPerCell()
        {
            return gridService.CellSize() * gridService.CellSize();
        }

        // copies a specific "grid cell"'s underlying mesh IDs into a byte array
        public byte[] GetDetailMeshIDsForCell(int cellPosX, int cellPosY)
        {
            byte[] meshIDs = new byte[GetDetailMeshIDCountPerCell()];
            
            int gridSizeX = gridService.CellSize();
            int gridSizeY = gridService.CellSize();
            
            Vector3 worldPos = gridService.CellToWorld(new CellPosition(cellPosX, cellPosY));
            // Starts at the pixel under the cell's CellToWorld position and walks CellSize pixels
            // in +x and +y, filling the array row-major (y outer, x inner). Reads are not
            // bounds-checked.
            Vector2Int startIntUV = GetIntUV(worldPos.x, worldPos.z);
            int arrayIndex = 0;
            for (int y = 0; y < gridSizeY; y++)
            {
                for (int x = 0; x < gridSizeX; x++)
                {
                    meshIDs[arrayIndex++] = GetDetailMeshIDAtIntUV(startIntUV.x + x, startIntUV.y + y);
                }
            }

            return meshIDs;
        }
        
        public byte[] GetDetailMeshIDsForCell(Vector3 worldspacePosition)
        {
            CellPosition gridCell = gridService.WorldToCell(worldspacePosition);
            return GetDetailMeshIDsForCell(gridCell.x, gridCell.y);
        }
        
        /// <summary>
        /// Expects meshIDs laid out as GetDetailMeshIDsForCell produces them. Out-of-range pixels
        /// are skipped, and nothing is uploaded until ApplyDetailMeshIDs runs.
        /// </summary>
        public void SetDetailMeshIDsForCell(int cellPosX, int cellPosY, byte[] meshIDs)
        {
            int gridSizeX = gridService.CellSize();
            int gridSizeY = gridService.CellSize();
            
            Vector3 worldPos = gridService.CellToWorld(new CellPosition(cellPosX, cellPosY));
            Vector2Int startIntUV = GetIntUV(worldPos.x, worldPos.z);
            
            for (int y = 0; y < gridSizeY; y++)
            {
                for (int x = 0; x < gridSizeX; x++)
                {
                    SetDetailMeshIDAtIntUV(startIntUV.x + x, startIntUV.y + y, meshIDs[y * gridSizeY + x]);
                }
            }
        }
        
        /// <summary>
        /// startIndex lets several cells share one array; for example, cell k can start at k *
        /// GetDetailMeshIDCountPerCell().
        /// </summary>
        public void SetDetailMeshIDsForCell(int cellPosX, int cellPosY, ref byte[] meshIDs, int startIndex)
        {
            int gridSizeX = gridService.CellSize();
            int gridSizeY = gridService.CellSize();
            
            Vector3 worldPos = gridService.CellToWorld(new CellPosition(cellPosX, cellPosY));
            Vector2Int startIntUV = GetIntUV(worldPos.x, worldPos.z);
            
            for (int y = 0; y < gridSizeY; y++)
            {
                for (int x = 0; x < gridSizeX; x++)
                {
                    SetDetailMeshIDAtIntUV(startIntUV.x + x, startIntUV.y + y, meshIDs[startIndex + y * gridSizeY + x]);
                }
            }
        }

        /// <summary>
        /// Fills the cell's whole pixel square with a single mesh ID; the caller must still call
        /// ApplyDetailMeshIDs.
        /// </summary>
        public void SetDetailMeshIDForCell(int cellPosX, int cellPosY, byte meshID)
        {
            int gridSizeX = gridService.CellSize();
            int gridSizeY = gridService.CellSize();
            
            Vector3 worldPos = gridService.CellToWorld(new CellPosition(cellPosX, cellPosY));
            Vector2Int startIntUV = GetIntUV(worldPos.x, worldPos.z);
            
            for (int y = 0; y < gridSizeY; y++)
            {
                for (int x = 0; x < gridSizeX; x++)
                {
                    SetDetailMeshIDAtIntUV(startIntUV.x + x, startIntUV.y + y, meshID);
                }
            }
        }
        
        /// <summary>
        /// Builds 8×8 linear textures (the last constructor argument disables sRGB) so that Tick
        /// and the sampling methods have something to read.
        /// </summary>
        void SetupDummyTerrainData(IMapGenerationService.RuntimeSettings runtimeSettings)
        {
            serviceData.terrainData = new TerrainData();
            serviceData.terrainData.terrainSize = new Vector4(runtimeSettings.mapSize.x, runtimeSettings.mapSize.y, 1f / runtimeSettings.mapSize.x, 1f / runtimeSettings.mapSize.y);

            serviceData.terrainData.terrainBounds2D = new Vector4(
                -serviceData.terrainData.terrainSize.x * 0.5f,
                -serviceData.terrainData.terrainSize.y * 0.5f,
                serviceData.terrainData.terrainSize.x * 0.5f,
                serviceData.terrainData.terrainSize.y * 0.5f);
            
            serviceData.terrainData.maxHeight = 0;

            Color32[] emptyTexture = new Color32[8 * 8];
            Color32[] normalMapTexture = new Color32[8 * 8];
            for (int i = 0; i < 8 * 8; i++)
            {
                emptyTexture[i] = new Color32(0, 0, 0, 0);
                // 127, 127, 255 decodes to a normal of about (-0.004, 1, -0.004), pointing almost
                // straight up. Alpha 0 sets detail mesh ID 0 everywhere.
                normalMapTexture[i] = new Color32(127, 127, 255, 0);
            }
        
            serviceData.terrainData.Datamap = new Texture2D(8, 8, TextureFormat.RGBA32, false, true);
            serviceData.terrainData.Datamap.SetPixels32(normalMapTexture);
            serviceData.terrainData.Datamap.Apply();
            
            serviceData.terrainData.heightmap = new Texture2D(8, 8, TextureFormat.R8, false, true);
            serviceData.terrainData.heightmap.SetPixels32(emptyTexture);
            serviceData.terrainData.heightmap.Apply();

            serviceData.terrainData.maskmap = new Texture2D(8, 8, TextureFormat.RGBA32, false, true);
            serviceData.terrainData.maskmap.SetPixels32(emptyTexture);
            serviceData.terrainData.maskmap.Apply();
            
            serviceData.terrainData.groundTypesMap = new Texture2D(8, 8, TextureFormat.RGBA32, false, true);
            serviceData.terrainData.groundTypesMap.SetPixels32(emptyTexture);
            serviceData.terrainData.groundTypesMap.Apply();

            serviceData.terrainData.sectormap = new Texture2D(8, 8, TextureFormat.RGBA32, false, true);
            serviceData.terrainData.sectormap.SetPixels32(emptyTexture);
            serviceData.terrainData.sectormap.Apply();

            serviceData.terrainData.zonemap = new Texture2D(8, 8, TextureFormat.RGBA32, false, true);
            serviceData.terrainData.zonemap.SetPixels32(emptyTexture);
            serviceData.terrainData.zonemap.Apply();
        }

        public bool IsPointOverGroundType(Vector3 pos, GroundType groundType)
        {
            return GetGroundTypeAtPoint(pos) == groundType;
        }

        /// <summary>
        /// gets the ground type at the given 3d point
        /// </summary>
        public GroundType GetGroundTypeAtPoint(Vector3 pos)
        {
            // Mesh ID 255 is treated as having no ground type and yields -1, which matches no
            // GroundType in a validity set unless -1 is added to it.
            int meshID = GetDetailMeshIDAtPosition(pos.x, pos.z);
            if (meshID == 255) return (GroundType)(-1);

            return meshIDToGroundType[meshID];
        }

        /// <summary>
        /// returns a boolean value indicating if any of the ground types in the "validGroundTypes" is used on the given point
        /// </summary>
        public bool IsGroundValid(Vector3 pos, HashSet<int> validGroundTypes)
        {
            GroundType groundType = GetGroundTypeAtPoint(pos);
            if (!validGroundTypes.Contains((int)groundType)) return false;

            return true;
        }
        
        /// <summary>
        /// Samples one point per world unit from pos towards +x and +z, excluding the end. For
        /// example, size (2.5, 1) samples x = pos.x, pos.x + 1 and pos.x + 2 at z = pos.z. The
        /// first invalid sample returns false; a zero or negative size samples nothing and returns
        /// true.
        /// </summary>
        public bool IsGroundValid(Vector3 pos, Vector2 size, HashSet<int> validGroundTypes)
        {
            float startZ = pos.z;
            float endZ = pos.z + size.y;
            for (float tmpZ = startZ; tmpZ < endZ; tmpZ++)
            {
                float startX = pos.x;
                float endX = pos.x + size.x;
                for (float tmpX = startX; tmpX < endX; tmpX++)
                {
                    GroundType groundType = GetGroundTypeAtPoint(new Vector3(tmpX, 0, tmpZ));
                    if (!validGroundTypes.Contains((int)groundType))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a random position in the circle with the given [center] and [radius]
        /// The [radius] parameter becomes the upper limit and a random value between [0, radius] is selected
        /// Additionally the resulting point may be subject to requirements
        /// - ground types need to fit into the given set [validGroundTypes]
        /// - the resulting grid cell has to have certain flags set. The cell flags are combined with a comperator [cellFlagComp]
        /// </summary>
        public bool FindRandomPointInRadius(Vector3 center, float radius, out Vector3 result, 
                                            HashSet<int> validGroundTypes,
                                            uint cellFlags = 0, CellFlagComperator cellFlagComp = CellFlagComperator.allSet, 
                                            int trys = 1000, float cellSizeMultiplier = 1f)
        {
            float cellSize = gridService.CellSize() * cellSizeMultiplier;
            
            // The loop runs while trys is non-negative, so it makes trys + 1 attempts (1001 with
            // the default).
            while (trys >= 0)
            {
                // create random inner circle point in the radius range
                Vector2 point = (UnityEngine.Random.insideUnitCircle * radius);

                // round it to the cell grid
                int x = (int)((int)point.x / cellSize);
                // Truncates toward zero before and after dividing, snapping the offset toward the
                // centre. For example, with cell size 2, point (7.9, -5.3) becomes offset (6, -4).
                // The snap is relative to center, not to the world grid.
                int y = (int)((int)point.y / cellSize);
                
                float cellX = x * cellSize;
                float cellY = y * cellSize;
            
                // Keeps center.y until a successful attempt replaces it with the terrain height.
                result = center + new Vector3(cellX, 0, cellY);
                trys--;
                
                if (validGroundTypes != null)
                {
                    // Size (1, 1) makes IsGroundValid check only the single point at result.
                    if (!IsGroundValid(result, new Vector2(1, 1), validGroundTypes)) 
                        continue;
                }

                if (cellFlags != 0)
                {
                    CellPosition pos = gridService.WorldToCell(result);

                    // allSet needs every requested flag, nonSet rejects a cell with any of them,
                    // and someSet needs at least one.
                    switch (cellFlagComp)
                    {
                        case (CellFlagComperator.allSet):
                            if (!gridService.HasCellFlagsAll(pos.x, pos.y, cellFlags)) continue;
                            break;
                        case (CellFlagComperator.nonSet):
                            if (gridService.HasCellFlagsSome(pos.x, pos.y, cellFlags)) continue;
                            break;
                        case (CellFlagComperator.someSet):
                            if (!gridService.HasCellFlagsSome(pos.x, pos.y, cellFlags)) continue;
                            break;
                    }
                }
                
                result.y = GetHeight(new Vector2(result.x, result.z));
                return true;
            }

            // Every attempt failed, so result is the zero vector.
            result = default;
            return false;
        }
        
        /// <summary>
        /// Returns the first found position in the circle with the given [center] and [radius]
        /// The search starts at the lowest x and z corner and proceeds cell by cell
        /// Additionally the resulting point may be subject to requirements
        /// - ground types need to fit into the given set [validGroundTypes]
        /// - the resulting grid cell has to have certain flags set. The cell flags are combined with a comperator [cellFlagComp]
        /// </summary>
        /// <seealso cref="FindRandomPointInRadius"/>
        public bool FindPointInRadius(Vector3 center, float radius, out Vector3 result, 
                                      HashSet<int> validGroundTypes,
                                      uint cellFlags = 0, CellFlagComperator cellFlagComp = CellFlagComperator.allSet, 
                                      float cellSizeMultiplier = 1f)
        {
            // Comparing squared distances avoids a square root per candidate.
            float circlePointDistance = radius * radius;
            int cellSize = (int)(gridService.CellSize() * cellSizeMultiplier);

            // Truncation toward zero snaps the start to a multiple of cellSize. For example,
            // center.x -10, radius 7 and cell size 4 give (int)(-17/4) = -4, so the start is -16.
            float startX = (int)((center.x - radius) / cellSize) * cellSize;
            float startZ = (int)((center.z - radius) / cellSize) * cellSize;

            // Scans x-major and returns the first candidate that passes, so results are biased
            // toward the low-x, low-z side of the circle.
            for (float x = startX, xEnd = center.x + radius; x < xEnd; x += cellSize)
            {
                for (float z = startZ, zEnd = center.z + radius; z < zEnd; z += cellSize)
                {
                    // check cicle point delta
                    Vector3 checkPosition = new Vector3(x, center.y, z);
                    // The candidate keeps center.y, so this distance test is purely horizontal.
                    if ((center - checkPosition).sqrMagnitude > circlePointDistance) continue;
                    
                    // check ground type
                    if (validGroundTypes != null)
                    {
                        if (!IsGroundValid(checkPosition, new Vector2(1, 1), validGroundTypes)) 
                            continue;
                    }

                    if (cellFlags != 0)
                    {
                        CellPosition pos = gridService.WorldToCell(checkPosition);

                        switch (cellFlagComp)
                        {
                            case (CellFlagComperator.allSet):
                                if (!gridService.HasCellFlagsAll(pos.x, pos.y, cellFlags)) continue;
                                break;
                            case (CellFlagComperator.nonSet):
                                if (gridService.HasCellFlagsSome(pos.x, pos.y, cellFlags)) continue;
                                break;
                            case (CellFlagComperator.someSet):
                                if (!gridService.HasCellFlagsSome(pos.x, pos.y, cellFlags)) continue;
                                break;
                        }
                    }
                        
                    checkPosition.y = GetHeight(new Vector2(checkPosition.x, checkPosition.z));
                    result = checkPosition;
                    return true;
                }
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Destroys the session's Unity objects and disposes the terrain data. Nulling the dirty
        /// set stops block tracking, so later detail mesh ID writes are not recorded.
        /// </summary>
        public void OnExitSession()
        {
            GameObject.Destroy(unityTerrainRendererGO);
            serviceData.terrainData.Dispose();
            if (serviceData.groundTypeBlockData != null)
                serviceData.groundTypeBlockData.dirtyGroundTypeBlock = null;

            GameObject.Destroy(riverMeshGO);
        }

        /// <summary>
        /// Registers a render instance and returns a record holding its index together with the
        /// parameters needed to respawn it from a save.
        /// </summary>
        TerrainServiceData.FluffVisuals SpawnFluffVisual(int meshID, Vector3 position, float rotation, float scale)
        {
            uint instanceIndex = renderService.AddMeshInstance(meshID, position, Quaternion.Euler(0f, rotation, 0f), scale);

            return new TerrainServiceData.FluffVisuals(meshID, position, rotation, scale, instanceIndex);
        }

        /// <summary>
        /// Places trees on interArea ground. Candidate positions come from a fixed-seed cellular
        /// noise, so for a given map size they are the same each time; the tree mesh, rotation and
        /// scale use UnityEngine.Random.
        /// </summary>
        void SpawnInterAreaMediumFluff()
        {
            List<int> interAreaTrees = assetService.GetSettings().environmentFluff.intermediateArea.trees;
            if (serviceData.fluffVisuals == null)
                serviceData.fluffVisuals = new List<TerrainServiceData.FluffVisuals>();
            
            FastNoise noise = new FastNoise(1337); // Create a FastNoise object
            noise.SetNoiseType(FastNoise.NoiseType.Cellular);
            noise.SetFrequency(0.005f);
            noise.SetCellularDistanceFunction(FastNoise.CellularDistanceFunction.Euclidean);
            noise.SetCellularReturnType(FastNoise.CellularReturnType.Distance2Add);
            
            Vector4 terrainSize = GetTerrainSize();
            int halfWidthX = (int)(terrainSize.x * 0.5f);
            int halfWidthZ = (int)(terrainSize.y * 0.5f);
            int xStart = -halfWidthX;
            int zStart = -halfWidthZ;
            HashSet<int> validGroundTypes = new HashSet<int>() { (int)GroundType.interArea };
            byte meshID = INTERAREA_TREE_MESHID;
            // Candidates lie on a 22-unit grid, and each is pushed up to 22 × 1.8 = 39.6 units by
            // the noise gradient below.
            int step = 22;
            float distanceModifier = step * 1.8f;
            float noiseScale = 2f;
            
            for (int z = zStart; z < halfWidthZ; z += step)
            {
                for (int x =  xStart; x < halfWidthX; x += step)
                {
                    Vector3 pos = new Vector3(x, 0, z);
                    // noiseScale 2 doubles the sampling frequency for the displacement field.
                    float noiseValueHere = noise.GetCellular(pos.x * noiseScale, pos.z * noiseScale);

                    // The noise value here minus its neighbours at +x and +z points to where the
                    // noise falls. A zero difference normalises to a zero vector, leaving the
                    // candidate where it is.
                    Vector2 gradient = new Vector2(noiseValueHere, noiseValueHere) -
                                       new Vector2(noise.GetCellular((pos.x + 1f) * noiseScale, pos.z * noiseScale),
                                           noise.GetCellular(pos.x * noiseScale, (pos.z + 1) * noiseScale));

                    Vector2 translation = gradient.normalized;

                    pos.x += translation.x * distanceModifier;
                    pos.z += translation.y * distanceModifier;

                    bool validGround = IsGroundValid(pos, validGroundTypes);
                    if (validGround)
                    {
                        // This threshold test samples the noise at the displaced position without
                        // noiseScale, so it thins candidates by a different pattern from the one
                        // that moved them.
                        if (noise.GetCellular(pos.x, pos.z) > 0.7f)
                        {
                            pos = GetPosition(new Vector2(pos.x, pos.z));
                            int id = interAreaTrees[UnityEngine.Random.Range(0, interAreaTrees.Count)];
                            float rot = UnityEngine.Random.Range(0, 360);
                            float scale = UnityEngine.Random.Range(0.7f, 1f);
                            
                            serviceData.fluffVisuals.Add(SpawnFluffVisual(id, pos, rot, scale));
                            CellPosition cellPos = gridService.WorldToCell(pos);
                            // Stamps the tree mesh ID into the tree's cell and the cell to its +x,
                            // so the block lookup counts those pixels as Forest.
                            SetDetailMeshIDForCell(cellPos.x, cellPos.y, meshID);
                            SetDetailMeshIDForCell(cellPos.x + 1, cellPos.y, meshID);
                        }
                    }
                }
            }

            // Uploads all stamps at once and recalculates dirty blocks, if tracking is on.
            ApplyDetailMeshIDs();
        }

        /// <summary>
        /// Re-registers every saved visual with the render service and replaces the list, so the
        /// stored instance indices become this session's indices.
        /// </summary>
        void Savegame_SpawnInterAreaMediumFluff()
        {
            List<TerrainServiceData.FluffVisuals> fluff = new List<TerrainServiceData.FluffVisuals>(serviceData.fluffVisuals.Count);
            for (int i = 0; i < serviceData.fluffVisuals.Count; i++)
            {
                TerrainServiceData.FluffVisuals fluffVisual = serviceData.fluffVisuals[i];
                fluff.Add(SpawnFluffVisual(fluffVisual.meshID, fluffVisual.position, fluffVisual.rotation, fluffVisual.scale));
            }
            
            serviceData.fluffVisuals.Clear();
            serviceData.fluffVisuals = fluff;
        }
    }
}
