/*
 * Builds and runs the game's navigation on the A* Pathfinding Project, and writes finished paths
 * back onto entities. SetupNavMesh scans three recast graphs from a heightmap, fills the
 * graph-mask table keyed by GraphsToConsider, creates one Seeker per seeker type and restores
 * saved node links. Because the masks and seekers exist only after that call, any query or request
 * made earlier fails. RequestPath and RequestExpeditionPath start asynchronous searches whose
 * callback only queues the result. Tick later drains that queue on the caller's thread, chains the
 * extra legs of street-routed zone paths and fills the entity's PathComponent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Diagnostics;
using Data;
using Framework.Services;
using Components;
using Pathfinding;
using System;
using Service.Data;
using Service.EntityManager;
using Service.Asset;
using Service.ExpeditionPathfinding;

namespace Service.Pathfinding
{
	/// <summary>
	/// Owns every node-link and navmesh-cut GameObject it creates and destroys them again in
	/// OnExitSession; saved graph connections live in serviceData so they can be rebuilt on the
	/// next SetupNavMesh.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Member Naming", "IDE1006")]
	public class PathfindingServiceImpl : IPathfindingService
	{
		/// <summary>
		/// Live node links keyed by connection ID; holds both saved connections and unsaved
		/// inter-graph links, and the ID decides which removal method applies.
		/// </summary>
		public Dictionary<int, NodeLink2> navGraphNodeLinks = new Dictionary<int, NodeLink2>();
		/// <summary>
		/// Runtime-only navmesh cuts keyed by cut ID; they are not stored in serviceData, so they
		/// do not survive a session exit.
		/// </summary>
		private Dictionary<int, GraphCut> navGraphCuts = new Dictionary<int, GraphCut>();
		/// <summary>
		/// Freed cut IDs, handed out again by CutNavGraph before the counter is advanced.
		/// </summary>
		private Queue<int> reuseableNavGraphCutIDs = new Queue<int>();

		private PathfindingServiceCoroutineSupplier coroutineSupplier;

		[InjectService]
		private IDataService dataService;
		[InjectService]
		private IEntityManagerService entityManagerService;
		[InjectService]
		private IAssetService assetService;
		[InjectService]
		private IExpeditionPathfindingService expeditionPathfindingService;

		/// <summary>
		/// Persistent state: saved graph connections plus the connection-ID counter and reuse
		/// queue; replaced on new session and on save load.
		/// </summary>
		private PathfindingServiceData serviceData;
		/// <summary>
		/// Request data keyed by A* path ID, written when a path starts and read in Tick when the
		/// result arrives.
		/// </summary>
		private Dictionary<int, IPathfindingService.PathRequestData> pathRequests;
		/// <summary>
		/// Filled by OnPathComplete and emptied by Tick, so results are only applied during Tick.
		/// </summary>
		private Queue<Path> calculatedPaths;

		private AstarPath astar;
		private RecastGraph graphInterArea;
		private RecastGraph graphZones;
		private RecastGraph graphZoneStreets;
		/// <summary>
		/// Maps (int)GraphsToConsider to the mask used for requests, queries, seekers and node
		/// links; the Expeditions and InterArea entries can be widened or replaced later.
		/// </summary>
		private Dictionary<int, GraphMask> graphMasks;

		/// <summary>
		/// Indexed by (int)SeekerType; only the Settler, Expedition and Unit slots are filled, and
		/// Tick uses them to post-process finished paths.
		/// </summary>
		private Seeker[] seekers;

		/// <summary>
		/// World-space box that collects road positions from RequestZoneStreetGraphUpdate until
		/// Tick applies one graph update to it.
		/// </summary>
		private Bounds zoneStreetUpdateBounds;
		private bool updateZoneStreetGraph = false;
		private bool zoneStreetGraphUpdateRunning = false;
		private float updateZoneStreetGraphTimer = 0;
		/// <summary>
		/// Seconds Tick waits after the first street update request before applying the batched
		/// update.
		/// </summary>
		private const float updateZoneStreetGraphTimerTarget = 0.1f;

		/// <summary>
		/// Counter for fresh cut IDs; incremented before use, so after a reset the first cut gets
		/// ID 1.
		/// </summary>
		private int nextNavGraphCutID = 0;

		public async Task InitializeAsync()
		{
			// Must run before any session hook, which clears these collections.
			pathRequests = new Dictionary<int, IPathfindingService.PathRequestData>();
			calculatedPaths = new Queue<Path>();
			// Provides a GameObject-backed component for coroutines.
			coroutineSupplier = new GameObject("PathfindingService - UnityCoroutineSupplier").AddComponent<PathfindingServiceCoroutineSupplier>();
			await Task.Yield();
		}

		public void OnNewSession()
		{
			serviceData = dataService.Get<PathfindingServiceData>(true);
		}

		public void OnExitSession()
		{
			updateZoneStreetGraph = false;
			zoneStreetGraphUpdateRunning = false;
			updateZoneStreetGraphTimer = 0;
			// Pending requests and unprocessed results are dropped, so a callback arriving after
			// this point finds no entry and Tick skips it.
			pathRequests.Clear();
			calculatedPaths.Clear();
			// The keys are copied first because DestroyNodeLinkGO removes entries from
			// navGraphNodeLinks, which cannot be changed while it is being enumerated.
			List<int> reuseableIDs = new List<int>();
			foreach (KeyValuePair<int, NodeLink2> item in navGraphNodeLinks)
			{
				reuseableIDs.Add(item.Key);
			}
			foreach (int reuseableID in reuseableIDs)
			{
				DestroyNodeLinkGO(reuseableID);
			}
			navGraphNodeLinks.Clear();
			reuseableIDs.Clear();

			// Enumerating the cuts directly is allowed here because DestroyNavGraphCutGO only
			// destroys the GameObject and leaves the dictionary untouched.
			foreach (KeyValuePair<int, GraphCut> item in navGraphCuts)
			{
				DestroyNavGraphCutGO(item.Key);
			}
			navGraphCuts.Clear();
			nextNavGraphCutID = 0;
			reuseableNavGraphCutIDs.Clear();
		}

		public void OnQuit()
		{
			updateZoneStreetGraph = false;
			zoneStreetGraphUpdateRunning = false;
			updateZoneStreetGraphTimer = 0;
		}

		/// <summary>
		/// Resets streaming state and reloads serviceData, but leaves live node links and cuts in
		/// place.
		/// </summary>
		public async Task OnSaveGameLoaded()
		{
			updateZoneStreetGraph = false;
			zoneStreetGraphUpdateRunning = false;
			updateZoneStreetGraphTimer = 0;
			pathRequests.Clear();
			calculatedPaths.Clear();
			serviceData = dataService.Get<PathfindingServiceData>();
			await Task.Yield();
		}

		/// <summary>
		/// Scans the InterArea, Zones and ZoneStreets graphs in that order, builds the mask table
		/// and seekers, then recreates the saved node links. Graph objects, seekers and the Astar
		/// instance are created only on the first call. Bounds are reset and every graph is
		/// rescanned on each call.
		/// </summary>
		public async Task SetupNavMesh(Texture2D heightmap, Texture2D meshIDMap, int mapSize, float maxHeight, bool ignoreGroundTypes)
		{
			// Setup heightmap generator data.
			HeightmapGathererData.Clear();
			// Copies the enum table into an int array for HeightmapGathererData, keeping the same
			// index order.
			GroundType[] meshIDToGroundType = assetService.GetSettings().environmentFluff.smallDetail.MeshIDToGroundType;
			int[] intMeshIDToGroundType = new int[assetService.GetSettings().environmentFluff.smallDetail.MeshIDToGroundType.Length];
			for (int i = 0; i < intMeshIDToGroundType.Length; i++)
			{
				intMeshIDToGroundType[i] = (int)meshIDToGroundType[i];
			}
			HeightmapGathererData.SetMeshIDToGroundType(intMeshIDToGroundType);

			HeightmapGathererData.SetValidGroundTypes(PathfinderComponent.ValidInterAreaGroundTypes);
			HeightmapGathererData.Add(heightmap, meshIDMap, mapSize, maxHeight, new Vector2(0, 0), ignoreGroundTypes);
			if (astar == null)
			{
				astar = GameObject.Instantiate(Resources.Load<GameObject>("Astar")).GetComponent<AstarPath>();
				astar.showNavGraphs = false;
				astar.logPathResults = PathLog.None;
				astar.batchGraphUpdates = true;
				astar.graphUpdateBatchingInterval = 0.2f;
			}

			// Adds a PointGraph only when none exists yet.
			if (AstarPath.active.data.pointGraph == null)
			{
				(AstarPath.active.data.AddGraph(typeof(PointGraph)) as PointGraph).name = "PointGraph (used for node links)";
			}

			if (graphInterArea == null)
			{
				// create a new graph in astar and override its values
				graphInterArea = (RecastGraph)astar.data.AddGraph(typeof(RecastGraph));
				// enableColliders must be disabled to exclude no-navigation collider meshes
				// rasterizeTerrain forces unity terrain to be included
				graphInterArea.rasterizeTerrain = true;
				graphInterArea.terrainSampleSize = 3;
				graphInterArea.rasterizeColliders = false;
				graphInterArea.rasterizeMeshes = false;
				graphInterArea.rasterizeTrees = false;
				graphInterArea.useTiles = true;
				graphInterArea.editorTileSize = 128;
				graphInterArea.cellSize = 1;                            // the lower the cellSize, the finer the rasterization
				graphInterArea.characterRadius = 0.001f;                // minimum radius for units to walk, less than cellSize, so effectively disabled for this graph
				graphInterArea.maxSlope = 45;                           // probably less than 30 is better
				graphInterArea.walkableHeight = 12;                     // slanted areas have higher area, so use heightest slant here
				graphInterArea.walkableClimb = graphInterArea.walkableHeight - 0.01f; // stairs too steep should require step up climb around
				graphInterArea.minRegionSize = 30000;                   // needs to be reasonable high, otherwise small artifacts may get included
				graphInterArea.maxEdgeLength = 100;
				graphInterArea.name = "InterArea";
			}
			// Masks are taken right after the graph exists so later table entries refer to this
			// exact graph.
			GraphMask graphMaskInterArea = GraphMask.FromGraph(graphInterArea);
			// Forced bounds cover the full map square centred on the origin and run from height 0
			// to maxHeight; for example mapSize 2048 and maxHeight 200 give a 2048x200x2048 box
			// centred at (0,100,0).
			graphInterArea.forcedBoundsSize = new Vector3(mapSize, maxHeight, mapSize);
			graphInterArea.forcedBoundsCenter = new Vector3(0, maxHeight * 0.5f, 0);
			Stopwatch sw = new Stopwatch();
			sw.Start();
			// Enumerating the ScanAsync result advances the scan; each progress step is followed
			// by a 100 ms wait before the next one is requested.
			IEnumerable<Progress> scan = astar.ScanAsync(graphInterArea);
			foreach (var p in scan)
			{
				await Task.Delay(100); // or something quick
			}
			sw.Stop();
			Framework.Logger.Log("Intermediate Area recast took: " + sw.ElapsedMilliseconds + " ms or " + (sw.ElapsedMilliseconds * 0.001f) + " seconds.");

			// The valid ground types are switched before each scan so every graph is built from
			// its own set.
			HeightmapGathererData.SetValidGroundTypes(PathfinderComponent.ValidZoneGroundTypes);
			if (graphZones == null)
			{
				graphZones = (RecastGraph)astar.data.AddGraph(typeof(RecastGraph));
				graphZones.rasterizeTerrain = true;
				graphZones.terrainSampleSize = 3;
				graphZones.rasterizeColliders = false;
				graphZones.rasterizeMeshes = false;
				graphZones.rasterizeTrees = false;
				graphZones.useTiles = true;
				graphZones.editorTileSize = 64;
				graphZones.cellSize = 2;                                // the lower the cellSize, the finer the rasterization
				graphZones.characterRadius = 0.001f;                    // minimum radius for units to walk, less than cellSize, so effectively disabled for this graph
				graphZones.maxSlope = 45;                               // probably less than 30 is better
				graphZones.walkableHeight = 6;                          // slanted areas have higher area, so use heightest slant here
				graphZones.walkableClimb = graphZones.walkableHeight - 0.01f; // stairs too steep should require step up climb around
				graphZones.minRegionSize = 30000;                       // needs to be reasonable high, otherwise small artifacts may get included
				graphZones.maxEdgeLength = 100;
				graphZones.name = "Zones";
			}
			GraphMask graphMaskZones = GraphMask.FromGraph(graphZones);
			graphZones.forcedBoundsSize = new Vector3(mapSize, maxHeight, mapSize);
			graphZones.forcedBoundsCenter = new Vector3(0, maxHeight * 0.5f, 0);

			sw.Reset();
			sw.Start();
			scan = astar.ScanAsync(graphZones);
			foreach (var p in scan)
			{
				await Task.Delay(100); // or something quick
			}
			sw.Stop();
			Framework.Logger.Log("Zone recast took: " + sw.ElapsedMilliseconds + " ms or " + (sw.ElapsedMilliseconds * 0.001f) + " seconds.");

			HeightmapGathererData.SetValidGroundTypes(PathfinderComponent.ValidZoneStreetGroundTypes);
			if (graphZoneStreets == null)
			{
				graphZoneStreets = (RecastGraph)astar.data.AddGraph(typeof(RecastGraph));
				graphZoneStreets.rasterizeTerrain = true;
				graphZoneStreets.terrainSampleSize = 2;
				graphZoneStreets.rasterizeColliders = false;
				graphZoneStreets.rasterizeMeshes = false;
				graphZoneStreets.rasterizeTrees = false;
				graphZoneStreets.useTiles = true;
				graphZoneStreets.editorTileSize = 64;
				graphZoneStreets.cellSize = 2;                          // the lower the cellSize, the finer the rasterization
				graphZoneStreets.characterRadius = 0.00001f;            // minimum radius for units to walk, less than cellSize, so effectively disabled for this graph
				graphZoneStreets.maxSlope = 45;                         // probably less than 30 is better
				graphZoneStreets.walkableHeight = 6;                    // slanted areas have higher area, so use heightest slant here
				graphZoneStreets.walkableClimb = graphZoneStreets.walkableHeight - 0.01f; // stairs too steep should require step up climb around
				// Unlike the other two graphs, this one keeps very small regions, so short
				// isolated road pieces stay in the mesh.
				graphZoneStreets.minRegionSize = 4;                     // needs to be reasonable high, otherwise small artifacts may get included
				graphZoneStreets.maxEdgeLength = 100;
				graphZoneStreets.name = "ZoneStreets";
				graphZoneStreets.contourMaxError = 1; // roads like to read sharply so increase the quality of the mesh to reduce the errors.
				// Only this graph has navmesh cutting enabled, so cuts and street updates act on
				// it.
				graphZoneStreets.enableNavmeshCutting = true;
			}
			GraphMask graphMaskZoneStreets = GraphMask.FromGraph(graphZoneStreets);
			graphZoneStreets.forcedBoundsSize = new Vector3(mapSize, maxHeight, mapSize);
			graphZoneStreets.forcedBoundsCenter = new Vector3(0, maxHeight * 0.5f, 0);

			sw.Reset();
			sw.Start();
			scan = astar.ScanAsync(graphZoneStreets);
			foreach (var p in scan)
			{
				await Task.Delay(100); // or something quick
			}
			sw.Stop();
			Framework.Logger.Log("Zone street recast took: " + sw.ElapsedMilliseconds + " ms or " + (sw.ElapsedMilliseconds * 0.001f) + " seconds.");

			// Combined mask used when a request may move across both the InterArea and Zones
			// graphs.
			GraphMask graphMaskCombined = graphMaskZones | graphMaskInterArea;
			GraphMask graphMaskEverything = GraphMask.everything;
			// The table is rebuilt on every call, which throws away any widened Expeditions or
			// InterArea masks set since the last setup.
			graphMasks = new Dictionary<int, GraphMask>();
			graphMasks[(int)GraphsToConsider.InterArea] = graphMaskInterArea;
			graphMasks[(int)GraphsToConsider.Zones] = graphMaskZones;
			graphMasks[(int)GraphsToConsider.InterAreaAndZones] = graphMaskCombined;
			graphMasks[(int)GraphsToConsider.Expeditions] = graphMaskEverything; // If changed, update this in ExpeditionPathfindingServiceImpl.UpdateExpeditionGraphMask too.
			graphMasks[(int)GraphsToConsider.All] = graphMaskEverything;
			graphMasks[(int)GraphsToConsider.ZoneStreets] = graphMaskZoneStreets;

			await Task.Yield();

			if (seekers == null)
			{
				// Sized by the enum count so any SeekerType value can index the array.
				seekers = new Seeker[System.Enum.GetValues(typeof(IPathfindingService.PathRequestData.SeekerType)).Length];
				GameObject unitSeekerGO = new GameObject("Astar SettlerSeeker");
				Seeker unitSeeker = unitSeekerGO.AddComponent<Seeker>();
				unitSeeker.graphMask = _ToGraphMask(GraphsToConsider.Zones);

				FunnelModifier unitSeekerFunnel = unitSeekerGO.AddComponent<FunnelModifier>();
				unitSeekerFunnel.unwrap = true;
				unitSeekerFunnel.splitAtEveryPortal = true;
				RaycastModifier unitSeekerRaycastModifier = unitSeekerGO.AddComponent<RaycastModifier>();
				unitSeekerRaycastModifier.useGraphRaycasting = true;
				// Simplification uses graph raycasts only, not physics raycasts.
				unitSeekerRaycastModifier.useRaycasting = false;
				unitSeekerRaycastModifier.quality = RaycastModifier.Quality.Medium;

				seekers[(int)IPathfindingService.PathRequestData.SeekerType.Settler] = unitSeeker;

				GameObject expeditionSeekerGO = new GameObject("AStar ExpeditionSeeker");
				Seeker expeditionSeeker = expeditionSeekerGO.AddComponent<Seeker>();
				expeditionSeeker.graphMask = _ToGraphMask(GraphsToConsider.Expeditions);

				FunnelModifier expeditionFunnel = expeditionSeekerGO.AddComponent<FunnelModifier>();
				expeditionFunnel.unwrap = true;
				expeditionFunnel.splitAtEveryPortal = true;
				RaycastModifier expeditionRaycastModifier = expeditionSeekerGO.AddComponent<RaycastModifier>();
				expeditionRaycastModifier.useGraphRaycasting = true;
				expeditionRaycastModifier.useRaycasting = false;
				expeditionRaycastModifier.quality = RaycastModifier.Quality.Highest;

				seekers[(int)IPathfindingService.PathRequestData.SeekerType.Expedition] = expeditionSeeker;

				GameObject villagerSeekerGO = new GameObject("Astar UnitSeeker");
				Seeker villagerSeeker = villagerSeekerGO.AddComponent<Seeker>();
				villagerSeeker.graphMask = _ToGraphMask(GraphsToConsider.InterArea);

				FunnelModifier villagerFunnel = villagerSeekerGO.AddComponent<FunnelModifier>();
				villagerFunnel.unwrap = true;
				villagerFunnel.splitAtEveryPortal = true;
				RaycastModifier villagerSeekerRaycastModifier = villagerSeekerGO.AddComponent<RaycastModifier>();
				villagerSeekerRaycastModifier.useGraphRaycasting = true;
				villagerSeekerRaycastModifier.useRaycasting = false;
				villagerSeekerRaycastModifier.quality = RaycastModifier.Quality.Highest;

				seekers[(int)IPathfindingService.PathRequestData.SeekerType.Unit] = villagerSeeker;
			}

			// Runs after the mask table exists, since that service may change the Expeditions mask
			// through this class.
			expeditionPathfindingService.AddPermanentPOIGraphs();

			// Create node links
			if ((serviceData.navGraphConnections != null) && (serviceData.navGraphConnections.Count > 0))
			{
				foreach (KeyValuePair<int, PathfindingServiceData.NavGraphConnection> item in serviceData.navGraphConnections)
				{
					CreateNodeLinkGO(item.Key, item.Value.start, item.Value.end, item.Value.graphsToConsider, item.Value.oneWay, item.Value.costFactor);
				}
			}
		}

		/// <summary>
		/// Sets a base penalty of 500 on InterArea and places four thin box road objects around a
		/// fixed point. Each object has a navmesh cut and a GraphUpdateScene that lowers the
		/// penalty by 50 or 250 inside a unit square scaled by the transform. The copies made with
		/// Instantiate carry the same components, and only their penalties, names and transforms
		/// are changed.
		/// </summary>
		private void RoadTestSetup()
		{
			graphInterArea.initialPenalty = 500;
			Vector3 roadNSStartPos = new Vector3(-945, 88.8f, 0);

			GameObject roadNSGO = new GameObject("road W/E -50");
			roadNSGO.transform.position = roadNSStartPos - Vector3.forward * 5.0f;
			roadNSGO.transform.localScale = new Vector3(110, 5, 2);

			roadNSGO.AddComponent<BoxCollider>();

			NavmeshCut cutter = roadNSGO.AddComponent<NavmeshCut>();
			cutter.useRotationAndScale = true;
			cutter.isDual = true;
			cutter.height = 5;

			GraphUpdateScene gus = roadNSGO.AddComponent<GraphUpdateScene>();

			gus.points = new Vector3[4]
			{
			new Vector3(-0.49f, 0.0f, -0.49f),
			new Vector3(-0.49f, 0.0f, 0.49f),
			new Vector3(0.49f, 0.0f, 0.49f),
			new Vector3(0.49f, 0.0f, -0.49f)
			};

			gus.updatePhysics = false;
			gus.updateErosion = false;
			gus.convex = false;
			gus.applyOnStart = true;
			gus.applyOnScan = true;
			gus.modifyWalkability = false;
			gus.penaltyDelta = -50;
			gus.modifyTag = false;

			GameObject roadNSGOCopy = GameObject.Instantiate(roadNSGO);
			roadNSGOCopy.name = "road W/E -250";
			roadNSGOCopy.transform.position = roadNSStartPos + Vector3.forward * 5.0f;
			gus = roadNSGOCopy.GetComponent<GraphUpdateScene>();
			gus.penaltyDelta = -250;

			GameObject roadEWGO = GameObject.Instantiate(roadNSGO);
			roadEWGO.name = "road N/S -50";
			roadEWGO.transform.position = roadNSStartPos - Vector3.right * 5.0f;
			roadEWGO.transform.localScale = new Vector3(2, 5, 110);

			GameObject roadEWGOCopy = GameObject.Instantiate(roadEWGO);
			roadEWGOCopy.name = "road N/S -250";
			roadEWGOCopy.transform.position = roadNSStartPos + Vector3.right * 5.0f;
			gus = roadEWGOCopy.GetComponent<GraphUpdateScene>();
			gus.penaltyDelta = -250;
		}

		/// <summary>
		/// For Zones requests this drives a three-leg route through _zonePathType: Default to
		/// ToStreet (walk to the nearest street), ToStreet to OnStreet (follow the ZoneStreets
		/// graph), then OnStreet to Default (walk from the street to the real destination). Tick
		/// issues each later leg when the earlier one completes. Requests for other graphs skip the
		/// state change. The request data is stored under the new path ID, and the entity's
		/// RequestPathComponent gets that ID so Tick can drop results that were replaced.
		/// </summary>
		public virtual void RequestPath(Vector3 origin, Vector3 destination, IPathfindingService.PathRequestData pathRequestData, GraphsToConsider graphsToConsider, bool constrainArea = false)
		{
			// Zone street hacks
			NNConstraint pathGC = NNConstraint.Walkable;
			if (graphsToConsider == GraphsToConsider.Zones)
			{
				if (pathRequestData._zonePathType == IPathfindingService.PathRequestData.ZonePathType.Default)
				{
					// Only trips longer than 40 units try the street detour; for example a 30-unit
					// trip goes straight on Zones.
					if (Vector3.SqrMagnitude(origin - destination) > 40.0f * 40.0f)
					{
						NNInfoInternal startNode = graphZoneStreets.GetNearest(origin, pathGC);
						if (startNode.node != null)
						{
							Vector3 closestPoint = startNode.node.ClosestPointOnNode(origin);
							// The street is used only if its nearest point is within 100 units of
							// the origin. This first leg still runs on Zones and ends at that
							// street point, and the original endpoints are kept for the later
							// legs.
							if (Vector3.SqrMagnitude(closestPoint - origin) < 100.0f * 100.0f)
							{
								graphsToConsider = GraphsToConsider.Zones;
								pathRequestData._zonePathType = IPathfindingService.PathRequestData.ZonePathType.ToStreet;
								pathRequestData._originalDestination = destination;
								pathRequestData._originalOrigin = origin;
								destination = closestPoint;
							}
						}
					}
				}
				else if (pathRequestData._zonePathType == IPathfindingService.PathRequestData.ZonePathType.ToStreet)
				{
					NNInfoInternal startLocationOnStreet = graphZoneStreets.GetNearest(origin, pathGC);
					// Here origin is the end of the first leg. The street leg starts only if a
					// street node lies within 50 units of it; otherwise the request falls back to
					// a plain Zones path to the original destination.
					if (startLocationOnStreet.node != null && Vector3.SqrMagnitude(startLocationOnStreet.node.ClosestPointOnNode(origin) - origin) < 50.0f * 50.0f)
					{
						graphsToConsider = GraphsToConsider.ZoneStreets;
						pathRequestData._zonePathType = IPathfindingService.PathRequestData.ZonePathType.OnStreet;
						// The search is limited to the street area found under the origin, so the
						// destination snap cannot pick a disconnected street piece.
						pathGC.area = (int)startLocationOnStreet.node.Area;
						pathGC.constrainArea = true;
						NNInfoInternal destinationLocationOnStreet = graphZoneStreets.GetNearest(pathRequestData._originalDestination, pathGC);
						if (destinationLocationOnStreet.node == null)
						{
							UnityEngine.Debug.LogError("No street node found!");
							graphsToConsider = GraphsToConsider.Zones;
							pathRequestData._zonePathType = IPathfindingService.PathRequestData.ZonePathType.Default;
							pathGC.constrainArea = false;
							destination = pathRequestData._originalDestination;
						}
						else
						{
							destination = destinationLocationOnStreet.node.ClosestPointOnNode(pathRequestData._originalDestination);
						}
					}
					else
					{
						graphsToConsider = GraphsToConsider.Zones;
						pathRequestData._zonePathType = IPathfindingService.PathRequestData.ZonePathType.Default;
						destination = pathRequestData._originalDestination;
					}
				}
				else if (pathRequestData._zonePathType == IPathfindingService.PathRequestData.ZonePathType.OnStreet)
				{
					// The last leg runs on Zones from the street end to the original destination,
					// and the type is reset so the next request starts fresh.
					pathRequestData._zonePathType = IPathfindingService.PathRequestData.ZonePathType.Default;
				}
				else
				{
					// ForceDefault, set by Tick after a failed street leg, ends up here and
					// becomes Default without trying the detour, so the fallback path cannot loop
					// back into street routing.
					pathRequestData._zonePathType = IPathfindingService.PathRequestData.ZonePathType.Default;
				}
			}
			// End zone street hacks

			ABPath path = ABPath.Construct(origin, destination, OnPathComplete);
			// The ID is read before StartPath so the request entry exists before the completion
			// callback can queue the result.
			int pathID = path.pathID;
			path.nnConstraint = pathGC;
			path.nnConstraint.graphMask = _ToGraphMask(graphsToConsider);
			// When set, the end node must lie in the same area as the origin's nearest node on the
			// chosen graphs.
			if (constrainArea)
			{
				path.nnConstraint.constrainArea = true;
				path.nnConstraint.area = (int)GetArea(origin, graphsToConsider);
			}
			pathRequests[pathID] = pathRequestData;

			MWAGlobal.GetOrAddRequestPathComponent(pathRequestData.entity).pathRequestID = pathID;
			AstarPath.StartPath(path);
		}

		/// <summary>
		/// Searches all graphs with an ExpeditionABPath. When partial is true, a path to the
		/// closest reachable node is returned if the target cannot be reached. The result comes
		/// back through the same Tick flow as RequestPath.
		/// </summary>
		public void RequestExpeditionPath(Vector3 origin, Vector3 destination, IPathfindingService.PathRequestData pathRequestData, bool partial)
		{
			ExpeditionABPath path = ExpeditionABPath.Construct(origin, destination, OnPathComplete);
			int pathID = path.pathID;
			path.nnConstraint = NNConstraint.Walkable;
			path.nnConstraint.graphMask = _ToGraphMask(GraphsToConsider.All);
			path.calculatePartial = partial;
			pathRequests[(int)path.pathID] = pathRequestData;

			MWAGlobal.GetOrAddRequestPathComponent(pathRequestData.entity).pathRequestID = pathID;
			AstarPath.StartPath(path);
		}

		#region Queries
		/// <summary>
		/// Returns the nearest node position on the given graphs. A searchDistance of 0 or less
		/// means no limit; otherwise a node farther than searchDistance throws. For example, with
		/// searchDistance 5 a node 4 units away is returned and one 6 units away throws. A negative
		/// area means any area.
		/// </summary>
		public Vector3 GetNearestPoint(Vector3 worldPos, GraphsToConsider graph, float searchDistance = 0.0f, int area = -1)
		{
			NNConstraint nnconstraint = NNConstraint.None;
			nnconstraint.graphMask = _ToGraphMask(graph);
			nnconstraint.constrainDistance = false;
			if (area >= 0)
			{
				nnconstraint.constrainArea = true;
				nnconstraint.area = area;
			}
			NNInfo nnInfo = astar.GetNearest(worldPos, nnconstraint);
			if (nnInfo.node != null)
			{
				if (searchDistance <= 0.0f)
				{
					return nnInfo.position;
				}
				if (Vector3.SqrMagnitude(worldPos - nnInfo.position) <= (searchDistance * searchDistance))
				{
					return nnInfo.position;
				}
			}
			throw new Exception("No nearby node found for position " + worldPos + " with searchDistance " + searchDistance + " on graph " + graph + " !");
		}

		public Vector3 GetNearestPointInArea(Vector3 worldPos, UnityEngine.Vector3 areaPos, GraphsToConsider graph, bool fullSearch = false)
		{
			// Resolves areaPos to an area number first, then searches for worldPos only within
			// that area.
			return GetNearestPointInArea(worldPos, GetArea(areaPos, graph, fullSearch), graph, fullSearch);
		}
		public Vector3 GetNearestPointInArea(Vector3 worldPos, uint area, GraphsToConsider graph, bool fullSearch = false)
		{
			NNConstraint nnconstraint = NNConstraint.None;
			nnconstraint.constrainArea = true;
			nnconstraint.area = (int)area;
			nnconstraint.graphMask = _ToGraphMask(graph);
			bool fullGetNearestSearch = astar.fullGetNearestSearch;
			// fullGetNearestSearch is a global setting on the Astar instance, so it is set only
			// for this lookup and then restored.
			astar.fullGetNearestSearch = fullSearch;
			NNInfo nninfo = astar.GetNearest(worldPos, nnconstraint);
			astar.fullGetNearestSearch = fullGetNearestSearch;
			return nninfo.position;
		}
		public bool ArePosInSameArea(Vector3 posA, Vector3 posB, GraphsToConsider graph)
		{
			NNConstraint nnconstraint = NNConstraint.None;
			nnconstraint.graphMask = _ToGraphMask(graph);
			// Compares the area numbers of the two nearest nodes; if no node is found for either
			// point the property access throws.
			uint areaA = astar.GetNearest(posA, nnconstraint).node.Area;
			// posB is looked up with the same graph mask as posA.
			uint areaB = astar.GetNearest(posB, nnconstraint).node.Area;
			return areaA == areaB;
		}
		public uint GetArea(UnityEngine.Vector3 position, GraphsToConsider graph, bool fullSearch = false)
		{
			NNConstraint nnconstraint = NNConstraint.None;
			nnconstraint.graphMask = _ToGraphMask(graph);
			bool fullGetNearestSearch = astar.fullGetNearestSearch;
			astar.fullGetNearestSearch = fullSearch;
			uint area = astar.GetNearest(position, nnconstraint).node.Area;
			astar.fullGetNearestSearch = fullGetNearestSearch;
			return area;
		}
		#endregion

		#region Navgraphs
		/// <summary>
		/// Searches only the given graph and only walkable nodes, with no distance limit.
		/// </summary>
		public Vector3 GetNearestPointOnGraph(Vector3 startPoint, NavGraph navGraph)
		{
			NNConstraint nnConstraint = NNConstraint.Walkable;
			nnConstraint.graphMask = GraphMask.FromGraph(navGraph);
			return astar.GetNearest(startPoint, nnConstraint).position;
		}

		public Vector3 GetNearestPointOnGraph(Vector3 startPoint, string graphName)
		{
			NNConstraint nnConstraint = NNConstraint.Walkable;
			nnConstraint.graphMask = GraphMask.FromGraphName(graphName);
			return astar.GetNearest(startPoint, nnConstraint).position;
		}

		/// <summary>
		/// Applies pending navmesh cut updates and then runs the queued work items right away,
		/// instead of waiting for the next update.
		/// </summary>
		public void ForceNavGraphUpdate()
		{
			astar.navmeshUpdates.ForceUpdate();
			astar.FlushWorkItems();
		}

		/// <summary>
		/// Keeps a list of the graphs before an additive load and returns the first recast graph
		/// that was not there before, or null if the data added none.
		/// </summary>
		public RecastGraph AddRecastGraph(byte[] graphData)
		{
			List<NavGraph> preNavGraphs = new List<NavGraph>(astar.data.graphs);
			astar.data.DeserializeGraphsAdditive(graphData);
			foreach (NavGraph navGraph in astar.data.graphs)
			{
				RecastGraph recastGraph = navGraph as RecastGraph;
				if ((recastGraph != null) && !preNavGraphs.Contains(recastGraph))
				{
					return recastGraph;
				}
			}

			return null;
		}

		public bool RemoveNavGraph(NavGraph navGraph)
		{
			return astar.data.RemoveGraph(navGraph);
		}

		/// <summary>
		/// The index points into the current graphs array, so indices taken before another removal
		/// may point to a different graph.
		/// </summary>
		public void RemoveNavGraph(int index)
		{
			astar.data.RemoveGraph(astar.data.graphs[index]);
		}

		public NavGraph[] GetNavGraphs()
		{
			return astar.data.graphs;
		}

		/// <summary>
		/// After the table changes, every seeker mask is reassigned from the table so later
		/// post-processing uses the new value.
		/// </summary>
		public void SetExpeditionGraphMask(GraphMask expeditionGraphMask)
		{
			graphMasks[(int)GraphsToConsider.Expeditions] = expeditionGraphMask;
			UpdateSeekerGraphMasks();
		}

		public void UpdateExpeditionGraphMaskAdditive(GraphMask expeditionGraphMask)
		{
			graphMasks[(int)GraphsToConsider.Expeditions] |= expeditionGraphMask;
			UpdateSeekerGraphMasks();
		}

		public void AddGraphToInterGraphMask(NavGraph navGraph)
		{
			graphMasks[(int)GraphsToConsider.InterArea] |= GraphMask.FromGraph(navGraph);
			UpdateSeekerGraphMasks();
		}

		/// <summary>
		/// Creates a saved link between two points on the given graphs and returns its ID. A freed
		/// ID is reused first; otherwise the counter is advanced and its new value is used, so with
		/// the counter at 7 the ID is 8. The connection is stored in serviceData so SetupNavMesh
		/// rebuilds it.
		/// </summary>
		public int AddGraphConnection(Vector3 start, Vector3 end, GraphsToConsider graphsToConsider, bool oneWay)
		{
			float costFactor = 1f; // Rely on standard settings for now. Can change with a new version and savegame convert script if needed.
			if (!serviceData.reusableNavGraphConnectionIDs.TryDequeue(out int id))
			{
				serviceData.nextNavGraphConnectionID++;
				id = serviceData.nextNavGraphConnectionID;
			}
			// Update the graph right after placement so entities don't path over it until someone places a building.
			CreateNodeLinkGO(id, start, end, graphsToConsider, oneWay, costFactor);
			serviceData.navGraphConnections.Add(id, new PathfindingServiceData.NavGraphConnection(start, end, graphsToConsider, oneWay, costFactor));
			return id;
		}

		/// <summary>
		/// Links a point on InterArea to the same point on the given recast graph. This link is not
		/// written to serviceData, so it is not rebuilt on load, but its ID comes from the same
		/// pool as saved connections.
		/// </summary>
		public int AddInterGraphConnection(Vector3 start, RecastGraph recastGraph, bool oneWay)
		{
			float costFactor = 1f; // Rely on standard settings for now. Can change with a new version and savegame convert script if needed.
			if (!serviceData.reusableNavGraphConnectionIDs.TryDequeue(out int id))
			{
				serviceData.nextNavGraphConnectionID++;
				id = serviceData.nextNavGraphConnectionID;
			}
			CreateCrossGraphNodeLinkGO(id, start, start, GraphMask.FromGraph(graphInterArea), GraphMask.FromGraph(recastGraph), oneWay, costFactor);
			return id;
		}

		/// <summary>
		/// Works only for saved connections; returns false for unknown IDs and for unsaved
		/// inter-graph links.
		/// </summary>
		public bool RemoveGraphConnection(int connectionID)
		{
			if (serviceData.navGraphConnections.ContainsKey(connectionID))
			{
				DestroyNodeLinkGO(connectionID);
				serviceData.navGraphConnections.Remove(connectionID);
				serviceData.reusableNavGraphConnectionIDs.Enqueue(connectionID);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes any live link, saved or not, and frees its ID, but does not delete a saved entry
		/// from serviceData.
		/// </summary>
		public void RemoveNodeLink(int nodeLinkId)
		{
			if (navGraphNodeLinks.ContainsKey(nodeLinkId))
			{
				DestroyNodeLinkGO(nodeLinkId);
				serviceData.reusableNavGraphConnectionIDs.Enqueue(nodeLinkId);
			}
		}

		public void UpdateNavGraph(Vector2 minArea, Vector2 maxArea)
		{
			// The box uses the requested extent in x and z and is 1000 units tall.
			Vector3 dimensions = new Vector3(maxArea.x - minArea.x, 1000.0f, maxArea.y - minArea.y);
			// For example, minArea (0,0) and maxArea (10,20) give a 10x1000x20 box centred at
			// (5,499,10), covering heights -1 to 999.
			Vector3 center = new Vector3(minArea.x, 0, minArea.y) + new Vector3(dimensions.x * 0.5f, dimensions.y * 0.5f - 1, dimensions.z * 0.5f);
			Bounds bounds = new Bounds(center, dimensions);
			AstarPath.active.UpdateGraphs(bounds);
		}

		/// <summary>
		/// Batches street graph updates: the first call starts a 1x1000x1 box at the road's x,z and
		/// restarts the timer, and later calls only grow the box, so Tick updates once about 0.1 s
		/// after the first request.
		/// </summary>
		public void RequestZoneStreetGraphUpdate(int zoneID, Vector3 roadPositionWS)
		{
			if (updateZoneStreetGraph == false)
			{
				zoneStreetUpdateBounds = new Bounds(new Vector3(roadPositionWS.x, 0.0f, roadPositionWS.z), new Vector3(1.0f, 1000f, 1.0f));
				updateZoneStreetGraph = true;
				updateZoneStreetGraphTimer = 0;
			}
			else
			{
				zoneStreetUpdateBounds.Encapsulate(roadPositionWS);
			}
		}

		/// <summary>
		/// The change runs as a work item so it happens when the pathfinding system allows graph
		/// changes; the enum value becomes the node's penalty.
		/// </summary>
		public void SetPenality(Vector3 position, NodePenalty penalty, GraphsToConsider graph)
		{
			NNConstraint nnconstraint = NNConstraint.None;
			nnconstraint.graphMask = _ToGraphMask(graph);
			AstarPath.active.AddWorkItem(() =>
			{
				// The nearest node is taken from the graph selected by the mask built above.
				AstarPath.active.GetNearest(position, nnconstraint).node.Penalty = (uint)penalty;
			});
		}
		#endregion

		#region Navmesh Cutting
		/// <summary>
		/// Builds a custom navmesh cut from the outlines, placed at y -1 with height 1000 so it
		/// covers the full terrain height, and restricted to the chosen graphs. Cutting rebuilds
		/// navmesh nodes, so a work item re-registers every node link afterwards. The returned ID
		/// reuses a freed cut ID when one exists.
		/// </summary>
		public int CutNavGraph(Vector3 position, Quaternion rotation, Vector3[][] outlines, GraphsToConsider graph)
		{
			NavmeshCutCustom navmeshCut = new GameObject("NavMesh Cut").AddComponent<NavmeshCutCustom>();
			navmeshCut.SetOutlines(outlines);
			navmeshCut.height = 1000.0f;
			navmeshCut.transform.position = new Vector3(position.x, -1, position.z);
			navmeshCut.transform.rotation = rotation;
			navmeshCut.useRotationAndScale = true;
			navmeshCut.graphMask = _ToGraphMask(graph);
			navmeshCut.ForceUpdate();
			astar.navmeshUpdates.ForceUpdate();
			AstarPath.active.AddWorkItem(new AstarWorkItem(delegate (IWorkItemContext _)
			{
				ForceReconnectAllGraphConnections(false);
			}));

			if (!reuseableNavGraphCutIDs.TryDequeue(out int id))
			{
				nextNavGraphCutID++;
				id = nextNavGraphCutID;
			}
			navGraphCuts[id] = new GraphCut(id, navmeshCut.gameObject);

			return id;
		}

		/// <summary>
		/// Unknown IDs are ignored; a removed ID is queued for reuse.
		/// </summary>
		public void RemoveNavGraphCut(int cutID)
		{
			if (navGraphCuts.ContainsKey(cutID))
			{
				DestroyNavGraphCutGO(cutID);
				navGraphCuts.Remove(cutID);
				reuseableNavGraphCutIDs.Enqueue(cutID);
			}
		}
		#endregion

		public string GetInterGraphName()
		{
			return graphInterArea.name;
		}

		/// <summary>
		/// Re-registers every live link; when forceNavGraphUpdate is true, pending cut updates and
		/// work items are also applied right away.
		/// </summary>
		public void ForceReconnectAllGraphConnections(bool forceNavGraphUpdate)
		{
			foreach (KeyValuePair<int, NodeLink2> item in navGraphNodeLinks)
			{
				NodeLink2 nodeLink = item.Value;
				nodeLink.gameObject.SetActive(false); // This hack generates correct graphs whereas the method beneith makes graphs that doesn't use node links correctly.
				nodeLink.gameObject.SetActive(true);
			}
			if (forceNavGraphUpdate)
			{
				ForceNavGraphUpdate();
			}
		}

		#region Internal
		public int GetGraphIndex(NavGraph navGraph)
		{
			return astar.data.GetGraphIndex(navGraph);
		}

		/// <summary>
		/// Applies a batched street update once the timer reaches 0.1 s and no update is marked as
		/// running, then processes the results already queued. Each result is dropped, kept for a
		/// later tick, turned into the next street leg, or written into the entity's PathComponent.
		/// </summary>
		public void Tick(float unscaledDeltaTime)
		{
			if (updateZoneStreetGraph == true)
			{
				updateZoneStreetGraphTimer += unscaledDeltaTime;

				if (updateZoneStreetGraphTimer >= updateZoneStreetGraphTimerTarget && zoneStreetGraphUpdateRunning == false)
				{
					updateZoneStreetGraphTimer = 0;
					updateZoneStreetGraph = false;
					// Mesh IDs are refreshed before the update so the rebuilt street tiles use the
					// current ground data.
					HeightmapGathererData.UpdateMeshIDs();
					GraphUpdateObject guo = new GraphUpdateObject(zoneStreetUpdateBounds);
					guo.nnConstraint.graphMask = _ToGraphMask(GraphsToConsider.ZoneStreets);
					astar.UpdateGraphs(guo);
				}
			}

			// Only results present at the start are processed, so a result put back in the queue
			// below waits for a later Tick instead of looping forever.
			int tasksLeft = calculatedPaths.Count;

			while (tasksLeft > 0 && calculatedPaths.TryDequeue(out Path p))
			{
				tasksLeft--;
				// Completed paths are keyed by the path ID that RequestPath or
				// RequestExpeditionPath stored; paths whose entry was already cleared are skipped.
				if (!pathRequests.TryGetValue((int)p.pathID, out IPathfindingService.PathRequestData pathRequest))
				{
					continue;
				}
				int entity = pathRequest.entity;
				// Entity 0 is treated as no entity, so the result is discarded.
				if (entity == 0)
				{
					pathRequests.Remove(p.pathID);
					continue;
				}

				IGlobalEcsWorld globalEcsWorld = entity.GetGlobalEcsWorld();
				if (globalEcsWorld != null)
				{
					if (globalEcsWorld.IsEntityValid(entity))
					{
						// Check to se if the pathRequest component still exists, otherwise remove it.
						if (globalEcsWorld.HasRequestPathComponent(entity) == false)
						{
							pathRequests.Remove(p.pathID);
							continue;
						}
						// Wait with processing the path until the entity has a path component.
						if (globalEcsWorld.HasPathComponent(entity) == false)
						{
							// The request entry is kept, so this result is retried on the next
							// Tick.
							calculatedPaths.Enqueue(p);
							continue;
						}

						ref RequestPathComponent pathRequestComponent = ref globalEcsWorld.GetRequestPathComponent(entity);
						// A newer request for this entity changed the stored ID, so this older
						// result is discarded.
						if (pathRequestComponent.pathRequestID != p.pathID)
						{
							pathRequests.Remove(p.pathID);
							continue;
						}

						if (pathRequest._zonePathType == IPathfindingService.PathRequestData.ZonePathType.ToStreet || pathRequest._zonePathType == IPathfindingService.PathRequestData.ZonePathType.OnStreet)
						{
							if (p.error == true)
							{
								UnityEngine.Debug.Log("StreetPath " + pathRequest._zonePathType + " has an error :( - \"" + p.errorLog + "\" - Using fallback path.");
								// A failed street leg restarts as a plain Zones path between the
								// original endpoints, and any legs already collected are
								// discarded.
								pathRequest._zonePathType = IPathfindingService.PathRequestData.ZonePathType.ForceDefault;
								pathRequest.additionalStartpath = null;
								RequestPath(pathRequest._originalOrigin, pathRequest._originalDestination, pathRequest, GraphsToConsider.Zones);
								pathRequests.Remove(p.pathID);
							}
							else
							{
								// Each successful leg is post-processed and appended to
								// additionalStartpath, and the next leg starts from this leg's
								// last point. For example, legs of 5 and 8 points build a 13-point
								// prefix before the final leg is added.
								seekers[(int)pathRequest.seekerType].PostProcess(p);
								if (pathRequest.additionalStartpath != null)
								{
									Vector3[] concatPath = new Vector3[pathRequest.additionalStartpath.Length + p.vectorPath.Count];
									System.Array.Copy(pathRequest.additionalStartpath, concatPath, pathRequest.additionalStartpath.Length);
									System.Array.Copy(p.vectorPath.ToArray(), 0, concatPath, pathRequest.additionalStartpath.Length, p.vectorPath.Count);
									pathRequest.additionalStartpath = concatPath;
								}
								else
								{
									pathRequest.additionalStartpath = p.vectorPath.ToArray();
								}
								RequestPath(p.vectorPath[p.vectorPath.Count - 1], pathRequest._originalDestination, pathRequest, GraphsToConsider.Zones);
								pathRequests.Remove(p.pathID);
							}
						}
						else
						{
							// The request component is removed even when the path failed, so a
							// failed path leaves the PathComponent unchanged.
							globalEcsWorld.DelRequestPathComponent(entity);
							if (p.error == false)
							{
								seekers[(int)pathRequest.seekerType].PostProcess(p);
								if (pathRequest.seekerType == IPathfindingService.PathRequestData.SeekerType.Expedition)
								{
									// Remove duplicates created when creating multiple subpaths.
									for (int i = 0; i < p.vectorPath.Count - 1; i++)
									{
										if (p.vectorPath[i] == p.vectorPath[i + 1])
										{
											p.vectorPath.RemoveAt(i);
											i--;
										}
									}
								}

								ref PathComponent pathComponent = ref globalEcsWorld.GetPathComponent(entity);
								if (pathComponent.nodes == null)
								{
									pathComponent.nodes = new List<Vector3>();
									pathComponent.snapToTerrain = new List<bool>();
								}
								Vector3[] existingRemainingPath = null;
								// lastEndPathLength is the length of the end path appended last
								// time. Any part of it the entity has already walked is kept in
								// reverse order. With 10 nodes, an end length of 3 and
								// currentNodeIndex 8, one end node has been passed, so nodes[7] is
								// kept; at index 9 the kept nodes are nodes[8] then nodes[7]. At
								// index 7 or lower nothing is kept.
								if (pathComponent.lastEndPathLength > 0)
								{
									PathfinderComponent pathfinderComponent = globalEcsWorld.GetPathfinderComponent(entity);
									int remainingStepsCount = pathComponent.lastEndPathLength - (pathComponent.nodes.Count - pathfinderComponent.currentNodeIndex);
									if (remainingStepsCount > 0)
									{
										int amountToSkip = pathComponent.lastEndPathLength - remainingStepsCount;
										existingRemainingPath = new Vector3[remainingStepsCount];
										for (int i = 0, c = remainingStepsCount; i < c; i++)
										{
											existingRemainingPath[i] = pathComponent.nodes[pathComponent.nodes.Count - 1 - amountToSkip - i];
										}
									}
								}
								// nodes and snapToTerrain are parallel lists, so every append
								// below adds one flag per node.
								pathComponent.nodes.Clear();
								pathComponent.snapToTerrain.Clear();
								if (existingRemainingPath != null)
								{
									pathComponent.nodes.AddRange(existingRemainingPath);
									for (int i = 0, c = existingRemainingPath.Length; i < c; i++)
									{
										pathComponent.snapToTerrain.Add(false);
									}
								}
								if (pathRequest.additionalStartpath != null)
								{
									pathComponent.nodes.AddRange(pathRequest.additionalStartpath);
									for (int i = 0, c = pathRequest.additionalStartpath.Length; i < c; i++)
									{
										pathComponent.snapToTerrain.Add(false);
									}
								}
								pathComponent.nodes.AddRange(p.vectorPath);
								// A point is not snapped when its nearest node is a node-link node
								// or lies outside the InterArea graph, and the point right after
								// such a point is not snapped either. For example, [link, inter,
								// inter] gives false, false, true.
								bool lastNodeNeverSnapToTerrain = false;
								for (int i = 0, c = p.vectorPath.Count; i < c; i++)
								{
									UnityEngine.Vector3 pathPosition = p.vectorPath[i];
									NNInfo nnInfo = AstarPath.active.GetNearest(pathPosition);

									if (nnInfo.node != null && NodeLink2.GetNodeLink(nnInfo.node) != null || nnInfo.node.Graph != graphInterArea) // This is a super hack to avoid the ugly buildings under the navgraph in the complex zone.
									{
										pathComponent.snapToTerrain.Add(false);
										lastNodeNeverSnapToTerrain = true;
									}
									else
									{
										if (lastNodeNeverSnapToTerrain == true)
										{
											pathComponent.snapToTerrain.Add(false);
											lastNodeNeverSnapToTerrain = false;
										}
										else
										{
											pathComponent.snapToTerrain.Add(true);
											lastNodeNeverSnapToTerrain = false;
										}
									}
								}
								if (pathRequest.additionalEndPath != null)
								{
									pathComponent.nodes.AddRange(pathRequest.additionalEndPath);
									for (int i = 0, c = pathRequest.additionalEndPath.Length; i < c; i++)
									{
										pathComponent.snapToTerrain.Add(false);
									}
									// Remembered so the next result can find this end path at the
									// tail of nodes.
									pathComponent.lastEndPathLength = pathRequest.additionalEndPath.Length;
								}
								else
								{
									pathComponent.lastEndPathLength = 0;
								}
								// Adds the ready marker once, and flags the path component as
								// changed so other systems notice the new nodes.
								if (!globalEcsWorld.HasOnPathReadyComponent(entity))
								{
									globalEcsWorld.AddOnPathReadyComponent(entity);
								}
								globalEcsWorld.MarkDirtyPathComponent(entity);
							}
						}
					}
				}
				// Reached after a result is applied, after an invalid entity or world, and after a
				// failed final path; retried results skip this through continue.
				pathRequests.Remove(p.pathID);
			}
		}

		/// <summary>
		/// Only queues the result, so entity data is never touched from inside the pathfinding
		/// callback.
		/// </summary>
		private void OnPathComplete(Path p)
		{
			calculatedPaths.Enqueue(p);
		}
		#endregion

		#region Util
		/// <summary>
		/// Throws before SetupNavMesh has built the table, or for a value that has no entry.
		/// </summary>
		public GraphMask _ToGraphMask(GraphsToConsider graphsToConsider)
		{
			return graphMasks[(int)graphsToConsider];
		}

		private void DestroyNodeLinkGO(int connectionID)
		{
			if (navGraphNodeLinks.TryGetValue(connectionID, out NodeLink2 nodeLink2))
			{
				// Checks for the link or its object having been destroyed already, such as at
				// scene teardown, before calling Destroy.
				if ((nodeLink2 != null) && (nodeLink2.gameObject != null))
				{
					UnityEngine.Object.Destroy(nodeLink2.gameObject);
				}
				navGraphNodeLinks.Remove(connectionID);
			}
		}

		/// <summary>
		/// Leaves the dictionary entry in place; callers remove it themselves.
		/// </summary>
		private void DestroyNavGraphCutGO(int cutID)
		{
			if (navGraphCuts.TryGetValue(cutID, out GraphCut graphCut))
			{
				UnityEngine.Object.Destroy(graphCut.gameObject);
			}
		}

		private void CreateNodeLinkGO(int id, Vector3 start, Vector3 end, GraphsToConsider graphsToConsider, bool oneWay, float costFactor)
		{
			// Applies pending cuts and work items first so the link attaches to the current nodes.
			astar.navmeshUpdates.ForceUpdate();
			astar.FlushWorkItems();
			GameObject nodeLinkGO = new GameObject("GraphConnection");
			nodeLinkGO.transform.position = start;
			GameObject nodeLinkEndGO = new GameObject("NodeLink End");
			nodeLinkEndGO.transform.SetParent(nodeLinkGO.transform);
			nodeLinkEndGO.transform.position = end;
			NodeLink2 nodeLink2 = nodeLinkGO.AddComponent<NodeLink2>();
			nodeLink2.costFactor = costFactor;
			nodeLink2.end = nodeLinkEndGO.transform;
			nodeLink2.oneWay = oneWay;
			nodeLink2.graphsToAffect = graphMasks[(int)graphsToConsider];
			// Turning the object off and on makes the link register with the graphs.
			nodeLinkGO.SetActive(false);
			nodeLinkGO.SetActive(true);
			navGraphNodeLinks.Add(id, nodeLink2);
			// Connects the link once the pathfinding system processes work items, after any graph
			// changes queued before it.
			AstarPath.active.AddWorkItem(new AstarWorkItem(delegate (IWorkItemContext _)
			{
				nodeLink2.OnGraphsPostUpdate();
			}));
		}

		/// <summary>
		/// Same as CreateNodeLinkGO, except the start and end can attach to different graphs
		/// through separate masks.
		/// </summary>
		private void CreateCrossGraphNodeLinkGO(int id, Vector3 start, Vector3 end, GraphMask startGraph, GraphMask endGraph, bool oneWay, float costFactor)
		{
			astar.navmeshUpdates.ForceUpdate();
			astar.FlushWorkItems();
			GameObject nodeLinkGO = new GameObject("GraphConnection");
			nodeLinkGO.transform.position = start;
			GameObject nodeLinkEndGO = new GameObject("NodeLink End");
			nodeLinkEndGO.transform.SetParent(nodeLinkGO.transform);
			nodeLinkEndGO.transform.position = end;
			NodeLink2Custom nodeLink2 = nodeLinkGO.AddComponent<NodeLink2Custom>();
			nodeLink2.costFactor = costFactor;
			nodeLink2.end = nodeLinkEndGO.transform;
			nodeLink2.oneWay = oneWay;
			nodeLink2.graphsToAffect = startGraph;
			nodeLink2.endGraphsToAffect = endGraph;

			nodeLinkGO.SetActive(false);
			nodeLinkGO.SetActive(true);
			navGraphNodeLinks.Add(id, nodeLink2);
			AstarPath.active.AddWorkItem(new AstarWorkItem(delegate (IWorkItemContext _)
			{
				nodeLink2.OnGraphsPostUpdate();
			}));
		}

		/// <summary>
		/// Reassigns each seeker's mask from the table; call after any change to the Zones,
		/// Expeditions or InterArea entries.
		/// </summary>
		private void UpdateSeekerGraphMasks()
		{
			seekers[(int)IPathfindingService.PathRequestData.SeekerType.Settler].graphMask = _ToGraphMask(GraphsToConsider.Zones);
			seekers[(int)IPathfindingService.PathRequestData.SeekerType.Expedition].graphMask = _ToGraphMask(GraphsToConsider.Expeditions);
			seekers[(int)IPathfindingService.PathRequestData.SeekerType.Unit].graphMask = _ToGraphMask(GraphsToConsider.InterArea);
		}
		#endregion
		/// <summary>
		/// Links a cut ID to the GameObject that holds its navmesh cut, so removal can destroy it.
		/// </summary>
		private class GraphCut
		{
			public int id;
			public GameObject gameObject;
			public GraphCut(int id, GameObject gameObject)
			{
				this.id = id;
				this.gameObject = gameObject;
			}
		}
	}
}
