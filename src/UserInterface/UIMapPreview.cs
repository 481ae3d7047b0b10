/*
 * Draws a small preview of a generated map layout. Each sector's zone outlines go into a
 * per-sector line renderer, and the sector DCEL's edges go into the river renderer. Generation
 * runs through static state shared by every preview instance, so only one layout is generated at a
 * time. UpdatePreview stores the request in the static queue and starts RebuildMapLayout only when
 * nothing is running. A running rebuild checks the queue after its await and restarts itself for
 * the newest request. The result sits in the static mapGenData and is disposed before each new
 * generation and again after drawing.
 */
using Data;
using Framework;
using Framework.Services;
using Service.Asset;
using Service.Data;
using Service.MapGeneration;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils.DCEL;

namespace UserInterface
{
    public class UIMapPreview : UIBaseEZ2
    {
        [InjectService] private IMapGenerationService mapGenerationService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IDataService dataService;

        [SerializeField] private GameObject loading = default;
        [SerializeField] private List<UILineRenderer> zoneRenderers = default;
        [SerializeField] private UILineRenderer riverRenderer = default;

        public List<UILineRenderer> ZoneRenderers { get { return zoneRenderers; } }
        public static bool IsPreviewGenerating { get { return isPreviewGenerating; } }

        public delegate void PreviewFinishedEvent();
        public static event PreviewFinishedEvent onPreviewFinished;

        /// <summary>
        /// Static, so one flag covers all preview instances; it stays set across a whole rebuild
        /// chain, restarts included.
        /// </summary>
        private static bool isPreviewGenerating;
        /// <summary>
        /// Holds only the latest request; a newer UpdatePreview call overwrites any older pending
        /// one.
        /// </summary>
        private static MapPreviewQueue queue = new MapPreviewQueue();
        /// <summary>
        /// Static so that CleanupData in the next rebuild can dispose the previous result.
        /// </summary>
        private static IMapGenerationService.MapGeneratorData mapGenData;

        /// <summary>
        /// Shows the loading overlay at once. If a rebuild is already running, the request only
        /// waits in the queue, and the running rebuild picks it up after its generation completes.
        /// </summary>
        public void UpdatePreview(Data.SessionOptions sessionOptions, IMapGenerationService.GenerationSteps generationSteps = IMapGenerationService.GenerationSteps.Rivers)
        {
            loading.SetActive(true);

            queue.UpdateQueue(this, sessionOptions, generationSteps);

            if (!isPreviewGenerating)
            {
                RebuildMapLayout(queue.UiMapPreview, queue.SessionOptions, queue.GenerationSteps);
            }
        }

        private async void RebuildMapLayout(UIMapPreview uiMapPreview, Data.SessionOptions sessionOptions, IMapGenerationService.GenerationSteps generationSteps)
        {
            // The queue is reset before the await, so any UpdatePreview call arriving during
            // generation sets Regenerate again and triggers the restart below.
            isPreviewGenerating = true;

            queue.Reset();
            CleanupUI(uiMapPreview);
            CleanupData();

            // Seeds Unity's global random generator with the session's map seed just before
            // generating, so equal seeds start generation from the same random state.
            UnityEngine.Random.InitState(sessionOptions.mapSeed);
            mapGenData = await mapGenerationService.GenerateMapLayout(assetService, MapSize, sessionOptions, generationSteps);

            // A newer request came in during generation: start over for it. The same preview skips
            // drawing this stale result; a different requesting preview still gets it drawn.
            // isPreviewGenerating stays true through the restart, and the new call disposes the
            // data.
            if (queue.Regenerate)
            {
                if (uiMapPreview != null && uiMapPreview != queue.UiMapPreview)
                {
                    DrawPreview(uiMapPreview, mapGenData);
                    uiMapPreview.loading.SetActive(false);
                }
                RebuildMapLayout(queue.UiMapPreview, queue.SessionOptions, queue.GenerationSteps);
                return;
            }

            // Unity's null check skips drawing when the requesting preview was destroyed while
            // generation ran.
            if (uiMapPreview != null)
            {
                DrawPreview(uiMapPreview, mapGenData);
                uiMapPreview.loading.SetActive(false);
            }

            // The flag is cleared before onPreviewFinished fires, so listeners read
            // IsPreviewGenerating as false.
            CleanupData();
            isPreviewGenerating = false;
            onPreviewFinished?.Invoke();
        }

        /// <summary>
        /// Hides the river renderer and every zone renderer of the given preview, so old lines are
        /// not shown during generation.
        /// </summary>
        private void CleanupUI(UIMapPreview uiMapPreview)
        {
            if (uiMapPreview != null)
            {
                uiMapPreview.riverRenderer.enabled = false;

                for (int i = 0; i < uiMapPreview.zoneRenderers.Count; i++)
                {
                    uiMapPreview.zoneRenderers[i].enabled = false;
                }
            }
        }

        /// <summary>
        /// Disposes the road detection colliders first, then the generator data itself; does
        /// nothing before any data has been generated.
        /// </summary>
        private void CleanupData()
        {
            if (mapGenData != null)
            {
                mapGenData.roadDetectionColliders.Dispose();
                mapGenData.Dispose();
            }
        }

