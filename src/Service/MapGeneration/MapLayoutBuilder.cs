/*
 * Builds the map layout in stages. It picks zone sizes and definitions from a seeded random
 * generator, or takes them from serialized data. It loads the zone definitions and packs the zones
 * together with temporary 2D physics colliders. It then builds colliders, rivers, lake meshes,
 * resource, soil and event assignments, and main roads. GenerateMapLayout runs the stages in a
 * fixed order and stops early at the requested GenerationSteps value, and each stage reads what
 * earlier stages stored in MapGeneratorData and its serialization data. Choices that must
 * reproduce a map draw from serializedDataRNG in a fixed sequence, and the per-zone omission flags
 * written during resource assignment are replayed when a map is loaded.
 */
using Data;
using EZ2EnumPool;
using Service.Asset;
using Service.Data;
using Service.POI;
using Service.Terrain;
using Service.Zone;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Utils;
using Utils.DCEL;
using static Assets.ZoneAsset.MetaData;
using Object = UnityEngine.Object;

namespace Service.MapGeneration
{
    using Zone = Service.Terrain.Zone;
    using SessionOptions = global::Data.SessionOptions;

    public static partial class MapLayoutBuilder
    {
        // --------------------------------------------------------------------------------------------------------------------

        private static readonly int LayerBounds = UnityEngine.LayerMask.NameToLayer(LAYER_NAME_BOUNDS);
        private static readonly int LayerZones = UnityEngine.LayerMask.NameToLayer(LAYER_NAME_ZONES);
        private static readonly int LayerRivers = UnityEngine.LayerMask.NameToLayer(LAYER_NAME_RIVERS);
        private static readonly int LayerRoads = UnityEngine.LayerMask.NameToLayer(LAYER_NAME_ROADS);
        private static readonly int LayerRuins = UnityEngine.LayerMask.NameToLayer(LAYER_NAME_RUINS);

        /// <summary>
        /// These are compile-time constants, so the static readonly fields above can read them
        /// whatever the declaration order. LayerMask.NameToLayer yields -1 for a name that is not
        /// defined in the project's layer settings.
        /// </summary>
        private const string LAYER_NAME_BOUNDS = "MapGen Bounds";
        private const string LAYER_NAME_ZONES = "MapGen Zones";
        private const string LAYER_NAME_RIVERS = "MapGen Rivers";
        private const string LAYER_NAME_ROADS = "MapGen Roads";
        private const string LAYER_NAME_RUINS = "MapGen Ruins";

        // --------------------------------------------------------------------------------------------------------------------

        private static SectorProperties[] GetCurrentProperties(IAssetService assetService, bool isTutorial)
        {
            // Tutorial runs and normal runs keep separate sector property arrays. The returned
            // array is indexed by sector id in the resource, soil and event steps.
            return isTutorial
                ? assetService.GetSettings().tutorialSettings.tutorialSectorProperties
                : assetService.GetSettings().sectorProperties.sectorProperties;
        }

        // --------------------------------------------------------------------------------------------------------------------

        public static async Task GenerateMapLayout(IAssetService  assetService, IDataService dataService,
            MapGeneratorSettings       mapGenSettings, SessionOptions       sessionOptions,
            IMapGenerationService.MapGeneratorData mapGenData,
            IMapGenerationService.RuntimeSettings  runtimeSettings,
            IMapGenerationService.MapGenerationSerializationData serializedData,
            bool isTutorial,
            bool useDataService = true,
            IMapGenerationService.GenerationSteps generationStepsToPerform = IMapGenerationService.GenerationSteps.All)
        {
            // Runs first so that stray colliders on the map-generation layers cannot block the
            // casts and overlap tests used while placing zones.
            await CheckForLingeringColliders();
            // One helper is shared by every awaited stage, so long loops hand control back now and
            // then. A larger budget is passed when the data service is used.
            var breather = new Utils.TimedYieldHelper(useDataService ? 500 : 50);
            // A negative seed asks for a new one. The chosen value is written back into the
            // session options, so the logged seed string and every later use see the same value.
            if (sessionOptions.mapSeed < 0)
            {
                sessionOptions.mapSeed = (int)(DateTime.Now.Ticks);
            }

            // Stored before the first early exit, so even a call that performs no steps leaves the
            // runtime settings on the shared data object.
            mapGenData.runtimeSettings = runtimeSettings;

            // Each stage is guarded by comparing the requested step with the next stage's enum
            // value. This relies on GenerationSteps values being declared in stage order, and
            // returning skips every later stage.
            if (generationStepsToPerform < IMapGenerationService.GenerationSteps.Zones)
            {
                return;
            }
            
            UnityEngine.Debug.Log($"[MapGen] Generating map with seed {sessionOptions.GetMapSeedString()}");

            // Static zone sizes are set before InstantiateZones constructs any zone below. The
            // last argument is the width-to-height ratio of the large zone reference; for example,
            // (128, 64) gives 2.
            Zone.InitializeStaticZoneValues(mapGenSettings.smallZoneSize, mapGenSettings.mediumZoneSize, mapGenSettings.largeZoneSize, mapGenSettings.largeZoneReference.x / mapGenSettings.largeZoneReference.y);

            // --------------------------------------------------------------------------------------------------------------------
            // Serialized Data

            /*
             * Zone size, location and definition
             */

            Stopwatch sw = new Stopwatch();
            sw.Restart();

            var seed = sessionOptions.mapSeed;
            // Transient choices draw from a separate generator seeded at a fixed offset from the
            // map seed. They repeat for a given seed, yet drawing from them does not shift the
            // sequence the serialized choices consume.
            mapGenData.transientDataRNG = new Utils.Random(seed + 0xCAFE); // for transient selections we use a seed with an offset
            // A null argument means a fresh map, so definitions are chosen and zones are packed.
            // Otherwise the positions, rotations and definitions in the given data are used as
            // they are, and no packing runs.
            if (serializedData == null)
            {
                // Every choice that must be reproduced from the seed draws from this generator.
                // The call order of the selection, shuffle and assignment steps below therefore
                // fixes the generated map.
                mapGenData.serializedDataRNG = new Utils.Random(seed);

                if (useDataService)
                {
                    // With the data service, the serialization object comes from the service;
                    // without it, a plain new instance is used.
                    serializedData = dataService.Get<IMapGenerationService.MapGenerationSerializationData>(true);
                }
                else
                {
                    serializedData = new IMapGenerationService.MapGenerationSerializationData();
                }
                // Assigned before zone selection so that InstantiateZones and LayoutZones, which
                // read zone entries through mapGenData, see the entries filled in next.
                mapGenData.serializationData = serializedData;

                // Both selections fill zoneData with size, rotation, definition id and a circle
                // whose center is NaN. Only the non-tutorial path draws from the random generator;
                // the tutorial path copies fixed entries.
                if (!isTutorial)
                {
                    SelectZoneDefinitions(assetService, sessionOptions, mapGenData.serializedDataRNG, mapGenSettings,
                                          runtimeSettings, serializedData);
                }
                else
                {
                    var zones = assetService.GetSettings().tutorialSettings.validZones;

                    SelectTutorialZoneDefinitions(assetService, mapGenSettings, runtimeSettings, serializedData, zones);
                }

                // Zones are first created at the NaN centers just stored. LayoutZones then moves
                // them, writes the final centers and rotations back, converts the outlines to
                // world space and drops zones it could not place.
                await InstantiateZones(assetService, mapGenSettings.riverSettings, mapGenData, breather);
                await LayoutZones(mapGenSettings, mapGenData, breather);
            }
            else
            {
                mapGenData.serializationData = serializedData;

                // Loaded data already holds final positions. Zones are built at those centers and
                // only need the finishing work that LayoutZones does for a fresh layout.
                await InstantiateZones(assetService, mapGenSettings.riverSettings, mapGenData, breather);
                for (int k = 0, count = mapGenData.zones.Length; k < count; k++)
                {
                    var zone = mapGenData.zones[k];
                    // Same order as the final pass of LayoutZones: matrices first, then both
                    // outlines converted.
                    zone.UpdateMatrices();
                    zone.ConvertOutlineToWorldSpaceAndDiscardUnconnectedVertices(zone.GetZoneOutline());
                    zone.ConvertOutlineToWorldSpaceAndDiscardUnconnectedVertices(zone.GetOffsetZoneOutline());
                }
            }

            // Runs for both paths, once every zone has its final position.
            for (int k = 0, count = mapGenData.zones.Length; k < count; k++)
            {
                mapGenData.zones[k].ConvertAreaDataToWorldSpace();
            }

            sw.Stop();
            long zoneDistributionAndPlacementTime = sw.ElapsedMilliseconds;

            // The collider stage reads the world-space zone outlines produced by the layout stage,
            // which is why it comes after it.
            if (generationStepsToPerform < IMapGenerationService.GenerationSteps.PhysicsObjects)
            {
                return;
            }
            
            sw.Restart();

            // The physics root made here becomes the parent that the zone, river and road collider
            // helpers attach to, so it must exist before CreateZoneColliders.
            CreatePhysicsRootAndMapBoundsCollider(mapGenSettings, mapGenData);
            CreateZoneColliders(mapGenData);

            sw.Stop();
            long generatingZoneCollidersTime = sw.ElapsedMilliseconds;

            if (generationStepsToPerform < IMapGenerationService.GenerationSteps.Rivers)
            {
                return;
            }

            // Timed as the sector data step. The later assignment steps iterate over the sector
            // polygons in mapGenData.serializationData.sectorData.
            sw.Restart();

            /*
             * Sector data
             */
            await RiverBuilder.GenerateRivers(assetService, mapGenData, sessionOptions, mapGenSettings.riverSettings,
                3);

            sw.Stop();
            long generateSectorDataTime = sw.ElapsedMilliseconds;
            UnityEngine.Debug.Log("Generated Rivers");

            if (generationStepsToPerform < IMapGenerationService.GenerationSteps.Lakes)
            {
                return;
            }

            sw.Restart();
            
            // Outlines are built and triangulated first, because the geometry step turns every
            // polygon into exactly one mesh triangle.
            await GenerateLakeOutlines(mapGenData, breather);
            await GenerateLakeGeometry(mapGenSettings, mapGenData, breather);

            sw.Stop();
            float generateLakesTime = sw.ElapsedMilliseconds;
            UnityEngine.Debug.Log("Generated Lake Geometry");

            if (generationStepsToPerform < IMapGenerationService.GenerationSteps.Resources)
            {
                return;
            }

            sw.Restart();

            // Fresh data has resources, soil types and events chosen now. Loaded data only replays
            // its stored omission flags, clearing the same outlines that were cleared when the map
            // was first generated.
            if (!serializedData.WasLoaded)
            {
                // Dependent on generated sector data
                var sectorProperties = GetCurrentProperties(assetService, isTutorial);

                // Resources run before soil types, so the omission shuffles inside
                // AssignResourcesToSlots draw from serializedDataRNG ahead of the soil zone picks.
                // Reordering these calls changes the map produced for a seed.
                AssignResourcesToSlots(sectorProperties, mapGenData, sessionOptions, assetService);
                AssignSoilTypes(sectorProperties, mapGenData, sessionOptions);
                AssignZoneEvents(sectorProperties, mapGenData);
            }
            else
            {
                for (int k = 0, count = mapGenData.zones.Length; k < count; k++)
                {
                    var zone = mapGenData.zones[k];
                    // InstantiateZones built zone k from zoneData entry k, so the two arrays line
                    // up.
                    var entry = serializedData.zoneData[k];
                    if (entry.omitWater)
                    {
                        zone.GetWaterOutlines().Clear();
                    }
                    if (entry.omitScrap)
                    {
                        zone.GetScrapOutlines().Clear();
                    }
                    if (entry.omitTrees)
                    {
                        zone.GetTreesOutlines().Clear();
                    }
                }
            }

            sw.Stop();
            float resourceAreaAndEventDistributionTime = sw.ElapsedMilliseconds;

            if (generationStepsToPerform < IMapGenerationService.GenerationSteps.MainRoads)
            {
                return;
            }

            sw.Restart();
            
            // The timing summary below is logged only when every stage through main roads has run,
            // since each earlier exit returns before it.
            await RoadBuilder.BuildMainRoads(mapGenSettings, mapGenData, breather);

            sw.Stop();
            long generateRoadNetwork = sw.ElapsedMilliseconds;
            UnityEngine.Debug.Log("Built Main Roads");
            /*
             * Profiling
             */
            UnityEngine.Debug.Log($"[MapGen] MapGeneration timings" +
                                  $"\n   Placing {runtimeSettings.maxLargeZones + runtimeSettings.maxMediumZones + runtimeSettings.maxSmallZones} zones (large: {runtimeSettings.maxLargeZones}, medium: {runtimeSettings.maxMediumZones}, small: {runtimeSettings.maxSmallZones}): {zoneDistributionAndPlacementTime} ms" +
                                  $"\n   Generating zone colliders: {generatingZoneCollidersTime} ms" +
                                  $"\n   Generating sector data: {generateSectorDataTime} ms" +
                                  $"\n   Generating lakes: {generateLakesTime} ms" +
                                  $"\n   Distribute resources areas & events: {resourceAreaAndEventDistributionTime} ms" +
                                  $"\n   Generating road network: {generateRoadNetwork} ms"
            );
        }

