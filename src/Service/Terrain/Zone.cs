/*
 * Holds one zone's placement, size and terrain data while the map is built. The constructor builds
 * scrap, tree and soil outlines and resource slots from the zone definition's metadata, all in
 * zone UV space (0 to 1 across the zone). The UV/world conversions map between that space and
 * world XZ using the zone's size and transform matrices. ConvertAreaDataToWorldSpace moves the
 * stored data into world space, and InitializeZoneMetaData then hands the outlines, locations,
 * slots and areas to a ZoneMetaData object and sets its own references to null. That order
 * matters, because after the handover the converting and Has methods find null fields.
 */
using Data;
using static Data.SectorProperties;
using Service.Asset;
using Service.MapGeneration;
using static Service.MapGeneration.MapGeneratorSettings;
using Service.MapGeneration.OutlineGeneration;
using Service.POI;
using Service.Zone;
using System.Collections.Generic;
using UnityEngine;
using Utils.DCEL;
using static Assets.ZoneAsset.MetaData;
namespace Service.Terrain {
	/// <summary>
	/// Holds the data for each individual zone
	/// </summary>
	public class Zone {
		public int id;
		public Vector3 position;
		public Quaternion rotation;
		public ZoneDefinition zoneDefinition;
		public Matrix4x4 localToWorldMatrix;
		public Matrix4x4 worldToLocalMatrix;

		/// <summary>
		/// Default edge lengths in world units, used until InitializeStaticZoneValues replaces
		/// them. The values are shared by every zone.
		/// </summary>
		private static float _sizeValueSmall = 800.0f;
		private static float _sizeValueMedium = 1200.0f;
		private static float _sizeValueLarge = 2000.0f;

		/// <summary>
		/// Stays 0 until InitializeStaticZoneValues runs, so MaxHeight is 0 before then.
		/// </summary>
		private static float _heightAspect;

		public ZoneSize zoneSize = ZoneSize.Large;

		/// <summary>
		/// These hold UV-space data from construction until ConvertAreaDataToWorldSpace converts
		/// the outlines, and InitializeZoneMetaData hands them over and sets them to null.
		/// </summary>
		private List<Vector2> scrapLocations;
		private List<Vector2> treeLocations;
		private DoublyConnectedEdgeList zoneOutline;
		private DoublyConnectedEdgeList zoneOffsetOutline;
		private DoublyConnectedEdgeList scrapOutlines;
		private DoublyConnectedEdgeList treesOutlines;
		/// <summary>
		/// Set only through SetWaterOutlines, so HasWater and InitializeZoneMetaData depend on that
		/// call being made first.
		/// </summary>
		private DoublyConnectedEdgeList waterOutlines;
		private DoublyConnectedEdgeList soilOutlines;

		public ResourceSlot[] resourceSlots;
		public IZoneService.ZoneMetaData.SoilArea[] soilAreas;
		public SharedData.Data.RuinSets.IngameRuinSet.RoadAnchor[] roadAnchors;
		public List<Zone> adjacentZones;
		public List<ZoneUnlockEventData> unlockEventData = new List<ZoneUnlockEventData>();
		#region Constructor

		/// <summary>
		/// Returns the passed enum as a float value
		/// </summary>
		public static float GetZoneSize(ZoneSize size) {
			switch (size) {
			case ZoneSize.Small:
				return _sizeValueSmall;

			case ZoneSize.Medium:
				return _sizeValueMedium;

			case ZoneSize.Large:
				return _sizeValueLarge;

			// An unknown size logs an error and yields 0, which would make every UV conversion
			// collapse to the zone origin.
			default:
				Debug.LogError($"Invalid zone size requested ({size})");
				break;
			}

			return 0.0f;
		}

		public void SetScrapLocations(List<Vector2> scrapLocations) {
			this.scrapLocations = scrapLocations;
		}

		public void SetTreesLocations(List<Vector2> treeLocations) {
			this.treeLocations = treeLocations;
		}

		public DoublyConnectedEdgeList GetZoneOutline() {
			return zoneOutline;
		}

		public DoublyConnectedEdgeList GetOffsetZoneOutline() {
			return zoneOffsetOutline;
		}

		public bool HasWater() {
			return waterOutlines.polygons.Count > 0;
		}

