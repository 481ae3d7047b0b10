using Components;
using Data;
using Framework.Services;
using Generator;
using Leopotam.EcsLite;
using Service.Asset;
using Service.CoarseGrid;
using Service.Data;
using Service.EntityManager;
using Service.Zone;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Systems;
using UnityEngine;
using Utils.Physics;

namespace Service.ZoneQuery
{
	/// <summary>
	/// Indexes buildings by profession and by entity definition for each zone, tracks the largest
	/// proximity radius per zone, and holds one cached ECS filter per zone and query type for area
	/// searches.
	/// </summary>
	public class ZoneQueryServiceImpl : IZoneQueryService
	{
		
		private IZoneQueryService.ZoneQueryServiceData serviceData;
		public int professionAmount;

		/// <summary>
		/// Stride of the flat filter array: each zone owns this many consecutive slots, so every
		/// query type used as an index must stay below it.
		/// </summary>
		public const int QueriesPerZone = 14;

		[InjectService] private IEntityManagerService entityManager;
		[InjectService] private IDataService dataService;
		[InjectService] private IZoneService zoneService;
		[InjectService] private IAssetService assetService;
		[InjectService] private ICoarseGridService coarseService;

		/// <summary>
		/// Flat array of QueriesPerZone slots per zone; it is null until InitEntityFilters runs, so
		/// radius queries made before InitDB or OnSaveGameLoaded throw.
		/// </summary>
		private EcsFilter<FilterTransformComponent>[] entityTypeDatabase = null;
        public async System.Threading.Tasks.Task InitializeAsync() {
            await System.Threading.Tasks.Task.Yield();
        }


		// trick to make the following methods a compile-time no-ops in release
		[Conditional("DEBUG")]
		private void DEBUG_CheckQueryType(uint queryType)
		{
		}

		/// <summary>
		/// Called from the EntityManager's RegisterBuilding method.
		/// </summary>
		public void _RegisterBuilding(int buildingEntity, EZEcsWorld world)
		{
			// Only buildings with a workers component enter the profession index, keyed by the
			// single profession they allow.
			if (world.HasWorkersComponent(buildingEntity))
			{
				ref var comp = ref world.GetWorkersComponent(buildingEntity);

				var profBuildingDict = serviceData.buildingsByProfession[world.ZoneID];
				// Professions added by InitProfessionBuildings already have a list; this branch
				// covers an allowed profession that was missing from the asset list.
				if (!profBuildingDict.Value.TryGetValue(comp.allowedProfession, out ObservableList<int> profBuildingList))
				{
					profBuildingList = new ObservableList<int>();
					profBuildingDict[comp.allowedProfession] = profBuildingList;
				}

				// No duplicate check is made, so registering the same building twice lists it
				// twice and both entries count toward its profession.
				profBuildingList.Add(buildingEntity);
				
				//NOTE: Observableified!!
				profBuildingDict.MarkDirty();
				// The dictionary and the inner list are marked separately so that observers of
				// either one see the change.
				profBuildingList.MarkDirty();
			}

			// The type lists count every registered building, constructed or not;
			// GetConstructedBuildingAmount filters them afterwards.
			if (world.HasEntityDefinitionComponent(buildingEntity))
			{
				var entityDefinitionID = world.GetEntityDefinitionComponent(buildingEntity).entityDefinitionID;
				
				var buildingAmountByType = serviceData.buildingAmountByType[world.ZoneID];
				if (!buildingAmountByType.Value.TryGetValue(entityDefinitionID, out List<int> buildingsOfType))
				{
					buildingsOfType = new List<int>();
					buildingAmountByType.Value.Add(entityDefinitionID, buildingsOfType);
				}

				buildingsOfType.Add(buildingEntity);
				buildingAmountByType.MarkDirty();
			}

			// The running maximum only grows; unregistering never lowers it, so it stays an upper
			// bound for proximity searches in the zone.
			if (world.HasBuildingProximityComponent(buildingEntity))
			{
				// The presence test uses the building proximity component, but the radius is read
				// from the field of influence component.
				var buffComponent = world.GetFieldOfInfluenceComponent(buildingEntity);
				serviceData.maxBuildingProximityRadius[world.ZoneID] = Mathf.Max(buffComponent.radius, serviceData.maxBuildingProximityRadius[world.ZoneID]);
			}
		}

