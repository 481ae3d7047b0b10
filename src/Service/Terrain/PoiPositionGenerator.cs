/*
 * Chooses which ruin sets and point-of-interest sets appear in each map sector, then finds
 * positions and rotations for them and rewires the sector's road graph where a set has road
 * anchors. GenerateRuinSetLocations runs two phases in order. SelectIntermediateAreaRuinSets
 * builds a list of sets for each sector. DistributeRuinSets then places, sector by sector, the
 * sets with one, two and zero road anchors, in that order. Each placed set adds a circle collider,
 * and later candidates are tested with Physics2D overlap and cast queries, so earlier placements
 * can block later ones. Choices come from the RNG in the generator data, a fixed float table and
 * fractional parts of coordinates.
 */
using System.Collections.Generic;
using Service.Asset;
using SharedData.Data.RuinSets;
using Utils;
using System.Linq;
using Service.MapGeneration;
using Utils.DCEL;
using Service.GameDirector;
using Data;
using static Service.MapGeneration.RoadBuilder;
using static Service.MapGeneration.RiverBuilder;
using Service.POI;
using UnityEngine;
using UnityEngine.Splines;
using System.Threading.Tasks;

namespace Service.Terrain
{
    using SessionOptions = global::Data.SessionOptions;
    /// <summary>
    /// Holds no state besides the constant table; every method works on the data passed in and on
    /// the 2D physics scene it queries and adds colliders to.
    /// </summary>
    public static class PoiPositionGenerator
    {
        /// <summary>
        /// Fixed table read only through NotARandomNumber; any non-negative index wraps into it, so
        /// one index always yields the same entry.
        /// </summary>
        static readonly float[] RandomNumbers = new float[] { 0.72200376f, 0.16818263f, 0.19968818f, 0.9458789f, 0.9901074f, 0.19049568f, 0.096140794f, 0.12598485f, 0.4909686f, 0.04256162f, 0.3514803f, 0.82218724f, 0.4139123f, 0.22270936f, 0.33024907f, 0.08171315f, 0.6263026f, 0.03625507f, 0.86328983f, 0.25909266f, 0.40905446f, 0.49353078f, 0.046473205f, 0.6192507f, 0.87037593f, 0.4193243f, 0.046077516f, 0.041455228f, 0.3908528f, 0.69645476f, 0.23582497f, 0.6649257f, 0.37156248f, 0.71097606f, 0.19824387f, 0.80070764f, 0.34357026f, 0.9826397f, 0.20555174f, 0.15220724f, 0.054123893f, 0.14446044f, 0.7394123f, 0.945206f, 0.92082375f, 0.317764f, 0.24130769f, 0.98051107f, 0.648227f, 0.9323599f, 0.9869372f, 0.8917604f, 0.30961484f, 0.38243032f, 0.02941188f, 0.58487374f, 0.8811836f, 0.02429073f, 0.021966755f, 0.9328101f, 0.8617872f, 0.7185865f, 0.48057857f, 0.09365063f, 0.33914408f, 0.33944294f, 0.71791637f, 0.22851405f, 0.09058442f, 0.41554922f, 0.63920367f, 0.60782784f, 0.2428239f, 0.95325345f, 0.9867184f, 0.25252563f, 0.14570051f, 0.1580136f, 0.8229359f, 0.51584655f, 0.15818869f, 0.89467794f, 0.32120305f, 0.63381416f, 0.92386055f, 0.5510447f, 0.9642587f, 0.9622901f, 0.21666287f, 0.48664504f, 0.6080914f, 0.35224873f, 0.57601225f, 0.9734883f, 0.0057483665f, 0.21743274f, 0.35581002f, 0.44509262f, 0.64458346f, 0.21202876f };

        /// <summary>
        /// Maps the table entry at index modulo the table length linearly from 0..1 onto min..max.
        /// A hypothetical entry of 0.25 with min 0 and max 360 gives 90. The index must not be
        /// negative, because C# modulo keeps the sign and would produce a negative array index;
        /// callers pass Mathf.Abs of a hash or counts for this reason.
        /// </summary>
        static float NotARandomNumber(int index, float min = 1f, float max = 10f)
        {
            return min + (max - min) * RandomNumbers[index % RandomNumbers.Length];
        }

        /// <summary>
        /// Ties a placed set to its slot in the shared RuinSetEntry list and keeps the terrain
        /// height at its position, which becomes the height of road vertices created at its
        /// anchors.
        /// </summary>
        class LocatedRuinSetEntry
        {
            /// <summary>
            /// Position in the ruinSetEntries list; CreateRuin sets it to Count - 1 right after
            /// appending, so it stays valid while that list is only appended to.
            /// </summary>
            public int ruinSetEntryIndex;
            /// <summary>
            /// Height-map sample taken at the set's XZ position when it was created.
            /// </summary>
            public float height;
        }

        /// <summary>
        /// Runs selection, then placement, then stores the result in the POI service. The awaits
        /// only hand control back between steps; each step itself runs synchronously to completion.
        /// </summary>
        public static async Task GenerateRuinSetLocations(IAssetService assetService, IPOIService poiService, HeightMapData heightMapData,
                                                          MapGeneratorSettings mapGenSettings, SessionOptions sessionOptions, 
                                                          IMapGenerationService.MapGeneratorData mapGenData,
                                                          IGameDirectorService gameDirectorService)
        {
            // Task.Yield lets the awaiting context run other work before the next synchronous step
            // resumes.
            await Task.Yield();
            // Selection shuffles with serializedDataRNG before placement draws from the same
            // generator, so calling the steps in another order would change every later random
            // choice.
            var ruinsForSector = SelectIntermediateAreaRuinSets(assetService, gameDirectorService, sessionOptions, mapGenData, mapGenData.serializedDataRNG);
            await Task.Yield();
            // Per-sector collider parents are created under the root transform of the road
            // detection colliders.
            var allRuinSets = DistributeRuinSets(assetService, mapGenSettings, sessionOptions, mapGenData, heightMapData,
                                                    ruinsForSector,
                                                    mapGenData.roadDetectionColliders.colliderRootTf);

            // Sets that found no valid location are missing from this array; they were only logged
            // as warnings.
            poiService.SetIntermediateAreaRuinSets(allRuinSets);

            await Task.Yield();
        }

