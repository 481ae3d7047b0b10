/*
 * Builds the terrain maps for a generated map and, for new maps, the scrap, tree, ruin-set and
 * road placements that depend on them. BuildTerrain creates one shared GPUBuilder and has it
 * produce the height, normal, splat and ground-type maps. It then rasterises the sector and zone
 * polygons into small mask textures. A fresh map then scatters zone points, places ruin sets and
 * prepares road geometry, while a loaded map only restores its road splines. Both paths then run
 * GPU ruin-set preparation and road alignment on the same four maps before finalising them, so the
 * order of these awaits matters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Service.Asset;
using Service.GameDirector;
using Service.MapGeneration;
using Service.Zone;
using UnityEngine;
using UnityEngine.Splines;
using UnityEngine.Rendering;
using Utils;
using Utils.DCEL;
using Vertex = Utils.DCEL.Vertex;
using Vector3 = UnityEngine.Vector3;
using Vector4 = UnityEngine.Vector4;
using System.Linq;
using Data;
using Service.POI;
using static Service.MapGeneration.RoadBuilder;
using static Service.POI.POIServiceData;
using System.Runtime.InteropServices.ComTypes;



namespace Service.Terrain
{
    using SessionOptions = global::Data.SessionOptions;
    //Handles the generation and masking of terrains
    public static class TerrainBuilder
    {
        /// <summary>
        /// Pixels per side of the terrain's data maps (the datamap the detail mesh ids live in).
        /// </summary>
        public const int TERRAIN_TEXTURE_RESOLUTION = TerrainData.datamapWidth;

        /// <summary>
        /// Result of BuildTerrain, filled stage by stage: the four GPU maps and the height range
        /// come from GenerateGroundTextures_GPU, sectorMap and sectorZones from
        /// GenerateSectorTexture, and zoneMap from GenerateZoneMasks.
        /// </summary>
        public class Data
        {
            public Texture2D normalMap;
            public Texture2D heightMap;
            public Texture2D splatMaskMap;
            public Texture2D groundTypesMap;
            [Tooltip("A texture where each channel masks one sector. Red = Sector 1, Green = Sector 2, Blue = Sector 3, Alpha = Sector 4.")]
            public Texture2D sectorMap;
            [Tooltip("A texture containing a mask for all zones. R = zone mask (value 1 = zone 0, value 2 = zone 1, etc.)")]
            public Texture2D zoneMap;
            public Vector2Int terrainTextureSize;
            /// <summary>
            /// Always set to 0 by GenerateGroundTextures_GPU, with maxHeight set to the settings'
            /// MaxTerrainHeight.
            /// </summary>
            public float minHeight;
            public float maxHeight;
            public Vector2 coordScale;
            [Tooltip("Contains the zones for all sectors. i.e. sectorZones[0] contains all zones for sector 1")]
            public List<int>[] sectorZones = new List<int>[0];

            /// <summary>
            /// Only the texture size is taken from the runtime settings; every map stays null until
            /// the builder stages assign it.
            /// </summary>
            public Data(IMapGenerationService.RuntimeSettings runtimeSettings)
            {
                terrainTextureSize = runtimeSettings.GetTextureSize();
            }
        }

        /// <summary>
        /// Pairs the first outline polygon of a zone with that zone's id, so GenerateZoneMasks can
        /// rasterise outlines without going back to the zone objects.
        /// </summary>
        private class ZonePolygonAndID
        {
            public Polygon polygon;
            public int zoneID;
        }

        /// <summary>
        /// Created on the first BuildTerrain call and reused by all later calls, so every GPU stage
        /// of one build works on the same builder instance.
        /// </summary>
        private static GPUBuilder _gpuBuilder;
        /// <summary>
        /// Runs the whole terrain pipeline and returns the filled Data; the road splines must exist
        /// before AlignTerrainToRoads_GPU, which the two branches below ensure by either generating
        /// or restoring them.
        /// </summary>
        public static async Task<Data> BuildTerrain(IAssetService assetService, IPOIService poiService,
            MapGeneratorSettings mapGenSettings, SessionOptions sessionOptions,
            IMapGenerationService.MapGeneratorData mapGenData, IGameDirectorService gameDirectorService)
        {
            if (_gpuBuilder == null)
            {
                _gpuBuilder = new GPUBuilder();
            }
            
            //Generate the terrain
            var sw = Stopwatch.StartNew();
            var terrainBuilderData = new Data(mapGenData.runtimeSettings);

            // Runs first because the HeightMapData for POI placement and the later GPU stages all
            // work on the maps stored here.
            await GenerateGroundTextures_GPU(_gpuBuilder, mapGenSettings, mapGenData, terrainBuilderData);

            await GenerateSectorTexture(mapGenData, terrainBuilderData);
            await GenerateZoneMasks(mapGenData, terrainBuilderData);

            long scrapAndTreeSpawnTime = 0,  poiPositionSpawnTime = 0;
            // Only a freshly generated map computes scrap, tree, ruin-set and road positions; a
            // loaded map already carries them in its serialized data.
            if (!mapGenData.serializationData.WasLoaded)
            {
                var anotherSW = Stopwatch.StartNew();
                // Writes scrap and tree points into each zone through SetScrapLocations and
                // SetTreesLocations; its duration is logged separately below.
                await GenerateTreeAndScrapLocations(mapGenData, mapGenSettings, sessionOptions);
                anotherSW.Stop();
                scrapAndTreeSpawnTime = anotherSW.ElapsedMilliseconds;
                
                // Gets the terrain data, which at this point already holds the GPU-built maps, so
                // POI and road placement can query terrain heights.
                var heightMapData = new RoadBuilder.HeightMapData(ref mapGenData.runtimeSettings.mapSize, terrainBuilderData);
                anotherSW.Restart();
                await PoiPositionGenerator.GenerateRuinSetLocations(assetService, poiService, heightMapData,
                    mapGenSettings, sessionOptions, mapGenData, gameDirectorService);
                anotherSW.Stop();
                poiPositionSpawnTime = anotherSW.ElapsedMilliseconds;

                await PrepareRoadGeometry(mapGenSettings, mapGenData, heightMapData);
            }
            else
            {
                // The loaded path rebuilds only the road spline container from saved road data,
                // which ExtractRoadPoints later samples.
                RestoreSplineContainerFromSerializedData(mapGenData.roadsData);
            }
            // Reached on both paths, after all road placement work is done.
            mapGenData.roadDetectionColliders.Dispose();

            await PrepareForRuinSetPlacement_GPU(_gpuBuilder, mapGenSettings, mapGenData, terrainBuilderData, poiService.GetIntermediateAreaRuinSets(), assetService);
            // Road alignment runs on the maps after ruin-set preparation, so its terrain changes
            // are applied last before finalising.
            await AlignTerrainToRoads_GPU(_gpuBuilder, mapGenData, mapGenSettings, terrainBuilderData);
            
            _gpuBuilder.Finalize(new  GPUBuilder.Result()
                {
                    heightMap = terrainBuilderData.heightMap,
                    normalMap = terrainBuilderData.normalMap,
                    splatMap = terrainBuilderData.splatMaskMap,
                    groundTypesMap = terrainBuilderData.groundTypesMap
                });
            
            sw.Stop();
            // Whatever the two measured placement steps did not use counts as Other, e.g. total
            // 900 ms, scrap and trees 200 ms, POIs 300 ms gives 400 ms; on a loaded map both are
            // 0, so all time is Other.
            var remainingTime = sw.ElapsedMilliseconds - scrapAndTreeSpawnTime - poiPositionSpawnTime;
            UnityEngine.Debug.Log($"[MapGen] MapGeneration timings" +
                                  $"\n   Creating spawn points for scrap and trees: {scrapAndTreeSpawnTime} ms" +
                                  $"\n   Creating POI locations: {poiPositionSpawnTime} ms" +
                                  $"\n   Other: {remainingTime} ms");
            
            return terrainBuilderData;
        }
        
        /// <summary>
        /// Extracts points from river dcels and increases the point density for each edge.
        /// </summary>
        /// <param name="mapGenData"></param>
        /// <param name="maxPointDistance">Points of each edge in the river DCEL will have a distance of max this value.</param>
        /// <returns></returns>
        private static Vector2[] ExtractRiverPointsAndIncreaseResolution(IMapGenerationService.MapGeneratorData mapGenData, float maxPointDistance = 50f)
        {
            var edges = mapGenData.serializationData.sectorData.sectorDCEL.edges;
            var processedEdges = new HashSet<HalfEdge>();
            var points = new List<Vector2>(); 
            for (int i = 0, iEnd = edges.Count; i < iEnd; ++i)
            {
                var edge = edges[i];
                if (edge.sibling != null && processedEdges.Add(edge))
                {
                    processedEdges.Add(edge.sibling);

                    ref readonly var edgeStart = ref edge.vertex.position;
                    var dir = edge.next.vertex.position - edgeStart;
                    var length = dir.magnitude;
                    // Splits the edge into equal segments no longer than maxPointDistance, e.g.
                    // length 120 and max 50 gives ceil(2.4) = 3 segments of 40 and four points at
                    // 0, 40, 80 and 120. Both end points are included, so neighbouring edges
                    // repeat their shared vertex.
                    var subdivisions = Mathf.CeilToInt(length / maxPointDistance);
                    var pointDistance = length / subdivisions;
                    // Normalised only after length was used for the segment count, so dir *
                    // distance gives world offsets along the edge.
                    dir /= length;
                    for (int j = 0, jEnd = subdivisions + 1; j < jEnd; ++j)
                    {
                        points.Add(edgeStart + dir * (j * pointDistance));
                    }
                }
            }

            return points.ToArray();
        }



        /// <summary>
        /// Extracts points from a roads spline container based on road tiles to the balanced density.
        /// </summary>
        /// <param name="roadsData"></param>
        /// <param name="pointDistance">Desired distance (in worldspace) between points.</param>
        /// <param name="endPieceLength"></param>
        /// <param name="roadsHalfWidth"></param>
        /// <returns></returns>
        public static Vector3[] ExtractRoadPoints(RoadBuilder.Data roadsData, float pointDistance,
            float endPieceLength, float roadsHalfWidth)
        {
            var splines = roadsData.splineContainer.Splines;
            var points = new List<Vector3>();
            for (int i = 0, iEnd = splines.Count; i < iEnd; ++i)
            {
                var spline = splines[i];
                // One less than the ceiling, because the end point is added separately, e.g.
                // length 10 and pointDistance 2.5 gives 3 steps at t = 0, 1/3 and 2/3, then t = 1.
                // The spacing is even in t, not necessarily along the arc.
                var floatSubDivisions = Mathf.Ceil(spline.GetLength() / pointDistance) - 1f;
                var subdivisions = (int)floatSubDivisions;
                var stepSize = 1f / floatSubDivisions;
                var t = 0f;
                for (int j = 0; j < subdivisions; ++j)
                {   
                    points.Add(spline.EvaluatePosition(t));
                    t += stepSize;
                }
                
                //Add last point
                points.Add(spline.EvaluatePosition(1f));
            }

            // Generated only when nothing was cached yet; once assigned below, every later call
            // uses the stored array.
            if (roadsData.serializedRoadsData.additionalTerrainAdjustmentPoints == null)
            {
                // Generation needs the road DCEL; without it only a warning is logged and the
                // spline samples are returned alone.
                if (roadsData.roadsDCEL != null)
                {
                    //sadly no map data available which can be stored as we need the data when loading old savegames
                    //we need to generate data on the fly even if its a bit slower
                    var verticies = roadsData.roadsDCEL.vertices;
                    var extraPoints = new List<Vector3>();
                    for (int i = 0, iEnd = verticies.Count; i < iEnd; ++i)
                    {
                        // Only anchor vertices of crossroads type contribute; every other vertex
                        // is skipped.
                        var userData = (RoadVertexUserData)verticies[i].userData;
                        if (userData.IsAnchor && userData.GetAnchorType() == RoadVertexUserData.AnchorType.Crossroads)
                        {
                            var specialTileData = userData.specialTile;
                            // The tile's mesh centre, lifted to the vertex height, is always added
                            // for such a crossroad.
                            extraPoints.Add(specialTileData.meshPosition.ToVector3XZ(userData.height));
                            for (int j = 0, jEnd = specialTileData.defaultDirections.Length; j < jEnd; ++j)
                            {
                                // A mapping of -1 means no road edge leaves the tile in that
                                // default direction. For that side, a point half a road width out
                                // along the rotated default direction is added at the vertex
                                // height.
                                if (specialTileData.directionToEdgeMapping[j] == -1)
                                {
                                    ref var defaultDirection = ref specialTileData.defaultDirections[j];
                                    //Dirty fix to adjust the terrain under T-crossings and elbows which are flipped
                                    Vector2 slightlyShorterDir = (specialTileData.rotation * (defaultDirection * roadsHalfWidth).ToVector3XZ()).XZ();
                                    extraPoints.Add((slightlyShorterDir + specialTileData.meshPosition).ToVector3XZ(userData.height));
                                }
                            }
                        }
                    }

                    // Cached in the serialized data, so the vertex walk runs only once per roads
                    // data.
                    roadsData.serializedRoadsData.additionalTerrainAdjustmentPoints = extraPoints.ToArray();
                }
                else { UnityEngine.Debug.LogWarning("No additional terrain adjustment points found for crossroads and not sufficient input data available to generate them (probably an old savegame). There may be holes under crossroads or 90° curve tiles."); }
            }
            //This is a workaround for T-Crossings and elbows, as their spline might not cover the full tile!
            //That's why we added additional points for the terrain generation
            if (roadsData.serializedRoadsData.additionalTerrainAdjustmentPoints != null)
            {
                points.AddRange(roadsData.serializedRoadsData.additionalTerrainAdjustmentPoints);
            }
            return points.ToArray();
        }

        /// <summary>
        /// Stores each sector's zone ids, then samples a 64 by 64 grid of world points over the map
        /// and paints each point inside a sector with that sector's single-channel colour. Points
        /// inside no sector stay all zero. Where polygons overlap, the later sector's colour
        /// replaces the earlier one.
        /// </summary>
        private static async Task GenerateSectorTexture(IMapGenerationService.MapGeneratorData mapGenData, Data mapData)
        {
            var sw = Stopwatch.StartNew();
            var zones = mapGenData.serializationData.sectorData.sectorDCEL.polygons;
            mapData.sectorZones = new List<int>[zones.Count];
            for (int i = 0; i < zones.Count; ++i)
            {
                var sectorPolygonData = (RiverBuilder.SectorPolygonUserData)zones[i].userData;
                mapData.sectorZones[i] = new List<int>(sectorPolygonData.zoneIds);
            }
            
            // Picked by sector index, so sector 0 writes red, 1 green, 2 blue and 3 alpha; the
            // table holds four colours.
            var splitTextureColours = new Color32[]
            {
                new Color32(255,0,0,0),
                new Color32(0,255,0,0),
                new Color32(0,0,255,0),
                new Color32(0,0,0,255),
            };
            
            var pointsPerAxis = new Vector2Int(64, 64);
            var pixels = new Color32[pointsPerAxis.y * pointsPerAxis.x];
            var mapSize = mapGenData.runtimeSettings.mapSize;
            var halfMapSize = mapSize * 0.5f;
            for (int i = 0, iEnd = zones.Count; i < iEnd; ++i)
            {
                var polygon = zones[i];
                var zoneColor = splitTextureColours[i];
                for (int j = 0; j < pointsPerAxis.y; j++)
                {
                    for (int k = 0; k < pointsPerAxis.x; k++)
                    {
                        // Pixel k maps to k / 64 of the map width from the lower edge, e.g. with
                        // width 2000 pixel 0 is at -1000, pixel 32 at 0 and pixel 63 at 968.75.
                        // The upper map edge itself is never sampled.
                        var worldPoint = new Vector2((k / (float)pointsPerAxis.x) * mapSize.x  - halfMapSize.x,
                            (j / (float)pointsPerAxis.y) * mapSize.y - halfMapSize.y);

                        if (polygon.ContainsPoint(ref worldPoint))
                        {
                            pixels[j * pointsPerAxis.x + k] = zoneColor;
                        }
                    }
                }
            }

            // Gives control back once after the CPU rasterisation, before the texture is created
            // and uploaded.
            await Task.Yield();
            
            // No mipmaps, and the final true creates it with linear colour, so channel values are
            // stored as raw mask bytes.
            var sectorMap = new Texture2D(pointsPerAxis.x, pointsPerAxis.y, TextureFormat.RGBA32, false, true);
            sectorMap.SetPixels32(pixels);
            sectorMap.Apply();
            // Compressed with the high-quality flag after Apply; the zone map below is left
            // uncompressed.
            sectorMap.Compress(true);
            mapData.sectorMap = sectorMap;
            sw.Stop();
            UnityEngine.Debug.Log($"GenerateSectorTexture took {sw.ElapsedMilliseconds} ms");
        }
        
        /// <summary>
        /// Builds the zone mask on the same 64 by 64 world grid as the sector map, storing zone id
        /// + 1 in the red channel so that 0 means no zone. When zones overlap, the later zone in
        /// the list wins.
        /// </summary>
        private static async Task GenerateZoneMasks(IMapGenerationService.MapGeneratorData mapGenData, Data mapData)
        {
            var sw = Stopwatch.StartNew();
            var zones = new List<ZonePolygonAndID>();
            for (int i = 0; i < mapGenData.zones.Length; i++)
            {
                var zone = mapGenData.zones[i];
                var zoneInfo = new ZonePolygonAndID();
                // Only the first polygon of each zone outline is used.
                zoneInfo.polygon = zone.GetZoneOutline().polygons[0];
                zoneInfo.zoneID = zone.id;

                zones.Add(zoneInfo);
            }

            var mapSize = mapGenData.runtimeSettings.mapSize;
            var halfMapSize = mapSize * 0.5f;
            var sizeResolution = new Vector2Int(64, 64);
            var pixels = new Color32[sizeResolution.y * sizeResolution.x];
            for (int i = 0, iEnd = zones.Count; i < iEnd; ++i)
            {
                var zone = zones[i];
                // For example, zone id 2 is stored as 3. The byte cast keeps only the low 8 bits,
                // so an id of 255 or more wraps around.
                var zoneColour = new Color32((byte)(zone.zoneID + 1), 0, 0, 0);
                var polygon = zone.polygon;
                for (int j = 0; j < sizeResolution.y; j++)
                {
                    for (int k = 0; k < sizeResolution.x; k++)
                    {
                        var worldPoint = new Vector2((k / (float)sizeResolution.x) * mapSize.x - halfMapSize.x,
                            (j / (float)sizeResolution.y) * mapSize.y - halfMapSize.y);

                        if (polygon.ContainsPoint(ref worldPoint))
                        {
                            pixels[j * sizeResolution.x + k] = zoneColour;
                        }
                    }
                }
            }

            await Task.Yield();
            var zoneMap = new Texture2D(sizeResolution.x, sizeResolution.y,TextureFormat.RGBA32, false, true);
            zoneMap.SetPixels32(pixels);
            zoneMap.Apply();
            mapData.zoneMap = zoneMap;
            sw.Stop();
            UnityEngine.Debug.Log($"GenerateZoneMasks took {sw.ElapsedMilliseconds} ms");
        }
        
        /// <summary>
        /// Converts each zone into GPUBuilder.ZoneData, collects densified river points, and has
        /// the GPU build all four maps at the runtime texture size. It then stores those maps and
        /// the height range in data.
        /// </summary>
        private static async Task GenerateGroundTextures_GPU(GPUBuilder gpuBuilder,
            MapGeneratorSettings mapGenSettings,
            IMapGenerationService.MapGeneratorData mapGenData,
            Data data)
        {
        
            var sw = new Stopwatch();
            sw.Start();
            
            var maxHeight = mapGenSettings.MaxTerrainHeight();
            var valleyElevation = mapGenSettings.riverSettings.averageTerrainHeight;
            // River points are spaced at most half the river half-width apart, e.g. a half-width
            // of 8 gives points at most 4 apart.
            var sectorRiverPoints = ExtractRiverPointsAndIncreaseResolution(mapGenData, mapGenSettings.riverSettings.halfWidth * 0.5f);

            var mapSize = mapGenData.runtimeSettings.mapSize;
            var resolution = mapGenData.runtimeSettings.GetTextureSize();

            var zoneData = new GPUBuilder.ZoneData[mapGenData.zones.Length];
            for (int zoneIndex = 0; zoneIndex < mapGenData.zones.Length; zoneIndex++)
            {
                var zone = mapGenData.zones[zoneIndex];
                
                // Defaults to the large zone size; only Medium and Small override it, so any other
                // size keeps the large radius.
                float plateauRadius = mapGenSettings.largeZoneSize;
                if (zone.zoneSize == global::Data.ZoneSize.Medium)
                {
                    plateauRadius = mapGenSettings.mediumZoneSize;   
                }
                else if(zone.zoneSize == global::Data.ZoneSize.Small)
                {
                    plateauRadius = mapGenSettings.smallZoneSize;
                }

                // Only the yaw of the zone rotation is passed on to the GPU.
                var zoneRotation = zone.rotation.eulerAngles.y;
                var soilData = new GPUBuilder.ZoneData.SoilData[zone.soilAreas.Length];
                for (int soilIndex = 0; soilIndex < zone.soilAreas.Length; soilIndex++)
                {
                    var soil = zone.soilAreas[soilIndex];
                    soilData[soilIndex] = new GPUBuilder.ZoneData.SoilData(soil.type);
                }

                // The plateau height comes from the zone size, and the tree, scrap and water flags
                // are passed straight from the zone.
                var gZone = new GPUBuilder.ZoneData(zone.zoneDefinition.ID,
                    new Vector2(zone.position.x, zone.position.z), plateauRadius, zoneRotation,
                    soilData, zone.HasTrees(), zone.HasScrap(), zone.HasWater(),
                    mapGenSettings.GetPlateauHeight(zone.zoneSize), 1f);
                zoneData[zoneIndex] = gZone;
            }

            var result = await gpuBuilder.Build(resolution.x, resolution.y, mapSize, maxHeight,
                zoneData, sectorRiverPoints, valleyElevation, mapGenSettings.riverSettings.halfWidth
            );

            //Prepare data
            data.heightMap = result.heightMap;
            data.normalMap = result.normalMap;
            data.splatMaskMap = result.splatMap;
            data.groundTypesMap = result.groundTypesMap;
            data.maxHeight = maxHeight;
            // The GPU height range is taken as 0 up to MaxTerrainHeight.
            data.minHeight = 0;
            
            sw.Stop();
            UnityEngine.Debug.Log($"GenerateGroundTextures_GPU took {sw.ElapsedMilliseconds} ms");
            
            await Task.Yield();
        }
        
        
        /// <summary>
        /// Samples the road splines and crossroads points and has the GPU adjust the existing maps
        /// around them, using the road half-width plus one as the width argument.
        /// </summary>
        private static async Task AlignTerrainToRoads_GPU(GPUBuilder gpuBuilder, IMapGenerationService.MapGeneratorData mapGenData, MapGeneratorSettings mapGenSettings, Data mapData)
        {
            var sw = new Stopwatch();
            sw.Start();
            
            // Points are spaced a quarter of the road half-width apart, e.g. a half-width of 4
            // gives spline samples about 1 unit apart.
            var roadPoints = ExtractRoadPoints(mapGenData.roadsData, 0.25f * mapGenSettings.roadSettings.halfWidth,
                mapGenSettings.roadSettings.endPieceLength, mapGenSettings.roadSettings.halfWidth);

            var mapSize = mapGenData.runtimeSettings.mapSize;
            var maxTerrainHeight = mapGenSettings.MaxTerrainHeight();

            // The Result wraps the same texture objects held in mapData, so the GPU stage works on
            // the maps the later Finalize call receives.
            await gpuBuilder.AlignTerrainToRoads(
                new GPUBuilder.Result
                {
                    heightMap = mapData.heightMap,
                    normalMap = mapData.normalMap,
                    splatMap = mapData.splatMaskMap,
                    groundTypesMap = mapData.groundTypesMap
                },
                mapSize, 
                maxTerrainHeight,
                roadPoints,
                mapGenSettings.roadSettings.halfWidth + 1f
                ,0
                );

            sw.Stop();
            UnityEngine.Debug.Log($"AlignTerrainToRoads_GPU took {sw.ElapsedMilliseconds} ms");
        }

        /// <summary>
        /// Passes the current maps, the intermediate-area ruin set entries, the small zone size and
        /// the maximum height to the GPU ruin-set stage. That stage runs on the shared static
        /// builder.
        /// </summary>
        private static async Task PrepareForRuinSetPlacement_GPU(GPUBuilder gpuBilder,
            MapGeneratorSettings mapGenSettings,
            IMapGenerationService.MapGeneratorData mapGenData,
            Data mapData,
            POIServiceData.RuinSetEntry[] ruinSetData,
            IAssetService assetService)
        {
            var sw = new Stopwatch();
            sw.Start();

            var mapSize = mapGenData.runtimeSettings.mapSize;
            
            await _gpuBuilder.BuildRuinSetLocations(
                new GPUBuilder.Result
                {
                    heightMap = mapData.heightMap,
                    normalMap = mapData.normalMap,
                    splatMap = mapData.splatMaskMap,
                    groundTypesMap = mapData.groundTypesMap
                },
                mapSize,
                ruinSetData,
                mapGenSettings.smallZoneSize,
                mapGenSettings.MaxTerrainHeight());

            sw.Stop();
            UnityEngine.Debug.Log($"PrepareForRuinSetPlacement_GPU took {sw.ElapsedMilliseconds} ms");
            
            await Task.Yield();
        }
        
        /// <summary>
        /// Generates a number of points throughout the provided polygons. The points are generated on a grid specified by the provided distances, but shifted randomly to avoid regularity.
        /// </summary>
        /// <returns></returns>
        private static async Task<List<Vector2>> GenerateOrganicPointsInPolygons(Utils.DCEL.DoublyConnectedEdgeList polygons, float maxDistanceX, float maxDistanceY, float fadeDistance, 
            float maxOffsetFactor = 1.0f)
        {
            var noise2 = new FastNoise(1337);
            noise2.SetNoiseType(FastNoise.NoiseType.Cellular);
            noise2.SetFrequency(0.1f);
            noise2.SetCellularDistanceFunction(FastNoise.CellularDistanceFunction.Euclidean);
            noise2.SetCellularReturnType(FastNoise.CellularReturnType.Distance2Add);
            
            var organicPoints = new List<Vector2>();
            // With a factor of 1 this is 0.0005. Multiplied by Random.Range(-1000, 1000), which
            // returns integers from -1000 to 999, it gives shifts of up to about half a grid
            // spacing, further scaled by the noise value.
            var offset = maxOffsetFactor * 0.5f * 0.001f;

            foreach (var polygon in polygons.polygons)
            {
                var bounds = polygon.CalculateBounds();

                // Both grid axes use the larger bounds extent, measured from the minimum corner.
                // For a 100 by 40 polygon with spacing 10, the grid is 10 by 10, and points
                // falling outside the polygon are dropped.
                var maxDist = Math.Max(bounds.z - bounds.x, bounds.w - bounds.y);

                // At least one row and one column per polygon, even when the polygon is smaller
                // than the spacing.
                int gridSizeX = Math.Max(1, (int)(maxDist / maxDistanceX));
                int gridSizeY = Math.Max(1, (int)(maxDist / maxDistanceY));
                
                //The "noise" on the grid should alter the spacing to create a more random distribution
                //Sample a noise texture at the grid point and displace the point by a small amount based on the noise value
                for (int yCounter = 0; yCounter < gridSizeY; yCounter++)
                {
                    for (int xCounter = 0; xCounter < gridSizeX; xCounter++)
                    {
                        var point = new Vector2(bounds.x + xCounter * maxDistanceX, bounds.y + yCounter * maxDistanceY);
                        // The noise is halved and raised by 0.5, so it scales the random shift of
                        // each grid point.
                        var noiseValue = noise2.GetNoise(point.x,point.y) * 0.5f + 0.5f;
                        point.x += UnityEngine.Random.Range(-1000, 1000) * offset * maxDistanceX * noiseValue;
                        point.y += UnityEngine.Random.Range(-1000, 1000) * offset * maxDistanceY * noiseValue;

                        if (polygon.ContainsPoint(ref point))
                        {
                            // Points farther than fadeDistance from every edge get factor 1 and
                            // are always kept. Closer ones blend toward the raw noise, e.g. at
                            // half the fade distance the factor is 0.5 * noise + 0.5, so the point
                            // survives only when the noise exceeds 0.8.
                            var distanceToEdgeFactor = Math.Clamp(polygon.DistanceToNearestEdge(point) / fadeDistance, 0, 1);
                            distanceToEdgeFactor = Mathf.Lerp(noise2.GetNoise(point.x, point.y), 1, distanceToEdgeFactor);
                            if (distanceToEdgeFactor > 0.9f)
                                organicPoints.Add(point);
                        }
                    }
                }

                // Gives control back after each polygon, spreading long runs over frames.
                await Task.Yield();
            }

            return organicPoints;
        }

   
        /// <summary>
        /// For every sector polygon and each zone id it lists, picks scrap and tree spacing from
        /// the session density options and stores organic points in the zone. Each id indexes
        /// directly into mapGenData.zones.
        /// </summary>
        private static async Task GenerateTreeAndScrapLocations(IMapGenerationService.MapGeneratorData mapGenData, MapGeneratorSettings mapGenSettings, SessionOptions sessionOptions)
        {
            Zone[] zones = mapGenData.zones;
            var polygons = mapGenData.serializationData.sectorData.sectorDCEL.polygons;
            
            for (int j = 0; j < polygons.Count; ++j)
            {
                var sectorUserData = (RiverBuilder.SectorPolygonUserData)polygons[j].userData;
                for (int i = 0, iEnd = sectorUserData.zoneIds.Count; i < iEnd; ++i)
                {
                    var zone = zones[sectorUserData.zoneIds[i]];
                    // High scrap density selects the short scrapDistanceLow spacing and Low
                    // selects scrapDistanceHigh; any other value keeps the medium spacing.
                    var scrapDistance = mapGenSettings.scrapDistanceMedium;
                    switch (sessionOptions.scrapDensityOnZones)
                    {
                        case Amount.High:
                            scrapDistance = mapGenSettings.scrapDistanceLow;
                            break;
                        case Amount.Low:
                            scrapDistance = mapGenSettings.scrapDistanceHigh;
                            break;
                    }

                    var outlines = zone.GetScrapOutlines();
                    // Scrap uses the same spacing on both axes, with the scrap fade distance and
                    // randomisation factor.
                    var organicPoints = await GenerateOrganicPointsInPolygons(outlines,
                        scrapDistance, scrapDistance, mapGenSettings.scrapFadeDistance, mapGenSettings.scrapDistanceRandomization);
                    zone.SetScrapLocations(organicPoints);

                    var treeDistance = mapGenSettings.treeDistanceMedium;
                    switch (sessionOptions.treesDensityOnZones)
                    {
                        case Amount.High:
                            // The Low distance is the short spacing of high density, and the
                            // High distance the long one of low density.
                            treeDistance = mapGenSettings.treeDistanceLow;
                            break;
                        case Amount.Low:
                            treeDistance = mapGenSettings.treeDistanceHigh;
                            break;
                    }
                    
                    // Trees are scattered inside the zone's tree outlines with their own fade
                    // distance and randomisation factor.
                    var organicPointsForTrees =
                        await GenerateOrganicPointsInPolygons(zone.GetTreesOutlines(), treeDistance, treeDistance, mapGenSettings.treeFadeDistance, mapGenSettings.treeDistanceRandomization);
                    zone.SetTreesLocations(organicPointsForTrees);
                }
            }
            
            // Gives control back once more after every zone has its points.
            await Task.Yield();
        }
    }
}