		/// <summary>
		/// Membership is checked only through the type index, so a building without an entity
		/// definition component always reports false.
		/// </summary>
		public bool _IsRegistered(int buildingEntity)
		{
			// The world is resolved from the entity itself, unlike register and unregister, which
			// receive it from the caller.
			var world = EcsUtils.GetGlobalEcsWorld(buildingEntity);
			if (world.HasEntityDefinitionComponent(buildingEntity))
			{
				var entityDefinitionID = world.GetEntityDefinitionComponent(buildingEntity).entityDefinitionID;
				serviceData.buildingAmountByType[world.ZoneID].Value.TryGetValue(entityDefinitionID, out List<int> buildingsOfType);

				// TryGetValue leaves the list null when the type was never registered in this
				// zone.
				return buildingsOfType != null && buildingsOfType.Contains(buildingEntity);
			}

			return false;
		}

		/// <summary>
		/// Mirrors _RegisterBuilding for the profession and type indexes; the maximum proximity
		/// radius is left unchanged.
		/// </summary>
		public void _UnregisterBuilding(int buildingEntity, EZEcsWorld world)
		{
			if (world.HasWorkersComponent(buildingEntity))
			{
				ref var comp = ref world.GetWorkersComponent(buildingEntity);

				var profBuildingDict = serviceData.buildingsByProfession[world.ZoneID];
				if (profBuildingDict.Value.TryGetValue(comp.allowedProfession, out ObservableList<int> profBuildingList))
				{
					// The empty profession list is kept, so later registrations reuse it.
					profBuildingList.Remove(buildingEntity);

					//NOTE: Observableified!!
					profBuildingDict.MarkDirty();
					profBuildingList.MarkDirty();
				}
			}

			if (world.HasEntityDefinitionComponent(buildingEntity))
			{
				var entityDefinitionID = world.GetEntityDefinitionComponent(buildingEntity).entityDefinitionID;
				
				var buildingAmountByType = serviceData.buildingAmountByType[world.ZoneID];
				if (buildingAmountByType.Value.TryGetValue(entityDefinitionID, out List<int> buildingsOfType))
				{
					if (buildingsOfType.Count == 0)
						buildingAmountByType.Value.Remove(entityDefinitionID);
					
					buildingsOfType.Remove(buildingEntity);
					buildingAmountByType.MarkDirty();
				}
			}


		}

		/// <summary>
		/// Returns null for a profession with no list in the zone, so callers must check before
		/// subscribing.
		/// </summary>
		public ObservableData<List<int>> GetBuildingsForProfession(int zoneId, int professionId)
		{
			if (serviceData.buildingsByProfession[zoneId].Value.TryGetValue(professionId, out var buildings))
				return buildings;
			else
				return null;
		}

		/// <summary>
		/// Counts every registered building of the type, whether it is finished or still a
		/// construction site.
		/// </summary>
		public int GetBuildingAmount(int zoneId, int entityDefinitionId)
		{
			if (serviceData.buildingAmountByType[zoneId].Value.TryGetValue(entityDefinitionId, out var buildingsOfType))
				return buildingsOfType.Count;
			else
				return 0;
		}
		//NOTE: Only returns constructed
		public int GetConstructedBuildingAmount(int zoneId, int entityDefinitionId) {
			// Walks the whole list for each call, so the cost grows with the number of buildings
			// of that type in the zone.
			if (serviceData.buildingAmountByType[zoneId].Value.TryGetValue(entityDefinitionId, out var buildingsOfType)) {
				var zone = entityManager.GetZoneWorld(zoneId);
				var amount = 0;
				for (int i = 0, max = buildingsOfType.Count; i < max; i++) {
					var entity = buildingsOfType[i];
					// Both flags must be set; a building marked constructed without also being
					// marked a structure is not counted.
					if (zone.HasTagAll(entity, StateEnum.constructed | StateEnum.structure))
						amount++;
				}
				return amount;
			}
			else
				return 0;
		}

