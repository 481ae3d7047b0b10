/*
 * Declares the map generation service contract and the data it moves. That data includes a
 * serializable snapshot of zones, sectors and roads, and the MapGeneratorData that procedural
 * generation fills or a save restores. It also includes RuntimeSettings, which derives a texture
 * size and half-map offset from the map size, and the step enums. MapGeneratorData holds scene
 * objects and road, river and water data and releases them in Dispose. It also places player
 * starts on road ends and can emit a Blender Python script that draws zones, sectors and roads for
 * inspection.
 */
using System;
using Data;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Utils.DCEL;
using Service.Asset;
using Service.Terrain;
using Service.Zone;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Splines;
using Random = Utils.Random;

using Framework.Services;
using Generator;

namespace Service.MapGeneration
{
    /// <summary>
    ///  Generated service interface for Service.MapGeneration.MapGenerationService
    /// </summary>
    [EZService]
    public interface IMapGenerationService : IService
    {
        /// <summary>
        /// The table is indexed by (int)SessionStartupSteps, so its nine entries line up with the
        /// nine enum members and must stay in step if members are added or reordered. The values
        /// never decrease, and Services1 and SpawnEntities both report 0.58.
        /// </summary>
        public static readonly float[] SESSION_STARTUP_STEPS_PERCENTAGES = new float[] { 0f, 0f, 0.06f, 0.36f, 0.58f, 0.58f, 0.69f, 0.95f, 1f };   // percentages to indicate how much of the whole startup procedure has been completed at each enum value below

        public class MapGenerationSerializationData
        {
            /// <summary>
            /// False on a freshly constructed instance. Only the OnDeserialized callback sets it,
            /// so it tells data read back by a serializer apart from data built in memory.
            /// </summary>
            public bool WasLoaded { get; private set; }

            [OnDeserialized]
            void OnDeserialized(StreamingContext context)
            {
                WasLoaded = true;
            }

            public SerializedZoneData[] zoneData;
            public SerializedSectorData sectorData;
            public SerializedRoadsData roadsData;
            
            public class SerializedRoadsData
            {
                public struct SerializedSplineKnot
                {
                    /// <summary>
                    /// Only position and the two tangents are stored, so a knot's rotation does not
                    /// survive the round trip through ToBezierKnot.
                    /// </summary>
                    public Unity.Mathematics.float3 position, tangentIn, tangentOut;

                    public SerializedSplineKnot(BezierKnot knot)
                    {
                        position = knot.Position;
                        tangentIn = knot.TangentIn;
                        tangentOut = knot.TangentOut;
                    }
    
                    public BezierKnot ToBezierKnot()
                    {
                        return new BezierKnot(position, tangentIn, tangentOut );
                    }
                }

                /// <summary>
                /// Holds one inner array of knots per road spline.
                /// </summary>
                public SerializedSplineKnot[][] splineKnots;     // road spline

                public Vector3[] additionalTerrainAdjustmentPoints;
                public List<RoadBuilder.Data.SpecialTileData> fourWayJunctions = new List<RoadBuilder.Data.SpecialTileData>();
                public List<RoadBuilder.Data.SpecialTileData> threeWayJunctions = new List<RoadBuilder.Data.SpecialTileData>();
                public List<RoadBuilder.Data.SpecialTileData> ninetyDegreeTurns = new List<RoadBuilder.Data.SpecialTileData>();
                public Tuple<bool, bool>[] needsStartOrEnd;
            }

            public struct SerializedSectorData
            {
                [Tooltip("Worldspace coordinates of sector borders")]
                public DoublyConnectedEdgeList sectorDCEL;
            }

            public struct SerializedZoneData
            {
                public Utils.MathHelpers.Circle2D position;
                public float yRotation;
                public ZoneSize size;
                public int definitionId;
                public Rect bounds;
                public bool omitWater;
                public bool omitScrap;
                public bool omitTrees;
            }
        }
        
        // MAIN OUTPUT OF PROCEDURAL GENERATION! (also due to serialization the place where logic flow can be re-entered)
        public class MapGeneratorData : IDisposable
        {
            public RuntimeSettings runtimeSettings;

            // serialization support - these will be filled by the procedural gen or loaded from a saved game
            public MapGenerationSerializationData serializationData;
            public Random serializedDataRNG;
            public Random transientDataRNG; // for stuff that doesn't need to be regenerated with the exact same result