        /// <summary>
        /// Distributes sessionOptions.ruinSetCount over the zones in proportion to zone size and
        /// groups zones by the sector polygon containing their position. Each sector list is filled
        /// with plain ruin sets. The first slots of each list are then replaced by the sector's
        /// required sets, and the following slots are overwritten with POI-bearing sets. The second
        /// pass writes only into existing slots, so a list's length is the sum of its zones'
        /// shares.
        /// </summary>
        public static Dictionary<Polygon, List<IngameRuinSet>> SelectIntermediateAreaRuinSets(IAssetService assetService, IGameDirectorService gameDirectorService, SessionOptions sessionOptions, 
                                                                           IMapGenerationService.MapGeneratorData mapGenData, Utils.Random random)
        {
            // Drops sets that may not spawn in the intermediate area and splits the rest into sets
            // with POIs and sets without.
            SeparatePoiSets(assetService.GetAllRuinSets(), out var ruinSets, out var poiSets, true);
            // The shuffled order of each pool decides which sets the round-robin fill below
            // reaches first.
            poiSets.Shuffle(random);
            ruinSets.Shuffle(random);

            var zones = mapGenData.zones;
            var periodicRandomValues = new float[zones.Length];
            float totalArea = 0f;

            // periodicRandomValues first holds the running total of zone sizes; the next loop
            // rescales it in place into running set counts.
            for (int i = 0, length = zones.Length; i < length; i++)
            {
                totalArea += zones[i].Size;
                periodicRandomValues[i] = totalArea;
            }

            // Sets per unit of area; with ruinSetCount 5 and zone sizes 2, 3 and 5 it is 5 / 10 =
            // 0.5.
            float areaToRuinSetCount = sessionOptions.ruinSetCount / totalArea;
            float lastPeriodicValue = 0f;
            var sectorRuinSetLists = new Dictionary<Polygon, List<IngameRuinSet>>();
            int currentIndex = 0;

            for (int i = 0, length = zones.Length; i < length; i++)
            {
                // Running count of sets for zones 0..i; for the example above, the running areas
                // 2, 5 and 10 become 1, 2.5 and 5.
                var periodicSum = periodicRandomValues[i] * areaToRuinSetCount;

                periodicRandomValues[i] = periodicSum;

                // Difference of floored running counts, so the shares are whole numbers that add
                // up to the floored total. For the example: 1 - 0 = 1, 2 - 1 = 1, 5 - 2 = 3, which
                // gives 5 sets.
                int wholeSum = Mathf.FloorToInt(periodicSum) - Mathf.FloorToInt(lastPeriodicValue);
                var zonePosition = zones[i].position.XZ();
                // Point lookup in the sector DCEL; zones that fall in the same sector polygon
                // share one list.
                var sectorPolygon = mapGenData.serializationData.sectorData.sectorDCEL.FindPolygonForPoint(ref zonePosition);
                int sectorId = ((SectorPolygonUserData)sectorPolygon.userData).sectorId;

                if (!sectorRuinSetLists.TryGetValue(sectorPolygon, out var ruinSetsInSector))
                {
                    ruinSetsInSector = new List<IngameRuinSet>();
                    sectorRuinSetLists[sectorPolygon] = ruinSetsInSector;
                }

                // Appends wholeSum plain ruin sets. currentIndex is shared across all zones, so
                // the pool is walked round-robin rather than restarting at each zone. Duplicates
                // are not checked in this pass.
                FillRuinSetList(0, wholeSum, ref currentIndex, sectorId, ruinSets, ref ruinSetsInSector, checkForDuplicates: false);

                lastPeriodicValue = periodicSum;
            }

            SectorProperties[] sectorProperties;

            // Tutorial sessions read a separate sector property table. Both tables are indexed by
            // sectorId, so they must have an entry for every sector id that occurs.
            if (gameDirectorService.IsTutorialActive())
                sectorProperties = assetService.GetSettings().tutorialSettings.tutorialSectorProperties;
            else
                sectorProperties = assetService.GetSettings().sectorProperties.sectorProperties;

            // Shared by all sectors, so POI sets continue round-robin from where the previous
            // sector stopped.
            int currentPoiIndex = 0;

            foreach (var kv in sectorRuinSetLists)
            {
                var sectorId = ((SectorPolygonUserData)kv.Key.userData).sectorId;
                var pois = kv.Value;
                int poiCount = 0;

                // Required sets replace the first slots of the list, but only where the list
                // already has that slot. A sector that got two slots and has three required sets
                // keeps just the first two. poiCount counts the placed required sets that carry
                // POIs.
                for (int i = 0; i < sectorProperties[sectorId].necessaryIAPois.Length; i++)
                {
                    var currentPoi = assetService.GetRuinSet(sectorProperties[sectorId].necessaryIAPois[i]);
                    if (i < pois.Count)
                    {
                        pois[i] = currentPoi;

                        if (currentPoi.HasPOIs)
                            poiCount++;
                    }
                }

                int necessaryPois = sectorProperties[sectorId].necessaryIAPois.Length;
                // Upper bound of slots for the POI fill, reduced by the required sets that already
                // bring POIs. For example, 1 required POI set plus an intermediateAreaPoiCount of
                // 3 gives n = 1 + 3 - 1 = 3.
                int n = necessaryPois + sectorProperties[sectorId].intermediateAreaPoiCount - poiCount;
                // Overwrites from the first slot after the required ones and stops at the list
                // end. The POI-count check lowers the bound for sets with several POIs. In the
                // example above, a first set with 2 POIs is written to slot 1 and lowers the bound
                // from 3 to 2, so it fills the quota alone.
                FillRuinSetList(necessaryPois, n, ref currentPoiIndex, sectorId, poiSets, ref pois, true, true, sectorProperties[sectorId].allowDuplicates, true, true);
            }

            // Keyed by sector polygon; a sector that contains no zone position has no entry.
            return sectorRuinSetLists;
        }

        /// <summary>
        /// Places every sector's selected sets and collects the resulting entries. The placement
        /// helpers append to the shared entry list and change the sector's road section list in
        /// place, so the road data in mapGenData reflects the ruin connections afterwards.
        /// </summary>
        static POIServiceData.RuinSetEntry[] DistributeRuinSets(IAssetService assetService, MapGeneratorSettings mapGenSettings, SessionOptions sessionOptions,
                                                                IMapGenerationService.MapGeneratorData mapGenData,
                                                                HeightMapData heightMapData, Dictionary<Polygon, List<IngameRuinSet>> ruinsForSector,
                                                                Transform colliderParentTf)
        {
            // The capacity is only an initial size; the actual count depends on how many sets find
            // a location.
            var allRuinSets = new List<POIServiceData.RuinSetEntry>(sessionOptions.ruinSetCount);

            foreach (var kv in ruinsForSector)
            {
                var sectorPolygon = kv.Key;
                var sectorRuinSets = kv.Value;

                // The list found here is the same object held in roadsData, so the edits the
                // placement steps make to it persist there.
                mapGenData.roadsData.allRoadSectionsForSectors.TryGetValue(sectorPolygon, out var roadSections);
                SortRuinSetsByAnchorCount(sectorRuinSets, out var twoAnchorsRuins, out var oneAnchorRuins, out var zeroAnchorsRuins, out var moreThanTwoAnchors);

                var sectorUserData = (SectorPolygonUserData)sectorPolygon.userData;
                // One collider parent per sector; every CreateRuin call for this sector adds its
                // circle collider under it.
                var ruinsColliderTf = MapLayoutBuilder.CreateRuinCollidersParent(sectorUserData, colliderParentTf);
                var allSectorRuins = new List<LocatedRuinSetEntry>();

                // One-anchor sets go first. They add road spurs and colliders that the two-anchor
                // step then sees in its shuffled section copy and its overlap tests. The
                // zero-anchor step comes last because its final stage searches around the sets
                // already gathered in allSectorRuins.
                Place1AnchorRuins(assetService, mapGenSettings, mapGenData, heightMapData, allRuinSets, oneAnchorRuins, allSectorRuins, ruinsColliderTf, roadSections, sectorPolygon.userData as SectorPolygonUserData);
                Place2AnchorsRuins(assetService, mapGenSettings, mapGenData, heightMapData, allRuinSets, twoAnchorsRuins, allSectorRuins, ruinsColliderTf, roadSections, sectorPolygon.userData as SectorPolygonUserData);
                Place0AnchorsRuins(assetService, mapGenSettings, mapGenData, heightMapData, allRuinSets, zeroAnchorsRuins, allSectorRuins, ruinsColliderTf, sectorPolygon.userData as SectorPolygonUserData);
            }

            return allRuinSets.ToArray();
        }

        /// <summary>
        /// Buckets the sets by their road anchor count, keeping their order within each bucket.
        /// </summary>
        static void SortRuinSetsByAnchorCount(List<IngameRuinSet> sectorRuinSets, out List<IngameRuinSet> twoAnchorsRuins, out List<IngameRuinSet> oneAnchorRuins, out List<IngameRuinSet> zeroAnchorsRuins, out List<IngameRuinSet> moreThanTwoAnchors)
        {
            twoAnchorsRuins = new List<IngameRuinSet>();
            oneAnchorRuins = new List<IngameRuinSet>();
            zeroAnchorsRuins = new List<IngameRuinSet>();
            moreThanTwoAnchors = new List<IngameRuinSet>();

            for (int i = 0, length = sectorRuinSets.Count; i < length; i++)
            {
                if (sectorRuinSets[i].roadAnchors.Length == 0)
                {
                    zeroAnchorsRuins.Add(sectorRuinSets[i]);
                }
                else if (sectorRuinSets[i].roadAnchors.Length == 1)
                {
                    oneAnchorRuins.Add(sectorRuinSets[i]);
                }
                else if (sectorRuinSets[i].roadAnchors.Length == 2)
                {
                    twoAnchorsRuins.Add(sectorRuinSets[i]);
                }
                else
                {
                    moreThanTwoAnchors.Add(sectorRuinSets[i]);
                }
            }
        }