		public DoublyConnectedEdgeList GetWaterOutlines() {
			return waterOutlines;
		}

		public DoublyConnectedEdgeList SetWaterOutlines(DoublyConnectedEdgeList outlines) {
			waterOutlines = outlines;

			return waterOutlines;
		}

		public DoublyConnectedEdgeList GetSoilOutlines() {
			return soilOutlines;
		}

		public bool HasScrap() {
			return scrapOutlines.polygons.Count > 0;
		}

		public DoublyConnectedEdgeList GetScrapOutlines() {
			return scrapOutlines;
		}

		public DoublyConnectedEdgeList SetScrapOutlines(DoublyConnectedEdgeList outlines) {
			scrapOutlines = outlines;

			return scrapOutlines;
		}

		public bool HasTrees() {
			return treesOutlines.polygons.Count > 0;
		}

		public DoublyConnectedEdgeList GetTreesOutlines() {
			return treesOutlines;
		}

		public DoublyConnectedEdgeList SetTreeOutlines(DoublyConnectedEdgeList outlines) {
			treesOutlines = outlines;

			return treesOutlines;
		}
		/// <summary>
		/// Builds the transform matrices first, then the UV-space outlines, resource slots and soil
		/// areas from the definition's metadata.
		/// </summary>
		public Zone(int id, ZoneSize zoneSize, Vector3 pos, Quaternion rot, ZoneDefinition zoneDef) {
			Framework.Core.GetInstance().InjectServicesFor(this);

			this.id = id;
			this.zoneSize = zoneSize;
			position = pos;
			rotation = rot;
			zoneDefinition = zoneDef;

			UpdateMatrices();
			InitializeScrapAndTrees();
			InitializeResourceSlots();
			InitializeSoilAreas();
		}

		~Zone() {
			// Runs when the garbage collector finalizes the zone and disposes the definition it
			// was given.
			zoneDefinition.Dispose();
		}

		public static void InitializeStaticZoneValues(float smallSize, float mediumSize, float largeSize, float heightAspect) {
			_sizeValueSmall = smallSize;
			_sizeValueMedium = mediumSize;
			_sizeValueLarge = largeSize;
			_heightAspect = heightAspect;
		}
		#endregion

		#region Properties
		public float Size { get { return GetZoneSize(zoneSize); } }

		/// <summary>
		/// The height scales with the edge length. With heightAspect 0.25, a Large zone of 2000
		/// gives 500.
		/// </summary>
		public float MaxHeight { get { return _heightAspect * GetZoneSize(zoneSize); } }

		public static float HeightAspect { get { return _heightAspect; } }
		#endregion

		#region Methods
		public void UpdateMatrices() {
			// A uniform scale of one keeps local units equal to world units, so only Size maps
			// between UV and local space.
			localToWorldMatrix = Matrix4x4.TRS(position, rotation, Vector3.one);
			worldToLocalMatrix = localToWorldMatrix.inverse;
		}

		private void InitializeScrapAndTrees() {
			scrapOutlines = ConvertVertexListsToDCEL(zoneDefinition.metaData.scrapOutlines);
			treesOutlines = ConvertVertexListsToDCEL(zoneDefinition.metaData.treeOutlines);
		}

		private void InitializeResourceSlots() {
			ResourceSlot[] assetResourceSlots = zoneDefinition.metaData.resourceSlots;

			// New slots are created rather than referencing the asset's, so later world-space
			// conversion leaves the definition's UV positions untouched. Each starts with
			// resourceID -1.
			resourceSlots = new Assets.ZoneAsset.MetaData.ResourceSlot[assetResourceSlots.Length];

			for (int i = 0, iEnd = assetResourceSlots.Length; i < iEnd; ++i) {
				resourceSlots[i] = new ResourceSlot {
					slotType = assetResourceSlots[i].slotType,
					position = assetResourceSlots[i].position,
					resourceID = -1
				};
			}
		}

		private void InitializeSoilAreas() {
			Assets.ZoneAsset.MetaData.SoilArea[] assetSoilAreas = zoneDefinition.metaData.soilAreas;

			soilAreas = new IZoneService.ZoneMetaData.SoilArea[assetSoilAreas.Length];
			// Every soil polygon is created in this one list, so converting soilOutlines later
			// also moves each area polygon.
			soilOutlines = new DoublyConnectedEdgeList();

			for (int i = 0, iEnd = assetSoilAreas.Length; i < iEnd; ++i) {
				soilAreas[i] = new IZoneService.ZoneMetaData.SoilArea {
					amount = assetSoilAreas[i].amount,
					position = assetSoilAreas[i].position,
					area = soilOutlines.CreatePolygon(assetSoilAreas[i].area)
				};
			}
		}