        /// <summary>
        /// FindObjectsOfType with true includes inactive objects. Any collider on one of the five
        /// map-generation layers has its whole GameObject destroyed and is listed in a single
        /// warning.
        /// </summary>
        private static async Task CheckForLingeringColliders()
        {
            var allColliders = Object.FindObjectsOfType<UnityEngine.Collider2D>(true);
            if (allColliders.Length > 0)
            {
                string collidersFound = "";

                int colliderCount = 0;
                for (int k = 0, kEnd = allColliders.Length; k < kEnd; k++)
                {
                    UnityEngine.Collider2D collider = allColliders[k];
                    UnityEngine.GameObject go = collider.gameObject;
                    if (go.layer == LayerBounds || go.layer == LayerZones || go.layer == LayerRivers || go.layer == LayerRoads || go.layer == LayerRuins)
                    {
                        collidersFound += $"\n\t- {go}";
                        // Object.Destroy is deferred by the engine, so the objects still exist
                        // while this loop runs. The yield below hands control back so the deferred
                        // destruction can happen before layout continues.
                        Object.Destroy(allColliders[k].gameObject);
                        ++colliderCount;
                    }
                }

                if (colliderCount > 0)
                {
                    collidersFound = $"Found {colliderCount} relevant collider(s). There should not be any colliders on these layers at this point. Destroyed them as they will mess with the layouting process!" + collidersFound;
                    UnityEngine.Debug.LogWarning(collidersFound);
                    await Task.Yield();
                }
            }
        }

        // --------------------------------------------------------------------------------------------------------------------

        private static float GetZoneRadius(MapGeneratorSettings.RiverSettings riverSettings, ZoneSize size)
        {
            // Radius of the circle around a square zone: half the diagonal, sqrt(2 * (s/2)^2),
            // plus the river half width and padding. With s = 64, halfWidth 2 and padding 1: 32
            // squared is 1024, doubled is 2048, and its root is about 45.25, so the result is
            // about 48.25.
            return UnityEngine.Mathf.Sqrt(2f * MathHelpers.Square(0.5f * Zone.GetZoneSize(size))) +
                   riverSettings.halfWidth + riverSettings.extraPadding;
        }

        /// <summary>
        /// Chooses how many zones of each size to place and which definition each one uses. The
        /// shuffle, rotation and definition picks come from the given generator in a fixed order,
        /// so the same seed and settings give the same entries.
        /// </summary>
        private static void SelectZoneDefinitions(IAssetService assetService,
            SessionOptions sessionOptions, Utils.Random random, MapGeneratorSettings mapGenSettings,
            IMapGenerationService.RuntimeSettings runtimeSettings, 
            IMapGenerationService.MapGenerationSerializationData serializationData)
        {
            // set up the distribution of the zones that we want
            int numberOfZones = runtimeSettings.maxLargeZones + runtimeSettings.maxMediumZones +
                                runtimeSettings.maxSmallZones;

            // A disallowed size contributes no slots, and its count falls to small zones because
            // numberOfZones still includes it. For example, large 2, medium 3 and small 5 with
            // medium disallowed give thresholds 2 and 2, which means 2 large and 8 small.
            int largeZoneThreshold = sessionOptions.allowLargeZones ? runtimeSettings.maxLargeZones : 0;
            int mediumZoneThreshold = (sessionOptions.allowMediumZones ? runtimeSettings.maxMediumZones : 0) + largeZoneThreshold;

            var zoneSizes = new ZoneSize[numberOfZones];

            for (int k = 0; k < numberOfZones; k++)
            {
                if (k < largeZoneThreshold)
                {
                    zoneSizes[k] = ZoneSize.Large;
                }
                else if (k < mediumZoneThreshold)
                {
                    zoneSizes[k] = ZoneSize.Medium;
                }
                else
                {
                    zoneSizes[k] = ZoneSize.Small;
                }
            }

            // shuffle the sizes and then push all large zones to the front
            zoneSizes.Shuffle(random);
            // Moves every large size to the front, because LayoutZones places zones in array order
            // starting at the origin. Example: [S, L, M, L] becomes [L, S, M, L] and then [L, L,
            // M, S]. The loop stops once the expected number of large zones is in place.
            int largeZoneTargetPos = 0;
            for (int k = 0; k < numberOfZones; k++)
            {
                if (zoneSizes[k] == ZoneSize.Large)
                {
                    // push the found large zone at position k to the target position
                    if (k != largeZoneTargetPos)
                    {
                        zoneSizes[k] = zoneSizes[largeZoneTargetPos];
                        zoneSizes[largeZoneTargetPos] = ZoneSize.Large;
                    }

                    ++largeZoneTargetPos;
                    if (largeZoneTargetPos == largeZoneThreshold)
                    {
                        break;
                    }
                }
            }

            // according to the sizes we decide what the id of the zone should be
            var zoneIdsForSizes = new List<int>[]
            {
                new List<int>(),
                new List<int>(),
                new List<int>()
            };

            // Replaces any existing zone entries with one entry per zone, in the final size order.
            serializationData.zoneData = new IMapGenerationService.MapGenerationSerializationData.SerializedZoneData[numberOfZones];
            for (int k = 0; k < numberOfZones; k++)
            {
                // One pool of definition indices per size, indexed by the ZoneSize value cast to
                // int, so ZoneSize values must lie in 0 to 2. A pool is refilled with all
                // non-deprecated indices when it runs empty.
                var listOfValidZoneDefinitions = zoneIdsForSizes[(int)zoneSizes[k]];
                if (listOfValidZoneDefinitions.Count == 0)
                {
                    listOfValidZoneDefinitions.AddRange(assetService.GetNonDeprecatedZoneIndices(zoneSizes[k]));
                }

                ref var entry = ref serializationData.zoneData[k];

                // Centers stay NaN until LayoutZones assigns them; only the radius matters at this
                // point.
                float radius = GetZoneRadius(mapGenSettings.riverSettings, zoneSizes[k]);
                entry.position = new MathHelpers.Circle2D(float.NaN, float.NaN, radius);
                // Gives 0, 90, 180 or 270 degrees, drawn before the definition pick for each zone.
                entry.yRotation = random.Range(0, 4) * 90f; // zone can have 4 different orientations
                entry.size = zoneSizes[k];
                int id = random.Range(0, listOfValidZoneDefinitions.Count);
                entry.definitionId = listOfValidZoneDefinitions[id];

                // Removing the picked index means no two zones of the same size share a definition
                // until their pool is refilled.
                listOfValidZoneDefinitions.RemoveAt(id);
            }
        }

        /// <summary>
        /// Copies a fixed size, rotation and definition id from the tutorial settings, with no
        /// random draws. A count mismatch is only logged, and the loop still reads one validZones
        /// entry per zone.
        /// </summary>
        private static void SelectTutorialZoneDefinitions(IAssetService assetService, MapGeneratorSettings mapGenSettings,
                                                          IMapGenerationService.RuntimeSettings runtimeSettings,
                                                          IMapGenerationService.MapGenerationSerializationData serializationData,
                                                          ValidZoneData[] validZones)
        {
            UnityEngine.Debug.Log("[MapLayoutBuilder] Generating special tutorial zone!");

            int numberOfZones = runtimeSettings.maxLargeZones + runtimeSettings.maxMediumZones +
                                runtimeSettings.maxSmallZones;

            if (numberOfZones != validZones.Length)
            {
                UnityEngine.Debug.LogError(
                    "[MapLayoutBuilder] The valid zoneCount is not equal to the given array of tutorial zones!");
            }

            serializationData.zoneData = new IMapGenerationService.MapGenerationSerializationData.SerializedZoneData[numberOfZones];

            for (int k = 0; k < numberOfZones; k++)
            {
                var zone = validZones[k];

                float radius = GetZoneRadius(mapGenSettings.riverSettings, zone.size);
                ref var entry = ref serializationData.zoneData[k];
                entry.position = new MathHelpers.Circle2D(float.NaN, float.NaN, radius);
                entry.yRotation = zone.yRotation;
                entry.size = zone.size;
                entry.definitionId = zone.id;
            }
        }

        // --------------------------------------------------------------------------------------------------------------------