        /// <summary>
        /// Splits sets into those with POIs and those without, optionally skipping sets that may
        /// not spawn in the intermediate area.
        /// </summary>
        static void SeparatePoiSets(List<IngameRuinSet> ruinSets, out List<IngameRuinSet> filteredRuinSets, out List<IngameRuinSet> filteredPoiSets, bool checkForCanSpawnInIntermediateArea)
        {
            filteredRuinSets = new List<IngameRuinSet>();
            filteredPoiSets = new List<IngameRuinSet>();

            for (int i = 0; i < ruinSets.Count; i++)
            {
                if (checkForCanSpawnInIntermediateArea)
                    if (!ruinSets[i].CanSpawnInIntermediateArea)
                        continue;

                if (ruinSets[i].HasPOIs)
                    filteredPoiSets.Add(ruinSets[i]);
                else
                    filteredRuinSets.Add(ruinSets[i]);
            }
        }

        /// <summary>
        /// Writes slots start..end-1 of destination, either by appending or, in overwrite mode, by
        /// replacing existing slots. Candidates are taken round-robin from source, starting at the
        /// shared index. When no candidate fits a slot, the constraints are relaxed instead of
        /// leaving the slot empty: first the duplicate check is dropped, and then the sector check.
        /// If duplicates are not allowed, filling stops instead. An empty source returns after only
        /// creating a missing destination list.
        /// </summary>
        static void FillRuinSetList(int start, int end, ref int index, int sectorId, List<IngameRuinSet> source, ref List<IngameRuinSet> destination,
                                    bool checkIfAllowedInThisSector = true, bool checkForDuplicates = true, bool allowDuplicates = true, bool checkPoiCount = false, bool overwrite = false)
        {
            if (destination == null)
                destination = new List<IngameRuinSet>();

            if (source.Count == 0)
                return;

            // i advances only when a slot is written; a failed pass instead relaxes a flag or
            // breaks.
            for (int i = start; i < end;)
            {
                // Overwrite mode never grows the list, so it ends at the list's current length
                // even if end is larger.
                if (overwrite && i >= destination.Count)
                    break;

                bool allowed = false;
                bool foundAllowed = false;

                // Tries each source entry at most once per slot. index advances on every try,
                // including rejections, so a source of 4 with index 6 tries entries 2, 3, 0 and 1.
                for (int j = index, k = index + source.Count; j < k; j++)
                {
                    var listIndex = index % source.Count;

                    index += 1;

                    var ruinSet = source[listIndex];

                    if (!checkIfAllowedInThisSector || ruinSet.IsAllowedInSector(sectorId))
                    {
                        foundAllowed = true;

                        if (!checkForDuplicates || !destination.Contains(ruinSet))
                        {
                            allowed = true;

                            if (overwrite)
                            {
                                destination[i++] = ruinSet;
                            }
                            else
                            {
                                i++;
                                destination.Add(ruinSet);
                            }

                            // A set with 3 POIs lowers end by 2, so together with its own slot it
                            // uses up three units of the remaining quota.
                            if (checkPoiCount)
                                end -= ruinSet.poiSets.Count - 1;

                            break;
                        }
                    }
                }

                // Once both checks are off, the first candidate always fits, so every outer pass
                // then writes a slot and the loop terminates.
                if (!allowed)
                {
                    if (!allowDuplicates)
                        break;
                    else
                        checkForDuplicates = false;
                }

                if (!foundAllowed)
                    checkIfAllowedInThisSector = false;
            }
        }

        /// <summary>
        /// Casts a circle of the ruin's extended radius from startPos along normal and takes the
        /// first usable hit as the far limit of the free space. It then places the ruin at a
        /// randomFraction point between the scaled minimum and maximum ranges and checks that the
        /// spot overlaps nothing. Returns false when nothing is hit, when the range is empty or
        /// when the chosen spot overlaps a collider.
        /// </summary>
        static bool CircleCast(Vector2 startPos, Vector2 normal, float randomFraction, ref Vector2 newRuinPosition, float minSideRoadRange, float maxSideRoadRange, float extendedRuinRadius,
                               Collider2D ignoreCollider)
        {
            bool valid = false;
            // No distance limit is given, so the cast runs to the end of the scene along normal.
            var hits = Physics2D.CircleCastAll(startPos, extendedRuinRadius, normal);

            for (int i = 0, length = hits.Length; i < length; i++)
            {
                // The collider the search starts from, such as its own road or zone, is skipped.
                if (ignoreCollider != null && ignoreCollider == hits[i].collider)
                    continue;

                // Without a collider to skip, hits that already overlap at the start have fraction
                // 0 and are skipped.
                if (ignoreCollider == null && hits[i].fraction == 0f)
                    continue;

                // Hits whose contact point lies behind the start relative to normal are ignored.
                if (Vector2.Dot(hits[i].point - startPos, normal) < 0f)
                    continue;

                var hitDist = hits[i].distance;
                // With hitDist 20, range factors 0.1 and 0.9 and radius 3, minRange = 2 + 3 = 5
                // and maxRange = 18. A fraction of 0.5 then puts the ruin 11.5 units along normal.
                var minRange = hitDist * minSideRoadRange + extendedRuinRadius;
                var maxRange = hitDist * maxSideRoadRange;

                // An empty range ends the search with false; later hits are not tried.
                if (minRange >= maxRange)
                    break;

                var distOnRoad = (maxRange - minRange) * randomFraction + minRange;

                newRuinPosition = startPos + distOnRoad * normal;

                // Nothing else may overlap a circle of the same extended radius at the chosen
                // spot.
                valid = CheckValidRuinPosition(ref newRuinPosition, extendedRuinRadius);

                break;
            }

            return valid;
        }