		/// <summary>
		/// Returns a Vector2 indicating the position on the plane that the world pos has in relation to this zone.
		/// Y component unaffected
		/// </summary>
		public Vector2 WorldXZToZoneXZCoordinates(ref Vector2 pos) {
			// The input's y becomes local z, and the local x/z pair is returned as a Vector2.
			Vector3 localSpaceCoordinates = worldToLocalMatrix.MultiplyPoint(new Vector3(pos.x, 0, pos.y));

			return new Vector2(localSpaceCoordinates.x, localSpaceCoordinates.z);
		}

		public Vector2 WorldXZToZoneUVCoordinates(ref Vector2 pos) {
			float zoneSize = Size;
			Vector2 localPosition = WorldXZToZoneXZCoordinates(ref pos);

			//  localposition is in the range of [-width*0.5, width*0.5] and [-length*0.5*length*0.5]. Recalculate into [0,1] range
			localPosition.x /= zoneSize;
			// For example, with Size 800 a local x of -200 becomes -200/800 + 0.5 = 0.25.
			localPosition.x += 0.5f;
			localPosition.y /= zoneSize;
			localPosition.y += 0.5f;

			return localPosition;
		}

		public Vector2 ZoneUVToWorldXZCoordinates(ref Vector2 uv) {
			Vector3 world = ZoneUVToWorldSpace(ref uv);

			return new Vector2(world.x, world.z);
		}

		public Vector3 ZoneUVToWorldSpace(ref Vector2 uv) {
			float zoneSize = Size;
			Matrix4x4 localToWorldMatrix = this.localToWorldMatrix;

			// The inverse of WorldXZToZoneUVCoordinates. With Size 800, a uv.x of 0.25 gives a
			// local x of -200 before the zone transform is applied.
			return localToWorldMatrix.MultiplyPoint(new Vector3((uv.x - 0.5f) * zoneSize, 0, (uv.y - 0.5f) * zoneSize));
		}

		public void CreateBaseZoneOutlinesFromDefinitionData(RiverSettings riverSettings) {
			// Create zone outline
			zoneOutline = new DoublyConnectedEdgeList();
			zoneOutline.CreatePolygon(zoneDefinition.metaData.zoneOutline);

			// Create offset outline
			zoneOffsetOutline = DCELUtils.OffsetEdgeLoop(zoneOutline.edges[0], -(riverSettings.halfWidth + riverSettings.extraPadding) / Size);

			// Calculate AABBs and length
			for (int polygonIterator = 0, iEnd = zoneOutline.polygons.Count; polygonIterator < iEnd; ++polygonIterator) {
				OutlineBuilder.CalculateOutlineLength(zoneOutline.polygons[polygonIterator]);
			}
		}

		public void ConvertOutlineToWorldSpaceAndDiscardUnconnectedVertices(DoublyConnectedEdgeList dcelOutline) {
			List<Vertex> vertices = dcelOutline.vertices;

			// Vertices with no edges are unregistered and skipped. The rest have their UV position
			// overwritten in place with world XZ coordinates.
			for (int iterator = vertices.Count - 1; -1 < iterator; --iterator) {
				Vertex vertex = vertices[iterator];

				if (vertex.edges.Count == 0) {
					vertex.Unregister();
					continue;
				}

				Vector2 uv = vertex.position;
				vertices[iterator].position = ZoneUVToWorldXZCoordinates(ref uv);
			}
		}

