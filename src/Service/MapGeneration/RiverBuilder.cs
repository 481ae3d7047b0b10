/*
 * Builds the sector layout and the river network of a generated map. GenerateRivers makes a
 * Voronoi DCEL from the zone circles and grows sectors outward from the largest zones in
 * round-robin order. It then fixes a single-zone sector, balances sector sizes, and merges each
 * sector's zone polygons into one polygon, so the boundaries between sectors become river lines.
 * Those boundaries are subdivided, relaxed away from zones, simplified and randomly wiggled, then
 * stored on the map data together with one bridge placement per boundary strip. GenerateRiverMesh
 * later triangulates the rivers from vertex indices cached on each half-edge. Polygon.userData
 * holds circle data at first, is null while a polygon is unassigned, and holds
 * SectorPolygonUserData from then on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Service.Asset;
using Service.POI;
using Service.Terrain;
using SharedData.Data.RuinSets;
using UnityEngine;
using UnityEngine.Assertions;
using Utils;
using Utils.DCEL;
using Debug = UnityEngine.Debug;
using Random = Utils.Random;

namespace Service.MapGeneration
{
    using Zone = Service.Terrain.Zone;

    /// <summary>
    /// Contains services used in calculating sector areas.
    /// </summary>
    public static class RiverBuilder
    {
        /// <summary>
        /// Half-edge user data that keeps the zone circle of the polygon on the edge's side, plus
        /// the index of the river-bank vertex this edge contributes to the mesh.
        /// </summary>
        public class RiverEdgeUserData : VoronoiGenerator.CircleUserData
        {
            /// <summary>
            /// -1 means no mesh vertex has been assigned yet. CalculateOffsetRiverVertices fills it
            /// in and GenerateRiverMesh reads it to build triangles.
            /// </summary>
            public int vertexIndex = -1;
            
            /// <summary>
            /// Only the circle is taken from the source, so vertexIndex starts at -1 even when the
            /// source already had one; edges created by subdivision therefore get their own mesh
            /// vertices.
            /// </summary>
            public RiverEdgeUserData(VoronoiGenerator.CircleUserData source) : base(source.circle)
            {
                
            }
        }

        /// <summary>
        /// One instance per sector, shared by every zone polygon of that sector while sectors are
        /// grown; after the merge it sits on the single sector polygon. GetSectorUserData casts
        /// Polygon.userData to this type.
        /// </summary>
        public class SectorPolygonUserData
        {
            /// <summary>
            /// Zone ids owned by the sector. AssignPolygonToSector keeps this list in step with the
            /// sector's polygon list.
            /// </summary>
            public List<int> zoneIds;
            /// <summary>
            /// Starts as the sector's index in the per-sector arrays. It can be swapped with
            /// another sector's id after the merge, so the polygon order only matches it again
            /// after SortDcelPolygonsBySectorIndex.
            /// </summary>
            public int sectorId;
            /// <summary>
            /// Set by CalculateSectorAdjacencies: one tuple per run of consecutive boundary edges
            /// shared with one neighbouring sector. Each tuple holds the neighbour polygon, the
            /// first edge of the run and the edge that follows the run.
            /// </summary>
            public Tuple<Polygon, HalfEdge, HalfEdge>[] adjacentSectors;
            /// <summary>
            /// Maps each half-edge of the sector's loop to the edge before it. It is built once
            /// vertex positions are final, so the loop can be walked backwards without searching.
            /// </summary>
            public Dictionary<HalfEdge, HalfEdge> sectorPreviousEdges;
            
            public SectorPolygonUserData(int sectorId)
            {
                this.sectorId = sectorId;
                zoneIds = new List<int>();
            }
        }

        /// <summary>
        /// Output of the river pass that is placed on mapGenData.riverData; here it only holds the
        /// bridge placements.
        /// </summary>
        public class Data : IDisposable
        {
            public POIServiceData.RuinSetEntry[] bridgePOIs;

            /// <summary>
            /// Only drops the array reference so the entries can be collected.
            /// </summary>
            public void Dispose()
            {
                bridgePOIs = null;
            }
        }

        /// <summary>
        /// Returns at once when a sector DCEL is already present, so a second call keeps the first
        /// result. Whenever the shared stopwatch passes breathTime milliseconds, a long loop awaits
        /// Task.Yield, which spreads the work over several continuations. sectorCount is clamped to
        /// between 1 and the number of Voronoi cells.
        /// </summary>
        public static async Task GenerateRivers(IAssetService assetService, IMapGenerationService.MapGeneratorData mapGenData, global::Data.SessionOptions sessionOptions, MapGeneratorSettings.RiverSettings riverSettings, int sectorCount = 3)
        {
            if (mapGenData.serializationData.sectorData.sectorDCEL != null)
                return;
            
            // Starts the time budget that the first yield check measures against.
            swBreath.Restart();
            
            // One circle per zone, indexed by zone id. The same array drives the Voronoi build and
            // later the zone avoidance in CorrectSectorVertices.
            var zoneCircles = new MathHelpers.Circle2D[mapGenData.serializationData.zoneData.Length];
            for (int i = 0, count = zoneCircles.Length; i < count; i++)
                zoneCircles[i] = mapGenData.serializationData.zoneData[i].position;
            
            var sectorDCEL = CalculateVoronoiDcel(mapGenData, zoneCircles);
            var allZonePolygons = sectorDCEL.polygons;
            // Matches each Voronoi cell to its zone by circle centre. Centres less than 1 unit
            // apart (squared distance below 1) count as the same zone. The check is zones ×
            // polygons, and if two zone centres lie within 1 unit of each other, the higher zone
            // id ends up owning the cell.
            var polyToZoneId = new Dictionary<Polygon, int>(zoneCircles.Length);
            for (int zoneId = 0, count = zoneCircles.Length; zoneId < count; zoneId++)
            {
                for (int polyIndex = 0, otherCount = allZonePolygons.Count; polyIndex < otherCount; polyIndex++)
                {
                    var zonePoly = allZonePolygons[polyIndex];
                    var userData = (VoronoiGenerator.CircleUserData) zonePoly.userData;
                    var diff = userData.circle.center - zoneCircles[zoneId].center;
                    if (diff.sqrMagnitude < 1f) // zone poly is for zone
                        polyToZoneId[zonePoly] = zoneId;
                }
            }
            
            // Gives every half-edge a RiverEdgeUserData that copies the circle of the polygon on
            // its side, so later subdivision and meshing can keep a vertex index per edge.
            var allEdges = sectorDCEL.edges;
            for (int i = 0, count = allEdges.Count; i < count; i++)
            {
                var edge = allEdges[i];
                var zoneId = polyToZoneId[edge.polygon];
                var newUserData = new RiverEdgeUserData((VoronoiGenerator.CircleUserData) edge.polygon.userData);
                edge.userData = newUserData;
            }

            // Clamping guarantees at least one sector and never more sectors than cells, so each
            // sector can get its own seed polygon.
            sectorCount = Mathf.Clamp(sectorCount, 1, allZonePolygons.Count);
            var polyBySize = new Tuple<float, Polygon>[allZonePolygons.Count];
            for (int i = 0, count = allZonePolygons.Count; i < count; i++)
            {
                var userData = (VoronoiGenerator.CircleUserData) allZonePolygons[i].userData;
                polyBySize[i] = new Tuple<float, Polygon>(userData.circle.radius, allZonePolygons[i]);
            }
            // Math.Sign turns the float difference into the int the comparer must return. For
            // example, radii 3, 7 and 5 sort to 7, 5, 3, and with two sectors the cells of the 7
            // and 5 zones become the seeds.
            Array.Sort(polyBySize,
                (a, b) => Math.Sign(b.Item1 - a.Item1)); // sort by zone size for getting a decent starting layout
            
            // Assign starting seed zones -> pick the first #sectorCount zones as start points of each sector
            var allSectorZonePolygons = new List<Polygon>[sectorCount];
            var allSectorPolygonUserData = new SectorPolygonUserData[sectorCount];
            for (int i = 0; i < sectorCount; i++)
            {
                allSectorZonePolygons[i] = new List<Polygon>();
                allSectorPolygonUserData[i] = new SectorPolygonUserData(i);
            }

            // A null userData marks a polygon as unassigned; the growth step treats null as free.
            // The circle data is no longer needed here because every edge has already copied it.
            var zonePolygonsNotAssigned = new HashSet<Polygon>();
            for (int i = 0, count = polyBySize.Length; i < count; i++)
            {
                var zonePolygon = polyBySize[i].Item2;
                zonePolygon.userData = null;
                zonePolygonsNotAssigned.Add(zonePolygon);
            }
            // The first sectorCount polygons of the size-sorted array become the seeds, and each
            // seed gets its sector's shared user data.
            for (int i = 0; i < sectorCount; i++)
            {
                var zonePolygon = polyBySize[i].Item2;
                zonePolygonsNotAssigned.Remove(zonePolygon);
                
                int zoneId = polyToZoneId[zonePolygon];
                
                allSectorZonePolygons[i].Add(zonePolygon);
                var sectorUserData = allSectorPolygonUserData[i];
                sectorUserData.zoneIds.Add(zoneId);
                zonePolygon.userData = sectorUserData;
            }
            
            // Round-robin growth: on each pass the next sector claims one unassigned neighbour, so
            // sectors grow evenly outward. With three sectors the index runs 0, 1, 2, 0, … until
            // every polygon has an owner.
            var sectorQueueIndex = 0;
            while (zonePolygonsNotAssigned.Count > 0)
            {
                var zonePolygon = GetNeighbourPolygonOfSectorWithZonePolygon(sectorQueueIndex, polyToZoneId, allSectorZonePolygons, allSectorPolygonUserData, zonePolygonsNotAssigned);
                zonePolygonsNotAssigned.Remove(zonePolygon);
                sectorQueueIndex = (sectorQueueIndex + 1) % sectorCount;
                if (swBreath.ElapsedMilliseconds > breathTime)
                {
                    await Task.Yield();
                    swBreath.Restart();
                }
            }
            
            // Zone adjacency, keyed by zone id, is taken from the unmerged zone DCEL. It is used
            // for the connectivity checks and later fills Zone.adjacentZones.
            var allAdjacentZones = CalculateAllAdjacentZones(sectorDCEL, polyToZoneId);
            
            // Prevent lonely zones, i.e. zones that are the only ones of their sector and are loosely attached to the rest of the map
            {
                // Looks for the first sector that owns exactly one zone; only that sector gets
                // this treatment.
                int _ = 0;
                for (; _ < allSectorZonePolygons.Length; _++)
                {
                    if (allSectorZonePolygons[_].Count == 1)
                        break;
                }
                if (_ < allSectorZonePolygons.Length) // a lonely zone has been found
                {
                    // The lone polygon goes to the neighbouring sector with the fewest zones. The
                    // search starts from the first neighbour, and on a tie the earlier neighbour
                    // is kept.
                    var lonelyPolygon = allSectorZonePolygons[_][0];
                    var lonelyZoneId = polyToZoneId[lonelyPolygon];
                    
                    // move to a sector, where none of its zone ids are adjacent to the lonely zone
                    var neighbours = new List<Polygon>();
                    lonelyPolygon.GetAdjacentPolygons(neighbours);
                    var lonelyTargetPoly = GetSectorUserData(neighbours[0]);
                    for (int i = 0, count = neighbours.Count; i < count; i++)
                    {
                        var neighbourSectorData = GetSectorUserData(neighbours[i]);
                        if (neighbourSectorData.zoneIds.Count < lonelyTargetPoly.zoneIds.Count)
                            lonelyTargetPoly = neighbourSectorData;
                    }
                    
                    var zonePolysInTargetSector = new List<Polygon>();
                    // The target sector's border list is gathered so AssignPolygonToSector can
                    // update it when the lone polygon joins.
                    GetPolygonsOfSector(allSectorZonePolygons[lonelyTargetPoly.sectorId], out var polygonsAroundSector);     
                    // After this move, the former sector _ owns no zones at all.
                    AssignPolygonToSector(allSectorZonePolygons, lonelyTargetPoly, polygonsAroundSector, lonelyPolygon, lonelyZoneId);
                    
                    // The sector ids that remain name a sector that is neither the emptied one nor
                    // the target. Only sectorIds[0] is searched, so this step expects at least
                    // three sectors.
                    var sectorIds = new List<int>();
                    for (int i = 0, count = allSectorZonePolygons.Length; i < count; i++)
                        sectorIds.Add(i);
                    sectorIds.Remove(_);
                    sectorIds.Remove(lonelyTargetPoly.sectorId);
                    
                    // find a zone polygon, which is map aligned, so the source sector is not disconnected
                    polygonsAroundSector = new List<Polygon>(allSectorZonePolygons[sectorIds[0]]);
                    // One zone of that third sector is given to the emptied sector, but only if
                    // the zones it leaves behind stay connected according to
                    // CheckAllZonesMapAligned. The first zone that passes is taken.
                    for (int i = 0, count = polygonsAroundSector.Count; i < count; i++)
                    {
                        var zonePoly = polygonsAroundSector[i];
                        var zoneId = polyToZoneId[zonePoly];
                        var zoneIdsToCheck = new List<int>(GetSectorUserData(zonePoly).zoneIds);
                        zoneIdsToCheck.Remove(zoneId);
                        
                        if (CheckAllZonesMapAligned(zoneIdsToCheck, allAdjacentZones))
                        {
                            zonePolysInTargetSector.Clear();
                            AssignPolygonToSector(allSectorZonePolygons, allSectorPolygonUserData[_], zonePolysInTargetSector, zonePoly, zoneId);
                            break;
                        }
                    }
                }   
            }
            
            
            {
                // A separate array of references to the per-sector lists, sorted by count, puts
                // the smallest sector at index 0 and the largest at sectorCount - 1, while
                // allSectorZonePolygons stays in sector order.
                var sectorSortBySize = new List<Polygon>[allSectorZonePolygons.Length];
                for (int i = 0, count = sectorSortBySize.Length; i < count; i++)
                    sectorSortBySize[i] = allSectorZonePolygons[i];
                
                // Buckets of the polygons bordering the smallest sector, grouped by their owning
                // sector id and refilled on each iteration.
                var allSectorSizes = new List<Polygon>[sectorCount];
                for (int i = 0; i < sectorCount; i++)
                    allSectorSizes[i] = new List<Polygon>();
                
                Array.Sort(sectorSortBySize, (a, b) => a.Count - b.Count); // sort by sector size
                
                var minSector = GetSectorUserData(sectorSortBySize[0][0]);
                // Despite its name, this is the difference in zone count between the largest and
                // the smallest sector; balancing stops once it is 1 or less. For example, sizes 4,
                // 6 and 8 give 4, so a transfer is attempted.
                var smallestSectorPolyCount = sectorSortBySize[sectorCount - 1].Count - sectorSortBySize[0].Count;
                
                while (smallestSectorPolyCount > 1)
                {
                    for (int i = 0; i < sectorCount; i++)
                        allSectorSizes[i].Clear();
                    
                    // Collects the polygons bordering the smallest sector and sorts them into
                    // buckets by their current sector.
                    GetPolygonsOfSector(sectorSortBySize[0], out var polygonsAroundMinSector);
                    for (int i = 0, count = polygonsAroundMinSector.Count; i < count; i++)
                    {
                        var zonePoly = polygonsAroundMinSector[i];
                        var sectorData = GetSectorUserData(zonePoly);
                        allSectorSizes[sectorData.sectorId].Add(zonePoly);
                    }
                    
                    Array.Sort(allSectorSizes, (a, b) =>
                    {
                        if (a.Count == 0 || b.Count == 0)
                            return a.Count != 0 ? 0 : 1;
                        return GetSectorUserData(b[0]).zoneIds.Count - GetSectorUserData(a[0]).zoneIds.Count;
                    }); // sort by sector size bigger to smaller
                    
                    // Takes the first bordering polygon whose removal leaves the rest of its
                    // sector connected. The smallest sector's own polygons are never in the border
                    // list, so it never donates to itself.
                    var transferSuccess = false;
                    for (int i = 0, count = allSectorSizes.Length; i < count && !transferSuccess; i++) // find a sector with a transferable zone polygon
                    {
                        for (int j = 0, polyCount = allSectorSizes[i].Count; j < polyCount; j++)
                        {
                            var zonePoly = allSectorSizes[i][j];
                            var zoneId = polyToZoneId[zonePoly];
                            
                            var zoneIdsToCheck = new List<int>(GetSectorUserData(zonePoly).zoneIds);
                            zoneIdsToCheck.Remove(zoneId);
                            
                            // Only the donor's other zones are tested. A donor with a single zone
                            // yields an empty list, which CheckAllZonesMapAligned rejects, so no
                            // sector is ever emptied here.
                            transferSuccess = CheckAllZonesMapAligned(zoneIdsToCheck, allAdjacentZones);
                            if (transferSuccess)
                            {
                                AssignPolygonToSector(allSectorZonePolygons, minSector, polygonsAroundMinSector, zonePoly, zoneId);
                                break;
                            }
                        }   
                    }
                    
                    // When no polygon can move, the loop stops with a warning instead of
                    // repeating, and the sizes stay unbalanced.
                    if (!transferSuccess)
                    {
                        Debug.LogWarning($"Could not find a zone to transfer to sector {minSector.sectorId}. This sector will be smaller than the other sectors!");
                        break;
                    }
                    
                    // Re-sorting is needed because the transfer changed the list counts in place;
                    // both arrays refer to the same lists.
                    Array.Sort(sectorSortBySize, (a, b) => a.Count - b.Count); // sort by sector size
                    minSector = GetSectorUserData(sectorSortBySize[0][0]);
                    smallestSectorPolyCount = sectorSortBySize[sectorCount - 1].Count - sectorSortBySize[0].Count;
                }   
            }
                

            // join polygons of each sector
            var joinFlag = false;
            // Merges each sector into one polygon. The first zone polygon is the master, and the
            // others are joined into it, scanning from the end of the list. Passes repeat because
            // a polygon may only touch the master after another polygon has been joined. joinFlag
            // is passed by reference to every Join call.
            for (int i = 0; i < sectorCount; i++)
            {
                var zonePolyList = allSectorZonePolygons[i];
                var masterPoly = zonePolyList[0];
                zonePolyList.RemoveAt(0);
                
                var count = zonePolyList.Count;
                while (count > 0)
                {
                    for (int j = count - 1; j >= 0; j--)
                    {
                        if (masterPoly.Join(zonePolyList[j], ref joinFlag))
                        {
                            zonePolyList.RemoveAt(j);
                            count--;
                        }
                    }
                }
            }

            // Zone adjacency is trimmed to zones of the same sector, so zones split by a sector
            // boundary are no longer listed as neighbours.
            CleanupAdjacentZonesFromOtherSectors(sectorDCEL, allAdjacentZones);
            
            // assign adjacent zones to zones
            var zones = mapGenData.zones;
            {
                // The zones array is indexed by zone id, the same key allAdjacentZones uses.
                for (int i = 0, count = zones.Length; i < count; i++)
                {
                    var zone = zones[i];
                    var zoneIds = allAdjacentZones[i];
                    
                    zone.adjacentZones = new List<Zone>();
                    for (int j = 0, idCount = zoneIds.Count; j < idCount; j++)
                        zone.adjacentZones.Add(zones[zoneIds[j]]);
                }
            }
            
            // Adjacency runs are computed on the merged sector polygons; sorting afterwards makes
            // polygons[i] the polygon of sector i.
            CalculateSectorAdjacencies(sectorDCEL);
            SortDcelPolygonsBySectorIndex(sectorDCEL);
            
            {
                // When the polygon at index 1 has exactly one adjacency run, it swaps sector ids
                // with that neighbouring sector. From here on the polygon order no longer matches
                // the ids until the re-sort near the end.
                var adjacentPolygons = new List<Polygon>();
                var userData = GetSectorUserData(sectorDCEL.polygons[1]);
                for (int i = 0, count = userData.adjacentSectors.Length; i < count; i++)
                    adjacentPolygons.Add(userData.adjacentSectors[0].Item1);
                if (adjacentPolygons.Count == 1)
                {
                    var adjacentPolyUserData = GetSectorUserData(adjacentPolygons[0]);
                    var sectorId = adjacentPolyUserData.sectorId;
                    adjacentPolyUserData.sectorId = userData.sectorId;
                    userData.sectorId = sectorId;
                }
            }
            
            // log assigned zones of sectors
            await Task.Yield();
            {
                // The log strings are stored by sectorId, so the output is in id order even after
                // the swap.
                var str = new string[sectorCount];
                for (int i = 0; i < sectorCount; i++)
                {
                    var sectorPolyUserData = GetSectorUserData(sectorDCEL.polygons[i]);
                    var sectorStr = $"\nsector {sectorPolyUserData.sectorId}";
                    for (int j = 0, count = sectorPolyUserData.zoneIds.Count; j < count; j++)
                    {
                        var zoneId = sectorPolyUserData.zoneIds[j];
                        var zone = zones[zoneId];
                        sectorStr += $"\n\tzone {zoneId}: {zone.zoneDefinition.DEBUGONLY_STRINGID} @ {zone.position.XZ()}, {zone.rotation.eulerAngles.y}°";
                    }
                    str[sectorPolyUserData.sectorId] = sectorStr;
                }
                var log = $"sector & zone layout ({sessionOptions.GetMapSeedString()})";
                for (int i = 0; i < sectorCount; i++)
                    log += str[i];
                Debug.Log(log);
            }
            sectorDCEL.Cleanup();
            
            // The edge list is copied because subdivision adds edges to the DCEL. Only edges with
            // a sibling, meaning edges shared by two sectors, are subdivided; the outer map border
            // is left alone. An edge 25 long with approxSegmentLength 10 becomes ceil(2.5) = 3
            // pieces.
            var sectorEdges = new List<HalfEdge>(sectorDCEL.edges);
            for (int i = 0, count = sectorEdges.Count; i < count; i++)
            {
                var edge = sectorEdges[i];
                if (edge.sibling != null)
                    SubdivideEdge(edge, riverSettings.approxSegmentLength);
            }
            // First relaxation, with movement along the outline normal and with long edges split
            // again.
            CorrectSectorVertices(sectorDCEL, zones, zoneCircles, riverSettings, true, true);
            
            {
                // Simplification worklist, taken from its end. A vertex with exactly two interior
                // edges is dissolved when the directions of its two edges are within 30 degrees of
                // each other (dot above cos 30° ≈ 0.866), or when its two neighbours are closer
                // together than one segment length.
                var allVertices = new List<Vertex>(sectorDCEL.vertices);
                var iterIndex = allVertices.Count;
                while (iterIndex > 0)
                {
                    var vertex = allVertices[iterIndex - 1];
                    allVertices.RemoveAt(iterIndex - 1);
                    --iterIndex;
                    if (vertex.edges.Count != 2 || vertex.edges[0].sibling == null || vertex.edges[1].sibling == null)
                        continue;
                    
                    var dot = Mathf.Cos(30f * Mathf.Deg2Rad);
                    if (Vector2.Dot(vertex.edges[0].Direction.normalized, vertex.edges[1].Direction.normalized) > dot
                        || (vertex.edges[0].next.vertex.position - vertex.edges[1].next.vertex.position).magnitude < riverSettings.approxSegmentLength)
                    {
                        // A polygon whose firstEdge starts at this vertex is moved on to the next
                        // edge first, so the polygon's start edge does not begin at the vertex
                        // being dissolved.
                        if (vertex.edges[0].polygon.firstEdge.vertex == vertex)
                            vertex.edges[0].polygon.firstEdge = vertex.edges[0].polygon.firstEdge.next;
                        if (vertex.edges[1].polygon.firstEdge.vertex == vertex)
                            vertex.edges[1].polygon.firstEdge = vertex.edges[1].polygon.firstEdge.next;
                        // Both neighbours go back into the worklist, because removing this vertex
                        // changes their angles and spacing and they may now qualify. iterIndex
                        // grows by 2 to cover them, so a vertex can be visited more than once.
                        allVertices.Add(vertex.edges[0].next.vertex);
                        allVertices.Add(vertex.edges[1].next.vertex);
                        iterIndex += 2;
                        vertex.Dissolve();
                    }
                    if (swBreath.ElapsedMilliseconds > breathTime)
                    {
                        await Task.Yield();
                        swBreath.Restart();
                    }
                }   
            }
            
            // Each movable vertex gets a random offset from the serialized RNG, so the same seed
            // gives the same wiggle; a second relaxation then smooths the result.
            WiggleVertices(sectorDCEL.vertices, riverSettings.maxWiggleDistance, ref mapGenData.runtimeSettings.GetHalfMapOffset(), mapGenData.serializedDataRNG);
            CorrectSectorVertices(sectorDCEL, zones, zoneCircles, riverSettings, true, true);
            
            // The previous-edge maps are built only after the last geometric change, because
            // dissolving or splitting edges would make them stale. The key is e.next and the value
            // is e.
            for (int i = 0, count = sectorDCEL.polygons.Count; i < count; i++)
            {
                var poly = sectorDCEL.polygons[i];
                var sectorVertUserData = GetSectorUserData(poly);
                sectorVertUserData.sectorPreviousEdges = new Dictionary<HalfEdge, HalfEdge>();
                poly.firstEdge.ForEachEdgeInLoop(e =>
                {
                    sectorVertUserData.sectorPreviousEdges[e.next] = e;
                    return true;
                });
                if (swBreath.ElapsedMilliseconds > breathTime)
                {
                    await Task.Yield();
                    swBreath.Restart();
                }
            }
            
            // Re-sorting restores polygons[i] as sector i after the id swap above.
            SortDcelPolygonsBySectorIndex(sectorDCEL);
            
            // The DCEL is stored before bridges are placed; bridge placement reads adjacentSectors
            // from the sector user data.
            mapGenData.serializationData.sectorData.sectorDCEL = sectorDCEL;
            mapGenData.riverData = new Data();
            FindBridgePOIPositions(assetService, sectorDCEL, ref mapGenData.riverData, mapGenData.serializedDataRNG);
            
            // Colliders are built last, from the data just stored on mapGenData.
            MapLayoutBuilder.CreateRiverColliders(riverSettings, mapGenData);
        }
        
        
        /// <summary>
        /// Static, so every GenerateRivers call shares the same stopwatch and budget; breathTime is
        /// in milliseconds.
        /// </summary>
        private static Stopwatch swBreath = new Stopwatch();
        private static float breathTime = 50f;
        private static readonly float AngleThreshold = -Mathf.Cos(45f);

        /// <summary>
        /// Converts polygon adjacency into zone-id adjacency. Every polygon must be in
        /// polyToZoneId, otherwise the lookup throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<int, List<int>> CalculateAllAdjacentZones(DoublyConnectedEdgeList sectorDCEL, 
            Dictionary<Polygon, int> polyToZoneId)
        {
            var adjacentZones = CalculateAllAdjacentZonePolygons(sectorDCEL);
            var allAdjacentZones = new Dictionary<int, List<int>>();
            
            foreach (var kvp in adjacentZones) {
                var list = new List<int>(kvp.Value.Count);
                for (int i = 0, count = kvp.Value.Count; i < count; i++)
                    list.Add(polyToZoneId[kvp.Value[i]]);
                allAdjacentZones[polyToZoneId[kvp.Key]] = list;
            }

            return allAdjacentZones;
        }

        /// <summary>
        /// One list of neighbouring polygons per polygon, taken from GetAdjacentPolygons on the
        /// unmerged DCEL.
        /// </summary>
        private static Dictionary<Polygon, List<Polygon>> CalculateAllAdjacentZonePolygons(DoublyConnectedEdgeList sectorDCEL)
        {
            var adjacencyList = new Dictionary<Polygon, List<Polygon>>();
            for (int i = 0, count = sectorDCEL.polygons.Count; i < count; i++)
            {
                var poly = sectorDCEL.polygons[i];
                var adjacentPolygons = new List<Polygon>();
                poly.GetAdjacentPolygons(adjacentPolygons);
                adjacencyList[poly] = adjacentPolygons;
            }
            return adjacencyList;
        }

        /// <summary>
        /// Splits each sector polygon's edge loop into runs. Consecutive edges with the same
        /// neighbour form one run, and an edge without a sibling (map border) closes the open run.
        /// Example loop e0:A, e1:A, e2:B, e3:border, e4:A gives (A,e0,e2) and (B,e2,e3). The final
        /// A run is then merged with the first run into (A,e4,e2), because e4.next is e0.
        /// </summary>
        private static void CalculateSectorAdjacencies(DoublyConnectedEdgeList sectorDCEL)
        {
            var polygons = sectorDCEL.polygons;
            var polyRanges = new List<Tuple<Polygon, HalfEdge, HalfEdge>>();
            for (int noIt = 0, count = polygons.Count; noIt < count; noIt++)
            {
                var sectorPoly = polygons[noIt];
                Polygon lastAdjacentPolygon = null;
                
                var start = sectorPoly.firstEdge;
                HalfEdge lastEdge = null;
                
                polyRanges.Clear();

                sectorPoly.firstEdge.ForEachEdgeInLoop(e =>
                {
                    lastEdge = e;
                    if (e.sibling != null && lastAdjacentPolygon != e.sibling.polygon)
                    {
                        if (lastAdjacentPolygon != null)
                            polyRanges.Add(new Tuple<Polygon, HalfEdge, HalfEdge>(lastAdjacentPolygon, start, e));
                        
                        start = e;
                        lastAdjacentPolygon = e.sibling.polygon;
                    }
                    else if (e.sibling == null)
                    {
                        if (lastAdjacentPolygon != null)
                            polyRanges.Add(new Tuple<Polygon, HalfEdge, HalfEdge>(lastAdjacentPolygon, start, e));

                        start = e;
                        lastAdjacentPolygon = null;
                    }
                    return true;
                });
                    
                // A run still open at the end of the loop either continues the first run across
                // the loop start, when it has the same neighbour and ends right before the first
                // run's start, in which case the two are merged; otherwise it is closed at
                // firstEdge.
                if (lastAdjacentPolygon != null)
                {
                    // connect first last
                    if (polyRanges.Count > 0 && polyRanges[0].Item1 == lastAdjacentPolygon && lastEdge.next == polyRanges[0].Item2)
                    {
                        polyRanges.Add(new Tuple<Polygon, HalfEdge, HalfEdge>(lastAdjacentPolygon, start, polyRanges[0].Item3));
                        polyRanges.RemoveAt(0);
                    }
                    else
                    {
                        polyRanges.Add(new Tuple<Polygon, HalfEdge, HalfEdge>(lastAdjacentPolygon, start, sectorPoly.firstEdge));
                    }
                }
                
                var userData = GetSectorUserData(sectorPoly);
                userData.adjacentSectors = polyRanges.ToArray();
            }
        }
        
        /// <summary>
        /// Plain cast: a null userData gives null, and userData of any other type throws
        /// InvalidCastException.
        /// </summary>
        private static SectorPolygonUserData GetSectorUserData(Polygon sectorPolygon)
        {
            return ((SectorPolygonUserData) sectorPolygon.userData);
        }

        /// <summary>
        /// Edits the shared lists in place, removing from each zone's list every zone that is not
        /// in the same sector. The index runs backwards so removals do not skip entries.
        /// </summary>
        private static void CleanupAdjacentZonesFromOtherSectors(DoublyConnectedEdgeList sectorDCEL, Dictionary<int, List<int>> adjacentZonesMap)
        {
            for (int polyIndex = 0, countPoly = sectorDCEL.polygons.Count; polyIndex < countPoly; polyIndex++)
            {
                var zonePolygon = sectorDCEL.polygons[polyIndex];
                var sectorZoneIds = GetSectorUserData(zonePolygon).zoneIds;
                for (int zoneIndex = 0, countZone = sectorZoneIds.Count; zoneIndex < countZone; zoneIndex++)
                {
                    var zoneId = sectorZoneIds[zoneIndex];
                    var adjacentToZoneList = adjacentZonesMap[zoneId];

                    for (int adjIndex = adjacentToZoneList.Count - 1; adjIndex > -1; adjIndex--)
                    {
                        if (!sectorZoneIds.Contains(adjacentToZoneList[adjIndex]))
                            adjacentToZoneList.RemoveAt(adjIndex);
                    }
                }
            }
        }
        
        /// <summary>
        /// Cuts the edge into ceil(length / maxLength) pieces. Each step passes 1/segments of what
        /// remains and then continues on e.next. For length 25 and maximum 10, the fractions are
        /// 1/3 and then 1/2, so if Split cuts at that fraction from the start, the result is three
        /// pieces of about 8.33.
        /// </summary>
        private static void SubdivideEdge(HalfEdge e, float maxLength)
        {
            var segments = Mathf.CeilToInt((e.next.vertex.position - e.vertex.position).magnitude / maxLength);
            for (; segments > 1; segments--)
            {
                e.Split(1f / segments);
                // The new half-edges get fresh user data that copies the circle of their neighbour
                // on the same side, with vertexIndex back at -1.
                e.next.userData = new RiverEdgeUserData((RiverEdgeUserData) e.userData);
                e.sibling.userData = new RiverEdgeUserData((RiverEdgeUserData) e.next.sibling.userData);
                e = e.next;
            }
        }

        /// <summary>
        /// Strict comparison: a position exactly on the map border is rejected.
        /// </summary>
        private static bool IsValidPositionForVertex(ref Vector2 position, ref Vector2 halfMapSize)
        {
            return -halfMapSize.x < position.x && -halfMapSize.y < position.y && position.x < halfMapSize.x &&
                   position.y < halfMapSize.y;
        }
        
        /// <summary>
        /// First the bank vertices are computed for every sector polygon, then two triangles are
        /// added per shared edge, and finally a fan at every junction vertex with more than two
        /// edges. With forceRebuild false, only edges still at -1 get new vertices.
        /// </summary>
        public static Mesh GenerateRiverMesh(DoublyConnectedEdgeList sectorDcel, float riverHalfWidth, bool forceRebuild)
        {
            var vertexList = new List<Vector3>();

            {
                var polys = sectorDcel.polygons;
                for (int i = 0, count = polys.Count; i < count; i++)
                    CalculateOffsetRiverVertices(polys[i], riverHalfWidth, vertexList, forceRebuild);   
            }

            var edges = sectorDcel.edges;
            var trisList = new List<int>();
            var visitedEdges = new HashSet<HalfEdge>();
            var keyVertices = new HashSet<Vertex>();

            for (int i = 0, count = edges.Count; i < count; i++)
            {
                var edge = edges[i];
                if (edge.vertex.edges.Count > 2)
                    keyVertices.Add(edge.vertex);
                
                if (edge.sibling == null || visitedEdges.Contains(edge))
                    continue;
                
                var nextEdge = edge.next;
                var sibling = edge.sibling;
                var siblingNextEdge = sibling.next;

                // a and b are the bank vertices on this side at the edge's start and end; c and d
                // are the sibling's bank vertices at the same two points. The river quad between
                // the two banks is split into the triangles d-a-b and d-b-c.
                var a = ((RiverEdgeUserData) edge.userData).vertexIndex;
                var b = ((RiverEdgeUserData) nextEdge.userData).vertexIndex;
                var c = ((RiverEdgeUserData) sibling.userData).vertexIndex;
                var d = ((RiverEdgeUserData) siblingNextEdge.userData).vertexIndex;
                
                trisList.Add(d);
                trisList.Add(a);
                trisList.Add(b);
                
                trisList.Add(d);
                trisList.Add(b);
                trisList.Add(c);
                
                // Both halves are marked, so each shared edge produces exactly one quad.
                visitedEdges.Add(edge);
                visitedEdges.Add(sibling);
            }

            // The junction's edges are sorted counterclockwise and fanned from the first edge's
            // bank vertex; a junction with n edges gets n - 2 triangles, for example one triangle
            // for three edges.
            foreach (var vertex in keyVertices)
            {
                vertex.SortEdgesCounterClockwise();
                var edgeList = vertex.edges;

                int aS = ((RiverEdgeUserData) edgeList[0].userData).vertexIndex;
                int b = ((RiverEdgeUserData) edgeList[1].userData).vertexIndex;

                for (int i = 2, count = edgeList.Count; i < count; i++)
                {
                    int bE = ((RiverEdgeUserData) edgeList[i].userData).vertexIndex;
                    trisList.Add(aS);
                    trisList.Add(bE);
                    trisList.Add(b);
                    b = bE;
                }
            }

            var mesh = new Mesh
            {
                vertices = vertexList.ToArray(),
                triangles = trisList.ToArray(),
            };
            
            return mesh;
        }

        /// <summary>
        /// For each corner between currentEdge and nextEdge, computes the bank vertex at
        /// nextEdge.vertex on this polygon's side and stores its index on nextEdge. When both edges
        /// are shared, the offset runs along the bisector of the left perpendiculars, at distance
        /// offsetAmount / sin(half the corner angle).
        /// </summary>
        private static void CalculateOffsetRiverVertices(Polygon sectorPolygon, float offsetAmount, List<Vector3> vertices, bool forceRebuild)
        {
            sectorPolygon.firstEdge.ForEachEdgeInLoop(currentEdge =>
            {
                var nextEdge = currentEdge.next;
                var edgeUserData = ((RiverEdgeUserData) nextEdge.userData);
                if (edgeUserData.vertexIndex < 0 | forceRebuild)
                {
                    Vector2 offsetDir;
                    var dirStart = new Vector2(nextEdge.vertex.position.x - currentEdge.vertex.position.x, nextEdge.vertex.position.y - currentEdge.vertex.position.y).normalized;
                    var dirLeft = new Vector2(nextEdge.next.vertex.position.x - nextEdge.vertex.position.x, nextEdge.next.vertex.position.y - nextEdge.vertex.position.y).normalized;
                    float angleOffAmount;
                    bool shouldSet = true;
                    
                    if (currentEdge.sibling != null && nextEdge.sibling != null)
                    {
                        var startDirPerp = currentEdge.GetLeftPerpendicular().normalized;
                        var leftDirPerp = nextEdge.GetLeftPerpendicular().normalized;
                        
                        offsetDir = (startDirPerp + leftDirPerp).normalized;

                        var dot = Vector2.Dot(-dirStart, dirLeft);
                        dot = Mathf.Clamp(dot, -1f, 1f);
                            
                        // Straight through: dot -1, acos π, half π/2, sin 1, so the distance
                        // equals offsetAmount. A 90° corner: acos 0 = π/2, half π/4, so the
                        // distance is offsetAmount × √2 ≈ 1.414 × offsetAmount.
                        angleOffAmount = 0.5f * Mathf.Acos(dot);
                    }
                    else if (currentEdge.sibling == null && nextEdge.sibling == null)
                    {
                        // Both edges lie on the map border, so this corner gets no bank vertex.
                        offsetDir = Vector2.zero;
                        angleOffAmount = Mathf.PI * 0.5f;
                        shouldSet = false;
                    }
                    else if (currentEdge.sibling == null)
                    {
                        // One edge lies on the map border: the vertex is pushed along that border
                        // edge, so the bank stays on the map edge. The angle to the other edge
                        // sets how far it moves.
                        offsetDir = -dirStart;
                        angleOffAmount = Mathf.Acos(Mathf.Clamp(Vector2.Dot(offsetDir, dirLeft), -1f, 1f));
                    }
                    else
                    {
                        offsetDir = dirLeft;
                        angleOffAmount = Mathf.Acos(Mathf.Clamp(Vector2.Dot(offsetDir, -dirStart), -1f, 1f));
                    }
                    
                    if (shouldSet)
                    {
                        var hypotenuse = offsetAmount / Mathf.Sin(angleOffAmount);
                        offsetDir *= hypotenuse;
                        
                        var startPoint = nextEdge.vertex;
                        var newPos = new Vector3(startPoint.position.x + offsetDir.x, 0f, startPoint.position.y + offsetDir.y);
                        edgeUserData.vertexIndex = vertices.Count;
                        vertices.Add(newPos);

                        // At a plain two-edge vertex, the mirrored point is the bank vertex on the
                        // opposite side. It is written into the sibling's data when that has no
                        // index yet, so the other polygon does not add a second vertex there.
                        if (startPoint.edges.Count == 2 && currentEdge.sibling != null && ((RiverEdgeUserData) currentEdge.sibling.userData).vertexIndex < 0)
                        {
                            newPos = new Vector3(startPoint.position.x - offsetDir.x, 0f, startPoint.position.y - offsetDir.y);
                            ((RiverEdgeUserData) currentEdge.sibling.userData).vertexIndex = vertices.Count;
                            vertices.Add(newPos);
                        }
                    }
                }

                return true;
            });
        }

        #region MapLayoutGeneration
        
        /// <summary>
        /// Collects the bridge ruin sets and shuffles them with the seeded RNG. Then one bridge is
        /// placed per unique boundary strip between two sectors, at the strip's midpoint.
        /// runningBridgeIndex carries over between strips, so choices rotate through the shuffled
        /// list.
        /// </summary>
        private static void FindBridgePOIPositions(IAssetService assetService, DoublyConnectedEdgeList sectorDCEL, ref Data data, Random random)
        {
            var allRuinSets = assetService.GetAllRuinSets();
            var bridgeRuinSets = new List<IngameRuinSet>();
            for (int i = 0, count = allRuinSets.Count; i < count; i++)
            {
                var ruinSet = allRuinSets[i];
                if (ruinSet.IsBridge)
                    bridgeRuinSets.Add(ruinSet);
            }
            
            ShuffleList.Shuffle(bridgeRuinSets, random);
            
            var uniqueStrips = new List<UniqueEdgeStrip>();
            var bridgePOIs = new List<POIServiceData.RuinSetEntry>();
            var sectors = sectorDCEL.polygons;
            var runningBridgeIndex = 0;
            for (int i = 0, count = sectors.Count; i < count; i++)
            {
                var sector = sectors[i];
                var sectorData = GetSectorUserData(sector);
                for (int j = 0, stripCount = sectorData.adjacentSectors.Length; j < stripCount; j++)
                {
                    var strip = sectorData.adjacentSectors[j];
                    var edgeStrip = new UniqueEdgeStrip(strip.Item2, strip.Item3.vertex, sector, strip.Item1);
                    // List.Contains uses the IEquatable equality, so a strip seen again from the
                    // neighbouring sector matches: endpoints and polygons may be in either order.
                    // The search is linear.
                    if (!uniqueStrips.Contains(edgeStrip))
                    {
                        uniqueStrips.Add(edgeStrip);
                        var sectorA = sectorData.sectorId;
                        var sectorB = GetSectorUserData(strip.Item1).sectorId;
                        var validBridge = GetValidBridge(sectorA, sectorB, bridgeRuinSets, ref runningBridgeIndex);
                        var entry = new POIServiceData.RuinSetEntry
                        {
                            id = validBridge.id,
                            radius = validBridge.radius, 
                            size = validBridge.size,
                            valid = true,
                        };
                        // The result is not checked; when no midpoint edge is found, the entry is
                        // still added with its default position and rotation.
                        FindBridgePositionOnStrip(ref edgeStrip, ref entry, validBridge);
                        bridgePOIs.Add(entry);
                    }
                }
            }
            data.bridgePOIs = bridgePOIs.ToArray();
        }

        /// <summary>
        /// Walks from startEdge until an edge starts at endVertex, summing the edge lengths, then
        /// finds the edge that holds half the total and interpolates along it. With lengths 4, 6
        /// and 10, the total is 20 and the target 10: the first edge covers 0–4, the second 4–10
        /// (10 &lt; 10 fails), and the third matches at fraction 0.
        /// </summary>
        private static bool FindBridgePositionOnStrip(ref UniqueEdgeStrip edgeStrip, ref POIServiceData.RuinSetEntry ruinSetEntry, IngameRuinSet ingameRuinSet)
        {
            var edgesOnStrip = new List<Tuple<HalfEdge, float>>();
            var start = edgeStrip.startEdge;
            var totalLength = 0f;
            do
            {
                var edgeLength = start.GetLength();
                edgesOnStrip.Add(new Tuple<HalfEdge, float>(start, edgeLength));
                totalLength += edgeLength;
                start = start.next;
            } while (start.vertex != edgeStrip.endVertex);

            var neededLength = 0.5f * totalLength;
            var soFarLength = 0f;
            for (int i = 0, count = edgesOnStrip.Count; i < count; i++)
            {
                start = edgesOnStrip[i].Item1;
                var length = edgesOnStrip[i].Item2;
                var nextLength = soFarLength + length;
                if (soFarLength <= neededLength && neededLength < nextLength)
                {
                    var fac = (neededLength - soFarLength) / length;
                    ruinSetEntry.worldXZPosition = start.GetPointAt(fac);
                    // The yaw comes from the edge's left perpendicular, measured as a signed angle
                    // from Vector2.up and negated.
                    ruinSetEntry.yRotation = -Vector2.SignedAngle(Vector2.up, start.GetLeftPerpendicular());
                    
                    ruinSetEntry.CalculateRoadAnchorWorldPositions(ingameRuinSet);
                    
                    return true;
                }
                soFarLength = nextLength;
            }
            
            return false;
        }

        /// <summary>
        /// Tries the shuffled list round-robin from bridgeIndex and returns the first set allowed
        /// between the two sectors. After a full cycle with no match, it returns the next set
        /// anyway. The index advances on every try. An empty list makes the modulo throw
        /// DivideByZeroException.
        /// </summary>
        private static IngameRuinSet GetValidBridge(int sectorA, int sectorB, List<IngameRuinSet> bridgeRuinSets, ref int bridgeIndex)
        {
            for (int i = 0; i < bridgeRuinSets.Count; i++)
            {
                var validStartingOptionSet = bridgeRuinSets[bridgeIndex++ % bridgeRuinSets.Count];
                if (validStartingOptionSet.IsBridgeAllowedInSectors(sectorA, sectorB))
                    return validStartingOptionSet;
            }
            return bridgeRuinSets[bridgeIndex++ % bridgeRuinSets.Count];
        }

        /// <summary>
        /// Identifies a boundary strip regardless of walking direction or of which of its two
        /// polygons reported it.
        /// </summary>
        private struct UniqueEdgeStrip : IEquatable<UniqueEdgeStrip>
        {
            public HalfEdge startEdge;
            public Vertex endVertex;
            public Polygon polygon1;
            public Polygon polygon2;
            
            public UniqueEdgeStrip(HalfEdge start, Vertex end, Polygon poly1, Polygon poly2)
            {
                startEdge = start;
                endVertex = end;
                polygon1 = poly1;
                polygon2 = poly2;
            }

            /// <summary>
            /// Equal when the endpoint vertices match in either order and the polygon pair matches
            /// in either order.
            /// </summary>
            private bool EqualsImpl(UniqueEdgeStrip other)
            {
                var a = (startEdge.vertex == other.startEdge.vertex && endVertex == other.endVertex)
                        || (startEdge.vertex == other.endVertex && endVertex == other.startEdge.vertex);
                var b = (polygon1 == other.polygon1 && polygon2 == other.polygon2)
                        || (polygon1 == other.polygon2 && polygon2 == other.polygon1);
                
                return a && b;
            }

            public override bool Equals(object obj)
            {
                // Unboxing throws for null or for any object that is not a UniqueEdgeStrip.
                var other = ((UniqueEdgeStrip) obj);
                return EqualsImpl(other);
            }

            public bool Equals(UniqueEdgeStrip other)
            {
                return EqualsImpl(other);
            }
            
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

#endregion

        #region VoronoiGeneration

        /// <summary>
        /// The Voronoi bounds start at the negated half-map offset and span the map size. The
        /// finished DCEL has one polygon per input circle.
        /// </summary>
        internal static DoublyConnectedEdgeList CalculateVoronoiDcel(IMapGenerationService.MapGeneratorData mapGenData, MathHelpers.Circle2D[] zoneCircles)
        {
            var vorGen = new VoronoiGenerator(new Rect(-mapGenData.runtimeSettings.GetHalfMapOffset(),
                    mapGenData.runtimeSettings.mapSize), 
                VoronoiGenerator.BisectorMetric.Voronoi); // geometric: euclidean voronoi for the sector dcel
            vorGen.Build(zoneCircles);
            return vorGen.DCEL;
        }

        /// <summary>
        /// Returns the first unassigned (null userData) neighbour of the sector after assigning it
        /// to that sector, or null when the sector has no free neighbour.
        /// </summary>
        internal static Polygon GetNeighbourPolygonOfSectorWithZonePolygon(int sector, Dictionary<Polygon, int> polyToZoneId,
            List<Polygon>[] allSectorZonePolygons, SectorPolygonUserData[] allSectorUserData, HashSet<Polygon> unassignedZones)
        {
            GetPolygonsOfSector(allSectorZonePolygons[sector], out var allAdjacentPolygons);
                
            Polygon zonePoly = null;
            for (int i = 0, count = allAdjacentPolygons.Count; i < count; i++)
            {
                zonePoly = allAdjacentPolygons[i];
                if (zonePoly.userData == null)
                {
                    // prevent lonely zone -> only works with surrounding of max 1 zone
                    var zoneId = polyToZoneId[zonePoly];
                    AssignPolygonToSector(allSectorZonePolygons, allSectorUserData[sector], allAdjacentPolygons, zonePoly, zoneId);
                    return zonePoly;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the neighbours of a group of polygons, leaving out the group's members and any
        /// duplicates. Both checks use List.Contains, so the cost grows quadratically.
        /// </summary>
        internal static void GetPolygonsOfSector(List<Polygon> polygons, out List<Polygon> allAdjacentPolygons)
        {
            allAdjacentPolygons = new List<Polygon>();
            var tempList = new List<Polygon>();
            for (int i = 0, count = polygons.Count; i < count; i++)
            {
                tempList.Clear();
                polygons[i].GetAdjacentPolygons(tempList);
                
                for (int j = 0, otherCount = tempList.Count; j < otherCount; j++)
                {
                    var otherPoly = tempList[j];
                    if (!polygons.Contains(otherPoly) && !allAdjacentPolygons.Contains(otherPoly))
                        allAdjacentPolygons.Add(otherPoly);
                }
            }
        }

        /// <summary>
        /// Moves a polygon between sectors. It is removed from its former sector's zone ids and
        /// polygon list, if it had one, then added to the target. The caller's border list is
        /// updated in place: the polygon itself is removed and its neighbours are added unless they
        /// are already inside the sector or in the list.
        /// </summary>
        internal static void AssignPolygonToSector(List<Polygon>[] allSectorZonePolygons, SectorPolygonUserData targetSectorUserData, List<Polygon> zonePolygonsAdjacentToTargetSector, Polygon newZonePoly, int newZoneId)
        {
            if (newZonePoly.userData != null) // remove zone from former sector
            {
                var sectorUserData = GetSectorUserData(newZonePoly);
                sectorUserData.zoneIds.Remove(newZoneId);
                allSectorZonePolygons[sectorUserData.sectorId].Remove(newZonePoly);
                newZonePoly.userData = null;
            }

            var allPolyOfSector = allSectorZonePolygons[targetSectorUserData.sectorId];
            allPolyOfSector.Add(newZonePoly);
            zonePolygonsAdjacentToTargetSector.Remove(newZonePoly);

            var allPolyAroundSector = new List<Polygon>();
            newZonePoly.GetAdjacentPolygons(allPolyAroundSector);
            for (int i = 0, count = allPolyAroundSector.Count; i < count; i++)
            {
                var neighbour = allPolyAroundSector[i];
                if (allPolyOfSector.Contains(neighbour) || zonePolygonsAdjacentToTargetSector.Contains(neighbour))
                    continue;
                zonePolygonsAdjacentToTargetSector.Add(neighbour);
            }

            targetSectorUserData.zoneIds.Add(newZoneId);
            newZonePoly.userData = targetSectorUserData;
        }
        
        /// <summary>
        /// Flood fill over the listed zones. It starts from the neighbours of the last id and
        /// repeatedly absorbs listed ids found in the reached set, adding their neighbours.
        /// Example: ids [1,2,3] with 3:{2}, 2:{1,3}, 1:{2} reach 2 and then 1, so the result is
        /// true. An empty list returns false, as does a pass that reaches nothing new.
        /// </summary>
        internal static bool CheckAllZonesMapAligned(List<int> zoneIdsToCheck, Dictionary<int, List<int>> adjacentZones)
        {
            var idsToCheck = new List<int>(zoneIdsToCheck);
            if (idsToCheck.Count == 0)
                return false;
            var marchingIds = new HashSet<int>(adjacentZones[zoneIdsToCheck[idsToCheck.Count - 1]]);
            idsToCheck.RemoveAt(idsToCheck.Count - 1);
            
            while (idsToCheck.Count > 0)
            {
                var anyZoneChecked = false;
                for (int i = idsToCheck.Count - 1; i >= 0; i--)
                {
                    var zoneId = idsToCheck[i];
                    if (marchingIds.Contains(zoneId))
                    {
                        idsToCheck.RemoveAt(i);
                        marchingIds.UnionWith(adjacentZones[zoneId]);
                        anyZoneChecked = true;
                    }
                }
                if (!anyZoneChecked)
                    return false;
            }

            return idsToCheck.Count == 0;
        }
        
        /// <summary>
        /// Orders the polygons by sectorId, so polygons[i] belongs to sector i when the ids are
        /// 0..n-1.
        /// </summary>
        internal static void SortDcelPolygonsBySectorIndex(DoublyConnectedEdgeList sectorDCEL)
        {
            sectorDCEL.polygons.Sort((a, b) =>
            {
                var aUserData = GetSectorUserData(a);
                var bUserData = GetSectorUserData(b);

                return Math.Sign(aUserData.sectorId - bUserData.sectorId);
            });
        }

        #endregion

        #region Vertex_Relax

        /// <summary>
        /// A vertex is movable only if every incident edge has a sibling, which keeps vertices on
        /// the map border fixed.
        /// </summary>
        private static bool IsVertexMovable(Vertex v)
        {
            for (int i = 0, count = v.edges.Count; i < count; i++)
            {
                if (v.edges[i].sibling == null)
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// Two passes: all offsets are computed first and applied afterwards, so each direction
        /// comes from unmoved geometry. The direction is the difference of the first two edges'
        /// left perpendiculars, and the distance is uniform in [-maxDistance, maxDistance]. A move
        /// that would leave the map bounds is dropped.
        /// </summary>
        private static void WiggleVertices(List<Vertex> vertices, float maxDistance, ref Vector2 halfMapSize, Random random)
        {
            var count = vertices.Count;
            var offsets = new Vector2[count];
            var wiggledVert = new bool[count];
            
            for (int i = 0; i < count; i++)
            {
                var v = vertices[i];
                if (!IsVertexMovable(v))
                    continue;

                var inwards = (v.edges[0].GetLeftPerpendicular() - v.edges[1].GetLeftPerpendicular()).normalized;

                offsets[i] = inwards * random.Range(-maxDistance, maxDistance);
                wiggledVert[i] = true;
            }

            for (int i = 0; i < count; i++)
            {
                if (!wiggledVert[i])
                    continue;
                
                var v = vertices[i];
                var pos = v.position + offsets[i];
                if (IsValidPositionForVertex(ref pos, ref halfMapSize))
                    v.position = pos;
            }
        }

        /// <summary>
        /// Collects the zones whose circles contain the point, with the boundary counted as inside.
        /// </summary>
        private static void GetZonesForPoint(MathHelpers.Circle2D[] zoneCircles, ref Vector2 position, List<int> zoneIndices)
        {
            zoneIndices.Clear();
            for (int i = 0, count = zoneCircles.Length; i < count; i++)
            {
                if ((zoneCircles[i].center - position).sqrMagnitude <= (zoneCircles[i].radius * zoneCircles[i].radius))
                    zoneIndices.Add(i);
            }
        }

        /// <summary>
        /// Each iteration changes vertices in place, so later vertices already see earlier moves. A
        /// movable vertex sums the offsets to its neighbours, scales the sum by relaxWeight, and
        /// doubles it at junctions. It adds a push away from each zone whose circle contains it,
        /// then scales everything by zoneAvoidanceWeight.
        /// </summary>
        private static void CorrectSectorVertices(DoublyConnectedEdgeList sectorDCEL, Zone[] zones,
            MathHelpers.Circle2D[] zoneCircles, MapGeneratorSettings.RiverSettings riverSettings, bool offsetAlongNormal, bool splitLongEdges)
        {
            // With halfWidth 2 and extraPadding 1, the safety distance is (2 + 1) × 1.5 = 4.5.
            var minSafetyDistanceToZoneBoundary = (riverSettings.halfWidth + riverSettings.extraPadding) * 1.5f;
            
            var allVertices = sectorDCEL.vertices;
            var zonesNearPosition = new List<int>();
            HalfEdge closestEdge = null;
            var closestEdgeFraction = 0f;
            for (int i = 0; i < riverSettings.zoneAvoidanceIterations; i++)
            {
                for (int j = 0, count = allVertices.Count; j < count; j++)
                {
                    var vertex = allVertices[j];
                    
                    if (!IsVertexMovable(vertex))
                        continue;
                    
                    var position = vertex.position;
                    
                    // average neighbouring point positions
                    var changeAvg = Vector2.zero;
                    for (int a = 0, edgeCount = vertex.edges.Count; a < edgeCount; a++)
                        changeAvg += (vertex.edges[a].next.vertex.position - position);

                    changeAvg *= riverSettings.relaxWeight;

                    if (vertex.edges.Count > 2) // prevent key nodes from moving far
                        changeAvg *= 2f;
                    
                    GetZonesForPoint(zoneCircles, ref position, zonesNearPosition);

                    for (int b = 0, zoneCount = zonesNearPosition.Count; b < zoneCount; b++)
                    {
                        var zoneId = zonesNearPosition[b];
                        var zone = zones[zoneId];
                        var zoneOutline = zone.GetZoneOutline();
                        var clipAnchor = zoneCircles[zone.id].center;
                        
                        float signedDistance;
                        Vector2 movementNormal;
                        if (offsetAlongNormal)
                        {
                            signedDistance = zoneOutline.polygons[0].firstEdge.SignedSquareDistanceToAndClosestPointOnEdgeLoop(ref position, out closestEdge, out closestEdgeFraction);
                            movementNormal = -closestEdge.GetLeftPerpendicular().normalized;
                        }
                        else
                        {
                            signedDistance = zoneOutline.polygons[0].firstEdge.SignedSquareDistanceToEdgeLoop(ref position);
                            movementNormal = (position - clipAnchor).normalized;    
                        }
                        
                        // Turns the signed squared distance into a distance and flips its sign.
                        // Example: 9 gives -3 and -9 gives 3.
                        var dist = -Mathf.Sign(signedDistance) * Mathf.Sqrt(Mathf.Abs(signedDistance));

                        // The push is 0 when dist is at least the safety distance and the full
                        // safety distance when dist is 0 or less. With a safety distance of 4.5
                        // and dist 3, the push is 1.5.
                        var avoidRelaxWeight = Mathf.Clamp(minSafetyDistanceToZoneBoundary - dist, 0f, minSafetyDistanceToZoneBoundary);

                        changeAvg += movementNormal * avoidRelaxWeight;
                    }
                    
                    changeAvg *= riverSettings.zoneAvoidanceWeight;
                    position += changeAvg;
                    vertex.position = position;
                }

                // After each relaxation, edges at plain two-edge vertices that are longer than
                // 1.15 × approxSegmentLength are split again. vertexCount is read before the loop,
                // so vertices added by these splits wait for the next iteration.
                if (splitLongEdges)
                {
                    for (int j = 0, vertexCount = allVertices.Count; j < vertexCount; j++)
                    {
                        var vertex = allVertices[j];

                        if (vertex.edges.Count != 2 || !IsVertexMovable(vertex))
                            continue;

                        var dirFirst = (vertex.edges[0].next.vertex.position - vertex.position);
                        var dirSecond = (vertex.edges[1].next.vertex.position - vertex.position);
                        var mag1 = dirFirst.magnitude;
                        var mag2 = dirSecond.magnitude;
                        
                        var dot = 1f;
                        if (mag1 > riverSettings.approxSegmentLength * 1.15f && dot > AngleThreshold)
                        {
                            // divide again
                            SubdivideEdge(vertex.edges[0], riverSettings.approxSegmentLength);
                        }
                        if (mag2 > riverSettings.approxSegmentLength * 1.15f && dot > AngleThreshold)
                        {
                            // divide
                            SubdivideEdge(vertex.edges[1], riverSettings.approxSegmentLength);
                        }
                    }
                }
            }
        }
                        
        #endregion
    }
}