            public RoadDetectionColliders roadDetectionColliders;

            public Service.Terrain.Zone[] zones;
            public RiverBuilder.Data riverData;
            public RoadBuilder.Data roadsData;
            public Vector2[] playerStartPositions;
            public float[] playerStartYRotations;

            public GameObject waterParentGO;

            // Tracking colliders for physics objects; destroyed once generation is complete
            public struct RoadDetectionColliders : IDisposable
            {
                public Transform colliderRootTf;
                public PolygonCollider2D[] zoneColliders;
                public GameObject riverColliders;
                public Transform roadsCollidersRootTf;

                /// <summary>
                /// Each member is destroyed and nulled only if set, so a second call does nothing.
                /// Because this is a struct, the nulling only sticks when Dispose is called on the
                /// stored field itself and not on a copy.
                /// </summary>
                public void Dispose()
                {
                    if (colliderRootTf != null)
                    {
                        UnityEngine.Object.Destroy(colliderRootTf.gameObject);
                        colliderRootTf = null;
                    }
                    if (zoneColliders != null)
                    {
                        UnityEngine.Object.Destroy(zoneColliders[0].gameObject);
                        zoneColliders = null;
                    }
                    if (riverColliders != null)
                    {
                        UnityEngine.Object.Destroy(riverColliders);
                        riverColliders = null;
                    }
                    if (roadsCollidersRootTf != null)
                    {
                        UnityEngine.Object.Destroy(roadsCollidersRootTf.gameObject);
                        roadsCollidersRootTf = null;
                    }
                }
            }