        /// <summary>
        /// Gives each one-anchor set a spot beside a road and then builds a new road section from
        /// the nearest road vertex to the set's anchor. Start vertices are the shuffled inner
        /// vertices of the sector's sections. After all spurs are added, the vertex positions are
        /// corrected, the spurs are merged with nearby sections and corrected again, and every
        /// section collider of the sector is rebuilt.
        /// </summary>
        static void Place1AnchorRuins(IAssetService assetService, MapGeneratorSettings mapGenSettings, IMapGenerationService.MapGeneratorData mapGenData, HeightMapData heightMapData,
                                      List<POIServiceData.RuinSetEntry> ruinSetEntries, List<IngameRuinSet> oneAnchorRuins, List<LocatedRuinSetEntry> allSectorRuins, Transform ruinsColliderParent,
                                      List<RoadSection> sectorRoadSections, SectorPolygonUserData sectorUserData)
        {
            var ruinSetSettings = mapGenSettings.ruinSetSettings;
            var roadSettings = mapGenSettings.roadSettings;
            var roadCollidersRootTf = mapGenData.roadDetectionColliders.roadsCollidersRootTf;
            float halfRoadWidth = roadSettings.halfWidth;

            var roadSectionInnerVertices = new List<Vertex>();
            var spawnedRuins = new List<POIServiceData.RuinSetEntry>();

            // Collects the vertex of every edge of each section except the section's end1 edge.
            for (int i = 0, length = sectorRoadSections.Count; i < length; i++)
            {
                var roadSection = sectorRoadSections[i];

                roadSection.ForEachEdge(e =>
                {
                    if (e == roadSection.end1)
                        return true;

                    roadSectionInnerVertices.Add(e.vertex);

                    return true;
                }, false);
            }

            // Reads the DCEL from the first collected vertex, so the sector must yield at least
            // one inner road vertex.
            var dcel = roadSectionInnerVertices[0].GetDCEL();
            var vertices = new List<Vertex>();

            var roadSections = new List<RoadSection>();
            var roadVertexDataList = new List<RoadVertexUserData>();

            roadSectionInnerVertices.Shuffle(mapGenData.serializedDataRNG);
            
            int sectionCounter = 0;

            // n is fixed before the loop, so vertices appended by new spurs are never start
            // points, though they can still be found as nearest vertices. i counts placed sets,
            // while sectionCounter counts tried vertices, so each start vertex is used at most
            // once.
            for (int i = 0, n = roadSectionInnerVertices.Count, j = oneAnchorRuins.Count; sectionCounter < n && i < j; sectionCounter++)
            {
                var sectionVertex = roadSectionInnerVertices[sectionCounter];
                var sectionUserData = (RoadVertexUserData)sectionVertex.userData;
                var roadSection = sectionUserData.roadSections[0];
                // Perpendicular to the road at this vertex; the cast ignores the section's own
                // collider so it does not hit the road it starts on.
                var dir = Vector2.Perpendicular(sectionUserData.GetVertexTangent());

                var ruin1Anchor = oneAnchorRuins[i];

                // Uses the fractional part of |x| + |y| both to choose the side and as the
                // fraction along the range. Position (3.2, -4.5) gives 7.7, hence 0.7, a sign of
                // +1, and the original side.
                var roadVectorDeciderNumber = Mathf.Abs(sectionVertex.position.x) + Mathf.Abs(sectionVertex.position.y);

                roadVectorDeciderNumber -= Mathf.Floor(roadVectorDeciderNumber);

                var decider = Mathf.Sign(roadVectorDeciderNumber - 0.5f);

                if (decider == 0)
                    decider = 1;

                dir *= decider;

                var newRuinPosition = Vector2.zero;
                // The search range scales the free distance by sideRoadRange, and the circle
                // radius is the set's radius plus radiusExtension.
                bool success = CircleCast(sectionVertex.position, dir, roadVectorDeciderNumber, ref newRuinPosition, ruinSetSettings.sideRoadRange.x, ruinSetSettings.sideRoadRange.y, ruin1Anchor.radius + ruinSetSettings.radiusExtension, roadSection.collider);

                if (!success)
                {
                    // If the first side fails, the opposite side is tried with the same fraction.
                    dir = -dir;
                    success = CircleCast(sectionVertex.position, dir, roadVectorDeciderNumber, ref newRuinPosition, ruinSetSettings.sideRoadRange.x, ruinSetSettings.sideRoadRange.y, ruin1Anchor.radius + ruinSetSettings.radiusExtension, roadSection.collider);
                }

                if (success)
                {
                    // Picks the nearest collected vertex that has 2 or 3 edges, including vertices
                    // added by earlier spurs.
                    var closestVertex = FindNearestRoadVertex(roadSectionInnerVertices, ref newRuinPosition);

                    if (closestVertex.edges.Count >= 4)
                        continue;

                    // Heading from the ruin toward that vertex, folded into 0..360; offset =
                    // heading minus the anchor's yRotation, with values above 180 wrapped down.
                    // Heading 350 and anchor 90 give 260, then -100.
                    var angle = Vector2.SignedAngle(closestVertex.position - newRuinPosition, Vector2.up);
                    
                    if (angle < 0)
                        angle += 360f;

                    var offset = angle - ruin1Anchor.roadAnchors[0].yRotation;

                    if (offset > 180f)
                        offset -= 360f;

                    var locatedRuinSetEntry = CreateRuin(ref ruin1Anchor, ref newRuinPosition, offset, sectorUserData.sectorId, heightMapData, ruinSetEntries, allSectorRuins, ruinsColliderParent, ruinSetSettings.radiusExtension);
                    var ruinInstance = ruinSetEntries[locatedRuinSetEntry.ruinSetEntryIndex];

                    spawnedRuins.Add(ruinInstance);

                    var roadSectionEdge = (RoadVertexUserData)closestVertex.userData;

                    // A vertex that belongs to a single section is split there so the spur meets a
                    // section end; if the split happens, both parts get rebuilt colliders.
                    if (roadSectionEdge.roadSections.Count == 1)
                    {
                        var existingRoadSection = roadSectionEdge.roadSections[0];
                        var newRoadSection = RoadBuilder.TrySplitRoadSectionAtVertex(roadSectionEdge, sectorRoadSections);

                        if (newRoadSection != null)
                        {
                            existingRoadSection.UpdateCollider(halfRoadWidth, roadCollidersRootTf, null);
                            newRoadSection.UpdateCollider(halfRoadWidth, roadCollidersRootTf, null);
                        }
                    }

                    // The spur runs from the nearest vertex to a new vertex at the anchor's world
                    // position; its user data carries the anchor direction and the ruin's height
                    // but no section yet.
                    var newVertex = new Vertex(closestVertex.GetDCEL(), ruinInstance.roadAnchorWorldPositionsXZ[0]);
                    var data = RoadVertexUserData.CreateForRuin(newVertex, sectionUserData.sectorPolygon, ruinInstance.roadAnchorDirections[0], locatedRuinSetEntry.height, (RoadSection)null);

                    newVertex.userData = data;

                    roadVertexDataList.Add(data);

                    var ruinTouchingRoadSection = RoadBuilder.CreateRoadSection(dcel, closestVertex, newVertex, sectorRoadSections);

                    roadSections.Add(ruinTouchingRoadSection);

                    // The spur is subdivided by the approximate segment length. Its new vertices
                    // are added to the nearest-vertex candidates for later sets and to the list
                    // for correction, and each one is assigned to the spur section.
                    var verts = RoadBuilder.SubdivideRoadEdge(ruinTouchingRoadSection.end1, roadSettings.approximateSegmentLength);

                    roadSectionInnerVertices.AddRange(verts);
                    vertices.AddRange(verts);

                    for (int k = 0, count = verts.Count; k < count; k++)
                    {
                        var vert = ((RoadVertexUserData)verts[k].userData);
                        vert.roadSections = new List<RoadSection>() { ruinTouchingRoadSection };
                    }
                    i += 1;
                }
                else
                    Debug.LogWarning($"Could not find valid location for 1-anchor-ruin set (id: {ruin1Anchor.id}) in sector {sectorUserData.sectorId}");
            }

            // Wait blocks until the correction task finishes, so the merge below sees corrected
            // positions.
            RoadBuilder.CorrectRoadVertices(mapGenSettings, vertices, mapGenData.zones, ruinSetEntries: spawnedRuins).Wait();


            // Try Merge RuinRoads with Other RoadSections close them
            var roadSectionsBeforeMerge = new List<RoadSection>(sectorRoadSections);

            for (int i = 0, count = roadSections.Count; i < count; i++)
            {
                roadSectionsBeforeMerge.Remove(roadSections[i]);
            }

            // The predicate lets only unlocked, non-anchor vertices merge, so vertices flagged as
            // anchors, such as those created for the ruins, are not merged.
            RoadBuilder.MergeRoadVerticesForSector(ref roadSettings, roadSections, roadSectionsBeforeMerge, mapGenSettings.roadSettings.approximateSegmentLength, null, (ud1, ud2) =>
            {
                return !ud1.locked && !ud1.IsAnchor && !ud2.locked && !ud2.IsAnchor;
            });

            // Spur sections are rebuilt from the ruin vertices' own section lists, which the merge
            // may have changed.
            roadSections.Clear();

            for (int i = 0, count = roadVertexDataList.Count; i < count; i++)
            {
                var vertData = roadVertexDataList[i];
                roadSections.AddRange(vertData.roadSections);
            }



            // The sector list now holds the contents of the second merge list.
            sectorRoadSections.Clear();
            sectorRoadSections.AddRange(roadSectionsBeforeMerge);

            vertices.Clear();

            // Gathers each spur section's vertices without the first entry of its list for the
            // second correction pass.
            for (int i = 0, length = roadSections.Count; i < length; i++)
            {
                int startIndex = vertices.Count;
                vertices.AddRange(roadSections[i].GetVertexList());
                vertices.RemoveAt(startIndex);
            }

            RoadBuilder.CorrectRoadVertices(mapGenSettings, vertices, mapGenData.zones, ruinSetEntries: spawnedRuins).Wait();
            
            // Colliders are rebuilt last, so later physics queries see the final road shapes.
            for (int i = 0, length = sectorRoadSections.Count; i < length; i++)
                sectorRoadSections[i].UpdateCollider(halfRoadWidth, roadCollidersRootTf);
        }