        private static async Task InstantiateZones(IAssetService assetService,
            MapGeneratorSettings.RiverSettings riverSettings, IMapGenerationService.MapGeneratorData mapGenData,
            Utils.TimedYieldHelper breather)
        {
            // Keyed by size and definition id, and Tuple compares by value. Each distinct
            // definition is therefore fetched and has DisposeTextures called once, and zones that
            // share it receive the same instance.
            var zoneDefinitionCache = new Dictionary<Tuple<ZoneSize, int>, ZoneDefinition>();

            mapGenData.zones = new Zone[mapGenData.serializationData.zoneData.Length];

            var serializationZoneData = mapGenData.serializationData.zoneData;
            
            
            for (int i = 0, iEnd = serializationZoneData.Length; i < iEnd; ++i)
            {
                var zoneSize = serializationZoneData[i].size;
                var defId = serializationZoneData[i].definitionId;

                var tuple = new Tuple<ZoneSize, int>(zoneSize, defId);

                if (!zoneDefinitionCache.TryGetValue(tuple, out var zoneDef))
                {
                    zoneDef = await assetService.GetZoneDefinition(zoneSize, defId);

                    zoneDef.DisposeTextures();

                    zoneDefinitionCache[tuple] = zoneDef;
                }

                // Position comes from the serialized circle center mapped into XZ, and rotation is
                // about world Y. On a fresh map the center is still NaN at this point.
                var zone = new Zone(i, zoneSize, serializationZoneData[i].position.center.ToVector3XZ(),
                    UnityEngine.Quaternion.Euler(0, serializationZoneData[i].yRotation, 0), zoneDef);
                zone.CreateBaseZoneOutlinesFromDefinitionData(riverSettings);
                mapGenData.zones[i] = zone;

                await breather.TryBreathe();
            }
        }

        // --------------------------------------------------------------------------------------------------------------------

        private struct ZoneBounds
        {
            /// <summary>
            /// Axis-aligned box stored as a pivot plus min and max offsets from it. Moving the
            /// pivot translates the whole box without touching the offsets, which LayoutZones uses
            /// to test a zone's box at a candidate spot.
            /// </summary>
            public UnityEngine.Vector2 pivot;
            public UnityEngine.Vector2 minRelative;
            public UnityEngine.Vector2 maxRelative;

            public float Width => maxRelative.x - minRelative.x;
            public float Height => maxRelative.y - minRelative.y;

            public UnityEngine.Vector2 Size => maxRelative - minRelative;

            public bool IsInitialized => _initialized;
            private bool _initialized;

            // Absolute Values
            public UnityEngine.Vector2 MinAbsolute => pivot + minRelative;

            public UnityEngine.Vector2 MaxAbsolute => pivot + maxRelative;

            public float MinXAbsolute => pivot.x + minRelative.x;
            public float MinYAbsolute => pivot.y + minRelative.y;
            public float MaxXAbsolute => pivot.x + maxRelative.x;
            public float MaxYAbsolute => pivot.y + maxRelative.y;

            public UnityEngine.Vector2 Center => pivot + 0.5f * (minRelative + maxRelative);

            /// <summary>
            /// Starts as a zero-size box at the pivot that already counts as initialized, so later
            /// points grow the box from the pivot instead of replacing it.
            /// </summary>
            public ZoneBounds(UnityEngine.Vector2 pivot) : this(pivot, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero)
            {
            }

            /// <summary>
            /// With minMaxRelative false, the extremes are absolute and get converted to offsets.
            /// Example: pivot (10, 10), min (4, 6) and max (20, 12) give minRelative (-6, -4) and
            /// maxRelative (10, 2).
            /// </summary>
            public ZoneBounds(float xPivot, float yPivot, float xMin, float yMin, float xMax, float yMax,
                              bool minMaxRelative = true)
            {
                pivot.x = xPivot;
                pivot.y = yPivot;
                if (minMaxRelative)
                {
                    minRelative.x = xMin;
                    minRelative.y = yMin;

                    maxRelative.x = xMax;
                    maxRelative.y = yMax;
                }
                else
                {
                    maxRelative.x = (xMax - xPivot);
                    maxRelative.y = (yMax - yPivot);

                    minRelative.x = (xMin - xPivot);
                    minRelative.y = (yMin - yPivot);
                }
                _initialized = true;
            }

            public ZoneBounds(UnityEngine.Vector2 pivot, UnityEngine.Vector2 min, UnityEngine.Vector2 max,
                              bool minMaxRelative = true)
            {
                this.pivot = pivot;
                if (minMaxRelative)
                {
                    this.minRelative = min;
                    this.maxRelative = max;
                }
                else
                {
                    this.maxRelative = (max - pivot);
                    this.minRelative = (min - pivot);
                }
                _initialized = true;
            }

            /// <summary>
            /// The first point added to a default box becomes its pivot, with zero size. Later
            /// points widen the offsets. The result tells whether any side moved, so a point
            /// already inside returns false.
            /// </summary>
            public bool AddAbsolute(float x, float y)
            {
                if (!_initialized)
                {
                    _initialized = true;
                    pivot = new UnityEngine.Vector2(x, y);
                    minRelative = maxRelative = UnityEngine.Vector2.zero;
                    return true;
                }

                bool modified = false;

                float nx = x - pivot.x;
                float ny = y - pivot.y;

                if (nx < minRelative.x)
                {
                    minRelative.x = nx;
                    modified = true;
                }

                if (ny < minRelative.y)
                {
                    minRelative.y = ny;
                    modified = true;
                }

                if (nx > maxRelative.x)
                {
                    maxRelative.x = nx;
                    modified = true;
                }

                if (ny > maxRelative.y)
                {
                    maxRelative.y = ny;
                    modified = true;
                }

                return modified;
            }

            public void Add(UnityEngine.Vector2 p)
            {
                AddAbsolute(p.x, p.y);
            }

            /// <summary>
            /// Merges another box by adding its two absolute corners. Because both boxes are
            /// axis-aligned, that covers the other box's full extent.
            /// </summary>
            public void Add(ZoneBounds zoneBounds)
            {
                this.Add(zoneBounds.MinAbsolute);
                this.Add(zoneBounds.MaxAbsolute);
            }

            /// <summary>
            /// The x range includes both edges, while the y range excludes the maximum edge.
            /// </summary>
            public bool ContainsAbsolute(float x, float y)
            {
                return MinXAbsolute <= x && x <= MaxXAbsolute && MinYAbsolute <= y && y < MaxYAbsolute;
            }

            public bool Contains(UnityEngine.Vector2 p)
            {
                return ContainsAbsolute(p.x, p.y);
            }

            public UnityEngine.Rect GetRect()
            {
                return UnityEngine.Rect.MinMaxRect(MinXAbsolute, MinYAbsolute, MaxXAbsolute, MaxYAbsolute);
            }
        }

        /// <summary>
        /// Builds world-space bounds from the first polygon of an outline whose vertices lie in the
        /// unit square. Each vertex is centered to [-0.5, 0.5], scaled by the zone size and then
        /// transformed. Vertex (1, 1) with size 64 becomes local (32, 32) before rotation and
        /// translation. The default struct starts uninitialized, so the first vertex becomes the
        /// pivot.
        /// </summary>
        private static ZoneBounds CalculateZoneBounds(DoublyConnectedEdgeList outline, UnityEngine.Transform zoneTransform, float zoneSize)
        {
            var bounds = new ZoneBounds();

            outline.polygons[0].firstEdge.ForEachEdgeInLoop(e =>
            {
                // convert into [-0.5, 0.5]
                var p = (e.vertex.position - UnityEngine.Vector2.one * 0.5f) * zoneSize;
                UnityEngine.Vector2 worldP = zoneTransform.TransformPoint(p);
                bounds.Add(worldP);

                return true;
            });

            return bounds;
        }