        /// <summary>
        /// Positions are scaled from the fixed 4096-unit world square into the preview's
        /// RectTransform size. Each sector polygon gathers the outline edges of all its zones into
        /// one point list, and that list goes to the renderer at index sectorId. zoneRenderers
        /// therefore needs an entry for every sector id.
        /// </summary>
        private void DrawPreview(UIMapPreview uiMapPreview, IMapGenerationService.MapGeneratorData mapGenData)
        {
            if (mapGenData == null)
            {
                return;
            }

            Vector2 mapSize = (uiMapPreview.transform as RectTransform).sizeDelta;
            DoublyConnectedEdgeList sectorDCEL = mapGenData.serializationData.sectorData.sectorDCEL;

            // Collect Vertices
            {
                for (int i = 0, cnt = sectorDCEL.polygons.Count; i < cnt; i++)
                {
                    List<Vector2> points = new List<Vector2>();

                    RiverBuilder.SectorPolygonUserData sectorData = (RiverBuilder.SectorPolygonUserData)sectorDCEL.polygons[i].userData;
                    List<int> zoneIds = sectorData.zoneIds;

                    for (int j = 0, jCnt = zoneIds.Count; j < jCnt; j++)
                    {
                        // Null zone entries are left out of the sector's point list.
                        if (mapGenData.zones[zoneIds[j]] != null)
                        {
                            points.AddRange(PointsListFromDCELEdges(mapSize, mapGenData.zones[zoneIds[j]].GetZoneOutline().edges));
                        }
                    }

                    uiMapPreview.zoneRenderers[sectorData.sectorId].Points = points.ToArray();
                    uiMapPreview.zoneRenderers[sectorData.sectorId].enabled = true;
                }
            }

            // Draw River
            {
                if (mapGenData.serializationData.sectorData.sectorDCEL != null)
                {
                    // The filter passes only half-edges that have a sibling; edges without a twin
                    // half-edge are left out of the river line.
                    uiMapPreview.riverRenderer.Points = PointsListFromDCELEdges(mapSize, mapGenData.serializationData.sectorData.sectorDCEL.edges, e => ((HalfEdge)e).sibling != null).ToArray();
                    uiMapPreview.riverRenderer.enabled = true;
                }
            }
        }

        /// <summary>
        /// Fixed world extents used to normalize generated positions.
        /// </summary>
        private Vector2 MapSize
        {
            get
            {
                return new Vector2(4096, 4096);
            }
        }

        private Vector2 normalizeValueVector2D = Vector2.zero;
        /// <summary>
        /// Reciprocal of MapSize, computed on first read and kept.
        /// </summary>
        public Vector2 NormalizeValueVector2D
        {
            get
            {
                if (normalizeValueVector2D == Vector2.zero)
                {
                    normalizeValueVector2D = new Vector2(1f / MapSize.x, 1f / MapSize.y);
                }
                return normalizeValueVector2D;
            }
        }

        /// <summary>
        /// Example: world (2048, 1024) in a 512 x 512 preview normalizes to (0.5, 0.25) and lands
        /// at (256, 128).
        /// </summary>
        private Vector2 CreatePreviewPositionFromWorldPoint(Vector2 previewSize, in Vector2 worldPosition)
        {
            Vector2 normalizedPosition = Vector2.Scale(worldPosition, NormalizeValueVector2D);

            return Vector2.Scale(previewSize, normalizedPosition);
        }

        /// <summary>
        /// Adds two points per accepted edge: its own vertex and the vertex of the next edge. An
        /// edge and its sibling are both marked used, so a border listed as two half-edges is
        /// emitted once. For example, if A and its sibling A' are both in the list, A adds its two
        /// points and A' is skipped. A null condition accepts every edge.
        /// </summary>
        private List<Vector2> PointsListFromDCELEdges(Vector2 previewSize, List<HalfEdge> edges, DCELElement.FilterCondition condition = null)
        {
            List<Vector2> points = new List<Vector2>();
            HashSet<HalfEdge> usedEdges = new HashSet<HalfEdge>();

            for (int i = 0, cnt = edges.Count; i < cnt; i++)
            {
                HalfEdge edge = edges[i];

                if (condition == null || condition(edge))
                {
                    if (usedEdges.Contains(edge) == false)
                    {
                        usedEdges.Add(edge);

                        if (edge.sibling != null)
                        {
                            usedEdges.Add(edge.sibling);
                        }

                        Vector3 point1 = edge.vertex.position;
                        Vector3 point2 = edge.next.vertex.position;

                        // The cast to Vector2 keeps x and y and drops z.
                        points.Add(CreatePreviewPositionFromWorldPoint(previewSize, (Vector2)point1));
                        points.Add(CreatePreviewPositionFromWorldPoint(previewSize, (Vector2)point2));
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Single-slot request holder, shared by all previews through the static field.
        /// </summary>
        private class MapPreviewQueue
        {
            private UIMapPreview uiMapPreview;
            private Data.SessionOptions sessionOptions;
            private IMapGenerationService.GenerationSteps generationSteps;
            private bool regenerate;

            public UIMapPreview UiMapPreview { get { return uiMapPreview; } }
            public Data.SessionOptions SessionOptions { get { return sessionOptions; } }
            public IMapGenerationService.GenerationSteps GenerationSteps { get { return generationSteps; } }

            /// <summary>
            /// A pending request counts only while its preview still passes Unity's null check, so
            /// a destroyed requester causes no restart.
            /// </summary>
            public bool Regenerate { get { return regenerate && uiMapPreview != null; } }

            public void UpdateQueue(UIMapPreview uiMapPreview, Data.SessionOptions sessionOptions, IMapGenerationService.GenerationSteps generationSteps)
            {
                this.regenerate = true;
                this.uiMapPreview = uiMapPreview;
                this.sessionOptions = sessionOptions;
                this.generationSteps = generationSteps;
            }

            /// <summary>
            /// Clears only the flag; the stored preview, options and steps stay readable for the
            /// restart in RebuildMapLayout.
            /// </summary>
            public void Reset()
            {
                this.regenerate = false;
            }
        }
    }
}