        /// <summary>
        /// Linear scan for the closest vertex with 2 or 3 edges; returns null when no vertex
        /// qualifies.
        /// </summary>
        static Vertex FindNearestRoadVertex(List<Vertex> allSectorVertices, ref Vector2 position)
        {
            float bestSqrMag = float.MaxValue;
            Vertex nearestVertex = null;

            for (int i = 0, length = allSectorVertices.Count; i < length; i++)
            {
                var vertex = allSectorVertices[i];
                var dir = vertex.position - position;
                float sqrMag = dir.sqrMagnitude;

                if (sqrMag < bestSqrMag)
                {
                    if (vertex.edges.Count == 2 || vertex.edges.Count == 3)
                    {
                        bestSqrMag = sqrMag;
                        nearestVertex = vertex;
                    }
                }
            }

            return nearestVertex;
        }

        /// <summary>
        /// Places each two-anchor set across a road so its two anchors sit on the road, then cuts
        /// the road between them and joins it to the anchors. Sections are tried in a fresh
        /// shuffled order per set, with up to ten positions per section and two orientations per
        /// position. All sets are located first and connected afterwards, and only then are they
        /// added to allSectorRuins.
        /// </summary>
        static void Place2AnchorsRuins(IAssetService assetService, MapGeneratorSettings mapGenSettings, IMapGenerationService.MapGeneratorData mapGenData, HeightMapData heightMapData,
                                       List<POIServiceData.RuinSetEntry> ruinSetEntries, List<IngameRuinSet> twoAnchorsRuins, List<LocatedRuinSetEntry> allSectorRuins, Transform ruinsColliderParent,
                                       List<RoadSection> sectorRoadSections, SectorPolygonUserData sectorUserData)
        {
            var locatedRuinSetEntries = new List<LocatedRuinSetEntry>();
            var radiusExtension = mapGenSettings.ruinSetSettings.radiusExtension;
            HalfEdge edge = null;
            float normalizedDist = 0f;

            for (int i = 0, length = twoAnchorsRuins.Count; i < length; i++)
            {
                var ruinSet2Anchors = twoAnchorsRuins[i];

                // Each set gets its own shuffled copy; sections are taken from the front and never
                // retried for that set.
                var sectionList = new List<RoadSection>(sectorRoadSections);

                sectionList.Shuffle(mapGenData.serializedDataRNG);

                var placeable = false;

                while (!placeable && sectionList.Count > 0)
                {
                    var roadSection = sectionList[0];

                    sectionList.RemoveAt(0);

                    // Start fraction along the section, derived from the set's index, the
                    // remaining section count and the sector id; Abs keeps the table index
                    // non-negative.
                    var sectionDecider = NotARandomNumber(Mathf.Abs(DeterministicHashCode.Combine(i, sectionList.Count, sectorUserData.sectorId)), 0f, 1f);

                    for (int n = 0; n < 10 && !placeable; n++)
                    {
                        roadSection.GetPositionOnEdgeAt(sectionDecider, ref edge, ref normalizedDist);

                        var curve = RoadBuilder.GetCurveForEdge(edge);
                        var positionOnRoad = ((Vector3)CurveUtility.EvaluatePosition(curve, normalizedDist)).XZ();
                        var tangent = ((Vector3)CurveUtility.EvaluateTangent(curve, normalizedDist)).XZ().normalized;
                        var perp1 = ruinSet2Anchors.roadAnchors[0].GetDirection(90f);
                        var perp2 = ruinSet2Anchors.roadAnchors[1].GetDirection(-90f);
                        // Average of the two anchors' outward perpendiculars, turned again to
                        // point from anchor to anchor. It is flipped below to agree with the
                        // anchor 0 to anchor 1 direction, giving the axis the road must follow.
                        var perpDir2Anchor = Vector2.Perpendicular((perp1 + perp2).normalized);
                        var dirAnchor0to1 = (ruinSet2Anchors.roadAnchors[1].position - ruinSet2Anchors.roadAnchors[0].position).normalized;
                        var anchorDir = dirAnchor0to1.normalized;

                        if (Vector2.Dot(perpDir2Anchor, anchorDir) < 0f)
                        {
                            perpDir2Anchor *= -1f;
                        }

                        // Rotation that aligns the set's anchor axis with the road tangent at this
                        // point.
                        var angle = Vector2.SignedAngle(tangent, perpDir2Anchor);

                        // On success, positionOnRoad is overwritten with the set's centre, which
                        // CreateRuin then uses.
                        placeable = CheckValid2AnchorsRuinPosition(ruinSet2Anchors, ref positionOnRoad, angle, roadSection, radiusExtension, ref mapGenData.runtimeSettings.GetHalfMapOffset(), mapGenSettings.ruinSetSettings);

                        if (!placeable)
                        {
                            // The reversed orientation puts each anchor on the other end of the
                            // same road stretch.
                            angle += 180f;
                            placeable = CheckValid2AnchorsRuinPosition(ruinSet2Anchors, ref positionOnRoad, angle, roadSection, radiusExtension, ref mapGenData.runtimeSettings.GetHalfMapOffset(), mapGenSettings.ruinSetSettings);
                        }

                        if (placeable)
                        {
                            // Stored in the local list so the connections below run only after
                            // every two-anchor set has a location.
                            CreateRuin(ref ruinSet2Anchors, ref positionOnRoad, angle, sectorUserData.sectorId, heightMapData, ruinSetEntries, locatedRuinSetEntries, ruinsColliderParent, radiusExtension);
                        }
                        else
                        {
                            // For example, 0.8 becomes 1.23 and then wraps to 0.23.
                            sectionDecider += 0.43f; // better to overcome entire road, instead of continuously check the same road

                            if (sectionDecider >= 1f)
                                sectionDecider -= 1;
                        }
                    }
                }

                if (!placeable)
                    Debug.LogWarning($"Could not find valid location for 2-anchor-ruin set (id: {ruinSet2Anchors.id}) in sector {sectorUserData.sectorId}");
            }


            var halfRoadWidth = mapGenSettings.roadSettings.halfWidth;
            var roadsColliderTf = mapGenData.roadDetectionColliders.roadsCollidersRootTf;

            // Connecting happens after all sets were validated against the road as it was before
            // any cut.
            for (int i = 0, length = locatedRuinSetEntries.Count; i < length; i++)
            {
                Connect2AnchorRuinWithRoad(locatedRuinSetEntries[i], sectorRoadSections, ruinSetEntries, halfRoadWidth, roadsColliderTf);
            }

            allSectorRuins.AddRange(locatedRuinSetEntries);
        }