        /// <summary>
        /// Packs zones with 2D physics. Each zone gets a temporary kinematic body and a polygon
        /// collider from its offset outline, and zone 0 sits at the origin. Each later zone is
        /// swept around the placed group to find a touching, non-overlapping spot that keeps the
        /// total box within mapSize. The group is then recentered on a 4-unit grid, the results are
        /// written to the zones and their entries, and unplaced zones are removed.
        /// </summary>
        private static async Task LayoutZones(MapGeneratorSettings mapGenSettings,
            IMapGenerationService.MapGeneratorData mapGenData, Utils.TimedYieldHelper breather)
        {
            // Think about it as if the zone colliders are 2D circles. These circles get moved in a direction towards the origin
            // till the circle touches the circle of another zone.

            float maxMapSize = mapGenData.runtimeSettings.mapSize.x;

            // Sweeps begin one map width to the +X side and move toward -X. The direction is then
            // rotated step by step around the full circle.
            var startDirection = UnityEngine.Vector3.left;
            var startPos = -startDirection * maxMapSize;

            // Parking spot two map sizes away on both axes, so colliders waiting there sit apart
            // from the group being built.
            var beyondPosition = UnityEngine.Vector2.one * maxMapSize * 2;

            var zones = mapGenData.zones;
            var serializedZoneData = mapGenData.serializationData;

            var zoneColliders = new UnityEngine.PolygonCollider2D[zones.Length];
            var zoneOuterOutlineBounds = new ZoneBounds[zones.Length];

            {
                for (int k = 0, kEnd = zones.Length; k < kEnd; k++)
                {
                    var zone = zones[k];
                    var zoneTransform = new UnityEngine.GameObject("zone[" + k + "] physics").GetComponent<UnityEngine.Transform>();
                    // The 2D plane stands for world XZ, so a world rotation of yRotation about Y
                    // becomes -yRotation about Z here. The final pass negates the angle again to
                    // convert it back.
                    zoneTransform.SetPositionAndRotation(beyondPosition,
                        UnityEngine.Quaternion.Euler(0, 0, -serializedZoneData.zoneData[k].yRotation));
                    zoneTransform.gameObject.layer = LayerZones;
                    var zoneColldier = zoneTransform.gameObject.AddComponent<UnityEngine.PolygonCollider2D>();
                    zoneColliders[k] = zoneColldier;

                    var rb2d = zoneTransform.gameObject.AddComponent<UnityEngine.Rigidbody2D>();
                    // Kinematic, so the body sits only where its position is set, letting the
                    // casts and overlap tests be driven by direct placement.
                    rb2d.isKinematic = true;

                    // The offset outline, not the plain zone outline, defines the collision shape
                    // used for packing.
                    DoublyConnectedEdgeList zoneOutline = zone.GetOffsetZoneOutline();
                    var points = new List<UnityEngine.Vector2>(zoneOutline.vertices.Count);
                    var zoneSize = zone.Size;

                    // Bounds start with the parking pivot and take world points computed at the
                    // parking spot, so the stored offsets equal the rotated local outline.
                    // Reassigning the pivot later moves the box to any candidate.
                    zoneOuterOutlineBounds[k] = new ZoneBounds(beyondPosition);

                    // Each vertex feeds both the world-space bounds and the local collider points.
                    // The points are the same centered and scaled values, without the transform.
                    zoneOutline.edges[0].ForEachEdgeInLoop(e =>
                    {
                        // convert into [-0.5, 0.5]
                        var p = (e.vertex.position - UnityEngine.Vector2.one * 0.5f) * zoneSize;
                        // convert into local space of injected recttransform
                        var worldP = zoneTransform.TransformPoint(p);
                        zoneOuterOutlineBounds[k].Add(worldP);

                        // convert back into [-0.5, 0.5]
                        points.Add(new UnityEngine.Vector2((e.vertex.position.x - 0.5f) * zoneSize,
                            (e.vertex.position.y - 0.5f) * zoneSize));

                        return true;
                    });

                    // Update collision area to account for new orientation
                    zoneColldier.points = points.ToArray();

                    await breather.TryBreathe();
                }

                // Zone 0 anchors the layout at the origin, and its box pivot is moved to match, so
                // allBounds starts as that zone's box.
                zoneColliders[0].attachedRigidbody.position = UnityEngine.Vector3.zero;
                zoneOuterOutlineBounds[0].pivot = UnityEngine.Vector2.zero;

                await breather.Yield();

                // first zone starts at 0,0
                var allBounds = zoneOuterOutlineBounds[0];

                // Result buffer for the casts. Only hits[0] is read, and a cast writes no more
                // results than the buffer holds.
                var hits = new UnityEngine.RaycastHit2D[zoneColliders.Length];

                UnityEngine.Vector2 mapSize = mapGenData.runtimeSettings.mapSize;
                var contactFilter = new UnityEngine.ContactFilter2D();
                // Casts and overlap tests see only colliders on the zones layer.
                contactFilter.SetLayerMask(UnityEngine.LayerMask.GetMask(LAYER_NAME_ZONES));

                // Angular step chosen so that consecutive sweep positions lie about one eighth of
                // zoneRadius apart on a circle of the given radius. Example: radius 100 and
                // zoneRadius 64 give a circumference of 628.3; divided by 8 that is 78.5 steps,
                // rounded up to 79, so about 4.56 degrees per step.
                float ComputeAngle(float radius, float zoneRadius)
                {
                    // using sphere lod strat
                    const float pi = UnityEngine.Mathf.PI;
                    float angle = 2f * pi * radius;
                    angle /= (zoneRadius * 0.125f);
                    angle = 360f / UnityEngine.Mathf.Ceil(angle);
                    return angle;
                }

                int discardedZoneCount = 0;
                // Moves the body being placed to the candidate and reports whether it overlaps no
                // other zone collider. A one-element array is enough because only zero versus
                // nonzero matters. The body stays at the candidate either way.
                bool NewOverlaps(ref UnityEngine.Vector2 corner, UnityEngine.Collider2D collider,
                    UnityEngine.Collider2D[] overlapping, ref UnityEngine.PolygonCollider2D currentCollider)
                {
                    currentCollider.attachedRigidbody.position = corner;
                    int ov = collider.OverlapCollider(contactFilter, overlapping);

                    return ov == 0;
                }
                
                // discover zone positions based on possible contacts
                for (int k = 1, kEnd = zones.Length; k < kEnd; k++)
                {
                    var currentCollider = zoneColliders[k];

                    var rb = currentCollider.attachedRigidbody;
                    // Each zone's sweep starts one map width to the +X side of the current group
                    // center.
                    rb.position = allBounds.Center + (UnityEngine.Vector2)startPos;
                    var direction = (UnityEngine.Vector2)UnityEngine.Vector3.left;
                    // Used only to size the angular step; the value is the zone size.
                    float zoneRadius = zones[k].Size;

                    // Zero marks that no spot has been accepted yet, and the check after the sweep
                    // relies on this.
                    UnityEngine.Vector2 validLocation = UnityEngine.Vector2.zero;
                    float angleChecked = 0;

                    var overlapping = new UnityEngine.Collider2D[1];
                    // Covers the full circle. Each accepted candidate replaces the previous one,
                    // so the spot kept is the last one accepted during the turn.
                    while (angleChecked < 360f)
                    {
                        // Distance from the body to the line through the origin perpendicular to
                        // the cast direction, measured against that direction. Casting this far
                        // carries the shape up to that line, around which the group lies.
                        float radius = UnityEngine.Vector2.Dot(rb.position, -direction);
                        // Casts the zone's own shape along the direction. A hit means the moving
                        // outline touches an already placed zone.
                        int hitCount = ((UnityEngine.Collider2D)currentCollider).Cast(direction, contactFilter, hits, radius);

                        // there is a valid position if the collider has been hit in the wrong direction
                        // hit.distance == 0 would probably be in the wrong direction, but i am not 100% certain
                        var lastValid = validLocation;
                        float oldRadius = radius;
                        // A zero distance means the shape already overlaps at its start and gives
                        // no touching spot, so only positive distances are used.
                        if (hitCount > 0 && hits[0].distance > 0f)
                        {
                            // The centroid is where the shape's center would be at contact. It is
                            // snapped down to the 4-unit grid; for example, (13.7, -2.1) becomes
                            // (12, -4).
                            UnityEngine.Vector2 hitPoint = hits[0].centroid;
                            hitPoint = new UnityEngine.Vector2(UnityEngine.Mathf.Floor(hitPoint.x / 4) * 4, UnityEngine.Mathf.Floor(hitPoint.y / 4) * 4);

                            // when putting a zone we need to check the corners:
                            UnityEngine.Vector2[] offsets = new UnityEngine.Vector2[]
                            {
                                UnityEngine.Vector2.zero, //0-0
                                UnityEngine.Vector2.right * 4, //1-0
                                UnityEngine.Vector2.up * 4,    //0-1
                                UnityEngine.Vector2.left * 4   //-1-0
                            };

                            // The offsets accumulate, so the candidates are the four corners of
                            // the grid cell in the order base, +X, +X+Y, +Y. From (12, -4) they
                            // are (12, -4), (16, -4), (16, 0) and (12, 0). The first candidate
                            // with no overlap is taken.
                            for (int off = 0; off < 4; ++off)
                            {
                                hitPoint += offsets[off];
                                if (NewOverlaps(ref hitPoint, currentCollider, overlapping, ref currentCollider))
                                {
                                    validLocation = hitPoint;
                                    // The radius is recomputed for the accepted spot, so the next
                                    // start position and angular step follow from it.
                                    radius = UnityEngine.Vector2.Dot(validLocation, -direction);
                                    break;
                                }
                            }
                        }

                        // validLocation will be zero if we found no position that we can use.
                        var newBounds = zoneOuterOutlineBounds[k];
                        // The zone's box is moved to the candidate and merged into a copy of the
                        // group box, so the test leaves allBounds unchanged.
                        newBounds.pivot = validLocation;
                        var checkBounds = allBounds;
                        checkBounds.Add(newBounds);

                        // A candidate that would stretch the group beyond mapSize on either axis
                        // is dropped, and the previously accepted spot and radius are restored.
                        if (checkBounds.Width > mapSize.x ||
                            checkBounds.Height > mapSize.y)
                        {
                            validLocation = lastValid;
                            radius = oldRadius;
                        }

                        // find checks such that they cover the zone's circle outline
                        float angleToCheck = ComputeAngle(radius, zoneRadius);

                        angleChecked += angleToCheck;
                        var rotation = UnityEngine.Quaternion.Euler(0, 0, angleToCheck);

                        // Rotates the sweep direction by the step about Z. Normalizing keeps
                        // rounding error from changing its length over many steps.
                        direction = rotation * direction;
                        direction.Normalize();
                        // The next start lies radius units behind the origin along the new
                        // direction, measured from the origin rather than the group center. The
                        // next cast distance therefore comes out as radius again.
                        rb.position = direction * -radius;



                        await breather.TryBreathe();
                    }


                    // --------------

                    if (validLocation != UnityEngine.Vector2.zero)
                    {
                        // Only a placed zone grows allBounds, so later zones are packed and
                        // size-limited against the group built so far.
                        var newBounds = zoneOuterOutlineBounds[k];
                        newBounds.pivot = validLocation;
                        allBounds.Add(newBounds);

                        rb.position = validLocation;
                        // The transform is set as well because the final pass reads positions from
                        // transforms, and a body position change may not reach the transform
                        // before physics runs.
                        currentCollider.transform.position = validLocation;

                        // Stored now so the entry no longer holds NaN; the final pass overwrites
                        // it with the recentered value.
                        serializedZoneData.zoneData[k].position.center = validLocation;
                    }
                    else
                    {
                        // An unplaced zone is parked away from the group and nulled.
                        // DiscardInvalidZones later removes it using the count.
                        rb.position = beyondPosition;
                        ++discardedZoneCount;
                        zones[k] = null;
                    }
                }

                // update zone transforms to their new location
                await breather.Yield();

                // Recenters the group on the origin using the 4-unit grid. A center of (10.3,
                // -5.9) rounds to (12, -4), and grid-snapped positions stay on the grid after the
                // shift.
                var centerOffset = allBounds.Center;

                centerOffset.x = UnityEngine.Mathf.Round(centerOffset.x / 4) * 4;
                centerOffset.y = UnityEngine.Mathf.Round(centerOffset.y / 4) * 4;

                var zoneMapOffset = mapGenData.runtimeSettings.GetHalfMapOffset();


                for (int k = 0, kEnd = zones.Length; k < kEnd; k++)
                {
                    var currentZone = zones[k];

                    var zoneTransform = zoneColliders[k].transform;

                    // Every temporary transform is shifted, parked ones included. The 2D y
                    // component becomes the zone's world z below.
                    zoneTransform.position = zoneTransform.position - (UnityEngine.Vector3)centerOffset;
                    var position = zoneTransform.position;
                    var oldRotation = zoneTransform.rotation;

                    // Destroy is deferred by the engine, so the transform can still be read
                    // further down in this pass.
                    UnityEngine.Object.Destroy(zoneTransform.gameObject);

                    if (currentZone != null)
                    {
                        currentZone.position.x = position.x;
                        currentZone.position.z = position.y;

                        var modified = currentZone.rotation.eulerAngles;
                        // The 2D Z angle is negated back into a world Y rotation, undoing the sign
                        // change made when the collider was created.
                        modified.y = -oldRotation.eulerAngles.z;

                        currentZone.rotation = UnityEngine.Quaternion.Euler(modified);

                        currentZone.UpdateMatrices();

                        serializedZoneData.zoneData[k].position.center = currentZone.position.XZ();
                        serializedZoneData.zoneData[k].yRotation = modified.y;

                        // Bounds come from the plain zone outline through the shifted temporary
                        // transform, so the stored rectangle matches the zone's final world
                        // position.
                        var bounds = CalculateZoneBounds(zones[k].GetZoneOutline(), zoneTransform, zones[k].Size);
                        serializedZoneData.zoneData[k].bounds = bounds.GetRect();

                        // Converted after UpdateMatrices; the loaded-map path in GenerateMapLayout
                        // repeats the same three calls.
                        currentZone.ConvertOutlineToWorldSpaceAndDiscardUnconnectedVertices(currentZone.GetZoneOutline());
                        currentZone.ConvertOutlineToWorldSpaceAndDiscardUnconnectedVertices(currentZone.GetOffsetZoneOutline());

                        await breather.TryBreathe();
                    }
                }

                // Compaction runs last because the loop above still indexes zones and zoneData by
                // their original positions.
                DiscardInvalidZones(mapGenData, discardedZoneCount);
            }
        }