		/// <summary>
		/// Quick access to the full list of all buildings per entityDefinitionId.
		/// Dictionary content is similar to that of the corresponding bookmark data for the zone.
		/// </summary>
		public ObservableDictionary<int, List<int>> GetBuildingsPerTypes(int zoneId)
		{
			// The live dictionary is returned, not a copy; changing it changes the index itself.
			return serviceData.buildingAmountByType[zoneId];
		}

		/// <summary>
		/// Returns a filled list of all entities of the specified (EntityQueries.ComponentQueries) query type up to the specified amount in the given radius.
		/// If there are more entities in that radius than the storeLimit (if there is a storeLimit, otherwise that whole amount) than the returned list holds an arbitrary amount.
		/// </summary>
		public int GetStaticEntitiesInRadius(int zoneId, Vector3 center, float radius, uint queryType, int amount, List<int> resultStore)
		{

			DEBUG_CheckQueryType(queryType); //disposed in a release build

			// Flat index into the filter array, for example zone 2 with query type 3 gives 2 * 14
			// + 3 = 31.
			int filterIndex = zoneId * QueriesPerZone + (int)queryType;
			var filter = this.entityTypeDatabase[filterIndex];
			float sqrRadius = radius * radius;

			int curAmount = 0;
			// The circle lies in the XZ ground plane, so height is ignored for outline tests.
			var circle = new Circle(center.x, center.z, radius);
            // Entities are visited in filter order, so when the limit stops the loop early the
            // chosen subset is arbitrary.
            foreach (var (entity, t) in filter) {

				var comp = t.GetTransformComponent();
				var inRadius = false;

				// Resolved from the filter on each pass; if it is not an EZEcsWorld, every entity
				// falls back to the distance test.
				var world = filter.GetWorld() as EZEcsWorld;

				// Buildings with a grid outline are matched when any part of the outline touches
				// the circle, not only when their centre lies inside it.
				if (world != null && world.HasCoarseGridComponent(entity, out var coarseGridComp) && coarseGridComp.outlineRect.HasValue) {
					inRadius = Intersection.Intersect(circle, coarseGridComp.outlineRect.Value);
				} else {
					// The fallback compares full 3D squared distance to the squared radius, so
					// here height does count.
					inRadius = (comp._position - center).sqrMagnitude <= sqrRadius;
				}

				if (inRadius)
				{
					resultStore.Add(entity);

					++curAmount;
					// With amount 0 or negative this never reaches zero, so the loop never stops
					// early and every match in the radius is added and counted.
					--amount;

					if (amount == 0)
						//break out of the loop if the appropriate amount has been found
						break;

				}
			}

			return curAmount;
		}

		/// <summary>
		/// Shared scratch buffer; the methods that use it are not reentrant and must not run
		/// concurrently.
		/// </summary>
		private List<int> tempList = new();
		/// <summary>
		/// Faster query for checking if building amounts in radius are reached.
		/// </summary>
		public bool HasStaticEntitiesOfTypeInRadius(int zoneId, Vector3 center, float radius, uint queryType, int amount)
		{
			tempList.Clear();
			// True only when exactly amount matches were found, which for a positive amount means
			// at least that many exist; an amount of 0 or less counts all matches and compares the
			// total against it.
			return GetStaticEntitiesInRadius(zoneId, center, radius, queryType, amount, tempList) == amount;
		}

