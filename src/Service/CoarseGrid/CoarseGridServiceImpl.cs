/*
 * Keeps square quadtree grids over the ground plane (world x and z) and answers spatial lookups
 * for ECS entities stored in them. Setup builds each grid's flat node array from the caller's
 * setups plus two global grids appended last. Callers pick a grid with SetGridFAST, then add or
 * remove entities by leaf cell, and each add is also copied up through the parents to the root.
 * Queries read a grid by ID, scan the leaf cell under the origin first, then the cells covering
 * the query's bounding square, and use the shared temp_alreadyChecked set so each entity is tested
 * once per call. Stored entries keep transform pointers, which are refreshed after a save is
 * loaded and whenever a world's TransformComponent storage changes size.
 */
using Components;
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.Grid;
using Service.Terrain;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;
using static Components.LockedEntityComponent;
using Utils.Physics;

namespace Service.CoarseGrid
{

	/// <summary>
	/// The _FAST methods and every query use instance state (gridDataFAST and temp_alreadyChecked),
	/// so calls on one instance must not overlap.
	/// </summary>
	public class CoarseGridServiceImpl : ICoarseGridService
	{
		[InjectService] private IDataService dataService;
		[InjectService] private ITerrainService terrainService;
		[InjectService] private IEntityManagerService entityMangerService;
		[InjectService] private IAssetService assetService;
		[InjectService] private IGridService gridService;

		/// <summary>
		/// Persistent state fetched from the data service: per-grid data, the indices and count of
		/// the global grids, and the global grid table. It is replaced on new session and on save
		/// load.
		/// </summary>
		ServiceData serviceData;
		/// <summary>
		/// Copy of one GridData struct taken by SetGridFAST. Its nodes array reference is shared
		/// with serviceData.gridData, while its scalar fields are a snapshot from that call.
		/// </summary>
		GridData gridDataFAST;

		/// <summary>
		/// Entity IDs already tested in the current query, cleared at the start of each query. An
		/// entity can sit in several leaf cells and be met again in the ring scan after the origin
		/// cell; this set makes each one count once.
		/// </summary>
		HashSet<int> temp_alreadyChecked = new HashSet<int>();

		public ServiceData __ServiceData => serviceData;

		/// <summary>
		/// Index of the unfiltered global grid in serviceData.gridData, written by AddGlobalGrids
		/// during Setup.
		/// </summary>
		public int GlobalGridIDAll
		{
			get => serviceData.globalGridAll;
		}
		/// <summary>
		/// Index of the audio global grid, which AddGlobalGrids places directly after the
		/// unfiltered one.
		/// </summary>
		public int GlobalGridIDAudio
		{
			get => serviceData.globalGridAudio;
		}

		/// <summary>
		/// Nothing is prepared here; the yield only makes the method complete asynchronously.
		/// </summary>
		public async Task InitializeAsync()
		{
			await Task.Yield();
		}

		public void OnExitSession()
		{
		}

		/// <summary>
		/// Setup writes its grids into the data fetched here, so Setup has to run after this call.
		/// </summary>
		public void OnNewSession()
		{
			serviceData = dataService.Get<ServiceData>(true);
		}

		/// <summary>
		/// Grids come from saved data here, so the transform pointers of their entries are
		/// refreshed and world listeners are registered.
		/// </summary>
		public async Task OnSaveGameLoaded()
		{
			serviceData = dataService.Get<ServiceData>();
			RefreshGridTransformPtrs();

			await Task.Yield();
		}

		public void OnQuit()
		{
		}

		/// <summary>
		/// Appends two whole-terrain grids to the caller's list and records where they land. With n
		/// caller grids, the unfiltered grid gets ID n and the audio grid gets n + 1. Both use 32
		/// cells per axis, are centered on (0,0), and take the terrain's x size as their side on
		/// both axes.
		/// </summary>
		private void AddGlobalGrids(List<GridSetupData> gridSetupData)
		{
			var world = entityMangerService.GetInterWorld();
			var terrainSize = this.terrainService.GetTerrainSize();
			GridSetupData globalSetupDataAll = default;
			globalSetupDataAll.cellCountPerAxis = GridSetupData.CellCountPerAxis._32;
			globalSetupDataAll.gridOrigin = new GridSetupData.Origin(0.0f, 0.0f);
			// The cast truncates, so a fractional terrain width is rounded down to whole units.
			globalSetupDataAll.gridSize = (int)terrainSize.x;
			// Left as default; only the audio grid below gets a built query.
			globalSetupDataAll.entityQuery = default;
			globalSetupDataAll.isGlobalGrid = true;

			// Read before Add, so the stored value is exactly the index this grid gets in the
			// list.
			this.serviceData.globalGridAll = gridSetupData.Count;
			// This count is only ever increased here. Setup sizes globalGridData from it, and
			// RefreshGridTransformPtrs uses it to find where the global grids start.
			this.serviceData.globalGridAmount++;
			gridSetupData.Add(globalSetupDataAll);

			GridSetupData globalSetupDataAudio = default;
			globalSetupDataAudio.cellCountPerAxis = GridSetupData.CellCountPerAxis._32;
			globalSetupDataAudio.gridOrigin = new GridSetupData.Origin(0.0f, 0.0f);
			globalSetupDataAudio.gridSize = (int)terrainSize.x;
			// The audio query requires both components, then keeps only entities for which the
			// filter returns true: those with an ambient or a vehicle audio component.
			var queryCreator = new CoarseQueryBuilder(world);
			queryCreator = queryCreator.IncComponent<CoarseGridComponent>();
			queryCreator = queryCreator.IncComponent<TransformComponent>();
			queryCreator = queryCreator.SetFunctionFilter((_, entity, _) =>
			{
				if (MWAGlobal.HasAudioAmbientComponent(entity))
				{
					return true;
				}
				if (MWAGlobal.HasAudioVehicleComponent(entity))
				{
					return true;
				}
				return false;
			});
			globalSetupDataAudio.entityQuery = queryCreator.Finish();
			globalSetupDataAudio.isGlobalGrid = true;

			this.serviceData.globalGridAudio = gridSetupData.Count;
			this.serviceData.globalGridAmount++;
			gridSetupData.Add(globalSetupDataAudio);
		}
		
		/// <summary>
		/// Listener added by RefreshGridTransformPtrs to the worlds of non-global grids. After the
		/// TransformComponent storage changes size, it rebuilds the stored pointers for that
		/// world's grid (grid ID equals the world's array index) and for every global grid. Other
		/// component types are ignored.
		/// </summary>
		private void OnECSWorldComponentSizeChanged(Type componentType, EcsWorld world)
		{
			if (componentType == typeof(Components.TransformComponent))
			{
				RefreshGridTransformPtr(world.WorldArrayIdx);
				for (var i = 0; i < serviceData.globalGridData.Length; i++)
				{
					ref var globalGridData = ref serviceData.globalGridData[i];
					RefreshGridTransformPtr(globalGridData.gridID);
				}
			}
		}