        /// <summary>
        /// Removes null zones and their zoneData entries together and renumbers ids to the new
        /// positions. discardedZoneCount must equal the number of nulls. Example: five zones with
        /// index 2 discarded become four, and old index 3 gets id 2 and entry 2.
        /// </summary>
        private static void DiscardInvalidZones(IMapGenerationService.MapGeneratorData mapGenData,
            int discardedZoneCount)
        {
            int numberOfValidZones = mapGenData.zones.Length - discardedZoneCount;
            var oldZones = mapGenData.zones;
            var newZones = new Zone[numberOfValidZones];
            var oldZoneData = mapGenData.serializationData.zoneData;
            var newZoneSerializationData = new IMapGenerationService.MapGenerationSerializationData.SerializedZoneData[numberOfValidZones];

            int currentZone = 0;
            for (int k = 0, kEnd = oldZones.Length; k < kEnd; k++)
            {
                var current = oldZones[k];
                if (current != null)
                {
                    // current zone was not discarded due to being unable to find a valid position
                    newZones[currentZone] = oldZones[k];
                    newZones[currentZone].id = currentZone;

                    // store zones serialization data in a new array to keep the same indices
                    newZoneSerializationData[currentZone] = oldZoneData[k];

                    ++currentZone;
                }
            }

            mapGenData.zones = newZones;
            mapGenData.serializationData.zoneData = newZoneSerializationData;
        }

        // --------------------------------------------------------------------------------------------------------------------

        private static async Task GenerateLakeOutlines(IMapGenerationService.MapGeneratorData mapGenData,
            Utils.TimedYieldHelper breather)
        {
            // For each zone, builds a water outline from the definition's water vertex lists and
            // moves it into world space. It then triangulates each polygon from a list copied
            // before triangulation began. GenerateLakeGeometry reads every polygon as one
            // triangle.
            for (int k = 0, kEnd = mapGenData.zones.Length; k < kEnd; k++)
            {
                var zone = mapGenData.zones[k];

                var outline = zone.SetWaterOutlines(Zone.ConvertVertexListsToDCEL(zone.zoneDefinition.metaData.waterOutlines));
                zone.ConvertOutlineToWorldSpaceAndDiscardUnconnectedVertices(outline);

                var polygons = new List<Polygon>(outline.polygons);
                for (int i = 0, iEnd = polygons.Count; i < iEnd; ++i)
                {
                    polygons[i].Triangulate();
                }

                await breather.TryBreathe();
            }
        }

        private static async Task GenerateLakeGeometry(MapGeneratorSettings mapGenSettings,
            IMapGenerationService.MapGeneratorData mapGenData, Utils.TimedYieldHelper breather)
        {
            // One material is loaded from Resources and shared by every lake mesh.
            var waterMaterial = UnityEngine.Resources.Load<UnityEngine.Material>("Water/Water");

            // Stored on mapGenData as the parent of every per-zone water object.
            mapGenData.waterParentGO = new UnityEngine.GameObject("zone water");

            for (int k = 0, kEnd = mapGenData.zones.Length; k < kEnd; k++)
            {
                var zone = mapGenData.zones[k];
                var outline = zone.GetWaterOutlines();
                float planeHeight = mapGenSettings.GetWaterPlaneHeight(zone.zoneSize);

                // Maps each DCEL vertex to its slot in the vertex array, so triangles can refer to
                // vertices by index.
                var vertexToIndex = new Dictionary<Vertex, int>();
                var vertices = new UnityEngine.Vector3[outline.vertices.Count];
                var normals = new UnityEngine.Vector3[outline.vertices.Count];
                var vs = outline.vertices;
                for (int i = 0, iEnd = vs.Count; i < iEnd; ++i)
                {
                    var vert = vs[i].position.ToVector3XZ();
                    // Vertices are made relative to the zone position, where the container is
                    // placed below, and flattened to the water plane height for the zone's size.
                    vert -= zone.position;
                    vert.y = planeHeight;
                    vertices[i] = vert;
                    normals[i] = UnityEngine.Vector3.up;
                    vertexToIndex[vs[i]] = i;
                }

                var polygons = outline.polygons;
                // Three indices per polygon, so every polygon is expected to be a triangle by now.
                int indicesCount = polygons.Count * 3;
                var indices = new int[indicesCount];
                for (int i = 0, iEnd = polygons.Count, j = 0; i < iEnd; ++i)
                {
                    var st = polygons[i].firstEdge;
                    var nd = st.next;
                    var rd = nd.next;
                    // Indices are written first, third, second, which reverses the loop order to
                    // set the triangle winding.
                    indices[j++] = vertexToIndex[st.vertex];
                    indices[j++] = vertexToIndex[rd.vertex];
                    indices[j++] = vertexToIndex[nd.vertex];
                }

                var mesh = new UnityEngine.Mesh();
                mesh.vertices = vertices;
                mesh.normals = normals;
                mesh.triangles = indices;
                mesh.RecalculateBounds();
                mesh.RecalculateTangents();

                // A zone with an empty water outline still gets a container holding an empty mesh.
                var container = new UnityEngine.GameObject($"zone {k} water");

                var mf = container.AddComponent<UnityEngine.MeshFilter>();
                mf.sharedMesh = mesh;
                var mr = container.AddComponent<UnityEngine.MeshRenderer>();
                mr.sharedMaterial = waterMaterial;
                
                container.transform.parent = mapGenData.waterParentGO.transform;
                container.transform.position = zone.position;

                await breather.TryBreathe();
            }
        }

        // --------------------------------------------------------------------------------------------------------------------

        /// <summary>
        ///     Connects the defined events of sectors with the zones of those sectors
        /// </summary>
        private static void AssignZoneEvents(SectorProperties[] sectorProperties, IMapGenerationService.MapGeneratorData mapGenData)
        {
            // Each sector polygon's user data supplies its sector id and the indices of the zones
            // it contains.
            var sectorPolygons = mapGenData.serializationData.sectorData.sectorDCEL.polygons;
            var allZones = mapGenData.zones;

            for (int k = 0, kEnd = sectorPolygons.Count; k < kEnd; k++)
            {
                var sectorPolygon = sectorPolygons[k];

                var userData = (RiverBuilder.SectorPolygonUserData)sectorPolygon.userData;
                // Sectors whose id has no properties entry, and sectors with no events, are
                // skipped.
                if (userData.sectorId >= sectorProperties.Length)
                {
                    continue;
                }

                ref var sectorProperty = ref sectorProperties[userData.sectorId];
                if (sectorProperty.zoneUnlockEvents == null)
                {
                    continue;
                }

                for (int i = 0, iEnd = sectorProperty.zoneUnlockEvents.Length; i < iEnd; ++i)
                {
                    // Events are dealt round-robin over the sector's zones. Five events over two
                    // zones give the first listed zone events 0, 2 and 4 and the second zone
                    // events 1 and 3. A sector with events needs at least one zone for the modulo.
                    int zoneIndex = userData.zoneIds[i % userData.zoneIds.Count];

                    allZones[zoneIndex].unlockEventData.Add(sectorProperty.zoneUnlockEvents[i]);
                }
            }
        }

        // --------------------------------------------------------------------------------------------------------------------

        private static void AssignResourcesToSlots(SectorProperties[] sectorProperties, IMapGenerationService.MapGeneratorData mapGenData, SessionOptions sessionOptions, IAssetService assetService)
        {
            // For each sector, assigns resources to zone slots and then clears omitted resource
            // areas. Both steps look up the sector's properties by its id, which here must be a
            // valid index into sectorProperties.
            var sectorPolygons = mapGenData.serializationData.sectorData.sectorDCEL.polygons;

            // One list of allowed resources per slot type, stored at the position that type has in
            // Enum.GetValues order.
            var resourceTypes = Enum.GetValues(typeof(ResourceSlot.ResourceSlotType));
            var validResourcesForSlotTypes = new List<IngameResource>[resourceTypes.Length];

            for (int i = 0, iEnd = resourceTypes.Length; i < iEnd; ++i)
            {
                validResourcesForSlotTypes[i] =
                    assetService.GetAllResourcesForSlotType((ResourceSlot.ResourceSlotType)resourceTypes.GetValue(i));
            }

            for (int k = 0, kEnd = sectorPolygons.Count; k < kEnd; k++)
            {
                var sectorPolygon = sectorPolygons[k];

                var userData = (RiverBuilder.SectorPolygonUserData)sectorPolygon.userData;
                ref var properties = ref sectorProperties[userData.sectorId];

                // Slot assignment runs before the omission step, and the omission step draws from
                // serializedDataRNG, so sectors consume their shuffles in polygon order.
                AssignResourcesToSlotsForSector(mapGenData.zones, userData.zoneIds, properties, validResourcesForSlotTypes, sessionOptions);

                RemoveDesignatedAreasFromZonesInSector(properties, mapGenData, sessionOptions, userData.zoneIds);
            }
        }