		/// <summary>
		/// Just the amount of entities in the radius. More performant than GetStaticEntitiesInRadius.
		/// Might be unnecessary when GetStaticEntitiesInRadius is called with store limit 0.
		/// </summary>
		public int GetAmountOfStaticEntitiesInRadius(int zoneId, Vector3 center, float radius, uint queryType)
		{
			tempList.Clear();
			// An amount of 0 removes the limit, but every match is still written into the scratch
			// list.
			return GetStaticEntitiesInRadius(zoneId, center, radius, queryType, 0, tempList);
		}

		//Would be nice to make 'internal' again but since these queries are used for everything in the game,
		//and the saveload service needs them internal, this would be unnecessarily obstructive for where they are needed
		public EcsFilter<FilterTransformComponent> _GetAllFromQueryType(int zoneId, uint queryType)
		{
			int filterIndex = zoneId * QueriesPerZone + (int)queryType;
			return this.entityTypeDatabase[filterIndex];
		}

		/// <summary>
		/// Return the amount of entities in a specific query. No copying is done, so it's faster than the normal .Count ienumerable method.
		/// </summary>
		public int GetAmountOfStaticEntities(int zoneId, uint queryType)
		{
			int filterIndex = zoneId * QueriesPerZone + (int)queryType;
			// Reads the filter's count directly without walking its entities.
			return this.entityTypeDatabase[filterIndex].GetEntitiesCount();
		}



		public void OnNewSession()
		{
			// Session start asks the data service for fresh data, while OnSaveGameLoaded reads the
			// stored data instead.
			serviceData = dataService.Get<IZoneQueryService.ZoneQueryServiceData>(true);
		}


		public void OnQuit()
		{
		}

		public async System.Threading.Tasks.Task OnSaveGameLoaded() {
			professionAmount = assetService.GetProfessionsAmount();
			serviceData = dataService.Get<IZoneQueryService.ZoneQueryServiceData>();

			var zoneAmount = zoneService.GetZoneCount();
			// The filters are live objects and not part of the saved data, so they are rebuilt for
			// every loaded game.
			InitEntityFilters(zoneAmount);

			await System.Threading.Tasks.Task.Yield();
		}

		/*
		 *	================================================ Initialization
		 */
		/// <summary>
		/// Sets up the first time a game is loaded.
		/// This ensures a game has predetermined queries even if the player
		/// does not open a menu using these queries.
		/// </summary>
		public void InitDB(int zoneAmount = -1)
		{
			// An argument of -1 means the zone count is taken from the zone service.
			zoneAmount = zoneAmount == -1 ? zoneService.GetZoneCount() : zoneAmount;
			InitDatabase(zoneAmount);
			InitHousingRadius();
		}

		/// <summary>
		/// Replaces the need to always check if housing category is in the RaidCommand service.
		/// Sets a value up only once.
		/// </summary>
		private void InitHousingRadius()
		{
			// Assumes the housing category has at least one building; an empty category throws
			// here.
			var housingPrefabID = assetService.GetBuildingsForCategory(assetService.GetSettings().buildings.housingCategory)[0];
			var prefab = assetService.GetEntityDefinition(housingPrefabID);
			
			// If the housing building has no field of influence, the housing radius keeps its
			// previous value.
			if (prefab.GetComponent(out FieldOfInfluenceComponent comp))
			{
				serviceData.housingProximityRadius = comp.radius;
			}
		}

		public float GetMaxProximityRadius(int zoneId)
		{
			return serviceData.maxBuildingProximityRadius[zoneId];
		}
		public float GetHousingRadius()
		{
			return serviceData.housingProximityRadius;
		}

		private void InitDatabase(int amountZones)
		{
			// The filters must exist before buildings register, because radius queries read them
			// directly.
			InitEntityFilters(amountZones);

			InitProfessionBuildings(amountZones);

			InitMaxProximityBuffRadius(amountZones);
		}