            /// <summary>
            /// Needs sectorData.sectorDCEL and roadsData already filled. With the flag set, a map
            /// of 5 sector polygons gets 5 starts for sector ids 0 to 4; otherwise a single start
            /// is placed in sector 0.
            /// </summary>
            public void GeneratePlayerStartPositions(bool playerStartInEverySector = false)
            {
                int playerStartCount = playerStartInEverySector ? serializationData.sectorData.sectorDCEL.polygons.Count : 1;
                playerStartPositions = new Vector2[playerStartCount];
                playerStartYRotations = new float[playerStartCount];

                for (int i = 0; i < playerStartCount; i++)
                {
                    FindPlayerStartPosition(this, i, out playerStartPositions[i], out playerStartYRotations[i]);
                }
            }
            static void FindPlayerStartPosition(MapGeneratorData mapGenData, int startSector, out Vector2 startPosition, out float startRotation)
            {
                // Takes the road sections of the polygon whose user data carries the requested
                // sector id, stopping at the first match.
                List<RoadBuilder.RoadSection> roadSections = null;
                foreach (var kvp in mapGenData.roadsData.allRoadSectionsForSectors)
                {
                    var polygon = kvp.Key;
                    RiverBuilder.SectorPolygonUserData userData = (RiverBuilder.SectorPolygonUserData)polygon.userData;

                    if (userData.sectorId == startSector)
                    {
                        roadSections = kvp.Value;
                        break;
                    }
                }

                // find an end of a road section closest to the origin of sector
                Vertex vertex = null;
                float minSqrMag = float.MaxValue;
                // Compares both ends of every section by squared distance from the coordinate
                // origin, which avoids square roots. On a tie the earlier end is kept.
                for (int i = 0, count = roadSections.Count; i < count; i++)
                {
                    Vertex end1Vert = roadSections[i].end1.vertex;
                    float sqrMag = end1Vert.position.sqrMagnitude;
                    if (sqrMag < minSqrMag)
                    {
                        vertex = end1Vert;
                        minSqrMag = sqrMag;
                    }
                    Vertex end2Vert = roadSections[i].end2.vertex;
                    sqrMag = end2Vert.position.sqrMagnitude;
                    if (sqrMag < minSqrMag)
                    {
                        vertex = end2Vert;
                        minSqrMag = sqrMag;
                    }
                }

                // Places the start at parameter 0.5 of the curve for the chosen vertex's first
                // edge, projected onto the XZ plane. It faces along the curve's tangent there,
                // stored as a yaw angle in degrees.
                var curve = RoadBuilder.GetCurveForEdge(vertex.edges[0]);
                startPosition = Utils.VectorExtensions.XZ(CurveUtility.EvaluatePosition(curve, 0.5f));
                Vector3 tangent = CurveUtility.EvaluateTangent(curve, 0.5f);
                startRotation = Quaternion.LookRotation(tangent).eulerAngles.y;
            }
            /// <summary>
            /// Builds Python text for Blender's bpy API. It first widens the viewport clip range to
            /// 10..10000. For each zone it then adds a circle of the zone radius, a 50-unit marker
            /// sphere and a text label shifted 100 units in x. Zone outlines, the sector graph and
            /// the road graph follow when present. Map x and y become Blender x and y, with z at 0.
            /// </summary>
            public string CreateBlenderPyScript()
            {
                string fullText = BlenderScriptBuilder.GetBPYImport();
                fullText += "for a in bpy.context.screen.areas:\n    if a.type == 'VIEW_3D':\n        for s in a.spaces:\n            if s.type == 'VIEW_3D':\n                s.clip_start = 10\n                s.clip_end = 10000\n\n";

                for (int i = 0, count = serializationData.zoneData.Length; i < count; i++)
                {
                    var zone = serializationData.zoneData[i].position;
                    // FormattableString.Invariant keeps the decimal point as '.' in any culture,
                    // so the floats stay valid Python. The lines that interpolate only the integer
                    // index do without it.
                    fullText += FormattableString.Invariant($"bpy.ops.mesh.primitive_circle_add(radius = {zone.radius}, enter_editmode = False, align = 'WORLD', location = ({zone.center.x}, {zone.center.y}, 0), scale = (1, 1, 1))\n");
                    fullText += $"bpy.context.active_object.name = 'zone circle {i}'\n";
                    fullText += FormattableString.Invariant($"bpy.ops.mesh.primitive_uv_sphere_add(radius=50, enter_editmode=False, align='WORLD', location = ({zone.center.x}, {zone.center.y}, 0), scale=(1, 1, 1))\n");
                    fullText += $"bpy.context.active_object.name = 'zone center {i}'\n";
                    fullText += $"myFontCurve = bpy.data.curves.new(type = 'FONT', name = 'zone {i} label')\n";
                    fullText += $"myFontOb = bpy.data.objects.new('zone label {i}', myFontCurve)\n";
                    fullText += $"myFontOb.data.body = 'Z{i}'\n";
                    fullText += FormattableString.Invariant($"myFontOb.location = ({zone.center.x + 100}, {zone.center.y}, 0)\n");
                    fullText += $"myFontOb.scale = (250, 250, 250)\n";
                    fullText += $"bpy.context.collection.objects.link(myFontOb)\n\n";
                }

                if (zones != null)
                {
                    for (int i = 0, count = zones.Length; i < count; i++)
                    {
                        fullText += zones[i].GetZoneOutline().CreateBlenderPyScript($"zone {i}", false, false, $"zone {i}") + "\n";
                    }
                }

                if (serializationData.sectorData.sectorDCEL != null)
                {
                    fullText += serializationData.sectorData.sectorDCEL.CreateBlenderPyScript("sectors", false, false, "sectors") + "\n";
                    // Adds a Wireframe modifier 20 units thick to the Python object mesh_obj, so
                    // the sector borders draw as solid bands.
                    fullText += "wire_mod = mesh_obj.modifiers.new(\"Wirefreme\", 'WIREFRAME')\nwire_mod.thickness = 20\n";
                }

                if (roadsData != null && roadsData.roadsDCEL != null)
                {
                    fullText += roadsData.roadsDCEL.CreateBlenderPyScript("roads", false, false, "roads");
                }

                return fullText;
            }
            
            #region IDisposable implementation
            
            /// <summary>
            /// Releases river and road data, drops the settings reference, destroys the water
            /// objects and clears zones. Unity's Object.Destroy takes effect at the end of the
            /// frame, so the objects still exist right after this returns.
            /// </summary>
            public void Dispose()
            {
                Debug.Log("Disposing of map generation data, including river, lake and road geometry");
                if (riverData != null)
                {
                    riverData.Dispose();
                }

                if (roadsData != null)
                {
                    roadsData.Dispose();
                }

                runtimeSettings = null;

                if (waterParentGO != null)
                {
                    Transform waterParentTf = waterParentGO.transform;
                    GameObject[] children = new GameObject[waterParentTf.childCount];
                    
                    // destroy in two stages so we don't modify containers while iterating
                    for (int i = 0, count = waterParentTf.childCount; i < count; i++)
                    {
                        children[i] = waterParentTf.GetChild(i).gameObject;
                    }

                    for (int i = 0, count = waterParentTf.childCount; i < count; i++)
                    {
                        UnityEngine.Object.Destroy(children[i]);
                    }

                    UnityEngine.Object.Destroy(waterParentGO);
                    waterParentGO = null;
                }

                zones = null;
            }
            