        /// <summary>
        /// Greedy distribution. Each round picks the resource with the fewest slots assigned so far
        /// and gives it its first remaining slot. That slot is removed from every other resource
        /// and, unless disabled, mutually exclusive resources are removed from the same zone. The
        /// loop ends when no resource has a candidate slot left.
        /// </summary>
        private static void AssignResourcesToSlotsForSector(Zone[] allZones, List<int> sectorZoneIds, SectorProperties sectorProperties,
            List<IngameResource>[] resourcesForSlotTypes, SessionOptions sessionOptions)
        {
            // rundown:
            // In here we want to distribute ResourceIDs (first) towards any given slot (second).
            //
            // A single resource should prefer to spawn in as many different zones of the same sector as possible.
            // However in some cases we may allow the KVP to show up in more than `allZones.Length / numberOfResources` zones.
            
            /*
             * requirements:
             * - we want a nice cluster of resources in each zone, so we need to make some resources mutually exclusive to
             *    slots - we store unassigned slots per resources, removing slots after they've been passed over
             *    - remove the given slot from all resources
             *    - remove any resources that are mutually exclusive to the assignedResource in the given zone from the unassigned slots of that zone
             *    => problem: if we only have 2 resources that spawn in 4 zones and one resource is mutually exclusive to
             *                the other, then we end up running out of valid slots.
             *                We somehow need to find a way to make sure to at least use a single resource in every zone.
             */


            void RemoveUnassignedSlot(Tuple<int, int, List<IngameResource>> slotData,
                List<KeyValuePair<int, List<Tuple<int, int, List<IngameResource>>>>> slotsPerResources)
            {
                // remove the given slot from all the given valid resources
                var slotResources = slotData.Item3;
                // The same tuple object sits in the list of every resource valid for the slot, so
                // it is removed from each list. A resource whose list becomes empty is dropped
                // entirely.
                for (int k = 0, kEnd = slotResources.Count; k < kEnd; ++k)
                {
                    // remove the given slot from all maps of valid resources
                    int index = slotsPerResources.FindIndex(s => s.Key == slotResources[k].resourceID);
                    if (index >= 0)
                    {
                        var kvp = slotsPerResources[index];
                        kvp.Value.Remove(slotData);

                        if (kvp.Value.Count == 0)
                        {
                            slotsPerResources.Remove(kvp);
                        }
                    }
                }
            }

            // Keeps every resource excluded by the one just assigned out of that zone. It deletes
            // that resource's candidate slots there and removes it from those slots' valid lists.
            void ExecuteMutualExclusionFilterForZoneResources(List<KeyValuePair<int, List<Tuple<int, int, List<IngameResource>>>>> unassignedSlotsPerResources,
                                                              SectorProperties.MutualExclusionGroup[] mutualExclusionGroups, int assignedResourceId, int zoneId)
            {
                // remove all slots of in conflict resources at the same zone
                // note that this step only functions if all resource have a chance to show up in all zones---------------
                var edit = SectorProperties.GetExcludedValues(mutualExclusionGroups, assignedResourceId);

                foreach (var excludedResource in edit)
                {
                    var resOfConflicts = unassignedSlotsPerResources.FindIndex(r =>
                        r.Key == excludedResource);

                    if (resOfConflicts >= 0)
                    {
                        var kvp = unassignedSlotsPerResources[resOfConflicts];
                        for (int k = kvp.Value.Count - 1; k >= 0; --k)
                        {
                            var slots = kvp.Value[k];
                            if (slots.Item1 == zoneId)
                            {
                                kvp.Value.Remove(slots);
                                if (kvp.Value.Count == 0)
                                {
                                    unassignedSlotsPerResources.RemoveAt(resOfConflicts);
                                }

                                int holder = slots.Item3.FindIndex(r => r.resourceID == excludedResource);
                                if (holder >= 0)
                                {
                                    slots.Item3.RemoveAt(holder);
                                }
                            }
                        }
                    }
                }
            }

            // all resources that this sector allows
            // this list will be trimmed down to remove mutually exclusive and already assigned resources
            CreateUnassignedSlotsPerValidResources(allZones, sectorZoneIds, resourcesForSlotTypes, sectorProperties.allowedSlotResources,
                out var unassignedSlotsPerResources, out var assignedSlotsPerResource);

            SectorProperties.MutualExclusionGroup[] mutualExclusionGroups =
                sectorProperties.mutuallyExclusiveResourcesPerZone;

            /* unassignedSlotsPerResources contains a selection of valid locations to
             * assign a resource into making the resource show up in our zone.
             * Basically it contains all the information we need in order to decide where
             * to place resources */
            while (unassignedSlotsPerResources.Count > 0)
            {
                // prefer to distribute resources along zones as much as possible
                unassignedSlotsPerResources.Sort((a, b) =>
                {
                    // Fewer assignments come first, which spreads each resource over as many slots
                    // as possible. Example: A with 2 assigned and B with 1 puts B first. With
                    // equal counts, the resource with fewer candidate slots left goes first.
                    if (assignedSlotsPerResource[a.Key] != assignedSlotsPerResource[b.Key])
                    {
                        return Math.Sign(assignedSlotsPerResource[a.Key] - assignedSlotsPerResource[b.Key]);
                    }

                    return Math.Sign(a.Value.Count - b.Value.Count);
                });

                // Clears leading entries whose slot list was emptied without the entry itself
                // being removed.
                while (unassignedSlotsPerResources[0].Value.Count == 0)
                {
                    unassignedSlotsPerResources.RemoveAt(0);
                }

                // The chosen resource takes its first candidate slot, in the order the slots were
                // collected.
                int assignedResourceId = unassignedSlotsPerResources[0].Key;
                var assign = unassignedSlotsPerResources[0].Value[0];
                int zoneId = assign.Item1;
                int slotId = assign.Item2;
                
                RemoveUnassignedSlot(assign, unassignedSlotsPerResources);

                // Item1 and Item2 of the tuple are the zone index and the slot index within that
                // zone.
                allZones[zoneId].resourceSlots[slotId].resourceID = assignedResourceId;
                // The counts feed the next round's sort. Every key exists because each resource
                // got a zero entry when its list was built.
                ++assignedSlotsPerResource[assignedResourceId];

                if (sessionOptions.noMutualExclusionOfResourceSlots == false)
                {
                    ExecuteMutualExclusionFilterForZoneResources(unassignedSlotsPerResources, mutualExclusionGroups, assignedResourceId, zoneId);
                }
            }
        }

        /// <summary>
        /// Turns per-slot candidate lists into per-resource lists. Each tuple is (zone index, slot
        /// index, resources valid for that slot) and is shared by reference. A slot valid for A and
        /// B therefore appears once in A's list and once in B's. Every resource found starts with
        /// zero assigned slots.
        /// </summary>
        private static void CreateUnassignedSlotsPerValidResources(Zone[] allZones, List<int> sectorZoneIds,
            List<IngameResource>[] resourcesForSlotTypes, int[] allowedSlotResourcesForSector,
            out List<KeyValuePair<int, List<Tuple<int, int, List<IngameResource>>>>> slotsPerResources,
            out Dictionary<int, int> assignedSlotsPerResource)
        {
            CreateValidResourcesPerSlot(allZones, sectorZoneIds, resourcesForSlotTypes, allowedSlotResourcesForSector,
                out List<Tuple<int, int, List<IngameResource>>> validResourcesPerSlot);

            var slotsPerResourceMap = new Dictionary<int, List<Tuple<int, int, List<IngameResource>>>>();
            assignedSlotsPerResource = new Dictionary<int, int>();

            for (int k = 0, kEnd = validResourcesPerSlot.Count; k < kEnd; k++)
            {
                var validResources = validResourcesPerSlot[k].Item3;
                for (int i = 0, iEnd = validResources.Count; i < iEnd; ++i)
                {
                    int resourceId = validResources[i].resourceID;
                    if (!slotsPerResourceMap.TryGetValue(resourceId, out var slots))
                    {
                        slots = new List<Tuple<int, int, List<IngameResource>>>();
                        slotsPerResourceMap[validResources[i].resourceID] = slots;
                        assignedSlotsPerResource[resourceId] = 0;
                    }

                    slots.Add(validResourcesPerSlot[k]);
                }
            }

            // Copied into a list so the caller can sort it and remove entries by position.
            slotsPerResources = new List<KeyValuePair<int, List<Tuple<int, int, List<IngameResource>>>>>(slotsPerResourceMap);
        }


        /// <summary>
        ///     Removes a randomly selected set of zones such that at most all zones but `1`
        ///     contain at least one of each (water, metal, bushes) areas.
        /// </summary>
        private static void RemoveDesignatedAreasFromZonesInSector(SectorProperties sectorProperties, IMapGenerationService.MapGeneratorData mapGenData,
        SessionOptions sessionOptions, List<int> zoneIds)
        {
            // Keeps the first numberOfEntriesToKeep entries of a shuffled list by dropping entries
            // from the end.
            void LimitListToNumberOfEntries(int numberOfEntriesToKeep, List<int> listToLimit)
            {
                while (listToLimit.Count > numberOfEntriesToKeep)
                {
                    listToLimit.RemoveAt(listToLimit.Count - 1);
                }
            }

            // The omission flags written here are what a loaded map replays, so the flags and the
            // clearing below must stay in step.
            var allZones = mapGenData.zones;
            var random = mapGenData.serializedDataRNG;
            var serializationData = mapGenData.serializationData.zoneData;

            int numberOfZonesInSector = zoneIds.Count;

            // number of allowed omissions per zone
            int waterOmissionThreshold = UnityEngine.Mathf.Min(numberOfZonesInSector - 1, sectorProperties.zonesWithoutWater);
            // Each count is capped at zones minus one, so at least one zone keeps each area type.
            // A session option that forces an area type in every zone sets that count to zero.
            // Example: 4 zones with zonesWithoutWater 5 give min(3, 5) = 3.
            int metalOmissionThreshold = UnityEngine.Mathf.Min(numberOfZonesInSector - 1, sectorProperties.zonesWithoutScrap);
            int treeOmissionThreshold = UnityEngine.Mathf.Min(numberOfZonesInSector - 1, sectorProperties.zonesWithoutTrees);

            if (sessionOptions.allZonesHaveScrap)
            {
                metalOmissionThreshold = 0;
            }

            if (sessionOptions.allZonesHaveTrees)
            {
                treeOmissionThreshold = 0;
            }

            if (sessionOptions.allZonesHaveLakes)
            {
                waterOmissionThreshold = 0;
            }

            // Positions within the sector's zone list, not global zone indices; zoneIds maps them
            // back below.
            int[] zones = new int[numberOfZonesInSector];
            for (int k = 0, kEnd = numberOfZonesInSector; k < kEnd; ++k)
            {
                zones[k] = k;
            }

            var shuffledWaterList = new List<int>(zones);
            var shuffledMetalList = new List<int>(zones);
            var shuffledTreeList = new List<int>(zones);

            // Three shuffles draw from serializedDataRNG in water, metal, tree order, and the
            // reproduced map depends on that order.
            shuffledWaterList.Shuffle(random);
            shuffledMetalList.Shuffle(random);
            shuffledTreeList.Shuffle(random);

            // limit omissions to allowed values
            LimitListToNumberOfEntries(waterOmissionThreshold, shuffledWaterList);
            // Example: a shuffled water list [2, 0, 3, 1] cut to 3 keeps [2, 0, 3], so only the
            // zone at position 1 keeps its water.
            LimitListToNumberOfEntries(metalOmissionThreshold, shuffledMetalList);
            LimitListToNumberOfEntries(treeOmissionThreshold, shuffledTreeList);

            for (int k = 0, kEnd = numberOfZonesInSector; k < kEnd; ++k)
            {
                int zoneId = zoneIds[k];
                var zone = allZones[zoneId];

                // Flags are set for every zone of the sector, so a zone records false for each
                // area it keeps.
                serializationData[zoneId].omitWater = shuffledWaterList.Contains(k);
                serializationData[zoneId].omitScrap = shuffledMetalList.Contains(k);
                serializationData[zoneId].omitTrees = shuffledTreeList.Contains(k);

                if (serializationData[zoneId].omitWater)
                {
                    zone.GetWaterOutlines().Clear();
                }
                if (serializationData[zoneId].omitScrap)
                {
                    zone.GetScrapOutlines().Clear();
                }
                if (serializationData[zoneId].omitTrees)
                {
                    zone.GetTreesOutlines().Clear();
                }
            }
        }

        // --------------------------------

        /* State of assigned resources at each step */
        public struct SoilTypeDistributionData
        {
            /// <summary>
            /// currentValue counts the areas given this soil type. targetValue is how many are
            /// still wanted, and it goes negative once the type is filled past its share.
            /// </summary>
            public float currentValue;
            public float targetValue;

            public float GetRemainingOverTarget()
            {
                // Ratio of assigned areas to still-wanted areas. It grows as the type fills, so
                // the lowest ratio marks the type furthest behind. Example: a target of 15 with 5
                // consumed leaves current 5 and target 10, a ratio of 0.5.
                return targetValue != float.NaN ? currentValue / targetValue : 0;
            }