        /// <summary>
        /// Places sets without anchors in three stages that stop as soon as every set is placed.
        /// Stage 1 casts inward from the edges of the sector's zones, taking the zones in turn.
        /// Stage 2 casts from sample points along the sector border. Stage 3 casts in evenly spaced
        /// directions around sets already placed in the sector. Sets still left are logged.
        /// </summary>
        static void Place0AnchorsRuins(IAssetService assetService, MapGeneratorSettings mapGenSettings, IMapGenerationService.MapGeneratorData mapGenData, HeightMapData heightMapData, 
                                       List<POIServiceData.RuinSetEntry> ruinSetEntries, List<IngameRuinSet> zeroAnchorsRuinSets, List<LocatedRuinSetEntry> allSectorRuins, Transform ruinsColliderParent,
                                       SectorPolygonUserData sectorUserData)
        {
            var ruinSetSettings = mapGenSettings.ruinSetSettings;
            var zones = mapGenData.zones;
            // Copies of each zone's outline edges; edges are consumed from the end of each copy.
            var zoneEdgeLoops = new List<List<HalfEdge>>(sectorUserData.zoneIds.Count);
            var zoneColliders = new List<Collider2D>(sectorUserData.zoneIds.Count);

            for (int i = 0, length = sectorUserData.zoneIds.Count; i < length; i++)
            {
                int zoneId = sectorUserData.zoneIds[i];

                zoneEdgeLoops.Add(new List<HalfEdge>(zones[zoneId].GetZoneOutline().edges));
                zoneColliders.Add(mapGenData.roadDetectionColliders.zoneColliders[zoneId]);
            }

            var newRuinPosition = Vector2.zero;
            var ruinSetZeroAnchorsList = new List<IngameRuinSet>(zeroAnchorsRuinSets);

            // Reversed so that taking from the end handles the sets in their original order.
            ruinSetZeroAnchorsList.Reverse();

            int zoneCounter = 0;

            // Rotates through the zones one edge at a time. A set stays at the end of the list
            // until a cast succeeds, and every try consumes an edge.
            while (ruinSetZeroAnchorsList.Count > 0 && zoneEdgeLoops.Count > 0)
            {
                int ruinSetLastIndex = ruinSetZeroAnchorsList.Count - 1;
                var ruinSet0Anchor = ruinSetZeroAnchorsList[ruinSetLastIndex];

                var edgeLoop = zoneEdgeLoops[zoneCounter];
                int edgeLastIndex = edgeLoop.Count - 1;
                var edge = edgeLoop[edgeLastIndex];

                edgeLoop.RemoveAt(edgeLastIndex);

                // Fractional part of |x| + |y| of the edge vertex, used as the fraction along the
                // free range.
                var deciderNumber = Mathf.Abs(edge.vertex.position.x) + Mathf.Abs(edge.vertex.position.y);

                deciderNumber -= Mathf.Floor(deciderNumber);

                // Casts along the negated left perpendicular of the edge, skipping the zone's own
                // collider, with the free range scaled by 0.1 to 0.9.
                var success = CircleCast(edge.vertex.position, -edge.GetLeftPerpendicular().normalized, deciderNumber, ref newRuinPosition, 0.1f, 0.9f, ruinSet0Anchor.radius + ruinSetSettings.radiusExtension , zoneColliders[zoneCounter]);

                if (success)
                {
                    ruinSetZeroAnchorsList.RemoveAt(ruinSetLastIndex);
                    // The rotation comes from the table entry at the set's list position, between
                    // 0 and 360.
                    CreateRuin(ref ruinSet0Anchor, ref newRuinPosition, NotARandomNumber(ruinSetLastIndex, 0f, 360f), sectorUserData.sectorId, heightMapData, ruinSetEntries, allSectorRuins, ruinsColliderParent, ruinSetSettings.radiusExtension);
                }

                // A zone is retired after its edge at index 1 is taken, so it leaves the rotation
                // while one edge remains.
                if (edgeLastIndex == 1)
                {
                    zoneEdgeLoops.RemoveAt(zoneCounter);
                    zoneColliders.RemoveAt(zoneCounter);
                }

                zoneCounter++;

                if (zoneCounter >= zoneEdgeLoops.Count)
                    zoneCounter = 0;
            }

            if (ruinSetZeroAnchorsList.Count == 0)
                return;

            var sectorDcel = mapGenData.serializationData.sectorData.sectorDCEL;
            // Assumes the sector polygon's index in the DCEL equals its sectorId.
            var polygon = sectorDcel.polygons[sectorUserData.sectorId];
            var firstSectorEdge = polygon.firstEdge;
            var searchPoints = new List<System.Tuple<Vector2, Vector2>>();

            firstSectorEdge.ForEachEdgeInLoop(e =>
            {
                // Sample count per border edge. A length of 25 with interval 10 gives 3 points, at
                // fractions 0, 1/3 and 2/3, each paired with the edge's left perpendicular.
                int searchStepCount = Mathf.CeilToInt(e.GetLength() / ruinSetSettings.ruinSearchInterval);
                float off = 1f / searchStepCount;
                float n = 0f;
                var perp = e.GetLeftPerpendicular();

                for (int i = 0; i < searchStepCount; i++)
                {
                    searchPoints.Add(new System.Tuple<Vector2, Vector2>(e.GetPointAt(n), perp));

                    n += off;
                }

                return true;
            });

            while (ruinSetZeroAnchorsList.Count > 0 && searchPoints.Count > 0)
            {
                int ruinSetLastIndex = ruinSetZeroAnchorsList.Count - 1;
                var ruinSet0Anchor = ruinSetZeroAnchorsList[ruinSetLastIndex];
                // Addition binds tighter than XOR, so the index is (sets + 7) XOR (points + 13).
                // The floor of a value between 0 and count - 1 stays inside the list.
                int searchPointIndex = Mathf.FloorToInt(NotARandomNumber(ruinSetZeroAnchorsList.Count + 7 ^ searchPoints.Count + 13, 0, searchPoints.Count - 1));

                var positionDirection = searchPoints[searchPointIndex];

                // Swap-remove consumes the point in constant time; point order is not kept.
                searchPoints[searchPointIndex] = searchPoints[searchPoints.Count - 1];
                searchPoints.RemoveAt(searchPoints.Count - 1);

                var deciderNumber = Mathf.Abs(positionDirection.Item1.x) + Mathf.Abs(positionDirection.Item1.y);

                deciderNumber -= Mathf.Floor(deciderNumber);

                // No collider is ignored here, so hits overlapping the start point are skipped by
                // their zero fraction.
                var success = CircleCast(positionDirection.Item1, positionDirection.Item2.normalized, deciderNumber, ref newRuinPosition, 0.1f, 0.9f, ruinSet0Anchor.radius + ruinSetSettings.radiusExtension, null);

                if (success)
                {
                    ruinSetZeroAnchorsList.RemoveAt(ruinSetLastIndex);
                    CreateRuin(ref ruinSet0Anchor, ref newRuinPosition, NotARandomNumber(ruinSetLastIndex, 0f, 360f), sectorUserData.sectorId, heightMapData, ruinSetEntries, allSectorRuins, ruinsColliderParent, ruinSetSettings.radiusExtension);
                }
            }

            if (ruinSetZeroAnchorsList.Count == 0)
                return;



            // Angle step between search directions; a check count of 8 gives π/4.
            var deltaAngle = Mathf.PI * 2f / ruinSetSettings.ruinAroundRuinsCheckCount;
            
            // Count is re-read each pass, so sets placed here also become centres. Each centre
            // hosts at most one new set.
            for (int i = 0; ruinSetZeroAnchorsList.Count > 0 && i < allSectorRuins.Count; i++)
            {
                int ruinSetLastIndex = ruinSetZeroAnchorsList.Count - 1;
                var ruinSet0Anchor = ruinSetZeroAnchorsList[ruinSetLastIndex];
                var otherRuin = allSectorRuins[i];
                var otherRuinEntry = ruinSetEntries[otherRuin.ruinSetEntryIndex];
                var deciderNumber = Mathf.Abs(otherRuinEntry.worldXZPosition.x) + Mathf.Abs(otherRuinEntry.worldXZPosition.y);
                deciderNumber -= Mathf.Floor(deciderNumber);
                // Start angle taken from the table at an index derived from the centre's
                // coordinates, between 0 and 2π.
                var randomAngle = NotARandomNumber(Mathf.RoundToInt(deciderNumber * 123456.7f), 0f, Mathf.PI * 2f);
                
                for (int j = 0; j < ruinSetSettings.ruinAroundRuinsCheckCount; j++)
                {
                    var angleDirection = new Vector2(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle));

                    randomAngle += deltaAngle;

                    var success = CircleCast(otherRuinEntry.worldXZPosition, angleDirection, deciderNumber, ref newRuinPosition, 0.1f, 0.9f, ruinSet0Anchor.radius + ruinSetSettings.radiusExtension, null);

                    if (success)
                    {
                        ruinSetZeroAnchorsList.RemoveAt(ruinSetLastIndex);
                        CreateRuin(ref ruinSet0Anchor, ref newRuinPosition, NotARandomNumber(ruinSetLastIndex, 0f, 360f), sectorUserData.sectorId, heightMapData, ruinSetEntries, allSectorRuins, ruinsColliderParent, ruinSetSettings.radiusExtension);
                        break;
                    }
                }
            }