		/// <summary>
		/// Must run after ConvertAreaDataToWorldSpace, because it takes ownership of the converted
		/// data and leaves this zone's fields null.
		/// </summary>
		public void InitializeZoneMetaData(IZoneService.ZoneMetaData zoneMetaData) {
			zoneMetaData.zoneOutline = zoneOutline;

			var metaData = zoneDefinition.metaData;

			zoneMetaData.waterOutlines = waterOutlines;
			zoneMetaData.scrapOutlines = scrapOutlines;
			zoneMetaData.treeOutlines = treesOutlines;
			zoneMetaData.soilOutlines = soilOutlines;

			// null the references, they will be used by the zone metadata
			waterOutlines = null;
			scrapOutlines = null;
			treesOutlines = null;
			soilOutlines = null;

			// Amounts from the definition apply only when the zone has matching polygons;
			// otherwise they are 0.
			zoneMetaData.waterAmount = zoneMetaData.HasWater() ? metaData.waterAmount : 0;
			zoneMetaData.scrapAmount = zoneMetaData.HasScrap() ? metaData.scrapAmount : 0;
			zoneMetaData.treeAmount = zoneMetaData.HasTrees() ? metaData.treeAmount : 0;

			zoneMetaData.scrapCount = scrapLocations.Count;
			zoneMetaData.treeCount = treeLocations.Count;

			zoneMetaData.initialTreesPositions = treeLocations;
			zoneMetaData.initialScrapPositions = scrapLocations;
			treeLocations = null;
			scrapLocations = null;

			zoneMetaData.soilAreas = soilAreas;
			soilAreas = null;

			zoneMetaData.resourceSlots = resourceSlots;
			resourceSlots = null;

			int ruinSetsCount = metaData.ruinSets.Length;
			zoneMetaData.ruinSets = new POIServiceData.RuinSetEntry[ruinSetsCount];
			for (int i = 0; i < ruinSetsCount; ++i) {
				// Ruin set positions are converted to world XZ here, and each entry starts as not
				// valid.
				zoneMetaData.ruinSets[i] = new POIServiceData.RuinSetEntry() {
					worldXZPosition = ZoneUVToWorldXZCoordinates(ref metaData.ruinSets[i].position),
					size = metaData.ruinSets[i].size,
					valid = false
				};
			}

			zoneMetaData.unlockEventData = unlockEventData.ToArray();
			unlockEventData = null;
		}

		/// <summary>
		/// Converts road anchors, slot and area positions, and the scrap, tree and soil outlines
		/// from UV to world space. Calling it twice would convert positions that are already in
		/// world space again.
		/// </summary>
		public void ConvertAreaDataToWorldSpace() {
			var metaData = zoneDefinition.metaData;

			// A definition without road anchors yields an empty array rather than null.
			int roadAnchorCount = metaData.roadAnchors != null ? metaData.roadAnchors.Length : 0;
			roadAnchors = new SharedData.Data.RuinSets.IngameRuinSet.RoadAnchor[roadAnchorCount];
			for(int i = 0; i < roadAnchorCount; i++) {
				roadAnchors[i] = new SharedData.Data.RuinSets.IngameRuinSet.RoadAnchor() {
					position = ZoneUVToWorldXZCoordinates(ref metaData.roadAnchors[i].position),
					yRotation = rotation.eulerAngles.y + metaData.roadAnchors[i].yRotation
				};
			}

			for (int i = 0, iEnd = resourceSlots.Length; i < iEnd; ++i) {
				Vector2 uv = resourceSlots[i].position;
				resourceSlots[i].position = ZoneUVToWorldXZCoordinates(ref uv);
			}

			for (int i = 0, iEnd = soilAreas.Length; i < iEnd; ++i) {
				Vector2 uv = soilAreas[i].position;
				soilAreas[i].position = ZoneUVToWorldXZCoordinates(ref uv);
			}

			ConvertOutlineToWorldSpaceAndDiscardUnconnectedVertices(scrapOutlines);
			ConvertOutlineToWorldSpaceAndDiscardUnconnectedVertices(treesOutlines);
			ConvertOutlineToWorldSpaceAndDiscardUnconnectedVertices(soilOutlines);
		}

		/// <summary>
		/// Each inner array becomes its own polygon in a single shared edge list; an empty outer
		/// array yields an empty list.
		/// </summary>
		public static DoublyConnectedEdgeList ConvertVertexListsToDCEL(Vector2[][] vertexLists) {
			DoublyConnectedEdgeList result = new DoublyConnectedEdgeList();

			for (int polygonIterator = 0, iEnd = vertexLists.Length; polygonIterator < iEnd; ++polygonIterator) {
				result.CreatePolygon(vertexLists[polygonIterator]);
			}

			return result;
		}
		#endregion
	}
}