            /// <summary>
            /// Each type's target is its share of all soil areas, times how often the type appears
            /// in the allowed array; types that are not allowed keep zero. Indexing by SoilType
            /// value requires those values to run from 0 to numberOfDifferentSoilTypes - 1.
            /// </summary>
            public static SoilTypeDistributionData[] Create(int numberOfDifferentSoilTypes,
                                                            SoilType[] allowedSoilTypes, int soilAreaCount)
            {
                var targetState = new SoilTypeDistributionData[numberOfDifferentSoilTypes];

                /* We want to target most soil types to be of the same amount (including zero)
                 *
                 * Sector has two valid soil types A and B.
                 * Sector has 10 zones and each zone has 3 soil types
                 * So we target around 30 * 0.5 = 15 soil types from A and B respectively.
                 */

                for (int k = 0, kEnd = allowedSoilTypes.Length; k < kEnd; ++k)
                {
                    targetState[(int)allowedSoilTypes.GetValue(k)].targetValue += 1;
                }


                // Example: allowed [A, A, B] with 30 areas gives 10 per entry, so A targets 20 and
                // B targets 10.
                float perSoilTypeSoilAreaGoal = (float)soilAreaCount / allowedSoilTypes.Length;

                for (int k = 0, kEnd = targetState.Length; k < kEnd; ++k)
                {
                    targetState[k].targetValue *= perSoilTypeSoilAreaGoal;
                }

                return targetState;
            }

            /// <summary>
            /// Moves v from the remaining target to the assigned count, keeping their sum fixed.
            /// </summary>
            public void Consume(float v)
            {
                currentValue += v;
                targetValue -= v;
            }
        }

        /// <summary>
        /// Per-zone state for soil assignment. It holds the soil types the zone may still take, the
        /// zone's soil area array, which is written in place, and the indices of areas that have no
        /// type yet.
        /// </summary>
        public class SoilTypeDataPerZone
        {
            public HashSet<SoilType> allowedSoilTypes;
            public IZoneService.ZoneMetaData.SoilArea[] zoneSoilAreas;
            public List<int> unassignedSoilAreaIndices;

            public SoilTypeDataPerZone(IZoneService.ZoneMetaData.SoilArea[] soilAreas, SoilType[] allowedSoilTypes)
            {
                // The areas array is kept by reference, so types set through this object land in
                // the zone's own soil areas.
                this.zoneSoilAreas = soilAreas;
                // A copy of the allowed types, so pruning one zone affects neither the other zones
                // nor the sector properties.
                this.allowedSoilTypes = new HashSet<SoilType>(allowedSoilTypes);
                this.unassignedSoilAreaIndices = new List<int>(zoneSoilAreas.Length);
                for (int i = 0, iEnd = zoneSoilAreas.Length; i < iEnd; ++i)
                {
                    unassignedSoilAreaIndices.Add(i);
                }
            }

            public int GetSoilAreaCount()
            {
                return this.zoneSoilAreas.Length;
            }
        }

        /// <summary>
        /// Orders soil types for the next assignment. Types with a zero remaining target go last,
        /// positive targets come before negative ones, and then a lower assigned-to-target ratio
        /// comes first. Remaining ties put the smaller target first or, between two negative
        /// targets, the one closer to zero.
        /// </summary>
        public class CustomComparer : IComparer<SoilTypeDistributionData>
        {
            public int Compare(SoilTypeDistributionData a, SoilTypeDistributionData b)
            {
                if (a.targetValue == 0f || (a.targetValue < 0f && b.targetValue > 0f))
                {
                    return 1;
                }

                if (b.targetValue == 0f || (a.targetValue > 0f && b.targetValue < 0f))
                {
                    return -1;
                }

                int result = Comparer<float>.Default.Compare(a.GetRemainingOverTarget(), b.GetRemainingOverTarget());

                if (result != 0)
                {
                    return result;
                }

                // if a and b have the target < 0
                return a.targetValue < 0f && b.targetValue < 0f
                    ? Comparer<float>.Default.Compare(b.targetValue, a.targetValue)
                    : Comparer<float>.Default.Compare(a.targetValue, b.targetValue);
            }
        }

        /// <summary>
        /// Works per sector. It repeatedly takes the soil type furthest below its target and
        /// assigns it to an untyped area of a randomly chosen zone that still allows it. It then
        /// prunes mutually exclusive types from that zone. This continues until every area is typed
        /// or the front type cannot be placed again.
        /// </summary>
        private static void AssignSoilTypes(SectorProperties[] allSectorProperties, IMapGenerationService.MapGeneratorData mapGenData,
            SessionOptions sessionOptions)
        {
            // --------------------------------------------------------------------------------------------------------------------

            var sectorPolygons = mapGenData.serializationData.sectorData.sectorDCEL.polygons;

            for (int k = 0, kEnd = sectorPolygons.Count; k < kEnd; k++)
            {
                var sectorPolygon = sectorPolygons[k];

                var userData = (RiverBuilder.SectorPolygonUserData)sectorPolygon.userData;
                // Unlike in AssignZoneEvents, the sector id is used without a range check, so it
                // must index allSectorProperties.
                var properties = allSectorProperties[userData.sectorId];

                int totalSoilAreaCount = 0;
                var soilAreasPerZone = new SoilTypeDataPerZone[userData.zoneIds.Count];
                // we count all soil area knobs
                for (int i = 0, iEnd = userData.zoneIds.Count; i < iEnd; ++i)
                {
                    int zoneId = userData.zoneIds[i];
                    soilAreasPerZone[i] = new SoilTypeDataPerZone(
                        mapGenData.zones[zoneId].soilAreas, properties.allowedSoilTypes);
                    totalSoilAreaCount += soilAreasPerZone[i].GetSoilAreaCount();
                }

                // ---

                // extract the soil types that are available in this sector
                var availableSoilTypes = Enum.GetValues(typeof(SoilType));
                // All SoilType values in declaration order. Each sort reorders this array together
                // with the distribution data.
                var possibleStates = new SoilType[availableSoilTypes.Length];

                for (int i = 0, iEnd = availableSoilTypes.Length; i < iEnd; ++i)
                {
                    possibleStates[i] = (SoilType)availableSoilTypes.GetValue(i);
                }

                // Get distribution targets
                var indexToDistributionData =
                    SoilTypeDistributionData.Create(possibleStates.Length, properties.allowedSoilTypes,
                        totalSoilAreaCount);
                var comparer = new CustomComparer();

                // place areas for each respective zone in a random order
                var placed = new HashSet<SoilType>();
                var possibleZones = new List<int>();
                while (totalSoilAreaCount > 0)
                {
                    // Sorting with possibleStates as the item array keeps each type paired with
                    // its distribution entry, so index 0 of both names the type to place next.
                    Array.Sort(indexToDistributionData, possibleStates, comparer);

                    var candidate = possibleStates[0];
                    ref var distributionData = ref indexToDistributionData[0];

                    // --------------
                    // Find any zone that is allowed to place the designated slot resource and has at least one unassigned slot
                    for (int j = 0, jEnd = soilAreasPerZone.Length; j < jEnd; ++j)
                    {
                        ref var soilAreaData = ref soilAreasPerZone[j];
                        // A zone qualifies while it still allows the candidate and has an untyped
                        // area left.
                        if (soilAreaData.allowedSoilTypes.Contains(candidate) == false ||
                            soilAreaData.unassignedSoilAreaIndices.Count == 0)
                        {
                            continue;
                        }

                        possibleZones.Add(j);
                    }

                    if (possibleZones.Count != 0)
                    {
                        // we found a zone, choose a random one
                        int index = mapGenData.serializedDataRNG.Range(0, possibleZones.Count);

                        // The zone choice draws once from serializedDataRNG per area assigned this
                        // way. The area taken is the last untyped index, so each zone's areas are
                        // typed from the end of its list.
                        ref var soilAreaData = ref soilAreasPerZone[possibleZones[index]];
                        int assignedSoilKnob =
                            soilAreaData.unassignedSoilAreaIndices[
                                soilAreaData.unassignedSoilAreaIndices.Count - 1];
                        soilAreaData.unassignedSoilAreaIndices.RemoveAt(
                            soilAreaData.unassignedSoilAreaIndices.Count - 1);
                        soilAreaData.zoneSoilAreas[assignedSoilKnob].type = candidate;

                        distributionData.Consume(1);
                        --totalSoilAreaCount;

                        // Removing the types that the candidate excludes from this zone's allowed
                        // set keeps them out of the zone in later rounds.
                        if (sessionOptions.noMutualExclusionOfSoilTypes == false)
                        {
                            // prune the state of the selected zone
                            var excludedValues = SectorProperties.GetExcludedValues(
                                properties.mutuallyExclusiveSoilTypesPerZone, candidate);
                            foreach (var excludedValue in excludedValues)
                            {
                                soilAreaData.allowedSoilTypes.Remove(excludedValue);
                            }
                        }

                        // Once only one type is allowed, the rest of the zone's areas are filled
                        // at once, with no further random draws, and both counters drop by the
                        // same number.
                        if (soilAreaData.allowedSoilTypes.Count == 1)
                        {
                            // we removed all soil types except the tested soil type and can thus decide for all remaining soil areas the tested soil type.
                            for (int i = 0, iEnd = soilAreaData.unassignedSoilAreaIndices.Count; i < iEnd; ++i)
                            {
                                soilAreaData.zoneSoilAreas[soilAreaData.unassignedSoilAreaIndices[i]].type =
                                    candidate;
                            }

                            distributionData.Consume(soilAreaData.unassignedSoilAreaIndices.Count);

                            totalSoilAreaCount -= soilAreaData.unassignedSoilAreaIndices.Count;
                            soilAreaData.unassignedSoilAreaIndices.Clear();
                        }

                        possibleZones.Clear();
                    }
                    else if (placed.Contains(candidate) == false)
                    {
                        // The first failure for a type logs the sector's zones and settings. The
                        // message reads the first element of both property arrays.
                        string zoneIds = $"{userData.zoneIds[0]}";
                        for (int i = 1, iEnd = userData.zoneIds.Count; i < iEnd; ++i)
                        {
                            zoneIds += $" {userData.zoneIds[i]}";
                        }


                        string allowedTypes = $"{properties.allowedSoilTypes[0]}";
                        for (int i = 1, iEnd = properties.allowedSoilTypes.Length; i < iEnd; ++i)
                        {
                            allowedTypes += $" {properties.allowedSoilTypes[i]}";
                        }

                        string mutuallyExclusive = $"{properties.mutuallyExclusiveSoilTypesPerZone[0]}";
                        for (int i = 1, iEnd = properties.mutuallyExclusiveSoilTypesPerZone.Length;
                            i < iEnd;
                            ++i)
                        {
                            mutuallyExclusive += $" {properties.mutuallyExclusiveSoilTypesPerZone[i]}";
                        }

                        if (sessionOptions.noMutualExclusionOfSoilTypes)
                        {
                            mutuallyExclusive = "";
                        }

                        placed.Add(candidate);
                        UnityEngine.Debug.LogWarning(
                            $"Failed to find a valid zone for {candidate} in sector {userData.sectorId} ({zoneIds}) - allowed: {allowedTypes}, mutually exclusive: {mutuallyExclusive}");
                        // Zeroing the target sends this type to the back of the next sort.
                        distributionData.targetValue = 0f;
                    }
                    else
                    {
                        // The front type has a zero target and has already failed once. The sector
                        // stops here and leaves any untyped areas as they are.
                        break;
                    }
                }
            }
        }

        // --------------------------------------------------------------------------------------------------------------------

        private delegate T[] TargetObjectFieldSelector<T>(Zone zone);

        // --------------------------------------------------------------------------------------------------------------------

