/*
 * Generates and edits four terrain maps on the GPU: height, normal, splat and ground types. Each
 * map is built in 512-pixel tiles by dispatching kernels of one compute shader. Build creates all
 * four textures from scratch. For each tile it runs the init, intermediate-area, river and normal
 * kernels, then stamps every zone's heightmap and textures. BuildRuinSetLocations and
 * AlignTerrainToRoads take an existing Result and overwrite it tile by tile. Every pass repeats
 * one cycle per tile: rent four random-write render textures, set shader parameters, dispatch,
 * copy each render texture into its Texture2D with ReadPixels and Apply, release, then yield.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using UnityEngine.Rendering;

using Framework;
using Framework.Services;

using Service.Asset;
using Service.POI;

using Utils.DCEL;

using Debug = UnityEngine.Debug;

namespace Service.Terrain {
/// Build the ingame Terrain with the help of GPUCompute
public class GPUBuilder { 
	
	/// <summary>
	/// Filled by InjectServicesFor in the constructor; supplies the zone definitions and ruin sets
	/// that the passes stamp.
	/// </summary>
	[InjectService]
	IAssetService assetService = default;

    /// <summary>
    /// Edge length in pixels of one processed tile. Copy destinations use TILE_SIZE, but the
    /// temporary render texture sizes and the tileOffset values are written as the literal 512,
    /// which equals this value.
    /// </summary>
    const int TILE_SIZE = 512;

    CommandBuffer cBuffer;

    /// <summary>
    /// Loaded from Resources in the constructor; every kernel index below belongs to this shader.
    /// </summary>
    ComputeShader csTerrainBuilder;
    /// <summary>
    /// Kernel indices resolved by name with FindKernel in the constructor and then passed to
    /// SetTexture, SetBuffer and Dispatch.
    /// </summary>
    int initKernel;
    int createIntermediateAreaKernel;
    int createRiversKernel;
    int createNormalsKernel;
    int placeZoneKernel;
    int placeInterZoneKernel;
    int initRuinSetKernel;
    int flattenAreaKernel;
    int alignTerrainToRoadsKernel;

    /// <summary>
    /// Cached shader property IDs. The "in" maps are textures a kernel reads, and the "out" maps
    /// are the tile render textures it writes; SetupOutputmapsForKernel binds all four out maps.
    /// </summary>
    int inputHeightmapID = Shader.PropertyToID("inHeightmap");
    int inputNormalmapID = Shader.PropertyToID("inNormalmap");
    int inputSplatmapID = Shader.PropertyToID("inSplatmap");
    int inputResourcemapID = Shader.PropertyToID("inResourcemap");
    int outputHeightmapID = Shader.PropertyToID("outHeightmap");
    int outputNormalmapID = Shader.PropertyToID("outNormalmap");
    int outputSplatmapID = Shader.PropertyToID("outSplatmap");
    int outputResourcesID = Shader.PropertyToID("outResourcemap");

    /// <summary>
    /// These values are set with SetVector, SetFloat or SetInt, which take no kernel index. Each
    /// value stays in effect for every later dispatch until it is set again, so a pass must set
    /// them before its Dispatch calls.
    /// </summary>
    int tileOffsetID = Shader.PropertyToID("tileOffset");
    int outputTextureSizeID = Shader.PropertyToID("outputTextureSize");
    int positionID = Shader.PropertyToID("zonePosition");
    int scaleID = Shader.PropertyToID("zoneScale");
    int rotationID = Shader.PropertyToID("zoneRotation");
    int hasResourceID = Shader.PropertyToID("zoneHasResource");
    int zonePlayableAreaHeight = Shader.PropertyToID("zonePlayableAreaHeight");
    int riverDepthID = Shader.PropertyToID("riverDepth");
    int maxHeightID = Shader.PropertyToID("maxHeight");
    int riverPointsID = Shader.PropertyToID("riverPoints");
    int riverPointCountID = Shader.PropertyToID("riverPointCount");
    int riverSizeID = Shader.PropertyToID("riverHalfWidth");
    int zoneHeightScaleID = Shader.PropertyToID("zoneHeightScale");
    
    int ruinSetDataID = Shader.PropertyToID("ruinSetData");
    
    int roadPointsID = Shader.PropertyToID("roadPoints");
    int roadPointCountID = Shader.PropertyToID("roadPointCount");
    int roadHalfWidthID = Shader.PropertyToID("roadHalfWidth");

    /// Struct containing all the data describing a zone placement
    public struct ZoneData {
    	/// Possible types of soil that can exist in a zone
        public struct SoilData {
	        [Tooltip("Type of soil this area represents")]
	        public EZ2EnumPool.SoilType soilType;

            public SoilData ( EZ2EnumPool.SoilType soilType) {
    	        this.soilType = soilType;
    	    } 
        }
    	/// <summary>
    	/// Looked up through GetZoneDefinitionByID to fetch the heightmap and textureData that get
    	/// stamped.
    	/// </summary>
    	[Tooltip("Zone Definition ID")]
        public int zoneDefID;
        /// <summary>
        /// World XZ position measured from the map centre. Passes map it to UV with (position +
        /// mapSize / 2) / mapSize, so (0,0) lands at UV (0.5, 0.5).
        /// </summary>
        [Tooltip("Zone position in worldspace")]
        public Vector2 position;
        /// <summary>
        /// Divided by mapSize.x to get the UV scale; for example 256 on a 2048 map gives 0.125.
        /// </summary>
        [Tooltip("Worldspace zone size")]
        public float size;
	    /// <summary>
	    /// Sent as zoneHeightScale only by BuildRuinSetLocations; Build does not read it.
	    /// </summary>
	    [Tooltip("Height rescale. Only used for 'zones' placed in intermediate area ")]
        public float heightFactor;
        [Tooltip("Zone rotation in degrees")]
        public float rotation;
	    /// <summary>
	    /// Indexed in parallel with the zone definition's soilAreas polygons: entry o supplies the
	    /// soil type for pixels inside polygon o. Null makes Build use the definition's own
	    /// resource texture as the mask.
	    /// </summary>
	    public SoilData[] soil;

        /// <summary>
        /// The three resource flags are packed into zoneHasResource as (scrap, forest, water, 0),
        /// each 1 or 0.
        /// </summary>
        [Tooltip("Zone has forest?")]
        public bool hasForest;
        [Tooltip("Zone has scrap?")]
        public bool hasScrap;
        [Tooltip("Zone has water?")]
        public bool hasWater;
        /// <summary>
        /// Sent as zonePlayableAreaHeight only by Build before each PlaceZone dispatch.
        /// </summary>
        [Tooltip("The height of the playable area in meters")]
        public float playableAreaHeight;

        /// <summary>
        /// Argument order differs from field order: rotation comes before soil, and heightFactor
        /// comes last, after playableAreaHeight.
        /// </summary>
        public ZoneData (
            int zoneDefinitionID,
            Vector2 position,
            float size,
            float rotation,
	        SoilData[] soil,
            bool hasForest,
            bool hasScrap,
            bool hasWater,
            float playableAreaHeight,
            float heightFactor
        ) {
            this.zoneDefID = zoneDefinitionID;
            this.position = position;
            this.size = size;
            this.rotation = rotation;
            this.heightFactor = heightFactor;
            this.soil = soil;
            this.hasForest = hasForest;
            this.hasScrap = hasScrap;
            this.hasWater = hasWater;
            this.playableAreaHeight = playableAreaHeight;
        }
    }

    /// Struct that contains the results of the terrain builder
    public struct Result {
        /// <summary>
        /// Build creates all four textures at the same size with linear color space. The heightmap
        /// is single-channel R16 and the other three are RGBA32. groundTypesMap receives the
        /// kernels' outResourcemap output.
        /// </summary>
        public Texture2D heightMap;
        public Texture2D normalMap;
        public Texture2D splatMap;
        public Texture2D groundTypesMap;
    }

    /// Default constructor
    public GPUBuilder () {
		// Injection runs before anything else, so assetService is set before any pass can use it.
		Core.GetInstance().InjectServicesFor(this, true);
		
		cBuffer = new CommandBuffer();
        cBuffer.name = "GPU Terrain Builder";

        // Resources.Load returns null when no compute shader exists at this path, and then the
        // FindKernel calls below cannot run.
        csTerrainBuilder = Resources.Load<ComputeShader>("Shaders/Compute/TerrainBuilder");
        initKernel = csTerrainBuilder.FindKernel("Init");
        createIntermediateAreaKernel = csTerrainBuilder.FindKernel("CreateIntermediateArea");
        createRiversKernel = csTerrainBuilder.FindKernel("CreateRivers");
        createNormalsKernel = csTerrainBuilder.FindKernel("CreateNormals");
        placeZoneKernel = csTerrainBuilder.FindKernel("PlaceZone");
        placeInterZoneKernel = csTerrainBuilder.FindKernel("PlaceIntermediateZone");
	    initRuinSetKernel = csTerrainBuilder.FindKernel("InitRuinSet");
	    flattenAreaKernel = csTerrainBuilder.FindKernel("FlattenArea");
        alignTerrainToRoadsKernel = csTerrainBuilder.FindKernel("AlignToRoads");
    }

	/// <summary>
	/// Writes ruin sets into an existing set of maps in place. For each tile, InitRuinSet is
	/// dispatched with the current maps as inputs and the tile textures as outputs. Each ruin set
	/// is then either flattened (stampID 0) or collected as a stamp placed with the
	/// intermediate-zone kernel. Finally the tile is copied back over the same region of inputMaps.
	/// </summary>
	public async Task BuildRuinSetLocations ( GPUBuilder.Result inputMaps, Vector2 mapSize, POIServiceData.RuinSetEntry[] ruinSetData, float ruinsetTerrainStampSize, float terrainMaxHeight  ) {
        Debug.Log("GPUBuilder.BuildRuinSetLocations");
		
        var width = inputMaps.heightMap.width;
		var height = inputMaps.heightMap.height;

        // Integer division: a 2048-pixel map gives 4 tiles per row, and the tile count follows the
        // existing heightmap's size.
        var tileCountX = width / TILE_SIZE;
        var tileCountY = height / TILE_SIZE;

        var tempRTWidth = 512;
        var tempRTHeight = 512;
        for ( int tileY = 0; tileY < tileCountY; tileY++ ) {
            for ( int tileX = 0; tileX < tileCountX; tileX++ ) {
                
                // create temp render textures
                RenderTexture heightmapRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.R16, RenderTextureReadWrite.Linear);
                // Random write lets the compute kernels store into these textures; the same is set
                // on each of the four.
                heightmapRT.enableRandomWrite = true;
                
                RenderTexture normalmapRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
                normalmapRT.enableRandomWrite = true;
                
                RenderTexture splatmapRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
                splatmapRT.enableRandomWrite = true;
                
                RenderTexture resourcesRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
                resourcesRT.enableRandomWrite = true;

                // outputTextureSize is the full map size, while tileOffset is this tile's pixel
                // origin; tile (1,2) gets (512, 1024).
                csTerrainBuilder.SetVector(outputTextureSizeID, new Vector4(width,height,0,0));
                csTerrainBuilder.SetVector(tileOffsetID, new Vector4(tileX*512, tileY*512,0,0));

                SetupOutputmapsForKernel(initRuinSetKernel, heightmapRT, normalmapRT, splatmapRT, resourcesRT);
                csTerrainBuilder.SetTexture(initRuinSetKernel, inputHeightmapID, inputMaps.heightMap);
                csTerrainBuilder.SetTexture(initRuinSetKernel, inputNormalmapID, inputMaps.normalMap);
                csTerrainBuilder.SetTexture(initRuinSetKernel, inputSplatmapID, inputMaps.splatMap);
                csTerrainBuilder.SetTexture(initRuinSetKernel, inputResourcemapID, inputMaps.groundTypesMap);
                // 512 / 8 gives 64 thread groups along each axis for the tile.
                csTerrainBuilder.Dispatch(initRuinSetKernel, tempRTWidth / 8, tempRTHeight / 8, 1);

                // Rebuilt for every tile, so every tile processes all ruin sets and the asset
                // lookups repeat once per tile.
                List<ZoneData> ruinSetStamps = new List<ZoneData>( );
                for ( var i=0; i<ruinSetData.Length; i++ ) {
                   var rs = ruinSetData[i]; 
                   var ruinSet = assetService.GetRuinSet(rs.id);
                   // A ruin set without a terrain stamp gets a flatten pass; one with a stamp is
                   // queued for the placement loop below.
                   if ( ruinSet.stampID == 0 ) {
                        // World to UV: position (-256, 512) on a 2048 x 2048 map gives (0.375,
                        // 0.75).
                        var uv = new Vector2(rs.worldXZPosition.x/mapSize.x + 0.5f, rs.worldXZPosition.y/mapSize.y + 0.5f);
                        // Packs (u, v, radius in UV, height at the centre). The height comes from
                        // the red channel of the CPU-side heightmap. Tiles already finished in
                        // this call have been written back into it, so for those tiles it returns
                        // their updated heights.
                        var ruinsetData = new Vector4(uv.x, uv.y, rs.radius/mapSize.x, inputMaps.heightMap.GetPixelBilinear(uv.x, uv.y).r ); 
                        // Outputs are rebound before each flatten, so successive flattens all
                        // write into the same tile textures.
                        SetupOutputmapsForKernel(flattenAreaKernel, heightmapRT, normalmapRT, splatmapRT, resourcesRT);
                        
                        csTerrainBuilder.SetVector(ruinSetDataID, ruinsetData);
                        csTerrainBuilder.Dispatch(flattenAreaKernel, tempRTWidth / 8, tempRTHeight / 8, 1);
                   } else {
                        // Stamp size is scaled by Zone.HeightAspect, and that same value is passed
                        // as the stamp's heightFactor.
                        float size = ruinsetTerrainStampSize;
                        float doodooHack = Zone.HeightAspect;
                        size *= doodooHack;
                        float angle = rs.yRotation;
                        // Stamps carry no soil data, all three resource flags set, and a playable
                        // height of 0.
                        ZoneData data = new ZoneData(ruinSet.stampID, rs.worldXZPosition, size, angle, null, true,true,true,0,doodooHack);
                        ruinSetStamps.Add(data);
                   } 
                }
		        
                // heightmap needs to be written in extra pass
                csTerrainBuilder.SetFloat(maxHeightID, terrainMaxHeight);
                csTerrainBuilder.SetVector(outputTextureSizeID, new Vector4(width,height,0,0));
                for ( var i=0; i<ruinSetStamps.Count; i++ ) {
                    var ruinStamp = ruinSetStamps[i];
	                // zones are set by proceduralized data that persistent and dynamic
                    var zoneDef = await assetService.GetZoneDefinitionByID(ruinStamp.zoneDefID);

                    // The same world-to-UV mapping as the flatten case, written as (p + mapSize /
                    // 2) / mapSize.
                    Vector2 uvPosition = new Vector2((ruinStamp.position.x + mapSize.x * 0.5f) / mapSize.x, (ruinStamp.position.y + mapSize.y * 0.5f) / mapSize.y);
                    float uvSize = ruinStamp.size / mapSize.x;
                    csTerrainBuilder.SetVector (positionID, new Vector4(uvPosition.x, uvPosition.y, 0, 0));
                    csTerrainBuilder.SetFloat (scaleID, uvSize);
                    csTerrainBuilder.SetFloat (rotationID, ruinStamp.rotation);            
                    csTerrainBuilder.SetFloat (zoneHeightScaleID, ruinStamp.heightFactor);    
                    csTerrainBuilder.SetVector (hasResourceID, new Vector4(ruinStamp.hasScrap ? 1 : 0, ruinStamp.hasForest ? 1 : 0, ruinStamp.hasWater ? 1 : 0, 0));

                    // The stamp's heightmap and textureData 0, 1 and 2 feed the height, normal,
                    // splat and resource inputs.
                    csTerrainBuilder.SetTexture(placeInterZoneKernel, inputHeightmapID, zoneDef.heightmap);
                    csTerrainBuilder.SetTexture(placeInterZoneKernel, inputNormalmapID, zoneDef.textureData[0]);
                    csTerrainBuilder.SetTexture(placeInterZoneKernel, inputSplatmapID, zoneDef.textureData[1]);
                    csTerrainBuilder.SetTexture(placeInterZoneKernel, inputResourcemapID, zoneDef.textureData[2]);        
                    // Outputs are bound directly here, which binds the same four slots as
                    // SetupOutputmapsForKernel.
                    csTerrainBuilder.SetTexture(placeInterZoneKernel, outputHeightmapID, heightmapRT);
                    csTerrainBuilder.SetTexture(placeInterZoneKernel, outputNormalmapID, normalmapRT);
                    csTerrainBuilder.SetTexture(placeInterZoneKernel, outputSplatmapID, splatmapRT);
                    csTerrainBuilder.SetTexture(placeInterZoneKernel, outputResourcesID, resourcesRT);
                    
                    csTerrainBuilder.Dispatch(placeInterZoneKernel, tempRTWidth / 8, tempRTHeight / 8, 1);
                    zoneDef.Dispose();
                }

                // copy texture data to result texture atlas
                RenderTexture prevRenderRT = RenderTexture.active;
                
                // ReadPixels reads from RenderTexture.active, so each tile texture must be made
                // active before its copy. The copy lands at (tileX * TILE_SIZE, tileY *
                // TILE_SIZE). The temporary is released once its pixels are in the Texture2D, and
                // Apply then uploads them.
                RenderTexture.active = heightmapRT;
                inputMaps.heightMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTWidth), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( heightmapRT );
                inputMaps.heightMap.Apply(false);
                
                RenderTexture.active = normalmapRT;
                inputMaps.normalMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTWidth), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( normalmapRT );
                inputMaps.normalMap.Apply(false);
                
                RenderTexture.active = splatmapRT;
                inputMaps.splatMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTWidth), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( splatmapRT );
   		        inputMaps.splatMap.Apply(false);
                
	            RenderTexture.active = resourcesRT;
                inputMaps.groundTypesMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTWidth), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( resourcesRT );
                inputMaps.groundTypesMap.Apply(false);
                
                // Restores the render target that was active before the copies.
                RenderTexture.active = prevRenderRT;

                // wait for next frame
                await Task.Yield();
            }
        }

        // wait for next frame
        await Task.Yield();
    }
    
    /// <summary>
    /// Runs the AlignToRoads kernel over every tile of existing maps and writes the results back in
    /// place. Road points are converted to UV plus a normalized height first. Unlike the other
    /// passes, the point buffer is created and disposed inside each tile iteration.
    /// </summary>
    public async Task AlignTerrainToRoads (GPUBuilder.Result inputMaps, Vector2 mapSize, float maxHeight, Vector3[] roadPoints, float roadHalfWidth, float terrainOffset = 0.0f ) {
        Debug.Log("GPUBuilder.AlignTerrainToRoads()");
        
        var width = inputMaps.heightMap.width;
        var height = inputMaps.heightMap.height;
        
        Vector3[] roadPointsUV = new Vector3[roadPoints.Length];
        for ( var i=0; i<roadPoints.Length; i++ ) {
            Vector3 p = roadPoints[i];
            // Converts each point to (u, normalized height, v), with z mapped through mapSize.y.
            // Example: point (512, 30, -1024) with offset 10, maxHeight 200 and a 2048 map gives
            // (0.75, 0.1, 0.0).
            roadPointsUV[i] = new Vector3( 0.5f + p.x/mapSize.x, (p.y-terrainOffset)/maxHeight, 0.5f + p.z/mapSize.y );
        }

        var tileCountX = width / TILE_SIZE;
        var tileCountY = height / TILE_SIZE;

        var tempRTWidth = 512;
        var tempRTHeight = 512;
        for ( int tileY = 0; tileY < tileCountY; tileY++ ) {
            for ( int tileX = 0; tileX < tileCountX; tileX++ ) {
            
                RenderTexture heightmapRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.R16, RenderTextureReadWrite.Linear);
                heightmapRT.enableRandomWrite = true;
                
                RenderTexture normalmapRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
                normalmapRT.enableRandomWrite = true;
                
                RenderTexture splatmapRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
                splatmapRT.enableRandomWrite = true;
                
                RenderTexture resourcesRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
                resourcesRT.enableRandomWrite = true;
            
                // Stride 12 bytes matches one Vector3. Mathf.Max keeps the count at least 1, so an
                // empty road list still yields a buffer while roadPointCount stays 0.
                GraphicsBuffer riverdataBuffer = new GraphicsBuffer (GraphicsBuffer.Target.Structured, Mathf.Max(1, roadPointsUV.Length), 3*4);
                riverdataBuffer.SetData(roadPointsUV);
                
                csTerrainBuilder.SetBuffer( alignTerrainToRoadsKernel, roadPointsID, riverdataBuffer );
                csTerrainBuilder.SetVector(tileOffsetID, new Vector4(tileX*512, tileY*512,0,0));
                csTerrainBuilder.SetInt(roadPointCountID, roadPointsUV.Length);
                // Half width converted to UV: 8 on a 2048 map gives about 0.0039.
                csTerrainBuilder.SetFloat(roadHalfWidthID, roadHalfWidth/mapSize.x);
                csTerrainBuilder.SetVector(outputTextureSizeID, new Vector4(width,height,0,0));

                SetupOutputmapsForKernel(alignTerrainToRoadsKernel, heightmapRT, normalmapRT, splatmapRT, resourcesRT);
                csTerrainBuilder.SetTexture(alignTerrainToRoadsKernel, inputHeightmapID, inputMaps.heightMap);
                csTerrainBuilder.SetTexture(alignTerrainToRoadsKernel, inputNormalmapID, inputMaps.normalMap);
                csTerrainBuilder.SetTexture(alignTerrainToRoadsKernel, inputSplatmapID, inputMaps.splatMap);
                csTerrainBuilder.SetTexture(alignTerrainToRoadsKernel, inputResourcemapID, inputMaps.groundTypesMap);
                csTerrainBuilder.Dispatch(alignTerrainToRoadsKernel, tempRTWidth / 8, tempRTHeight / 8, 1);
                
                riverdataBuffer.Dispose();
                
                // copy texture data to result texture atlas
                RenderTexture prevRenderRT = RenderTexture.active;
                
                // The copy-back sequence matches the other passes: activate, ReadPixels at the
                // tile origin, release the temporary, Apply.
                RenderTexture.active = heightmapRT;
                inputMaps.heightMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTHeight), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( heightmapRT );
                inputMaps.heightMap.Apply(false);
                
                RenderTexture.active = normalmapRT;
                inputMaps.normalMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTHeight), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( normalmapRT );
                inputMaps.normalMap.Apply(false);
                
                RenderTexture.active = splatmapRT;
                inputMaps.splatMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTHeight), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( splatmapRT );
                inputMaps.splatMap.Apply(false);
                
                RenderTexture.active = resourcesRT;
                inputMaps.groundTypesMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTHeight), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( resourcesRT );
                inputMaps.groundTypesMap.Apply(false);
                
                RenderTexture.active = prevRenderRT;

                // wait for next frame
                await Task.Yield();
            }
        }
    }

    /// <summary>
    /// Handler shaped for an AsyncGPUReadbackRequest callback. It logs on error and on completion
    /// and reads no data.
    /// </summary>
    private void OnReadback(AsyncGPUReadbackRequest request)
    {
        if (request.hasError)
        {
            Debug.LogError("GPU readback error");
        }

        if (request.done)
        {
            Debug.Log("GPU readback done");
        }
    }
    
    /// <summary>
    /// Creates the four result textures and fills them tile by tile. For each tile it runs Init,
    /// CreateIntermediateArea, CreateRivers when river points exist, and CreateNormals, then
    /// PlaceZone once per zone. It awaits asset loads up front and yields after each tile. Zone
    /// definitions, soil masks and the river buffer are released before returning.
    /// </summary>
    public async Task<GPUBuilder.Result> Build (
        int width, int height,
        Vector2 mapSize,
        float maxHeight,
        ZoneData[] zones,
        Vector2[] riverPoints,
        float riverDepth,
        float riverHalfWidth,
        ZoneData[] intermediateZones = null
    ) {
		
		Debug.Log("GPUBuilder.Build()");
        var buildTimer = new Stopwatch();
        buildTimer.Start();
        
        Result result = new Result();
		
        // Equal to height; used both for texture creation and for outputTextureSize.
        var adjustedHeight = height;
        Debug.Log("Terrain data textures size: " + width + " x " + adjustedHeight );
        result.heightMap = new Texture2D(width, adjustedHeight, TextureFormat.R16, false, true);
        result.normalMap = new Texture2D(width, adjustedHeight, TextureFormat.RGBA32, false, true);
        result.splatMap = new Texture2D(width, adjustedHeight, TextureFormat.RGBA32, false, true);
        result.groundTypesMap = new Texture2D(width, adjustedHeight, TextureFormat.RGBA32, false, true);

        Vector2[] riverPointsUV = new Vector2[riverPoints.Length];
        for ( var i=0; i<riverPoints.Length; i++ ) {
            Vector2 p = riverPoints[i];
            // Example: world point (1024, -512) on a 2048 map gives UV (1.0, 0.25).
            riverPointsUV[i] = new Vector2( 0.5f + p.x/mapSize.x, 0.5f + p.y/mapSize.y );
        }
        // Stride 8 bytes matches one Vector2. It is uploaded once and shared by all tiles; the
        // count is at least 1 so an empty list still yields a buffer.
        GraphicsBuffer riverdataBuffer = new GraphicsBuffer (GraphicsBuffer.Target.Structured, Mathf.Max(1, riverPoints.Length), 2*4);
        riverdataBuffer.SetData(riverPointsUV);

        var tileCountX = width / TILE_SIZE;
        var tileCountY = height / TILE_SIZE;

        var tempRTWidth = 512;
        var tempRTHeight = 512;

        // Zone definitions and soil masks are prepared once, before tiling, because every tile
        // stamps every zone. They are released after the tile loop.
        Texture2D[] zoneSoilMasks = new Texture2D[zones.Length];
        ZoneDefinition[] zoneDefinitions = new ZoneDefinition[zones.Length];
        for (int i=0; i<zones.Length;i++){
            ZoneData data = zones[i];
            // Loaded one at a time in zone order; the same definition instance is reused for all
            // tiles.
            ZoneDefinition zoneDef = await assetService.GetZoneDefinitionByID(data.zoneDefID);
            zoneDefinitions[i] = zoneDef;
            // Without soil data, the definition's own resource texture is used unchanged as the
            // mask and a warning is logged.
            if (data.soil != null) {
                //generate polygons from assetdata
                DoublyConnectedEdgeList dcel = new DoublyConnectedEdgeList();
                // Polygon index poly matches index poly in data.soil, which the pixel loop relies
                // on.
                Utils.DCEL.Polygon[] zonePolygons = new Utils.DCEL.Polygon[zoneDef.metaData.soilAreas.Length];
                for ( var poly=0; poly<zoneDef.metaData.soilAreas.Length; poly++) {
                    Assets.ZoneAsset.MetaData.SoilArea zoneSoilArea = zoneDef.metaData.soilAreas[poly];
                    zonePolygons[poly] = dcel.CreatePolygon(zoneSoilArea.area);
                }

                // create soil mask to match soil data, discarding fallback soil type
                Color32[] soilpixels = zoneDef.textureData[2].GetPixels32();
                int maskwidth = zoneDef.textureData[2].width;
                int maskheight = zoneDef.textureData[2].height;
                for (int y = 0; y < maskheight; y++) {
                    for (int x = 0; x < maskwidth; x++) {
                        // if (soilmask sais it has soil), go through all polygons
                        if (soilpixels[y * maskwidth + x].b > 0){
                            // Blue is cleared first, so a soil pixel outside every polygon ends at
                            // 0. A pixel inside a polygon whose soil type has enum value 2 ends at
                            // 3, which keeps 0 meaning "no soil".
                            soilpixels[y * maskwidth + x].b = 0;
                            // Pixel index to UV: x = 256 of 512 gives 0.5; values run from 0 up to
                            // but not including 1.
                            Vector2 uv = new Vector2((float)x / (float)maskwidth, (float)y / (float)maskheight);
                            // Checks only as many polygons as there are soil entries. The first
                            // polygon that contains the point wins because of the break.
                            for (int o = 0, l = Mathf.Min(data.soil.Length, zonePolygons.Length); o < l; o++) {
                                if (zonePolygons[o].ContainsPoint(ref uv))
                                {
									ZoneData.SoilData soilData = data.soil[o];
                                    soilpixels[y * maskwidth + x].b = (byte) ( (int) soilData.soilType+1);
                                    break;
                                }
                            }
                        }
                    }
                }
                // A new texture the same size as the source resource texture, destroyed after the
                // tile loop.
                zoneSoilMasks[i] = new Texture2D(zoneDef.textureData[2].width, zoneDef.textureData[2].height, TextureFormat.RGBA32, false, true);
                zoneSoilMasks[i].SetPixels32(soilpixels);
                zoneSoilMasks[i].Apply();
            } else { Framework.Logger.Warning("Zone " + data.zoneDefID + "has no soil data set! This is probably not an Assetproject problem, but you forgot to forward the data to the GPUBuilder.ZoneData struct. Using Fallback..."); zoneSoilMasks[i] = zoneDef.textureData[2]; }
        }

        for ( var tileY=0; tileY<tileCountY; tileY++ ) {
            for ( var tileX=0; tileX<tileCountX; tileX++ ) {
            
                // create temp render textures
                RenderTexture heightmapRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.R16, RenderTextureReadWrite.Linear);
    	        heightmapRT.enableRandomWrite = true;
                RenderTexture normalmapRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
    	        normalmapRT.enableRandomWrite = true;
                RenderTexture splatmapRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
    	        splatmapRT.enableRandomWrite = true;
                RenderTexture resourcesRT = RenderTexture.GetTemporary(tempRTWidth, tempRTHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
    	        resourcesRT.enableRandomWrite = true;

                // Per-tile parameters shared by every kernel dispatched below.
                csTerrainBuilder.SetVector(tileOffsetID, new Vector4(tileX*512, tileY*512,0,0));
                csTerrainBuilder.SetFloat(riverDepthID, riverDepth);
                csTerrainBuilder.SetFloat(maxHeightID, maxHeight);
                csTerrainBuilder.SetVector(outputTextureSizeID, new Vector4(width,adjustedHeight,0,0));
                // The raw length, so it is 0 when there are no rivers even though the buffer holds
                // one element.
                csTerrainBuilder.SetInt(riverPointCountID, riverPoints.Length);
                csTerrainBuilder.SetFloat(riverSizeID, riverHalfWidth/mapSize.x);

                SetupOutputmapsForKernel(initKernel, heightmapRT, normalmapRT, splatmapRT, resourcesRT);
                // Init and CreateIntermediateArea write into the same four tile textures; all
                // later kernels reuse them.
                csTerrainBuilder.Dispatch(initKernel, tempRTWidth / 8, tempRTHeight / 8, 1);
                
                SetupOutputmapsForKernel(createIntermediateAreaKernel, heightmapRT, normalmapRT, splatmapRT, resourcesRT);
                csTerrainBuilder.Dispatch(createIntermediateAreaKernel, tempRTWidth / 8, tempRTHeight / 8, 1);

                // With no river points, the rivers kernel is skipped entirely.
                if (riverPoints.Length > 0) {
                    csTerrainBuilder.SetBuffer( createRiversKernel, riverPointsID, riverdataBuffer );
                    SetupOutputmapsForKernel(createRiversKernel, heightmapRT, normalmapRT, splatmapRT, resourcesRT);
                    csTerrainBuilder.Dispatch(createRiversKernel, tempRTWidth / 8, tempRTHeight / 8, 1);
                }
                
                SetupOutputmapsForKernel(createNormalsKernel, heightmapRT, normalmapRT, splatmapRT, resourcesRT);
                // CreateNormals reads heightmapRT, the heights written by the earlier kernels of
                // this tile, so it must run after them.
                csTerrainBuilder.SetTexture(createNormalsKernel, inputHeightmapID, heightmapRT);
                csTerrainBuilder.Dispatch(createNormalsKernel, tempRTWidth / 8, tempRTHeight / 8, 1);

                // place zones
                for ( var i=0; i<zones.Length; i++ ) {
                    ZoneData zoneData = zones[i];
                    Texture2D zoneSoilMask = zoneSoilMasks[i];

                    // zones are set by proceduralized data that persistent and dynamic
                    ZoneDefinition zoneDef = zoneDefinitions[i];

                    // World to UV: a zone at (0,0) on any map lands at (0.5, 0.5).
                    Vector2 uvPosition = new Vector2((zoneData.position.x + mapSize.x * 0.5f) / mapSize.x, (zoneData.position.y + mapSize.y * 0.5f) / mapSize.y);
                    float uvSize = zoneData.size / mapSize.x;
                    csTerrainBuilder.SetVector (positionID, new Vector4(uvPosition.x, uvPosition.y, 0, 0));
                    csTerrainBuilder.SetFloat (scaleID, uvSize);
                    csTerrainBuilder.SetFloat (rotationID, zoneData.rotation);
                    csTerrainBuilder.SetVector (hasResourceID, new Vector4(zoneData.hasScrap ? 1 : 0,zoneData.hasForest ? 1 : 0, zoneData.hasWater ? 1 : 0, 0));
                    csTerrainBuilder.SetFloat (zonePlayableAreaHeight, zoneData.playableAreaHeight);
                    
                    csTerrainBuilder.SetTexture(placeZoneKernel, inputHeightmapID, zoneDef.heightmap);
                    csTerrainBuilder.SetTexture(placeZoneKernel, inputNormalmapID, zoneDef.textureData[0]);
                    csTerrainBuilder.SetTexture(placeZoneKernel, inputSplatmapID, zoneDef.textureData[1]);
                    // PlaceZone receives the remapped soil mask in place of textureData[2].
                    csTerrainBuilder.SetTexture(placeZoneKernel, inputResourcemapID, zoneSoilMask);
                    
                    csTerrainBuilder.SetTexture(placeZoneKernel, outputHeightmapID, heightmapRT);
                    csTerrainBuilder.SetTexture(placeZoneKernel, outputNormalmapID, normalmapRT);
                    csTerrainBuilder.SetTexture(placeZoneKernel, outputSplatmapID, splatmapRT);
                    csTerrainBuilder.SetTexture(placeZoneKernel, outputResourcesID, resourcesRT);
                    
                    csTerrainBuilder.Dispatch(placeZoneKernel, tempRTWidth / 8, tempRTHeight / 8, 1);
                }

                // copy texture data to result texture atlas
                RenderTexture prevRenderRT = RenderTexture.active;
                
                // Same copy-back sequence as the other passes, writing into the newly created
                // result textures.
                RenderTexture.active = heightmapRT;
                result.heightMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTWidth), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( heightmapRT );
                result.heightMap.Apply(false);
                
                RenderTexture.active = normalmapRT;
                result.normalMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTWidth), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( normalmapRT );
                result.normalMap.Apply(false);
                
                RenderTexture.active = splatmapRT;
                result.splatMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTWidth), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( splatmapRT );
   		        result.splatMap.Apply(false);
                
	            RenderTexture.active = resourcesRT;
                result.groundTypesMap.ReadPixels(new Rect(0, 0, tempRTWidth, tempRTWidth), tileX * TILE_SIZE, tileY * TILE_SIZE, false);
                RenderTexture.ReleaseTemporary( resourcesRT );
                result.groundTypesMap.Apply(false);
                
                RenderTexture.active = prevRenderRT;

                // wait for next frame
                await Task.Yield();
            }
        }

        // Released only after all tiles, since every river dispatch reads it.
        riverdataBuffer.Dispose();

        // Each zone definition and soil mask is released once all tiles have used it.
        for (int i=0; i<zones.Length;i++){
            zoneDefinitions[i].Dispose();
            UnityEngine.Object.Destroy(zoneSoilMasks[i]);   
        }
        
        buildTimer.Stop();
        // The elapsed time includes the awaited asset loads and every per-tile yield.
        Debug.Log("GPUBuilder.Build() took " + buildTimer.ElapsedMilliseconds + " ms");

        // The four textures are not destroyed here; they are handed to the caller.
        return result;
    }

    public void Finalize( Result result ) {
       // To be used when stitching everything together asynchronously
    }

    /// <summary>
    /// Textures are bound per kernel, so each kernel that writes the tile needs this call before
    /// its Dispatch.
    /// </summary>
    void SetupOutputmapsForKernel( int kernel, RenderTexture heightmapRT, RenderTexture normalmapRT, RenderTexture splatmapRT, RenderTexture resourcesRT ){
        
        csTerrainBuilder.SetTexture(kernel, outputHeightmapID, heightmapRT);
        csTerrainBuilder.SetTexture(kernel, outputNormalmapID, normalmapRT);
        csTerrainBuilder.SetTexture(kernel, outputSplatmapID, splatmapRT);
        csTerrainBuilder.SetTexture(kernel, outputResourcesID, resourcesRT);
    }
} // eof GPUBuilder

}