		/// <summary>
		/// Builds GridData for every list entry and returns a map from grid ID to itself, where
		/// grid i's ID is its list index. The two global grids are appended to the caller's list
		/// first. Any earlier serviceData.gridData is replaced.
		/// </summary>
		public int[] Setup(List<GridSetupData> gridSetupData)
		{
			//Append at end, so IDs are not misaligned.
			AddGlobalGrids(gridSetupData);

			serviceData.gridData = new GridData[gridSetupData.Count];

			var globalArrayAdd = 0;
			for (int i = 0, l = gridSetupData.Count; i < l; i++)
			{
				GridSetupData grid = gridSetupData[i];
				serviceData.gridData[i] = default;
				ref GridData activeGrid = ref serviceData.gridData[i];
				// The enum's numeric value is used as the cell count. It must be a power of two so
				// that the halving tree below ends at exactly this many cells per axis.
				activeGrid.cellCountPerAxis = (int)grid.cellCountPerAxis;
				activeGrid.maxCellIndexPerAxis = activeGrid.cellCountPerAxis - 1;
				activeGrid.gridID = i;
				activeGrid.gridWorldOrigin = new Vector2(grid.gridOrigin.x, grid.gridOrigin.y);
				activeGrid.gridWorldSize = grid.gridSize;

				// Example with size 1024 and 32 cells at origin (0,0): cellSize 32 and
				// halfCellSize 16. worldToGridOffset is (512,512), so world x −512 maps to column
				// 0. gridToWorldOffset is (−496,−496), which is the center of the first cell.
				activeGrid.cellSize = (float)activeGrid.gridWorldSize / activeGrid.cellCountPerAxis;
				activeGrid.halfCellSize = activeGrid.cellSize * 0.5f;
				// The grid is centered on gridOrigin; adding this offset moves its lower-left
				// corner to 0 on both axes.
				activeGrid.worldToGridOffset = new Vector2(-activeGrid.gridWorldOrigin.x + activeGrid.gridWorldSize * 0.5f, -activeGrid.gridWorldOrigin.y + activeGrid.gridWorldSize * 0.5f);
				activeGrid.gridToWorldOffset = new Vector2(activeGrid.gridWorldOrigin.x - activeGrid.gridWorldSize * 0.5f + activeGrid.halfCellSize, activeGrid.gridWorldOrigin.y - activeGrid.gridWorldSize * 0.5f + activeGrid.halfCellSize);

				// Global grids sit at the end of the list, so globalArrayAdd counts them in order,
				// and the table is allocated when the first one is met. Each entry pairs the grid
				// ID with that grid's entity query.
				if (grid.isGlobalGrid)
				{
					if (globalArrayAdd == 0)
					{
						serviceData.globalGridData = new GlobalGridData[serviceData.globalGridAmount];
					}
					serviceData.globalGridData[globalArrayAdd] = new GlobalGridData(i, grid.entityQuery);
					globalArrayAdd++;
				}

				//calc node and cell count
				int numNodes = 0;
				// Adds the node count of every level, 1 + 4 + 16 + ... + count². For 32 cells per
				// axis that is 1+4+16+64+256+1024 = 1365.
				for (int j = 1; j <= activeGrid.cellCountPerAxis; j *= 2)
				{
					numNodes += j * j;
				}

				GridData.Node[] nodes = new GridData.Node[numNodes];

				Vector2 offset;

				//create all the nodes
				GridData.Node node = default;
				// A parent index of −1 ends the upward walks in AddEntity_FAST and
				// RemoveEntity_FAST. The root covers the whole grid: it is centered on the origin
				// with a half-size of half the grid size. It reserves room for 128 entries, while
				// children start with 16.
				node.parentNodeIndex = -1;
				node.entities = new GrowableStructArray<GridData.GridEntity>(128);

				node.rect = new AARect(activeGrid.gridWorldOrigin.x, activeGrid.gridWorldOrigin.y, activeGrid.gridWorldSize * 0.5f, activeGrid.gridWorldSize * 0.5f);

				nodes[0] = node;

				// Levels are stored one after another, each level row-major with row 0 at the top
				// (highest z). Parents of a level are contiguous and come before the next level,
				// so currentOffset walks them in index order. For a level of n×n parents,
				// arrayOffset is where the next level starts.
				var numSubGrids = 1;
				var currentOffset = 0;
				for (; numSubGrids < activeGrid.cellCountPerAxis; numSubGrids *= 2)
				{
					var indexOffset = currentOffset;
					var gridsPerAxis = numSubGrids * numSubGrids;
					var arrayOffset = gridsPerAxis + indexOffset;
					for (int j = 0; j < gridsPerAxis; j++)
					{
						var localIndex = j;
						var childCount = numSubGrids * 2;
						var gridY = localIndex / numSubGrids;

						// A parent at column gx, row gy of an n-wide level puts its top-left child
						// at column 2gx, row 2gy of the 2n-wide level: 2·local + gy·2n = 4n·gy +
						// 2gx. Example with n = 2 and the next level starting at 5: parents 1..4
						// get top-left children 5, 7, 13 and 15.
						var nodeIndex = arrayOffset + 2 * localIndex + gridY * childCount;
						ref var parentNode = ref nodes[currentOffset];
						parentNode.childNodeIndices = new int[]
						{
							nodeIndex, //TopLeft
							nodeIndex + 1, //TopRight
							nodeIndex + numSubGrids * 2, //BottomLeft
							nodeIndex + numSubGrids * 2 + 1 //BottomRight
						};

						// Each child's half-size is half its parent's. Its center moves by that
						// amount left or right on x, and up (+) or down (−) on the rect's y, which
						// holds world z.
						var parentBoundarySize = new Vector2(parentNode.rect.halfSize.x * 0.5f, parentNode.rect.halfSize.y * 0.5f);
						GridData.Node childNode_01_TopLeft = default;
						childNode_01_TopLeft.parentNodeIndex = currentOffset;
						childNode_01_TopLeft.entities = new GrowableStructArray<GridData.GridEntity>(16);
						offset = new Vector2(parentNode.rect.center.x - parentBoundarySize.x, parentNode.rect.center.y + parentBoundarySize.y);
						childNode_01_TopLeft.rect = new AARect(offset.x, offset.y, parentBoundarySize.x, parentBoundarySize.y);
						nodes[nodeIndex] = childNode_01_TopLeft;

						GridData.Node childNode_02_TopRight = default;
						childNode_02_TopRight.parentNodeIndex = currentOffset;
						childNode_02_TopRight.entities = new GrowableStructArray<GridData.GridEntity>(16);
						offset = new Vector2(parentNode.rect.center.x + parentBoundarySize.x, parentNode.rect.center.y + parentBoundarySize.y);
						childNode_02_TopRight.rect = new AARect(offset.x, offset.y, parentBoundarySize.x, parentBoundarySize.y);
						nodes[nodeIndex + 1] = childNode_02_TopRight;

						GridData.Node childNode_03_BotLeft = default;
						childNode_03_BotLeft.parentNodeIndex = currentOffset;
						childNode_03_BotLeft.entities = new GrowableStructArray<GridData.GridEntity>(16);
						offset = new Vector2(parentNode.rect.center.x - parentBoundarySize.x, parentNode.rect.center.y - parentBoundarySize.y);
						childNode_03_BotLeft.rect = new AARect(offset.x, offset.y, parentBoundarySize.x, parentBoundarySize.y);
						nodes[nodeIndex + numSubGrids * 2] = childNode_03_BotLeft;

						GridData.Node childNode_04_BotRight = default;
						childNode_04_BotRight.parentNodeIndex = currentOffset;
						childNode_04_BotRight.entities = new GrowableStructArray<GridData.GridEntity>(16);
						offset = new Vector2(parentNode.rect.center.x + parentBoundarySize.x, parentNode.rect.center.y - parentBoundarySize.y);
						childNode_04_BotRight.rect = new AARect(offset.x, offset.y, parentBoundarySize.x, parentBoundarySize.y);
						nodes[nodeIndex + numSubGrids * 2 + 1] = childNode_04_BotRight;
						currentOffset++;
					}
				}

				// After the last level, currentOffset equals the number of non-leaf nodes. Leaf
				// cell (x, y) therefore lives at offsetToLowestGrid + y·cellCountPerAxis + x. For
				// 32 cells that offset is 341, and the leaves fill indices 341..1364.
				activeGrid.offsetToLowestGrid = currentOffset;
				activeGrid.nodes = nodes;
			}

			// Grid IDs are list indices, so the returned map is the identity [0, 1, ..., count−1].
			var gridToEntityArray = new int[serviceData.gridData.Length];
			for (var i = 0; i < serviceData.gridData.Length; i++)
			{
				gridToEntityArray[i] = i;
			}

			return gridToEntityArray;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public GridData GetGridData(int gridID)
		{
			return serviceData.gridData[gridID];
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public GridPos WorldToGrid(int gridID, Vector3 worldPos)
		{
			var gridData = GetGridData(gridID);
			return WorldToGrid(gridData, worldPos);
		}

		/// <summary>
		/// The column grows with world x, and the row grows as world z falls, so row 0 is at the
		/// top, matching the node layout. Both values are clamped, so outside positions map to the
		/// nearest edge cell. Example on a 1024 grid with 32 cells at origin 0, world (100, _,
		/// 100): x = floor(612/32) = 19 and y = 31 − floor(612/32) = 12.
		/// </summary>
		private GridPos WorldToGrid(GridData gridData, Vector3 worldPos)
		{
			GridPos gridPos;
			// The int cast truncates toward zero, so a point less than one cell below the lower
			// edge already gives 0 before clamping.
			gridPos.x = Math.Clamp((int)((worldPos.x + gridData.worldToGridOffset.x) / gridData.cellSize), 0, gridData.maxCellIndexPerAxis);
			gridPos.y = Math.Clamp(gridData.maxCellIndexPerAxis - (int)((worldPos.z + gridData.worldToGridOffset.y) / gridData.cellSize), 0, gridData.maxCellIndexPerAxis);
			return gridPos;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public Vector3 GridToWorld(int gridID, int gridX, int gridY)
		{
			var gridData = GetGridData(gridID);
			// Returns the cell center at a fixed height of 100. Using the example above, cell
			// (19,12) gives (112, 100, 112), the center of the 96..128 span on both axes.
			return new Vector3(gridX * gridData.cellSize + gridData.gridToWorldOffset.x, 100.0f, (gridData.maxCellIndexPerAxis - gridY) * gridData.cellSize + gridData.gridToWorldOffset.y);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void SetGridFAST(int gridID)
		{
			gridDataFAST = serviceData.gridData[gridID];
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void AddEntity_FAST(int entity, int gridX, int gridY, ref Components.TransformComponent transform, AARect? rect = null)
		{
			var cellIndex = gridY * gridDataFAST.cellCountPerAxis + gridX;
			GridData.GridEntity entityData = default;
			entityData.entity = entity;
			entityData.SetTransform(ref transform);
			entityData.SetRect(rect);

			// Leaf index uses the same row-major layout as Setup: offsetToLowestGrid plus
			// y·cellCountPerAxis + x.
			var node = gridDataFAST.nodes[gridDataFAST.offsetToLowestGrid + cellIndex];
			node.entities.Add(entityData);

			var parentIndex = node.parentNodeIndex;
			// Stops at the first ancestor that already holds an equal entry, which happens when
			// the entity was added to another cell under that ancestor; that earlier add already
			// filled every level above. So the root holds every entity in the grid, which the
			// queries' empty check depends on.
			while (parentIndex >= 0)
			{
				var parentNode = gridDataFAST.nodes[parentIndex];
				if (parentNode.entities.ContainsByEqual(entityData))
					break;
				parentNode.entities.Add(entityData);
				parentIndex = parentNode.parentNodeIndex;
			}

			// Every add and every remove ends with this request to the entity manager.
			entityMangerService.RequestUnlock(LockType.Rendering);
		}

		/// <summary>
		/// Removes from the leaf and from every ancestor up to the root, with no early stop. The
		/// probe sets only the entity ID, so removal relies on RemoveByEqual matching stored
		/// entries by that ID.
		/// </summary>
		public void RemoveEntity_FAST(int entity, int gridX, int gridY)
		{
			var cellIndex = gridY * gridDataFAST.cellCountPerAxis + gridX;
			GridData.GridEntity entityData = default;
			entityData.entity = entity;

			var node = gridDataFAST.nodes[gridDataFAST.offsetToLowestGrid + cellIndex];
			node.entities.RemoveByEqual(entityData);

			var parentIndex = node.parentNodeIndex;
			while (parentIndex >= 0)
			{
				var parentNode = gridDataFAST.nodes[parentIndex];
				parentNode.entities.RemoveByEqual(entityData);
				parentIndex = parentNode.parentNodeIndex;
			}

			entityMangerService.RequestUnlock(LockType.Rendering);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public GridPos WorldToGrid_FAST(Vector3 worldPos, int entity = 0)
		{
			GridPos gridPos;
			gridPos.x = (int)((worldPos.x + gridDataFAST.worldToGridOffset.x) / gridDataFAST.cellSize);
			gridPos.y = gridDataFAST.maxCellIndexPerAxis - (int)((worldPos.z + gridDataFAST.worldToGridOffset.y) / gridDataFAST.cellSize);
			if (gridPos.x < 0 || gridPos.x > gridDataFAST.maxCellIndexPerAxis || gridPos.y < 0 || gridPos.y > gridDataFAST.maxCellIndexPerAxis)
			{
				// The message includes grid ID, the unclamped cell and the world position, which
				// is enough to find where a stray entity came from.
				Debug.LogWarning($"Entity out of bounds! Grid:{gridDataFAST.gridID} MaxCellPerAxis:{gridDataFAST.maxCellIndexPerAxis} GridPos:{gridPos.x}|{gridPos.y} EntityInfo:{(entity == 0 ? "NONE" : DebugHelper.instance.GetDebugInfoString(entity, false))}! Clamping the values! WorldPos:[{worldPos}");
				gridPos.x = Math.Clamp(gridPos.x, 0, gridDataFAST.maxCellIndexPerAxis);
				gridPos.y = Math.Clamp(gridPos.y, 0, gridDataFAST.maxCellIndexPerAxis);
			}

			return gridPos;
		}

		/// <summary>
		/// Cell center from the SetGridFAST grid, computed with the same formula and fixed height
		/// as GridToWorld.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public Vector3 GridToWorld_FAST(int gridID, int gridX, int gridY)
		{
			return new Vector3(gridX * gridDataFAST.cellSize + gridDataFAST.gridToWorldOffset.x, 100.0f, (gridDataFAST.maxCellIndexPerAxis - gridY) * gridDataFAST.cellSize + gridDataFAST.gridToWorldOffset.y);
		}

		/// <summary>
		/// Returns the first entity in scan order whose footprint touches the circle, skipping
		/// ignoreEntity. Entries with a rect are tested rect against circle; entries without one
		/// are tested by center distance in x–z. entity is written only on success.
		/// </summary>
		public bool GetRandomEntityInRadius(int gridID, Vector3 origin, float radius, ref int entity, int ignoreEntity = 0)
		{
			var gridData = GetGridData(gridID);

			temp_alreadyChecked.Clear();

			// Every add reaches the root, so an empty root means the whole grid is empty and the
			// search can stop at once.
			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var pos = WorldToGrid(gridID, origin);

			// The origin's own cell is scanned first, so a hit there ends the search without
			// touching any neighbor cell.
			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			var radiusSqr = radius * radius;
			var queryCircle = new Circle(origin.x, origin.z, radius);
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				// The ID is recorded before the ignore test, so the ignored entity is also skipped
				// in every later cell.
				temp_alreadyChecked.Add(queryEntity.entity);
				if (queryEntity.entity == ignoreEntity)
					continue;
				bool intersects = false;
				if (queryEntity.rect.HasValue)
				{
					intersects = Intersection.Intersect(queryCircle, queryEntity.rect.Value);
				}
				else
				{
					var entityPosition = queryEntity.transformPtr.Get()._position;
					var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
					intersects = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y <= radiusSqr;
				}
				if (intersects)
				{
					entity = queryEntity.entity;
					return true;
				}
			}
			//check in radius
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-radius, 0, -radius));
			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}

			var maxGrid = WorldToGrid(gridData, origin + new Vector3(radius, 0, radius));
			//clamp
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			// Example with 32-unit cells, offset 512, origin z 100 and radius 40: minGrid.y = 31 −
			// floor(572/32) = 14 and maxGrid.y = 31 − floor(652/32) = 11, so rows 11..14 are
			// visited.
			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					// The origin cell was already fully scanned above.
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];
					if (node.entities.Count == 0)
						continue;
					// Cells of the bounding square whose rect misses the circle, typically the
					// corners, are skipped before any entry is read.
					if (!Intersection.Intersect(queryCircle, node.rect))
						continue;
					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];
						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;
						temp_alreadyChecked.Add(queryEntity.entity);
						if (queryEntity.entity == ignoreEntity)
							continue;
						bool intersects = false;
						if (queryEntity.rect.HasValue)
						{
							intersects = Intersection.Intersect(queryCircle, queryEntity.rect.Value);
						}
						else
						{
							var entityPosition = queryEntity.transformPtr.Get()._position;
							var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
							intersects = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y <= radiusSqr;
						}
						if (intersects)
						{
							entity = queryEntity.entity; 
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Box version of the random search. The box is centered on the origin's x–z, with Size as
		/// full widths. Rect entries must overlap the box, and point entries must have their center
		/// inside it. entity is set to 0 first, so 0 comes back on failure.
		/// </summary>
		public bool GetRandomEntityInBox(int gridID, Vector3 origin, Vector2 Size, out int entity, int ignoreEntity = 0)
		{
			var gridData = GetGridData(gridID);
			entity = 0;

			temp_alreadyChecked.Clear();

			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var halfSizeX = Size.x * 0.5f;
			var halfSizeY = Size.y * 0.5f;

			// AARect takes a center and half-sizes, hence the halving above; world z goes into the
			// rect's y.
			var queryRect = new AARect(origin.x, origin.z, halfSizeX, halfSizeY);

			var pos = WorldToGrid(gridID, origin);

			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				temp_alreadyChecked.Add(queryEntity.entity);
				if (queryEntity.entity == ignoreEntity)
					continue;
				var entityPosition = queryEntity.transformPtr.Get()._position;
				bool intersects = false;
				if (queryEntity.rect.HasValue)
				{
					intersects = Intersection.Intersect(queryEntity.rect.Value, queryRect);
				}
				else
				{
					intersects = Intersection.PointInside(new Vector2(entityPosition.x, entityPosition.z), queryRect);
				}
				if (intersects)
				{
					entity = queryEntity.entity;
					return true;
				}
			}
			//check in radius
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-Size.x, 0, -Size.y));
			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}