        public static void CreatePhysicsRootAndMapBoundsCollider(MapGeneratorSettings mapGenSettings, IMapGenerationService.MapGeneratorData mapGenData)
        {
            // Root for the physics colliders built after layout. Its transform is kept on
            // roadDetectionColliders as the parent for the collider groups.
            var physicsRoot = new UnityEngine.GameObject("physics representation");

            mapGenData.roadDetectionColliders.colliderRootTf = physicsRoot.transform;

            // Half the map extent per axis; the walls sit just outside this rectangle around the
            // origin.
            ref var centerOffset = ref mapGenData.runtimeSettings.GetHalfMapOffset();

            const float longSide = 100f;
            // Each wall is widened by twice the border distance, which moves its inner face inward
            // by exactly that distance. Example: with half extent 256 and minDistanceToMapBorder
            // 8, padding is 16. The +X wall is centered at 306 with width 116 and spans 248 to
            // 364, so its inner face is at 248.
            float mapBorderPadding = 2.0f * mapGenSettings.ruinSetSettings.minDistanceToMapBorder;

            var mapBounds = CreateColliderGameObject("map bounds", mapGenData.roadDetectionColliders.colliderRootTf,
                LayerBounds);

            var wallXP = mapBounds.gameObject.AddComponent<UnityEngine.BoxCollider2D>();
            wallXP.offset = new UnityEngine.Vector2(+centerOffset.x + 0.5f * longSide, 0f);
            // The height is the full map height less the padding; with half extent 256 and padding
            // 16 that is 496.
            wallXP.size = new UnityEngine.Vector2(longSide + mapBorderPadding, 2f * centerOffset.y - mapBorderPadding);
            wallXP.gameObject.layer = LayerBounds;

            var wallXN = mapBounds.gameObject.AddComponent<UnityEngine.BoxCollider2D>();
            wallXN.offset = new UnityEngine.Vector2(-centerOffset.x - 0.5f * longSide, 0f);
            wallXN.size = new UnityEngine.Vector2(longSide + mapBorderPadding, 2f * centerOffset.y - mapBorderPadding);
            wallXN.gameObject.layer = LayerBounds;

            var wallYP = mapBounds.gameObject.AddComponent<UnityEngine.BoxCollider2D>();
            wallYP.offset = new UnityEngine.Vector2(0f, +centerOffset.y + 0.5f * longSide);
            // The top and bottom walls run past both side walls. With half extent 256 and padding
            // 16 they are 2 * 356 + 16 = 728 wide and 116 thick.
            wallYP.size = new UnityEngine.Vector2(2f * (centerOffset.y + longSide) + mapBorderPadding, longSide + mapBorderPadding);
            wallYP.gameObject.layer = LayerBounds;

            var wallYN = mapBounds.gameObject.AddComponent<UnityEngine.BoxCollider2D>();
            wallYN.offset = new UnityEngine.Vector2(0f, -centerOffset.y - 0.5f * longSide);
            wallYN.size = new UnityEngine.Vector2(2f * (centerOffset.y + longSide) + mapBorderPadding, longSide + mapBorderPadding);
            wallYN.gameObject.layer = LayerBounds;
        }

        /// <summary>
        /// Adds one polygon collider per zone to a single static object, using the first polygon of
        /// each zone's world-space outline. The stored array index matches the zone index.
        /// </summary>
        private static void CreateZoneColliders(IMapGenerationService.MapGeneratorData mapGenData)
        {
            // ToArray gives each collider its own array, so this list can be cleared and reused
            // for every zone.
            var currentPoints = new List<UnityEngine.Vector2>();

            var zoneCollidersTf = CreateColliderGameObject("all zone colliders", mapGenData.roadDetectionColliders.colliderRootTf, LayerZones);

            mapGenData.roadDetectionColliders.zoneColliders = new UnityEngine.PolygonCollider2D[mapGenData.zones.Length];

            for (int k = 0, kEnd = mapGenData.zones.Length; k < kEnd; k++)
            {
                var vertexEdge = mapGenData.zones[k].GetZoneOutline().polygons[0].firstEdge;

                currentPoints.Clear();
                vertexEdge.ForEachEdgeInLoop(e =>
                    {
                        currentPoints.Add(e.vertex.position);
                        return true;
                    }
                );

                var zoneCollider = zoneCollidersTf.gameObject.AddComponent<UnityEngine.PolygonCollider2D>();
                zoneCollider.points = currentPoints.ToArray();

                mapGenData.roadDetectionColliders.zoneColliders[k] = zoneCollider;
            }
        }

        /// <summary>
        /// Builds river colliders from the sector DCEL. Edges shared by two sector polygons, that
        /// is edges with a sibling, form river spans. These become edge colliders whose radius is
        /// the river half width, plus one circle collider for each bridge road anchor.
        /// </summary>
        public static void CreateRiverColliders(MapGeneratorSettings.RiverSettings riverSettings,
            IMapGenerationService.MapGeneratorData mapGenData)
        {
            var sector = mapGenData.serializationData.sectorData.sectorDCEL;
            var edges = new List<HalfEdge>(sector.edges);

            // An EdgeSpan instance acts as the set's equality comparer, so spans are deduplicated
            // by EdgeSpan's own equality.
            var rivers = new HashSet<EdgeSpan>(new EdgeSpan(null, null));
            // With a single sector polygon no edge is shared, so the method returns before
            // creating the river collider object.
            if (sector.polygons.Count == 1)
            {
                // no rivers exist!
                return;
            }

            for (int k = 0, kEnd = sector.polygons.Count; k < kEnd; k++)
            {
                var polygon = sector.polygons[k];


                var st = polygon.firstEdge;
                // The walk starts at the edge after the first border edge that leads into a shared
                // edge, or at an edge that begins at a vertex with more than two edges. Spans
                // therefore start at a border or a junction. A polygon with no such edge yields
                // null and is skipped.
                st = st.FindNext(e =>
                {
                    return e.sibling == null && e.next.sibling != null || e.next.vertex.edges.Count > 2;
                })?.next;

                // sometimes polygons have no valid entry point
                if (st != null)
                {
                    HalfEdge riverStart = null;
                    // create drawable polyline for each ordered edge source/sink pair
                    st.ForEachEdgeInLoop(e =>
                        {
                            // A span opens at an edge with a sibling. An edge with no sibling, or
                            // one whose vertex has more than two edges, closes it. At a junction
                            // the closing edge also opens the next span, while at a border edge
                            // the span simply ends.
                            if (riverStart != null)
                            {
                                // got sink (no sibling or more than 3 connections)
                                if (e.sibling == null || e.vertex.edges.Count > 2)
                                {
                                    rivers.Add(new EdgeSpan(riverStart, e));
                                    if (e.sibling != null)
                                    {
                                        riverStart = e;
                                    }
                                    else
                                    {
                                        // the source is not connected to another river, reset
                                        riverStart = null;
                                    }
                                }
                            }
                            else if (e.sibling != null)
                            {
                                riverStart = e;
                            }

                            return true;
                        }
                    );

                    // A span still open after the full loop is closed at the starting edge.
                    if (riverStart != null)
                    {
                        rivers.Add(new EdgeSpan(riverStart, st));
                    }
                }
            }


            var river = CreateColliderGameObject("all river colliders", mapGenData.roadDetectionColliders.colliderRootTf, LayerRivers);
            mapGenData.roadDetectionColliders.riverColliders = river.gameObject;

            var points = new List<UnityEngine.Vector2>();

            // Bridge anchor circles are added to the same river object as the river spans.
            for (int k = 0, kEnd = mapGenData.riverData.bridgePOIs.Length; k < kEnd; k++)
            {
                ref var entry = ref mapGenData.riverData.bridgePOIs[k];
                for (int i = 0, iEnd = entry.roadAnchorWorldPositionsXZ.Length; i < iEnd; ++i)
                {
                    var circle = river.gameObject.AddComponent<UnityEngine.CircleCollider2D>();
                    circle.offset = entry.roadAnchorWorldPositionsXZ[i];
                    circle.radius = riverSettings.bridgeAnchorColliderRadius;
                }
            }

            foreach (var source in rivers)
            {
                points.Clear();
                source.ForEachEdge(e =>
                    {
                        points.Add(e.vertex.position);
                        return true;
                    }
                    , true);

                var edge = river.gameObject.AddComponent<UnityEngine.EdgeCollider2D>();
                // The edge radius gives the polyline the river's half width on each side.
                edge.edgeRadius = riverSettings.halfWidth;
                edge.points = points.ToArray();
            }
        }

        /// <summary>
        /// Creates the road root on first use and reuses it afterwards. Each road section of every
        /// sector then rebuilds its collider under that root, using the shared point buffer.
        /// </summary>
        public static void CreateRoadColliders(MapGeneratorSettings.RoadSettings roadSettings, IMapGenerationService.MapGeneratorData mapGenData)
        {

            var roadCollidersTf = mapGenData.roadDetectionColliders.roadsCollidersRootTf;
            if (roadCollidersTf == null)
            {
                roadCollidersTf = mapGenData.roadDetectionColliders.roadsCollidersRootTf =
                    CreateColliderGameObject("all road sections", mapGenData.roadDetectionColliders.colliderRootTf, LayerRoads);
            }

            var buffeer = new List<UnityEngine.Vector2>();

            foreach (var kvp in mapGenData.roadsData.allRoadSectionsForSectors)
            {
                var roadsections = kvp.Value;
                for (int k = 0, kEnd = roadsections.Count; k < kEnd; ++k)
                {
                    roadsections[k].UpdateCollider(roadSettings.halfWidth, roadCollidersTf, buffeer);
                }
            }
        }

        /// <summary>
        /// Each sector's ruin colliders get their own static parent on the ruins layer, named with
        /// the sector id.
        /// </summary>
        public static UnityEngine.Transform CreateRuinCollidersParent(RiverBuilder.SectorPolygonUserData sectorUserData, UnityEngine.Transform colliderParentTf)
        {
            return CreateColliderGameObject($"all ruin set colliders (sector {sectorUserData.sectorId})", colliderParentTf, LayerRuins);
        }

        /// <summary>
        /// Each road section collider lives on its own static object on the roads layer, under the
        /// given parent.
        /// </summary>
        public static UnityEngine.EdgeCollider2D CreateRoadCollider(UnityEngine.Transform parent)
        {
            var tf = CreateColliderGameObject("road section", parent, LayerRoads);

            return tf.gameObject.AddComponent<UnityEngine.EdgeCollider2D>();
        }

        /// <summary>
        /// Every object made here carries a static Rigidbody2D, so the colliders attached to it
        /// belong to a static body. The int argument is assigned as the object's layer, and callers
        /// pass one of the Layer fields.
        /// </summary>
        private static UnityEngine.Transform CreateColliderGameObject(string name, UnityEngine.Transform parent, int layerMask)
        {
            var go = new UnityEngine.GameObject(name);
            var tf = go.transform;
            tf.parent = parent;

            go.layer = layerMask;

            var rb2d = go.AddComponent<UnityEngine.Rigidbody2D>();
            rb2d.bodyType = UnityEngine.RigidbodyType2D.Static;

            return tf;
        }
    }
}