		private void InitMaxProximityBuffRadius(int amountZones)
		{
			// Zero is the starting maximum, so a zone without proximity buildings reports a radius
			// of 0.
			serviceData.maxBuildingProximityRadius = new float[amountZones];

			for (int i = 0, max = amountZones; i < max; i++)
			{
				serviceData.maxBuildingProximityRadius[i] = 0.0f;
			}
		}
		private void InitProfessionBuildings(int amountZones)
		{
			professionAmount = assetService.GetProfessionsAmount();

			serviceData.buildingsByProfession = new ObservableDictionary<int, ObservableList<int>>[amountZones];
			for (int _zoneId = 0; _zoneId < amountZones; ++_zoneId)
			{
				var buildingsByProfession = new ObservableDictionary<int, ObservableList<int>>();
				serviceData.buildingsByProfession[_zoneId] = buildingsByProfession;
				// Every known profession gets an empty list in advance, so
				// GetBuildingsForProfession returns null only for unknown professions.
				foreach (var profession in assetService.GetAllProfessions())
				{
					buildingsByProfession[profession.professionID] = new ObservableList<int>();
				}
			}

			serviceData.buildingAmountByType = new ObservableDictionary<int, List<int>>[amountZones];
			for (int i = 0; i < amountZones; i++)
			{
				serviceData.buildingAmountByType[i] = new ObservableDictionary<int, List<int>>();
			}
		}