			var maxGrid = WorldToGrid(gridData, origin + new Vector3(Size.x, 0, Size.y));
			//clamp
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];
					if (node.entities.Count == 0)
						continue;
					if (!Intersection.Intersect(queryRect, node.rect))
						continue;
					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];
						// Here the ignored entity is skipped before it is recorded, unlike in the
						// origin cell. Either way it can never be returned.
						if(queryEntity.entity == ignoreEntity)
							continue;
						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;
						temp_alreadyChecked.Add(queryEntity.entity);
						var entityPosition = queryEntity.transformPtr.Get()._position;
						bool intersects = false;
						if (queryEntity.rect.HasValue)
						{
							intersects = Intersection.Intersect(queryEntity.rect.Value, queryRect);
						}
						else
						{
							intersects = Intersection.PointInside(new Vector2(entityPosition.x, entityPosition.z), queryRect);
						}
						if (intersects)
						{
							entity = queryEntity.entity;
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Picks the entry whose center is nearest to origin in x–z. It is accepted only if that
		/// center lies within radius or, for a rect entry, its rect touches the circle. Candidates
		/// are ranked by center alone, so a rect entity whose center is beyond radius can still be
		/// returned. A candidate within acceptableRadius stops the scan of the current cell early.
		/// </summary>
		public bool GetNearestEntityInRadius(int gridID, Vector3 origin, float radius, ref int entity, float acceptableRadius = 2.0f, int ignoreEntity = 0)
		{
			temp_alreadyChecked.Clear();

			var gridData = GetGridData(gridID);
			var world = EcsWorld.worlds[gridID];

			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var pos = WorldToGrid(gridID, origin);

			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			// nearestGridDistSqr limits how far in cells the ring scan may still look. A hit in
			// the origin cell sets it to 1, so afterwards only the eight surrounding cells can be
			// scanned.
			var minSqrDist = float.MaxValue;
			GridData.GridEntity entityResult = default;
			var acceptableRadiusSqr = acceptableRadius * acceptableRadius;
			var nearestGridDistSqr = float.MaxValue;
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				temp_alreadyChecked.Add(queryEntity.entity);

				if (queryEntity.entity == ignoreEntity)
					continue;

				var entityPosition = queryEntity.transformPtr.Get()._position;
				var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
				var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
				// <= lets a later entry at equal distance replace an earlier one.
				if (sqrDist <= minSqrDist)
				{
					entityResult = queryEntity;
					minSqrDist = sqrDist;
					nearestGridDistSqr = 1.0f;
					// break leaves only this cell's entry loop. The ring scan still runs, but it
					// can replace the result only with an entry at least as near.
					if (minSqrDist <= acceptableRadiusSqr)
					{
						break;
					}
				}
			}

			var querryCircle = new Circle(origin.x, origin.z, radius);
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-radius, 0, -radius));
			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}

			var maxGrid = WorldToGrid(gridData, origin + new Vector3(radius, 0, radius));
			//clamp
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];

					// Cell distance is the larger of the squared column and row differences.
					// Example: origin cell (10,10) with the best so far found in (11,10) gives
					// nearestGridDistSqr 1. Cell (12,10) then gives 4 > 1 and is skipped, while
					// (11,9) gives 1 and is scanned.
					var deltaX = pos.x - x;
					deltaX = deltaX * deltaX;
					var deltaY = pos.y - y;
					deltaY = deltaY * deltaY;
					var nodeDistSqr = deltaX > deltaY ? deltaX : deltaY;
					if (nodeDistSqr > nearestGridDistSqr)
						continue;

					if (node.entities.Count == 0) continue;
					// Ring distance alone keeps cells outside the circle, so the node rect test
					// still prunes them.
					if (!Intersection.Intersect(querryCircle, node.rect)) continue;

					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];
						if (queryEntity.entity == ignoreEntity)
							continue;

						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;
						temp_alreadyChecked.Add(queryEntity.entity);

						var entityPosition = queryEntity.transformPtr.Get()._position;
						var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
						var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
						if (sqrDist <= minSqrDist)
						{
							entityResult = queryEntity;
							minSqrDist = sqrDist;
							nearestGridDistSqr = nodeDistSqr;
							if (minSqrDist <= acceptableRadiusSqr)
							{
								break;
							}
						}
					}
				}
			}

			// When nothing was found, entityResult is default with no rect and minSqrDist is still
			// float.MaxValue, so this test fails and entity is left untouched.
			bool result = false;
			if (entityResult.rect.HasValue)
			{
				result = Intersection.Intersect(querryCircle, entityResult.rect.Value);
			}
			else
			{
				result = minSqrDist <= (radius * radius);
			}
			if (result)
			{
				entity = entityResult.entity;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Nearest entry by center distance among those that overlap the box (rect entries) or have
		/// their center inside it (point entries). entity starts at −1, and success is detected by
		/// minSqrDist having moved off float.MaxValue. Unlike the radius search, the box test runs
		/// before a candidate is taken, and neighbor cells are filtered only by ring distance and
		/// emptiness, not by their rect.
		/// </summary>
		public bool GetNearestEntityInBox(int gridID, Vector3 origin, Vector2 size, out int entity, int ignoreEntity = 0)
		{
			var gridData = GetGridData(gridID);
			var world = EcsWorld.worlds[gridID];

			temp_alreadyChecked.Clear();
			entity = -1;

			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var halfSizeX = size.x * 0.5f;
			var halfSizeY = size.y * 0.5f;

			var queryRect = new AARect(origin.x, origin.z, halfSizeX, halfSizeY);

			var pos = WorldToGrid(gridID, origin);

			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			var minSqrDist = float.MaxValue;

			var entityResultPos = default(Vector3);
			GridData.GridEntity entityResult = new GridData.GridEntity();

			var nearestGridDistSqr = float.MaxValue;
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (queryEntity.entity == ignoreEntity)
					continue;

				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				temp_alreadyChecked.Add(queryEntity.entity);

				var entityPosition = queryEntity.transformPtr.Get()._position;
				var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
				var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
				// The distance test comes first, so the box test runs only for entries that would
				// be at least as near as the current best.
				if (sqrDist <= minSqrDist)
				{
					bool intersects = false;
					if (queryEntity.rect.HasValue)
					{
						intersects = Intersection.Intersect(queryRect, queryEntity.rect.Value);
					}
					else
					{
						intersects = Intersection.PointInside(new Vector2(entityPosition.x, entityPosition.z), queryRect);
					}
					if (intersects)
					{
						entityResult = queryEntity;
						minSqrDist = sqrDist;
						entityResultPos = entityPosition;
						// A hit in the origin cell limits the ring scan to the eight surrounding
						// cells, as in the radius search.
						nearestGridDistSqr = 1.0f;
					}
				}
			}


			// Same doubled cell range as in GetRandomEntityInBox.
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-size.x, 0, -size.y));
			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}

			var maxGrid = WorldToGrid(gridData, origin + new Vector3(size.x, 0, size.y));
			//clamp
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];

					var deltaX = pos.x - x;
					deltaX = deltaX * deltaX;
					var deltaY = pos.y - y;
					deltaY = deltaY * deltaY;
					var nodeDistSqr = deltaX > deltaY ? deltaX : deltaY;
					if (nodeDistSqr > nearestGridDistSqr)
						continue;

					if (node.entities.Count == 0) continue;

					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];

						if (queryEntity.entity == ignoreEntity)
							continue;

						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;
						temp_alreadyChecked.Add(queryEntity.entity);

						var entityPosition = queryEntity.transformPtr.Get()._position;
						var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
						var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
						if (sqrDist <= minSqrDist)
						{
							bool intersects = false;
							if (queryEntity.rect.HasValue)
							{
								intersects = Intersection.Intersect(queryRect, queryEntity.rect.Value);
							}
							else
							{
								intersects = Intersection.PointInside(new Vector2(entityPosition.x, entityPosition.z), queryRect);
							}
							if (intersects)
							{
								entityResult = queryEntity;
								minSqrDist = sqrDist;
								nearestGridDistSqr = nodeDistSqr;
								entityResultPos = entityPosition;
							}
						}
					}
				}
			}

			if (minSqrDist != float.MaxValue)
			{
				entity = entityResult.entity;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Like GetNearestEntityInRadius, with filtering taken from query. CheckEntity runs only
		/// when query.active is set, the function filter runs only for entries nearer than the
		/// current best, and acceptableRadius comes from the query. On success the result carries
		/// the squared x–z distance and the entity.
		/// </summary>
		public bool QueryNearestEntityInRadius(int gridID, Vector3 origin, float radius, CoarseQuery query, out CoarseQueryResult resultEntity)
		{
			resultEntity = default;
			var gridData = GetGridData(gridID);
			var world = EcsWorld.worlds[gridID];

			temp_alreadyChecked.Clear();

			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var pos = WorldToGrid(gridID, origin);

			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			var minSqrDist = float.MaxValue;
			GridData.GridEntity entityResult = default;
			var acceptableRadiusSqr = query.acceptableRadius * query.acceptableRadius;
			var nearestGridDistSqr = float.MaxValue;
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				temp_alreadyChecked.Add(queryEntity.entity);

				// query.active gates only CheckEntity; the function filter below is applied
				// whenever it is set.
				if (query.active && !query.CheckEntity(world, queryEntity.entity))
					continue;

				var entityPosition = queryEntity.transformPtr.Get()._position;
				var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
				var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
				if (sqrDist <= minSqrDist)
				{
					// The filter runs after the distance test, so it is called only for entries
					// that would replace the result. A rejected entry is still marked as checked
					// and will not be retried from another cell.
					if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
						continue;
					entityResult = queryEntity;
					minSqrDist = sqrDist;
					nearestGridDistSqr = 1.0f;
					if (minSqrDist <= acceptableRadiusSqr)
					{
						break;
					}
				}
			}

			var queryCircle = new Circle(origin.x, origin.z, radius);
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-radius, 0, -radius));
			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}

			var maxGrid = WorldToGrid(gridData, origin + new Vector3(radius, 0, radius));
			//clamp
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					if (y < 0 || x < 0)
					{
						continue;
					}

					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];

					var deltaX = pos.x - x;
					deltaX = deltaX * deltaX;
					var deltaY = pos.y - y;
					deltaY = deltaY * deltaY;
					var nodeDistSqr = deltaX > deltaY ? deltaX : deltaY;
					if (nodeDistSqr > nearestGridDistSqr)
						continue;

					if (node.entities.Count == 0) continue;
					if (!Intersection.Intersect(queryCircle, node.rect)) continue;

					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];
						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;

						temp_alreadyChecked.Add(queryEntity.entity);

						if (query.active && !query.CheckEntity(world, queryEntity.entity))
							continue;

						var entityPosition = queryEntity.transformPtr.Get()._position;
						var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
						var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
						if (sqrDist <= minSqrDist)
						{
							if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
								continue;
							entityResult = queryEntity;
							minSqrDist = sqrDist;
							nearestGridDistSqr = nodeDistSqr;
							if (minSqrDist <= acceptableRadiusSqr)
							{
								break;
							}
						}
					}
				}
			}

			bool result = false;
			// As in GetNearestEntityInRadius, a default entityResult with minSqrDist at
			// float.MaxValue makes this test fail when nothing passed the filters.
			if (entityResult.rect.HasValue)
			{
				result = Intersection.Intersect(queryCircle, entityResult.rect.Value);
			}
			else
			{
				result = minSqrDist <= (radius * radius);
			}
			if (result)
			{
				resultEntity = new CoarseQueryResult(minSqrDist, entityResult.entity);
				return true;
			}
			return false;
		}

		private static CoarseQueryResultComparer _coarseQueryComparer = new CoarseQueryResultComparer();
		/// <summary>
		/// Collects every match through QueryRandomEntitiesInRadius with amount 0, which means no
		/// limit, and then sorts the list with the shared static comparer.
		/// </summary>
		public bool QueryNearestEntitiesInRadius(int gridID, Vector3 origin, float radius, CoarseQuery query, List<CoarseQueryResult> result)
		{
			if (QueryRandomEntitiesInRadius(gridID, origin, radius, 0, query, result))
			{
				result.Sort(_coarseQueryComparer);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first entry in scan order that passes CheckEntity, the footprint test and
		/// the function filter. CheckEntity is applied here regardless of query.active. With
		/// forceRadiusCheck set, rect entries are tested by center distance like point entries. The
		/// result's distance is the squared x–z center distance even for a rect hit, so it can
		/// exceed radius².
		/// </summary>
		public bool QueryRandomEntityInRadius(int gridID, Vector3 origin, float radius, CoarseQuery query, out CoarseQueryResult resultEntity)
		{
			var world = EcsWorld.worlds[gridID];
			resultEntity = default;

			temp_alreadyChecked.Clear();

			var gridData = GetGridData(gridID);

			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var pos = WorldToGrid(gridID, origin);

			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			var radiusSqr = radius * radius;
			var queryCircle = new Circle(origin.x, origin.z, radius);
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				temp_alreadyChecked.Add(queryEntity.entity);

				if (!query.CheckEntity(world, queryEntity.entity))
					continue;
				// A rect entry that misses the circle is dropped; it is not retried by center
				// distance.
				if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
				{
					if (Intersection.Intersect(queryCircle, queryEntity.rect.Value))
					{
						if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
							continue;
						var entityPosition = queryEntity.transformPtr.Get()._position;
						var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
						var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
						resultEntity = new CoarseQueryResult(sqrDist, queryEntity.entity);
						return true;
					}
				}
				else
				{
					var entityPosition = queryEntity.transformPtr.Get()._position;
					var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
					var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
					if (sqrDist <= radiusSqr)
					{
						if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
							continue;
						resultEntity = new CoarseQueryResult(sqrDist, queryEntity.entity);
						return true;
					}
				}
			}

			//check in radius
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-radius, 0, -radius));
			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}

			var maxGrid = WorldToGrid(gridData, origin + new Vector3(radius, 0, radius));
			//clamp
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];
					if (node.entities.Count == 0)
						continue;
					if (!Intersection.Intersect(queryCircle, node.rect))
						continue;
					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];
						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;
						temp_alreadyChecked.Add(queryEntity.entity);
						if (!query.CheckEntity(world, queryEntity.entity))
							continue;

						if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
						{
							var intersects = Intersection.Intersect(queryCircle, queryEntity.rect.Value);
							if (intersects)
							{
								if (intersects)
								{
									if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
										continue;
									var entityPosition = queryEntity.transformPtr.Get()._position;
									var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
									var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
									resultEntity = new CoarseQueryResult(sqrDist, queryEntity.entity);
									return true;
								}
							}
						}
						else
						{
							var entityPosition = queryEntity.transformPtr.Get()._position;
							var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
							var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
							var intersects = sqrDist <= radiusSqr;
							if (intersects)
							{
								if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
									continue;
								resultEntity = new CoarseQueryResult(sqrDist, queryEntity.entity);
								return true;
							}
						};
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Tests one entity directly, without any grid. An outline rect from its
		/// CoarseGridComponent is tested against the circle in x–z. Otherwise the full 3D squared
		/// distance is compared, so height difference counts here, unlike in the grid queries. An
		/// entity that has the component but no outline rect falls through to the distance test.
		/// </summary>
		public bool IsEntityInRadiusExt(int entity, Vector3 pos, float radius, IGlobalEcsWorld world)
		{
			CoarseGridComponent coarseGrid;
			if (world.HasCoarseGridComponent(entity, out coarseGrid))
			{
				if (coarseGrid.outlineRect.HasValue == true)
				{
					return Intersection.Intersect(new Circle(pos.x, pos.z, radius), coarseGrid.outlineRect.Value);
				}
			}

			var entityTransform = world.GetTransformComponent(entity);
			var sqrRadius = radius * radius;
			return Vector3.SqrMagnitude(pos - entityTransform._position) <= sqrRadius;
		}

		/// <summary>
		/// Clears result, then appends up to amount matches in scan order, using the same filters
		/// as QueryRandomEntityInRadius. Returns true if any were found. amount is decremented
		/// before it is compared with 0, so 0 or a negative value never reaches 0 and means no
		/// limit; for example, 0 becomes −1, −2, and so on.
		/// </summary>
		public bool QueryRandomEntitiesInRadius(int gridID, Vector3 origin, float radius, int amount, CoarseQuery query, List<CoarseQueryResult> result)
		{

			var world = EcsWorld.worlds[gridID];
			result.Clear();

			temp_alreadyChecked.Clear();

			var gridData = GetGridData(gridID);

			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var pos = WorldToGrid(gridID, origin);
			var queryCircle = new Circle(origin.x, origin.z, radius);
			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			var radiusSqr = radius * radius;
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				temp_alreadyChecked.Add(queryEntity.entity);

				if (!query.CheckEntity(world, queryEntity.entity))
					continue;

				if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
				{
					// A rect entry that misses the circle is dropped without a center-distance
					// test.
					var intersects = Intersection.Intersect(queryCircle, queryEntity.rect.Value);
					if (intersects)
					{
						if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
							continue;
						var entityPosition = queryEntity.transformPtr.Get()._position;
						var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
						var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
						result.Add(new CoarseQueryResult(sqrDist, queryEntity.entity));
						amount--;
						if (amount == 0)
						{
							return true;
						}
						// This continue skips nothing further; the loop's next entry follows
						// either way.
						continue;
					}
				}
				else
				{
					var entityPosition = queryEntity.transformPtr.Get()._position;
					var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
					var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
					if (sqrDist <= radiusSqr)
					{
						if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
							continue;
						result.Add(new CoarseQueryResult(sqrDist, queryEntity.entity));
						amount--;
						if (amount == 0)
						{
							return true;
						}
					}
				}
			}

			//check in radius
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-radius, 0, -radius));
			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}

			var maxGrid = WorldToGrid(gridData, origin + new Vector3(radius, 0, radius));
			//clamp
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];
					if (node.entities.Count == 0)
						continue;
					if (!Intersection.Intersect(queryCircle, node.rect))
						continue;
					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];
						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;
						temp_alreadyChecked.Add(queryEntity.entity);
						if (!query.CheckEntity(world, queryEntity.entity))
							continue;

						if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
						{
							var intersects = Intersection.Intersect(queryCircle, queryEntity.rect.Value);
							if (intersects)
							{
								if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
									continue;
								var entityPosition = queryEntity.transformPtr.Get()._position;
								var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
								var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
								result.Add(new CoarseQueryResult(sqrDist, queryEntity.entity));
								amount--;
								if (amount == 0)
								{
									return true;
								}
								continue;
							}
						}
						else
						{
							var entityPosition = queryEntity.transformPtr.Get()._position;
							var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
							var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
							if (sqrDist <= radiusSqr)
							{
								if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
									continue;
								result.Add(new CoarseQueryResult(sqrDist, queryEntity.entity));
								amount--;
								if (amount == 0)
								{
									return true;
								}
							}
						}
					}
				}
			}
			return result.Count > 0;
		}

		/// <summary>
		/// Returns the nearest entry by center distance among those that pass the query and overlap
		/// the box. acceptableRadius has no effect here, and a nonzero value only logs a warning.
		/// entity = −1 marks no result.
		/// </summary>
		public bool QueryNearestEntityInBox(int gridID, Vector3 origin, Vector2 size, CoarseQuery query, out CoarseQueryResult resultEntity)
		{
			resultEntity = default;
			temp_alreadyChecked.Clear();

			var gridData = GetGridData(gridID);
			var world = EcsWorld.worlds[gridID];

			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var halfSizeX = size.x * 0.5f;
			var halfSizeY = size.y * 0.5f;
			var queryRect = new AARect(origin.x, origin.z, halfSizeX, halfSizeY);

			var pos = WorldToGrid(gridID, origin);

			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			var minSqrDist = float.MaxValue;
			int entity = -1;
			var entityPos = default(Vector3);
			if (query.acceptableRadius != 0)
			{
				Logger.Warning("Using QueryNearestEntityInBox with unsupported acceptable-radius");
			}
			var nearestGridDistSqr = float.MaxValue;
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				temp_alreadyChecked.Add(queryEntity.entity);

				if (query.active && !query.CheckEntity(world, queryEntity.entity))
					continue;

				var otherEntityPos = queryEntity.transformPtr.Get()._position;
				var dirToEntity = new Vector2(otherEntityPos.x - origin.x, otherEntityPos.z - origin.z);
				var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
				// The origin cell accepts ties (<=), while neighbor cells below require a strictly
				// nearer entry. Among equal distances, the last in the origin cell wins, or else
				// the first found elsewhere.
				if (sqrDist <= minSqrDist)
				{
					bool intersects = false;
					// With forceRadiusCheck set, rect entries are judged by their center point,
					// like point entries.
					if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
					{
						intersects = Intersection.Intersect(queryEntity.rect.Value, queryRect);
					}
					else
					{
						intersects = Intersection.PointInside(new Vector2(otherEntityPos.x, otherEntityPos.z), queryRect);
					}
					if (intersects)
					{
						if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
							continue;
						entity = queryEntity.entity;
						minSqrDist = sqrDist;
						nearestGridDistSqr = 1.0f;
						entityPos = otherEntityPos;
					}
				}
			}

			// Both corners are offset by the full size, as in the other box searches, and are then
			// clamped together.
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-size.x, 0, -size.y));
			var maxGrid = WorldToGrid(gridData, origin + new Vector3(size.x, 0, size.y));

			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];

					var deltaX = pos.x - x;
					deltaX = deltaX * deltaX;
					var deltaY = pos.y - y;
					deltaY = deltaY * deltaY;
					var nodeDistSqr = deltaX > deltaY ? deltaX : deltaY;
					if (nodeDistSqr > nearestGridDistSqr)
						continue;

					if (node.entities.Count == 0) continue;
					if (!Intersection.Intersect(queryRect, node.rect)) continue;
					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];
						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;
						temp_alreadyChecked.Add(queryEntity.entity);

						if (query.active && !query.CheckEntity(world, queryEntity.entity))
							continue;

						var otherEntityPos = queryEntity.transformPtr.Get()._position;
						var dirToEntity = new Vector2(otherEntityPos.x - origin.x, otherEntityPos.z - origin.z);
						var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
						if (sqrDist < minSqrDist)
						{
							bool intersects = false;
							if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
							{
								intersects = Intersection.Intersect(queryEntity.rect.Value, queryRect);
							}
							else
							{
								intersects = Intersection.PointInside(new Vector2(otherEntityPos.x, otherEntityPos.z), queryRect);
							}
							if (intersects)
							{
								if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
									continue;
								entity = queryEntity.entity;
								minSqrDist = sqrDist;
								nearestGridDistSqr = nodeDistSqr;
								entityPos = otherEntityPos;
							}
						}
					}
				}
			}

			if (entity != -1)
			{
				resultEntity = new CoarseQueryResult(minSqrDist, entity);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns all matching entries in the box (amount 0 means no limit), sorted with the
		/// shared comparer.
		/// </summary>
		public bool QueryNearestEntitiesInBox(int gridID, Vector3 pos, Vector2 size, CoarseQuery query, List<CoarseQueryResult> result)
		{
			if (QueryRandomEntitiesInBox(gridID, pos, size, 0, query, result))
			{
				result.Sort(_coarseQueryComparer);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first entry in scan order that passes CheckEntity, the box test and the
		/// function filter. With forceRadiusCheck set, rect entries are tested by center point. The
		/// result carries the squared x–z center distance.
		/// </summary>
		public bool QueryRandomEntityInBox(int gridID, Vector3 origin, Vector2 size, CoarseQuery query, out CoarseQueryResult resultEntity)
		{
			var world = EcsWorld.worlds[gridID];
			resultEntity = default;

			temp_alreadyChecked.Clear();

			var gridData = GetGridData(gridID);

			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var halfSizeX = size.x * 0.5f;
			var halfSizeY = size.y * 0.5f;
			var queryRect = new AARect(origin.x, origin.z, halfSizeX, halfSizeY);

			var pos = WorldToGrid(gridID, origin);

			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				temp_alreadyChecked.Add(queryEntity.entity);
				if (!query.CheckEntity(world, queryEntity.entity))
					continue;

				var entityPosition = queryEntity.transformPtr.Get()._position;
				var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
				var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
				bool intersects = false;
				if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
				{
					intersects = Intersection.Intersect(queryRect, queryEntity.rect.Value);
				}
				else
				{
					intersects = Intersection.PointInside(new Vector2(entityPosition.x, entityPosition.z), queryRect);
				}
				if (intersects)
				{
					if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
						continue;
					resultEntity = new CoarseQueryResult(sqrDist, queryEntity.entity);
					return true;
				}
			}
			//check in radius
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-size.x, 0, -size.y));
			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}

			var maxGrid = WorldToGrid(gridData, origin + new Vector3(size.x, 0, size.y));
			//clamp
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];
					if (node.entities.Count == 0)
						continue;
					if (!Intersection.Intersect(queryRect, node.rect))
						continue;
					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];
						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;
						temp_alreadyChecked.Add(queryEntity.entity);
						if (!query.CheckEntity(world, queryEntity.entity))
							continue;

						var entityPosition = queryEntity.transformPtr.Get()._position;
						bool intersects = false;
						if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
						{
							intersects = Intersection.Intersect(queryRect, queryEntity.rect.Value);
						}
						else
						{
							intersects = Intersection.PointInside(new Vector2(entityPosition.x, entityPosition.z), queryRect);
						}
						if (intersects)
						{
							if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
								continue;
							var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
							var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
							resultEntity = new CoarseQueryResult(sqrDist, queryEntity.entity);
							return true;

						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Box counterpart of QueryRandomEntitiesInRadius. It clears result, appends matches in
		/// scan order until amount reaches 0 (never, for 0 or a negative value), and returns
		/// whether any were found.
		/// </summary>
		public bool QueryRandomEntitiesInBox(int gridID, Vector3 origin, Vector2 size, int amount, CoarseQuery query, List<CoarseQueryResult> result)
		{
			var world = EcsWorld.worlds[gridID];
			result.Clear();

			temp_alreadyChecked.Clear();

			var gridData = GetGridData(gridID);

			var lowestGridEntities = gridData.nodes[0].entities;
			if (lowestGridEntities.Count == 0)
				return false;

			var halfSizeX = size.x * 0.5f;
			var halfSizeY = size.y * 0.5f;
			var queryRect = new AARect(origin.x, origin.z, halfSizeX, halfSizeY);

			var pos = WorldToGrid(gridID, origin);

			var cellIndex = gridData.offsetToLowestGrid + (pos.y * gridData.cellCountPerAxis + pos.x);
			var entities = gridData.nodes[cellIndex].entities;
			for (int i = 0; i < entities.Count; i++)
			{
				var queryEntity = entities.data[i];
				if (temp_alreadyChecked.Contains(queryEntity.entity))
					continue;
				temp_alreadyChecked.Add(queryEntity.entity);

				if (!query.CheckEntity(world, queryEntity.entity))
					continue;

				var entityPosition = queryEntity.transformPtr.Get()._position;
				bool intersects = false;
				if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
				{
					intersects = Intersection.Intersect(queryRect, queryEntity.rect.Value);
				}
				else
				{
					intersects = Intersection.PointInside(new Vector2(entityPosition.x, entityPosition.z), queryRect);
				}
				if (intersects)
				{
					if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
						continue;
					var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
					var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
					result.Add(new CoarseQueryResult(sqrDist, queryEntity.entity));
					amount--;
					if (amount == 0)
					{
						return true;
					}
				}
			}
			//check in radius
			var minGrid = WorldToGrid(gridData, origin + new Vector3(-size.x, 0, -size.y));
			//clamp
			if (minGrid.x < 0)
			{
				minGrid.x = 0;
			}
			if (minGrid.y < 0)
			{
				minGrid.y = 0;
			}

			var maxGrid = WorldToGrid(gridData, origin + new Vector3(size.x, 0, size.y));
			//clamp
			if (maxGrid.x >= gridData.cellCountPerAxis)
				maxGrid.x = gridData.cellCountPerAxis - 1;
			if (maxGrid.y >= gridData.cellCountPerAxis)
				maxGrid.y = gridData.cellCountPerAxis - 1;

			for (int y = maxGrid.y; y <= minGrid.y; y++)
			{
				for (int x = minGrid.x; x <= maxGrid.x; x++)
				{
					var index = gridData.offsetToLowestGrid + (y * gridData.cellCountPerAxis + x);
					if (index == cellIndex)
						continue;
					var node = gridData.nodes[index];
					if (node.entities.Count == 0)
						continue;
					if (!Intersection.Intersect(queryRect, node.rect))
						continue;
					for (int i = 0, l = node.entities.Count; i < l; i++)
					{
						var queryEntity = node.entities.data[i];
						if (temp_alreadyChecked.Contains(queryEntity.entity))
							continue;
						temp_alreadyChecked.Add(queryEntity.entity);
						if (!query.CheckEntity(world, queryEntity.entity))
							continue;

						var entityPosition = queryEntity.transformPtr.Get()._position;
						bool intersects = false;
						if (!query.forceRadiusCheck && queryEntity.rect.HasValue)
						{
							intersects = Intersection.Intersect(queryRect, queryEntity.rect.Value);
						}
						else
						{
							intersects = Intersection.PointInside(new Vector2(entityPosition.x, entityPosition.z), queryRect);
						}
						if (intersects)
						{
							if (query.functionFilter != null && !query.functionFilter(world, queryEntity.entity, query.userData))
								continue;
							var dirToEntity = new Vector2(entityPosition.x - origin.x, entityPosition.z - origin.z);
							var sqrDist = dirToEntity.x * dirToEntity.x + dirToEntity.y * dirToEntity.y;
							result.Add(new CoarseQueryResult(sqrDist, queryEntity.entity));
							amount--;
							if (amount == 0)
							{
								return true;
							}
						}
					}
				}
			}
			return result.Count > 0;
		}

		/// <summary>
		/// Returns the stored array itself, so callers share it with this service. Entries follow
		/// the order the global grids were appended: the unfiltered grid, then the audio grid.
		/// </summary>
		public GlobalGridData[] GetGlobalGridData()
		{
			return serviceData.globalGridData;
		}

		public int GetEntityCountInRadius(int gridID, Vector3 origin, float radius, int ignoreEntity = 0)
		{
			throw new Exception("not implemented");
		}

		/// <summary>
		/// Builds a footprint rect centered on the entity's x–z position. Its size is the
		/// definition's GridSizeComponent in cells times gridService.CellSize(). Example: CellSize
		/// 2 and a 3×1 footprint give half extents 3×1, or 1×3 at a yaw of 90. Throws if the
		/// definition has no GridSizeComponent.
		/// </summary>
		public AARect _CalculateAARectForEntity(int entity)
		{
			var world = EcsUtils.GetGlobalEcsWorld(entity);
			var transform = world.GetTransformComponent(entity);
			var rot = transform._rotation.eulerAngles;
			// eulerAngles reports yaw in 0–360, so −90 reads as 270 and also swaps. Any yaw other
			// than about 90 or 270, such as 45, keeps the unswapped extents.
			var isSwapped = Mathf.Approximately(rot.y, 90.0f) || Mathf.Approximately(rot.y, 270.0f);
			var entityDefComponent = world.GetEntityDefinitionComponent(entity);
			var entityDef = assetService.GetEntityDefinition(entityDefComponent.entityDefinitionID);

			GridSizeComponent gridComponent;
			if (entityDef.GetComponent(out gridComponent))
			{
				var sqrSize = gridService.CellSize();
				var sizeX = gridComponent.cellSize.x;
				var sizeY = gridComponent.cellSize.y;
				var xExtents = sqrSize * sizeX;
				var yExtents = sqrSize * sizeY;
				var xHalfExtents = xExtents * 0.5f;
				var yHalfExtents = yExtents * 0.5f;
				if (!isSwapped)
				{
					return new AARect(transform._position.x, transform._position.z, xHalfExtents, yHalfExtents);
				}
				else
				{
					return new AARect(transform._position.x, transform._position.z, yHalfExtents, xHalfExtents);
				}
			}

			throw new Exception("Could not calculate AARect! No GridSizeComponent!");
		}

		/// <summary>
		/// Global grids sit at the end of gridData because AddGlobalGrids appends them, so
		/// globalStart is the first global index. Listeners are added only to worlds of non-global
		/// grids, whose index equals the world index. Global grids are refreshed from
		/// OnECSWorldComponentSizeChanged instead.
		/// </summary>
		public void RefreshGridTransformPtrs()
		{
			var globalStart = serviceData.gridData.Length - serviceData.globalGridAmount;
			for (var i = 0; i < serviceData.gridData.Length; i++)
			{
				RefreshGridTransformPtr(i);
				//Add a listener to this world. We will reset the pointers, 
				//since they may changed after the world and the ecs-components have been serialized.
				if (i < globalStart)
				{
					EcsWorld.worlds[i].AddWorldChangedListener(OnECSWorldComponentSizeChanged);
				}
			}
		}

		/// <summary>
		/// Visits every node, ancestors included, because each node holds its own copy of the
		/// entry, with its own transform pointer.
		/// </summary>
		private void RefreshGridTransformPtr(int gridId)
		{
			var gridData = serviceData.gridData[gridId];
			for (var i = 0; i < gridData.nodes.Length; i++)
			{
				var node = gridData.nodes[i];
				for (var j = 0; j < node.entities.Count; j++)
				{
					node.entities.data[j].RefreshTransfom();
				}
			}
		}
	}
}