            for (int i = 0, length = ruinSetZeroAnchorsList.Count; i < length; i++)
            {
                var ruinId = ruinSetZeroAnchorsList[i].id;

                Debug.LogWarning($"Could not find valid location for 0-anchor-ruin set (id: {ruinId}) in sector {sectorUserData.sectorId}");
            }
        }

        /// <summary>
        /// Appends a RuinSetEntry for the set at pos with the given rotation and computes its
        /// anchor world positions. It records the entry's index and terrain height and adds a
        /// circle collider, so later overlap and cast tests treat the spot as taken.
        /// </summary>
        static LocatedRuinSetEntry CreateRuin(ref IngameRuinSet ruin, ref Vector2 pos, float angle, int sectorId, HeightMapData heightMapData, 
                                              List<POIServiceData.RuinSetEntry> ruinSetEntries, 
                                              List<LocatedRuinSetEntry> locatedRuinEntries,
                                              Transform colliderTf, float radiusExtension)
        {
            var ruinEntry = new POIServiceData.RuinSetEntry()
            {
                id = ruin.id,
                worldXZPosition = pos,
                yRotation = angle,
                radius = ruin.radius,
                sectorId = sectorId,
                size = ruin.size,
                valid = true,
            };

            ruinEntry.CalculateRoadAnchorWorldPositions(ruin);
            ruinSetEntries.Add(ruinEntry);

            var pair = new LocatedRuinSetEntry()
            {
                ruinSetEntryIndex = ruinSetEntries.Count - 1,
                height = heightMapData.GetHeight(ref pos),
            };

            // Callers may pass null when they do not track located entries.
            if (locatedRuinEntries != null)
                locatedRuinEntries.Add(pair);

            // The offset is in the parent transform's local space; the radius includes
            // radiusExtension, matching the radius used in the placement queries.
            var circleCollider = colliderTf.gameObject.AddComponent<CircleCollider2D>();

            circleCollider.offset = pos;
            circleCollider.radius = ruin.radius + radiusExtension;

            return pair;
        }

        /// <summary>
        /// Finds the road edge closest to a two-anchor set's centre and removes the road stretch
        /// under the set between two cut vertices. It then moves those vertices onto the set's
        /// anchors, so traffic enters at one anchor and leaves at the other. The cut vertices come
        /// from the edges inside the set's radius or, failing that, from the nearest edge split
        /// into thirds.
        /// </summary>
        static void Connect2AnchorRuinWithRoad(LocatedRuinSetEntry roadSectionRuin, List<RoadSection> sectorRoadSections, List<POIServiceData.RuinSetEntry> ruinSetEntries, float halfRoadWidth, Transform roadsColliderTf)
        {
            var ruin = ruinSetEntries[roadSectionRuin.ruinSetEntryIndex];
            HalfEdge closestEdge = null;
            RoadSection closestEdgeRoadSection = null;
            float closestEdgeSqrDistance = float.MaxValue;

            // Brute-force search over every edge of every sector section, comparing squared
            // distances to the set's centre.
            for (int i = 0, length = sectorRoadSections.Count; i < length; i++)
            {
                var rs = sectorRoadSections[i];

                rs.ForEachEdge(e =>
                {
                    float sqrDistance = e.SqrDistanceToPoint(ref ruin.worldXZPosition);

                    if (sqrDistance < closestEdgeSqrDistance)
                    {
                        closestEdge = e;
                        closestEdgeRoadSection = rs;
                        closestEdgeSqrDistance = sqrDistance;
                    }

                    return true;
                }, false);
            }

            var closestUserData = (RoadVertexUserData)closestEdge.vertex.userData;
            // Edges of the nearest section whose vertex lies strictly inside the set's radius.
            var edgesAroundEndpoints = FindEdgesForVerticesInCircle(closestEdgeRoadSection, ruin.worldXZPosition, ruin.radius);

            Vertex newVert1, newVert2;

            if (edgesAroundEndpoints.Count == 0)
            {
                // No vertex is inside the circle, so the nearest edge's two endpoints become the
                // cut candidates.
                newVert1 = closestEdge.vertex;
                newVert2 = closestEdge.sibling.vertex;
            }
            else
            {
                // edge1 and edge2 lie one step outside the first and last edges found inside the
                // circle.
                var edge1 = edgesAroundEndpoints[0].sibling.next.sibling;
                var edge2 = edgesAroundEndpoints[edgesAroundEndpoints.Count - 1].next;

                newVert1 = edge1.vertex;
                newVert2 = edge2.vertex;

                bool foundEdge = true;

                // Each join removes the vertex between edge1 and its successor, until edge2
                // follows directly or a join is refused.
                while (edge1.next != edge2 && foundEdge)
                    foundEdge = edge1.Join(edge1.next);

                closestEdge = edge1;
            }

            // Only the first call passes the sector list, so only the split at newVert2 can
            // register its new section there.
            var ruinTouchingSplitRoadSection0 = RoadBuilder.TrySplitRoadSectionAtVertex((RoadVertexUserData)newVert2.userData, sectorRoadSections);
            var ruinTouchingSplitRoadSection1 = RoadBuilder.TrySplitRoadSectionAtVertex((RoadVertexUserData)newVert1.userData, null);

            int startAnchorIndex = 0;

            int endAnchorIndex = 1;

            // Anchor 0 takes whichever cut vertex lies further along anchor 0's own direction,
            // measured from anchor 0's world position.
            if (Vector2.Dot(newVert2.position - ruin.roadAnchorWorldPositionsXZ[startAnchorIndex], ruin.roadAnchorDirections[startAnchorIndex]) > Vector2.Dot(newVert1.position - ruin.roadAnchorWorldPositionsXZ[startAnchorIndex], ruin.roadAnchorDirections[startAnchorIndex]))
            {
                startAnchorIndex = 1;
                endAnchorIndex = 0;
            }

            RoadSection ruinTouchingRoadSection, sectionWithoutRuinTouch;
            HalfEdge ruinTouchingEdge;

            // Neither vertex could split a section, so the nearest edge is cut into thirds. An
            // edge of length 9 splits at 3, and the remaining 6 splits in half at 6. The middle
            // third becomes the stretch under the set.
            if (ruinTouchingSplitRoadSection0 == null && ruinTouchingSplitRoadSection1 == null)
            {
                newVert1 = closestEdge.Split(0.33333334f);
                newVert2 = closestEdge.next.Split(0.5f);

                ruinTouchingEdge = closestEdge.next;

                var localNewData1 = RoadVertexUserData.CreateForRuin(newVert1, closestUserData.sectorPolygon, ruin.roadAnchorDirections[startAnchorIndex], roadSectionRuin.height, closestEdgeRoadSection);
                var localNewData2 = RoadVertexUserData.CreateForRuin(newVert2, closestUserData.sectorPolygon, ruin.roadAnchorDirections[endAnchorIndex], roadSectionRuin.height, closestEdgeRoadSection);

                newVert1.userData = localNewData1;
                newVert2.userData = localNewData2;


                sectionWithoutRuinTouch = RoadBuilder.TrySplitRoadSectionAtVertex(localNewData2, sectorRoadSections);

                ruinTouchingRoadSection = RoadBuilder.TrySplitRoadSectionAtVertex(localNewData1, null);
            }


            else if (ruinTouchingSplitRoadSection0 == null)
            {
                // Only newVert1 split a section, so a second vertex is created two thirds along
                // the edge.
                newVert2 = closestEdge.Split(0.666666675f);

                ruinTouchingEdge = closestEdge;

                var localNewData1 = RoadVertexUserData.CreateForRuin(newVert1, closestUserData.sectorPolygon, ruin.roadAnchorDirections[startAnchorIndex], roadSectionRuin.height, ((RoadVertexUserData)newVert1.userData).roadSections);
                var localNewData2 = RoadVertexUserData.CreateForRuin(newVert2, closestUserData.sectorPolygon, ruin.roadAnchorDirections[endAnchorIndex], roadSectionRuin.height, ruinTouchingSplitRoadSection1);
                newVert1.userData = localNewData1;
                newVert2.userData = localNewData2;

                sectionWithoutRuinTouch = RoadBuilder.TrySplitRoadSectionAtVertex(localNewData2, sectorRoadSections);

                ruinTouchingRoadSection = ruinTouchingSplitRoadSection1;
            }
            else if (ruinTouchingSplitRoadSection1 == null)
            {
                // Only newVert2 split a section, so a first vertex is created one third along the
                // edge.
                newVert1 = closestEdge.Split(0.33333334f);

                ruinTouchingEdge = closestEdge.next;

                var localNewData1 = RoadVertexUserData.CreateForRuin(newVert1, closestUserData.sectorPolygon, ruin.roadAnchorDirections[startAnchorIndex], roadSectionRuin.height, closestEdgeRoadSection);
                var localNewData2 = RoadVertexUserData.CreateForRuin(newVert2, closestUserData.sectorPolygon, ruin.roadAnchorDirections[endAnchorIndex], roadSectionRuin.height, ((RoadVertexUserData)newVert2.userData).roadSections);
                newVert1.userData = localNewData1;
                newVert2.userData = localNewData2;


                sectionWithoutRuinTouch = ruinTouchingSplitRoadSection0;

                ruinTouchingRoadSection = RoadBuilder.TrySplitRoadSectionAtVertex(localNewData1, null);
            }
            else
            {

                // Both vertices split sections and keep their positions; they get ruin user data
                // that carries over their section lists.
                ruinTouchingEdge = closestEdge;

                var localNewData1 = RoadVertexUserData.CreateForRuin(newVert1, closestUserData.sectorPolygon, ruin.roadAnchorDirections[startAnchorIndex], roadSectionRuin.height, ((RoadVertexUserData)newVert1.userData).roadSections);
                var localNewData2 = RoadVertexUserData.CreateForRuin(newVert2, closestUserData.sectorPolygon, ruin.roadAnchorDirections[endAnchorIndex], roadSectionRuin.height, ((RoadVertexUserData)newVert2.userData).roadSections);
                newVert1.userData = localNewData1;
                newVert2.userData = localNewData2;

                sectionWithoutRuinTouch = ruinTouchingSplitRoadSection0;
                ruinTouchingRoadSection = ruinTouchingSplitRoadSection1;
            }

            // The section lying under the set is removed from the sector list.
            ruinTouchingRoadSection.Discard(sectorRoadSections);

            // The half-edge pair between the two anchor vertices is removed from the graph when it
            // is still valid.
            if (ruinTouchingEdge.IsValid())
            {
                ruinTouchingEdge.sibling.Unregister();
                ruinTouchingEdge.Unregister();
            }

            // The cut vertices are moved onto the anchors only after all splitting is done.
            newVert1.position = ruin.roadAnchorWorldPositionsXZ[startAnchorIndex];
            newVert2.position = ruin.roadAnchorWorldPositionsXZ[endAnchorIndex];
            
            // Scratch list shared by both collider rebuilds.
            var vertices = new List<Vector2>();

            closestEdgeRoadSection.UpdateCollider(halfRoadWidth, roadsColliderTf, vertices);
            sectionWithoutRuinTouch.UpdateCollider(halfRoadWidth, roadsColliderTf, vertices);
        }