		private void InitEntityFilters(int amountZones)
		{
			int filterAmount = amountZones * QueriesPerZone;
			entityTypeDatabase = new EcsFilter<FilterTransformComponent>[filterAmount];

			for (int _zoneId = 0; _zoneId < amountZones; ++_zoneId)
			{
				var environmentWorld = entityManager.GetVegetationWorld(_zoneId);
				var zoneWorld = entityManager.GetZoneWorld(_zoneId);


				// First slot of this zone in the flat filter array; every assignment below adds a
				// query type to it.
				var startArray = _zoneId * QueriesPerZone;
				
				//BuildingCategory includes all buildings (technically bridges and monuments too).
				entityTypeDatabase[startArray + (int)BuildingQueryType.All] = zoneWorld.Filter<BuildingCategoryComponent>()
					.Inc<TransformComponent>()
					.TagsSet(StateEnum.initialized | StateEnum.constructed | StateEnum.structure)
					.TagsNotSet(StateEnum.disabled)
					.End<FilterTransformComponent>(512);

				//Exclude tiles and UI, included in the above also.
				//Changed this around, tiles can have walls and wallgates built on them, not sure how I feel about that. It is included here tho.
				entityTypeDatabase[startArray + (int)BuildingQueryType.Pollution] = zoneWorld.Filter<TransformComponent>()
					.TagsSet(StateEnum.interactive | StateEnum.initialized)
					.TagsNotSet(StateEnum.disabled)
					.End<FilterTransformComponent>(512);

				// Queries from here on read the vegetation world, not the zone world.
				entityTypeDatabase[startArray + (int)BuildingQueryType.Interactive] =	environmentWorld.Filter<TransformComponent>()
				.Inc<IterationsComponent>()
				.TagsSet(StateEnum.initialized | StateEnum.constructed | StateEnum.interactive)
				.TagsNotSet(StateEnum.disabled)
				.End<FilterTransformComponent>(512);

				entityTypeDatabase[startArray + (int)BuildingQueryType.TreeCollide] = environmentWorld.Filter<TransformComponent>()
				.Inc<IterationsComponent>()
				.TagsSet(StateEnum.initialized | StateEnum.constructed | StateEnum.interactive | StateEnum.structure)
				.TagsNotSet(StateEnum.disabled)
				.End<FilterTransformComponent>(512);
				
				entityTypeDatabase[startArray + (int)BuildingQueryType.ResourcesOnCell] = environmentWorld.Filter<TransformComponent>()
				.Inc<IterationsComponent>()
				.TagsSet(StateEnum.resourceReference | StateEnum.initialized | StateEnum.constructed | StateEnum.interactive)
				.TagsNotSet(StateEnum.disabled)
				.End<FilterTransformComponent>(512);

				entityTypeDatabase[startArray + (int)BuildingQueryType.ReproductionOrigin] = environmentWorld.Filter<TransformComponent>()
				.Inc<IterationsComponent>()
				.TagsSet(StateEnum.reproductionOrigin | StateEnum.initialized | StateEnum.constructed | StateEnum.interactive)
				.TagsNotSet(StateEnum.disabled)
				.End<FilterTransformComponent>(512);

				// Only the tree filter receives a debug name, tagged with the world's array index.
				entityTypeDatabase[startArray + (int)BuildingQueryType.TreeCollide].DEBUG_SetName("Tree-Filter-" + environmentWorld.WorldArrayIdx);

				//exclusively for preview of regions
				entityTypeDatabase[startArray + (int)BuildingQueryType.District] = environmentWorld.Filter<TransformComponent>()
				.Inc<IterationsComponent>()
				.TagsSet(StateEnum.colonistAccessible | StateEnum.initialized | StateEnum.constructed | StateEnum.interactive)
				.TagsNotSet(StateEnum.disabled)
				.End<FilterTransformComponent>(512);

				entityTypeDatabase[startArray + (int)BuildingQueryType.Vegetation] = environmentWorld.Filter<TransformComponent>()
					.Inc<IterationsComponent>()
					.TagsSet(StateEnum.vegetation | StateEnum.initialized | StateEnum.constructed | StateEnum.interactive)
					.TagsNotSet(StateEnum.disabled)
					.End<FilterTransformComponent>(512);

				entityTypeDatabase[startArray + (int)BuildingQueryType.Storage] = zoneWorld.Filter<TransformComponent>()
				.Inc<StorageComponent>()
				.TagsSet(StateEnum.initialized | StateEnum.constructed | StateEnum.structure)
				.TagsNotSet(StateEnum.disabled)
				.End<FilterTransformComponent>(512);

				entityTypeDatabase[startArray + (int)BuildingQueryType.Production] = zoneWorld.Filter<TransformComponent>()
				.Inc<ProductionComponent>()
				.TagsSet(StateEnum.initialized | StateEnum.constructed | StateEnum.structure)
				.TagsNotSet(StateEnum.disabled)
				.End<FilterTransformComponent>(512);

				entityTypeDatabase[startArray + (int)BuildingQueryType.StreetConnection] = zoneWorld.Filter<TransformComponent>()
					.TagsSet(StateEnum.colonistAccessible | StateEnum.initialized | StateEnum.constructed | StateEnum.structure)
					.TagsNotSet(StateEnum.disabled)
					.End<FilterTransformComponent>(512);

				entityTypeDatabase[startArray + (int)BuildingQueryType.ResourceCleaner] = zoneWorld.Filter<TransformComponent>()
				.Inc<ResourceCleanerComponent>()
				.TagsSet(StateEnum.initialized | StateEnum.constructed | StateEnum.structure)
				.TagsNotSet(StateEnum.disabled)
				.End<FilterTransformComponent>(512);
				// Requires neither the initialized nor the constructed tag, so buffs are found
				// while still unfinished.
				entityTypeDatabase[startArray + (int)BuildingQueryType.ZoneResourceBuff] = zoneWorld.Filter<TransformComponent>()
				.Inc<ZoneBuffComponent>()
				.TagsNotSet(StateEnum.disabled)
				.End<FilterTransformComponent>(512);

				// This filter does not exclude disabled buildings, unlike the others.
				entityTypeDatabase[startArray + (int)BuildingQueryType.ConnectedWithTC] = zoneWorld.Filter<TransformComponent>()
					.Inc<BuildingCategoryComponent>()
					.TagsSet(StateEnum.connectedToTC | StateEnum.constructed)
					.End<FilterTransformComponent>(512);
			}
		}

		public EcsFilter<FilterTransformComponent> GetBuildingsWithStreetConnectionToTC(int zoneId)
		{
			return _GetAllFromQueryType(zoneId, (uint)BuildingQueryType.ConnectedWithTC);
		}

		public void OnExitSession()
		{
		}
	}
}