            #endregion
        }

        /// <summary>
        /// Holds the chosen map size and zone caps plus two values derived from the size. Example:
        /// mapSize (3000, 2048) gives textureSize (4096, 2048), since each axis is truncated to int
        /// and then rounded up to a power of two, and halfMapOffset (1500, 1024).
        /// </summary>
        public class RuntimeSettings
        {
            /// <summary>
            /// Assigning mapSize directly leaves the derived values stale until UpdateDerived runs;
            /// SetSize does both.
            /// </summary>
            public Vector2 mapSize;
            public int maxLargeZones = 2;
            public int maxMediumZones = 4;
            public int maxSmallZones = 4;

            private Vector2Int textureSize;
            private Vector2 halfMapOffset;
            
            public RuntimeSettings()
            {
                
            }
            public void SetSize(Vector2 mapSize)
            {
                this.mapSize = mapSize;
                UpdateDerived();
            }

            public void SetZoneCounts(int large, int medium, int small)
            {
                maxLargeZones = large;
                maxMediumZones = medium;
                maxSmallZones = small;
            }

            public void UpdateDerived()
            {
                textureSize = new Vector2Int(Mathf.NextPowerOfTwo((int)mapSize.x), Mathf.NextPowerOfTwo((int)mapSize.y));
                halfMapOffset = mapSize * 0.5f;
            }

            /// <summary>
            /// Returns a reference to the private field, so callers can read it without a copy and
            /// can also write to it. Such a write is lost the next time UpdateDerived runs.
            /// </summary>
            public ref Vector2Int GetTextureSize()
            {
                return ref textureSize;
            }

            public ref Vector2 GetHalfMapOffset()
            {
                return ref halfMapOffset;
            }
        }

        /// <summary>
        /// Values are passed as lastGenerationStep, and All is the default in both
        /// GenerateMapLayout overloads.
        /// </summary>
        public enum GenerationSteps
        {
            Zones,
            PhysicsObjects,
            Rivers,
            Lakes,
            Resources,
            MainRoads,
            All
        }

        /// <summary>
        /// Each member's numeric value indexes SESSION_STARTUP_STEPS_PERCENTAGES, so the order here
        /// decides the reported progress.
        /// </summary>
        public enum SessionStartupSteps
        {
            Initialization,
            GenerateMapLayout,
            CreateTerrain,
            BuildRoads,
            Services1,
            SpawnEntities,
            CreateNavmeshes,
            Services2,
            Complete
        }

        [Tooltip("Returns the MapGenerator's service data")]
        IMapGenerationService.MapGeneratorData GetServiceData();


        [Tooltip("Returns the predefined, fixed settings for map generation")]
        MapGeneratorSettings GetSettings();


        [Tooltip("Returns the settings that were selected in-game before creating a new map")]
        IMapGenerationService.RuntimeSettings GetRuntimeSettings();


        Task<IMapGenerationService.MapGeneratorData> GenerateMapLayout(IAssetService assetService, Vector2 mapSize, IMapGenerationService.GenerationSteps lastGenerationStep = IMapGenerationService.GenerationSteps.All);

        Task<IMapGenerationService.MapGeneratorData> GenerateMapLayout(IAssetService assetService, Vector2 mapSize, global::Data.SessionOptions sessionOptions, IMapGenerationService.GenerationSteps lastGenerationStep = IMapGenerationService.GenerationSteps.All);

        /// <summary>
        /// Rebuilds the layout from a save's serialized data, then copies soil areas back from the
        /// zone service.
        /// </summary>
        Task<IMapGenerationService.MapGeneratorData> RestoreMapLayoutFromSerializedData(IAssetService assetService, IZoneService zoneService, IMapGenerationService.MapGenerationSerializationData serializedMapData);

        void SetCurrentSessionStartupStep(IMapGenerationService.SessionStartupSteps step);
        void GetCurrentSessionStartupStep(out IMapGenerationService.SessionStartupSteps step, out float progress);
        void Tick();
    }	
}