        /// <summary>
        /// Returns the edges of the section whose vertex lies strictly within radius of center, in
        /// the order ForEachEdge visits them.
        /// </summary>
        static List<HalfEdge> FindEdgesForVerticesInCircle(RoadSection roadSection, Vector2 center, float radius)
        {
            var edges = new List<HalfEdge>();
            var rSqr = radius * radius;

            roadSection.ForEachEdge(e =>
            {
                if ((e.vertex.position - center).sqrMagnitude < rSqr)
                    edges.Add(e);

                return true;
            }, true);

            return edges;
        }

        /// <summary>
        /// True only when no collider of any kind overlaps the circle.
        /// </summary>
        static bool CheckValidRuinPosition(ref Vector2 pos, float radius)
        {
            if (Physics2D.OverlapCircleAll(pos, radius).Length > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Tests whether a two-anchor set can sit with its anchor midpoint at positionOnRoad under
        /// yRotation. The set must keep a margin from the map border, keep its anchors away from
        /// the section's end vertices, and overlap nothing but this section's collider. On success
        /// positionOnRoad becomes the set's centre.
        /// </summary>
        static bool CheckValid2AnchorsRuinPosition(IngameRuinSet ruin, ref Vector2 positionOnRoad, float yRotation, RoadSection roadSection, float radiusExtension, ref Vector2 halfMapOffset, MapGeneratorSettings.RuinSetSettings ruinSettings)
        {
            var rotation = Quaternion.Euler(0f, yRotation, 0f);
            var center = 0.5f * (ruin.roadAnchors[0].position + ruin.roadAnchors[1].position);
            var localXZCenter = (rotation * center.ToVector3XZ(0f)).XZ();
            // Moving the rotated midpoint onto the road point puts the set's centre here.
            var centerPosition = positionOnRoad - localXZCenter;

            // Half-size of the map shrunk by the border margin plus the radius; a half offset of
            // 500 with margin 20 and radius 30 allows |x| and |y| up to 450.
            var mapOffsetSum = halfMapOffset - Vector2.one * (ruinSettings.minDistanceToMapBorder + ruin.radius);

            if (Mathf.Abs(centerPosition.x) > mapOffsetSum.x || Mathf.Abs(centerPosition.y) > mapOffsetSum.y)
                return false;

            var anchorPos0 = (rotation * ruin.roadAnchors[0].position.ToVector3XZ(0f)).XZ() + centerPosition;
            var anchorPos1 = (rotation * ruin.roadAnchors[1].position.ToVector3XZ(0f)).XZ() + centerPosition;

            // Smallest squared distance from either anchor to either section end; it is compared
            // with the squared minimum so no square root is needed.
            var minDist = Mathf.Min((roadSection.end1.vertex.position - anchorPos0).sqrMagnitude,
                                       (roadSection.end1.vertex.position - anchorPos1).sqrMagnitude,
                                       (roadSection.end2.vertex.position - anchorPos0).sqrMagnitude,
                                       (roadSection.end2.vertex.position - anchorPos1).sqrMagnitude);

            if (minDist < MathHelpers.Square(ruinSettings.minRoadAnchorDistanceToRoadSectionEnd))
                return false;

            // The only overlap allowed is the section's own collider, which the set is meant to
            // straddle.
            var hits = Physics2D.OverlapCircleAll(centerPosition, ruin.radius + radiusExtension);

            if (hits.Length > 1)
                return false;

            if (hits.Length == 1 && hits[0] != roadSection.collider)
                return false;

            positionOnRoad = centerPosition;

            return true;
        }
    }
}
