/*
 * Owns the ECS world table and the entities placed in it. It keeps an inter world in slot 0, a
 * misc world in slot 1, and a zone world plus a vegetation world for each zone from slot 2 on. The
 * service data and the static EcsWorld.worlds table refer to the same world array, and every world
 * it creates or reloads gets this class's three change callbacks. Those callbacks route entity
 * destruction, component changes and tag changes to data-watch subscriptions and mark watched
 * entities dirty. It also creates entities from asset definitions, marks entities for destruction,
 * manages parent/child links, and holds entity locks until Tick runs the queued unlock requests.
 */
using Framework.Services;
using Leopotam.EcsLite;
using Components;
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;
using System;
using Service.Localization;
using Service.ZoneQuery;
using Service.Asset;
using Service.Building;
using Service.Data;
using Service.EntityManager;
using Service.Zone;
using Service.CoarseGrid;
using Service.TradeRoute;
using Unity.Collections.LowLevel.Unsafe;
using Service.GameTime;

namespace Service.EntityManager
{
	public partial class EntityManagerServiceImpl : IEntityManagerService, IService
	{
		[InjectService] Data.IDataService dataService;
		[InjectService] Building.IBuildingService buildingService;
		[InjectService] ILocalizationService localizationService;
		[InjectService] ZoneInventory.IZoneInventoryService zoneInventory;
		[InjectService] ZoneProfession.IZoneProfessionService zoneProfessionService;
		[InjectService] IZoneQueryService zoneQueryService;
        [InjectService] Zone.IZoneService zoneService;
        [InjectService] ZoneNotifications.IZoneNotificationsService zoneNotificationsService;
        [InjectService] Asset.IAssetService assetService;
		[InjectService] Terrain.ITerrainService terrainService;
		[InjectService] CoarseGrid.ICoarseGridService coarseGridService;
		[InjectService] TradeRoute.ITradeRouteService tradeRouteService;
		[InjectService] GameTime.IGameTimeService gameTimeService;
		
		/// <summary>
		/// Shared with the data service. OnNewSession or SetupFromDataService must assign it before
		/// any world access below.
		/// </summary>
		EntityManagerServiceData serviceData;

		/// <summary>
		/// World slot layout: zone i uses slot 2 + 2i for its zone world and 3 + 2i for its
		/// vegetation world. For example, zone 3 uses slots 8 and 9.
		/// </summary>
		const int WORLDIDX_INTERWORLD = 0;
		const int WORLDIDX_MISCWORLD = 1;
		const int WORLDIDX_FIRST_ZONEWORLD = 2;

		const int COMPONENTID_READONLY = 2;
		const int COMPONENTID_MARKEDFORDESTRUCTION = 3;
		const ulong TAG_ACTIVE = 32ul;
		const ulong TAG_MARKEDFORDESTRUCTION = 128ul;
		const ulong TAG_DIRTY = 1024ul;
		const ulong TAG_BUILDINGDEF = 562949953421313ul;
		const ulong MASK_ECSENTITYTYPE = 15ul;
		
		/// <summary>
		/// Filled once by CacheEntityDefinitions during InitializeAsync. CreateRandomTree,
		/// CreateRandomScrap and CreateRandomPlant pick from these arrays.
		/// </summary>
		EntityDefinition[] treeEntityDefinitions;
		EntityDefinition[] scrapEntityDefinitions;
		EntityDefinition[] plantEntityDefinitions;
		
		// cached list of all active filters for locked entities that can be unlocked with tick (one for each world)
		// cache has to be invalidated when new savegame is loaded or anything else is regenerated!
		List<EcsFilter<NoFilterData>> filters_LockedEntities = new List<EcsFilter<NoFilterData>>();
		/// <summary>
		/// Lock types queued by RequestUnlock. Being a set, repeated requests in the same tick
		/// collapse into one unlock pass.
		/// </summary>
		HashSet<int> requestedUnlockTypes = new HashSet<int>();
		/// <summary>
		/// Reusable result buffer for DestroyResourceEntities, so each call overwrites the previous
		/// results.
		/// </summary>
		List<CoarseQueryResult> queryResult = new List<CoarseQueryResult>();

		public EntityManagerServiceImpl()
		{
		}


        #region IService

		public async Task InitializeAsync()
		{
			CacheEntityDefinitions();
			await Task.Yield();
		}

		public void OnNewSession()
		{
			// Creates the service data on a fresh session, then stores the static world table in
			// it so both refer to the same array.
			serviceData = dataService.Get<EntityManagerServiceData>(createIfNotPresent:true);
			serviceData.__allworlds = EcsWorld.worlds;
		}

		public void OnExitSession()
		{
		}
		
		public void OnQuit()
		{
		}

		public void SetupFromDataService()
		{
			// The reverse of OnNewSession: the loaded data must already exist, and its world array
			// becomes the static world table.
			serviceData = dataService.Get<EntityManagerServiceData>(createIfNotPresent:false);
			EcsWorld.worlds = serviceData.__allworlds;
		}

		public async Task OnSaveGameLoaded()
		{
			// Change callbacks are attached to each live world among the first 31 slots. This
			// depends on SetupFromDataService having installed the loaded world array first.
			for (int i = 0, count = 31; i < count; i++)
			{
				var world = serviceData.__allworlds[i];
				if (world != null && world.IsAlive())
				{
					world.SetChangeCallbacks(CallbackOnEntityChanged,CallbackOnComponentChanged,CallbackOnTagsChanged);
				}
			}
			
			await Task.Yield();
		}

        #endregion
		
		
        #region IEntityManagerService


		#region World Access

		public Components.EZEcsWorld GetZoneWorld(int zoneId)
		{
			// Zone worlds sit at even offsets from the first zone slot. For example, zone 2 maps
			// to 2 + 4 = slot 6.
			return GetWorld<Components.EZEcsWorld>(WORLDIDX_FIRST_ZONEWORLD + (zoneId * 2));
		}

		public Components.EZVegetationWorld GetVegetationWorld(int zoneId)
		{
			// The vegetation world is the slot right after the zone's world. For example, zone 2
			// maps to slot 7.
			return GetWorld<Components.EZVegetationWorld>(WORLDIDX_FIRST_ZONEWORLD + (zoneId * 2) + 1);
		}

		public bool HasInterWorld()
		{
			return serviceData.interWorld != null;
		}
		
		public Components.EZInterWorld GetInterWorld()
		{
			return serviceData.interWorld;
		}
		
		public Components.EZMiscWorld GetMiscWorld()
		{
			return serviceData.miscWorld;
		}
		
		public List<Components.EZEcsWorld> GetZoneWorlds()
		{
			return serviceData.zoneWorlds;
		}
		public List<Components.EZVegetationWorld> GetVegetationWorlds()
		{
			return serviceData.vegetationWorlds;
		}
		public int GetZoneAmount()
		{
			return serviceData.zoneAmount;
		}

		//creates the inter world, the misc world and a zone world plus a vegetation world for every zone.
		//a world already present at one of these slots is destroyed and replaced.
		public void CreateWorldsAndZoneData(int amountZones = 1)
		{
			// Later code uses the zone count stored here as the loop bound over zoneWorlds and
			// vegetationWorlds, and to compute the world total.
			serviceData.zoneAmount = amountZones;

			CreateInterWorld();
			serviceData.miscWorld = CreateWorld<Components.EZMiscWorld>(-1, WORLDIDX_MISCWORLD, true);
			serviceData.miscWorld.Name = "miscworld";

			// begin caching ecs filters that we need regularly.  Tick() cannot query the world because a spurious add/delete has adverse consequences.
			filters_LockedEntities.Clear();

			// Worlds are appended to the zone lists, so list index i equals zone i only if the
			// lists were empty before this loop, as DestroyWorlds leaves them.
			for (var i = 0; i < amountZones; ++i)
			{
				int zoneWId = WORLDIDX_FIRST_ZONEWORLD + (i * 2);
				int zoneVWId = WORLDIDX_FIRST_ZONEWORLD + (i * 2) + 1;
				
				var zoneWorld = CreateWorld<Components.EZEcsWorld>(i, zoneWId, true);
				// The per-zone inventory and profession data are set up right after the zone world
				// exists, before its vegetation world.
				zoneInventory.CreateZoneInventory(i);
				zoneProfessionService.InitZoneProfessions(i, 0); // initialize default professions based on default zone.

				var vegetationWorld = CreateWorld<Components.EZVegetationWorld>(i, zoneVWId, true);
				
				serviceData.zoneWorlds.Add(zoneWorld);
				serviceData.vegetationWorlds.Add(vegetationWorld);
				
				zoneWorld.Name = "ZoneWorld for Zone " + i;
				vegetationWorld.Name = "VegetationWorld for Zone " + i;

				filters_LockedEntities.Add(zoneWorld.Filter<Components.LockedEntityComponent>().End(512));
				filters_LockedEntities.Add(vegetationWorld.Filter<Components.LockedEntityComponent>().End(512));
			}

			// These services are initialized only after all zone worlds exist, with the same zone
			// count.
			zoneQueryService.InitDB(amountZones);
			zoneService.InitZoneMetaData();
			zoneNotificationsService.InitZoneNotificationsData(amountZones, false);
			tradeRouteService.InitZoneResourceLimits();

		}

		/// <summary>
		/// Each entity yielded by the entityType filter gets the tag, in both the zone world and
		/// the vegetation world of every zone. The inter and misc worlds are not touched.
		/// </summary>
		public void AddTagForEntitiesInAllZones(ulong entityType, ulong tag)
		{
			for (int i = 0; i < serviceData.zoneAmount; i++)
			{
				var world = serviceData.zoneWorlds[i];
				foreach (var idxEntityTuple in world.Filter(entityType).End(512))
				{
					int e = idxEntityTuple.Item1;
					world.AddTag(e, tag);
				}
				
				var vegWorld = serviceData.vegetationWorlds[i];
				foreach (var idxEntityTuple in vegWorld.Filter(entityType).End(512))
				{
					int e = idxEntityTuple.Item1;
					vegWorld.AddTag(e, tag);
				}
			}
			
		}

		/// <summary>
		/// The filter is built on the tag itself, so only entities that currently carry it are
		/// visited.
		/// </summary>
		public void RemoveTagForEntitiesInAllZones(ulong tag)
		{
			for (int i = 0; i < serviceData.zoneAmount; i++)
			{
				var world = serviceData.zoneWorlds[i];
				foreach (var idxEntityTuple in world.Filter(tag).End(512))
				{
					int e = idxEntityTuple.Item1;
					world.RemoveTag(e, tag);
				}

				var vegWorld = serviceData.vegetationWorlds[i];
				foreach (var idxEntityTuple in vegWorld.Filter(tag).End(512))
				{
					int e = idxEntityTuple.Item1;
					vegWorld.RemoveTag(e, tag);
				}
			}
		}

		/// <summary>
		/// Same as AddTagForEntitiesInAllZones, but only for the inter world.
		/// </summary>
		public void AddTagForEntitiesInInterArea(ulong entityType, ulong tag)
		{
			var interWorld = GetInterWorld();
			foreach (var idxEntityTuple in interWorld.Filter(entityType).End(512))
			{
				int e = idxEntityTuple.Item1;
				interWorld.AddTag(e, tag);
			}
		}

		public void RemoveTagForEntitiesInInterArea(ulong tag)
		{
			var interWorld = GetInterWorld();
			foreach (var idxEntityTuple in interWorld.Filter(tag).End(512))
			{
				int e = idxEntityTuple.Item1;
				interWorld.RemoveTag(e, tag);
			}
		}

		/// <summary>
		/// Marks all entities in all worlds that are tagged with the provided tag for destruction.
		/// </summary>
		public void DeleteEntitiesWithTag(ulong tag)
		{
			// Zone and vegetation worlds come first, then the inter world, then the misc world.
			// Entities are only tagged here; none is removed during these filter loops.
			for (int i = 0; i < serviceData.zoneAmount; i++)
			{
				var world = serviceData.zoneWorlds[i];
				foreach (var idxEntityTuple in world.Filter(tag).End(512))
				{
					int e = idxEntityTuple.Item1;
					MarkEntityForDestruction(world, e);
				}

				var vegWorld = serviceData.vegetationWorlds[i];
				foreach (var idxEntityTuple in vegWorld.Filter(tag).End(512))
				{
					int e = idxEntityTuple.Item1;
					MarkEntityForDestruction(vegWorld, e);
				}
			}

			foreach (var idxEntityTuple in serviceData.interWorld.Filter(tag).End(512))
			{
				int e = idxEntityTuple.Item1;
				MarkEntityForDestruction(serviceData.interWorld, e);
			}

			foreach (var idxEntityTuple in serviceData.miscWorld.Filter(tag).End(512))
			{
				int e = idxEntityTuple.Item1;
				MarkEntityForDestruction(serviceData.miscWorld, e);
			}
		}
		
		public void AddTimeoutToEntityForGameTimeSec(int entity, float deltaGameTime)
		{
			// Any existing timeout is overwritten with an absolute game time. For example, a total
			// of 120 s and a delta of 30 gives a lock until 150 s.
			Components.MWAGlobal.GetOrAddTimeoutComponent(entity).lockUntilGameTime = gameTimeService.GetTotalSeconds() + deltaGameTime;
		}



		/// <summary>
		/// Also called from CreateWorldsAndZoneData. Because CreateWorld is forced into slot 0, any
		/// live inter world there is destroyed first.
		/// </summary>
		public void CreateInterWorld()
		{
			serviceData.interWorld = CreateWorld<Components.EZInterWorld>(-1, WORLDIDX_INTERWORLD, true);
			serviceData.interWorld.Name = "interworld";
		}

		public void ResetAllFiltersFromChangedFlags()
		{
			// Two worlds per zone plus the inter and misc worlds. For example, 3 zones give slots
			// 0 to 7.
			var amountWorlds = GetZoneAmount() * 2 + 2;
			for(int i = 0; i < amountWorlds; i++)
				EcsWorld.worlds[i].ClearFiltersFromChangedFlag();
		}

		public void ResetAllFiltersFromChangedFlags_InterWorldOnly()
		{
			serviceData.interWorld.ClearFiltersFromChangedFlag();
		}

		/// <summary>
		/// Creates a new ecs world at the given index (or at a free slot if the index is -1), destroying a world
		/// that is still alive there. The zoneId is passed to the new world.
		/// </summary>
		/// <param name="zoneId"></param>
		/// <returns></returns>
		public T CreateWorld<T>(int zoneId = 0, int idx = -1, bool force = false) where T : EcsWorld, new()
		{
			// An index of -1 takes the first free slot. Otherwise the given slot is reused, and a
			// live world in it is destroyed before replacement.
			idx = (idx == -1) ? EcsWorld.FindFreeWorldSlot() : idx;
			var currentWorld = EcsWorld.worlds[idx];
			if (currentWorld != null && currentWorld.IsAlive())
			{
				EcsWorld.worlds[idx].Destroy();
			}

			// The world is built through the four-argument constructor (zone id, slot index, type
			// name as world name, default config), so T must provide one.
			var world = (T) Activator.CreateInstance(typeof(T), zoneId, idx, typeof(T).Name, default(EcsWorld.Config));
			
			// Without these callbacks, changes in this world would reach no data-watch
			// subscription.
			world.SetChangeCallbacks(CallbackOnEntityChanged,CallbackOnComponentChanged,CallbackOnTagsChanged);
			return world;
		}

		/// <summary>
		/// Returns the ecs world at the given index. If there is no world there, a new world is created.
		/// </summary>
		/// <param name="idx"></param>
		/// <param name="createIfNotPresent"></param>
		/// <returns></returns>
		public T GetWorld<T>(int idx, bool createIfNotPresent = false) where T : EcsWorld, new()
		{
			// An existing world is reinterpreted as T without a type check, so the caller must ask
			// for the type that actually lives in that slot.
			var world_basics = EcsWorld.worlds[idx];
			if (world_basics != null)
				return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld,T>(ref world_basics);

			// A missing world gets its zone id derived from the slot: for example, slot 5 gives (5
			// - 2) / 2 = zone 1, and slots 0 and 1 get -1.
			return CreateWorld<T>(idx >= WORLDIDX_FIRST_ZONEWORLD ? (idx - WORLDIDX_FIRST_ZONEWORLD) / 2 : -1, idx);
		}
		
		
		
		/// <summary>
		/// Runs only for destruction. With before set, each subscription of a watched entity gets
		/// its destruction callback, walking from the last index so a removal of the current entry
		/// does not shift entries still to be visited.
		/// </summary>
		private void CallbackOnEntityChanged(EcsWorld world, bool before, bool created,int entity)
		{
			if(created)
				return;
			
			// The checked cast throws if the world does not implement IGlobalEcsWorld; only after
			// it passes is the world reinterpreted without a check on the next line.
			_ = (IGlobalEcsWorld)world;
			IGlobalEcsWorld wld2 = UnsafeUtility.As<EcsWorld,IGlobalEcsWorld>(ref world);
			
			if (before && wld2.HasDataWatchComponent(entity))
			{
				ref var watchComp = ref wld2.GetDataWatchComponent(entity);
				for (int i = watchComp.SubscriptionAmount-1; i >= 0; i--)
				{
					if (watchComp.Subscriptions == null)
					{
						Debug.LogError($"DataWatch-Problem: {DebugHelper.instance.GetDebugInfoString(entity, false)} i:{i}");
						return;
					}
					var sub = watchComp.Subscriptions[i];
					
					// For when we want to delete multiple entities at once.  
					if (!world.IsAlive())
						break;
					
					sub._TriggerDestructionCallback();
				}
			}
		}
		
		/// <summary>
		/// Translates a component add or removal into subscription state. Only component
		/// subscriptions that watch this component's bitmask group and value are updated, then the
		/// component is marked dirty for the entity.
		/// </summary>
		private void CallbackOnComponentChanged(EcsWorld world, bool created,int packedEntity, int componentType)
		{
			if(componentType == COMPONENTID_READONLY || componentType == COMPONENTID_MARKEDFORDESTRUCTION) // not relevant for watching
				return;
			
			_ = (IGlobalEcsWorld)world;
			IGlobalEcsWorld wld2 = UnsafeUtility.As<EcsWorld,IGlobalEcsWorld>(ref world);

			// An entity already awaiting destruction produces no watch updates.
			if (wld2.HasTagAll(packedEntity, TAG_MARKEDFORDESTRUCTION))
				return;
			
			if (wld2.HasDataWatchComponent(packedEntity))
			{
				var bitmaskInfo =  world.GetPoolById(componentType).BitmaskInfo;
				var bitmaskGroup = bitmaskInfo.Item1;
				var bitmaskValue = bitmaskInfo.Item2;
				ref var watchComp = ref wld2.GetDataWatchComponent(packedEntity);
				// Cheap early exit when no subscription of this entity cares about the component's
				// bitmask.
				if (!watchComp.InterestedInComponent(bitmaskGroup, bitmaskValue))
					return;

				for (int i = watchComp.SubscriptionAmount-1; i >= 0 ; i--)
				{
					var sub = watchComp.Subscriptions[i];
					if(sub is not Data.IComponentSubscription csub)
						continue;
					
					if(!csub.IsWatchingComponent(bitmaskGroup, bitmaskValue))
						continue;
					
					// Created and deleted bits exclusive: the most recent change wins. For
					// example, an add after a removal leaves only COMPONENTCREATED set.
					if(created)
					{
						sub._UnsetStateBits(DataWatchUpdateFlags.COMPONENT_COMPONENTDELETED);
						sub._SetStateBits(DataWatchUpdateFlags.COMPONENT_COMPONENTCREATED);
					}
					else
					{
						sub._UnsetStateBits(DataWatchUpdateFlags.COMPONENT_COMPONENTCREATED);
						sub._SetStateBits(DataWatchUpdateFlags.COMPONENT_COMPONENTDELETED);
					}
				}
				
				_MarkComponentDirty(packedEntity, bitmaskGroup, bitmaskValue, world);
			}
		}


		/// <summary>
		/// Mirrors the component callback for tag bits. Each tag subscription accumulates the
		/// changed mask as set or unset, then the tag is marked dirty.
		/// </summary>
		private void CallbackOnTagsChanged(EcsWorld world, int packedEntity, bool bitWasSet, ulong mask)
		{
			_ = (IGlobalEcsWorld)world;
			IGlobalEcsWorld wld2 = UnsafeUtility.As<EcsWorld,IGlobalEcsWorld>(ref world);

			if (wld2.HasTagAll(packedEntity, TAG_MARKEDFORDESTRUCTION))
				return;

			if (wld2.HasDataWatchComponent(packedEntity))
			{
				ref var watchComp = ref wld2.GetDataWatchComponent(packedEntity);
				if (!watchComp.InterestedInTag(mask))
					return;

				for (int i = watchComp.SubscriptionAmount-1; i >=0 ; i--)
				{
					var sub = watchComp.Subscriptions[i];
					var tsub = sub as Data.TagSubscription;
					if(tsub == null)
						continue;

					if(bitWasSet)
						tsub.AddSetTags(mask);
					else
						tsub.AddUnSetTags(mask);
				}

				_MarkTagDirty(packedEntity, mask, world);
				
			}
		}

		public int CreateEntityFromAsset(EcsWorld world, EntityDefinition entDef, bool setActive)
		{			
			return CreateEntityFromComponents(world, entDef.Components, entDef.ecsEntityType, setActive);
		}
		
		
		/// <summary>
		/// Builds the entity from its definition, then overwrites its transform. The definition's
		/// components are expected to include a TransformComponent, since Get reads it directly.
		/// </summary>
		public int CreateEntityFromAsset(
			EcsWorld world, 
			EntityDefinition entDef, 
			Vector3 position, 
			Quaternion rotation, 
			float scale, 
			bool setActive)
		{
			int entity = CreateEntityFromAsset(world, entDef, setActive);
			ref var comp = ref world.GetPool<Components.TransformComponent>(-1).Get(entity);
			IGlobalEcsWorld gworld = (IGlobalEcsWorld)world;
			comp.SetPosition(entity, position, gworld);
			comp.SetRotation(entity, rotation, gworld);
			comp.SetUniformScale(entity, scale, gworld);
			return entity;
		}
		
		/// <summary>
		/// Each component object is added raw to the pool matching its runtime type, and objects
		/// without a pool are skipped silently. Every new entity is tagged dirty, and building
		/// entities also get TAG_BUILDINGDEF.
		/// </summary>
		public int CreateEntityFromComponents(EcsWorld world, object[] components, ulong ecsEntityType, bool setActive)
		{
			int entity = world.NewEntity(ecsEntityType);
			
			for (int i = 0; i < components.Length; ++i)
			{
				var comp = components[i];
				var pool = world.GetPoolByType(comp.GetType());
				if(pool != null)
					pool.AddRaw(entity, comp);
			}

			world.AddTag(entity, TAG_DIRTY);
			
			if (EcsEntityType.IsBuilding(world, entity))
				world.AddTag(entity, TAG_BUILDINGDEF);

			if(setActive)
				world.AddTag(entity, TAG_ACTIVE);
			
			return entity;
		}

		/// <summary>
		/// Adds the MarkedForDestruction tag to the entity. Entity destruction process handled by
		/// EntityDestructionSystem.
		/// </summary>
		/// <param name="world"></param>
		/// <param name="entity"></param>
		public void MarkEntityForDestruction(EcsWorld world, int entity)
		{
			// Invalid entity ids are ignored, so stale ids passed here cause no error.
			if (world.IsEntityValid(entity))
				world.AddTag(entity, TAG_MARKEDFORDESTRUCTION);
		}


		/// <summary>
		/// Rebuilds the cached locked-entity filters for the loaded worlds, zone world then
		/// vegetation world per zone, which keeps the same order as CreateWorldsAndZoneData.
		/// </summary>
		public void OnPostSavegameLoaded()
		{
			filters_LockedEntities.Clear();
			
            int amountZones = zoneService.GetZoneCount();
			for (int i = 0; i < amountZones; ++i)
			{
				var zoneWorld = GetZoneWorld(i);
				var vegetationWorld = GetVegetationWorld(i);
				filters_LockedEntities.Add(zoneWorld.Filter<Components.LockedEntityComponent>().End(512));
				filters_LockedEntities.Add(vegetationWorld.Filter<Components.LockedEntityComponent>().End(512));
			}
		}

        #endregion


		/// <summary>
		/// With no world given, the world is looked up from the entity. Only entities the data
		/// service watches get a dirty component, and repeated calls OR their masks together.
		/// </summary>
		public void _MarkTagDirty(int entity, ulong tagBitmask, EcsWorld world = null)
		{
			if(world != null)
				_ = (IGlobalEcsWorld)world;
				
			IGlobalEcsWorld gworldUnsafe = (world == null) ? EcsUtils.GetGlobalEcsWorld(entity) : UnsafeUtility.As<EcsWorld,IGlobalEcsWorld>(ref world);
			if(!dataService.IsEntityWatched(entity, gworldUnsafe))
				return;
			
			gworldUnsafe.GetOrAddDirtyComponent(entity).tags |= tagBitmask; // NEVERDELETEME
		}

        #region private utility

        /// <summary>
        /// Destroys zone and vegetation worlds, clears both lists, and clears the misc and inter
        /// references so HasInterWorld reports false afterwards.
        /// </summary>
        public void DestroyWorlds()
		{
			for (int i = 0, count = serviceData.zoneWorlds.Count; i < count; ++i)
			{
				serviceData.zoneWorlds[i].Destroy();
			}
			serviceData.zoneWorlds.Clear();
			
			for (int i = 0, count = serviceData.vegetationWorlds.Count; i < count; ++i)
			{
				serviceData.vegetationWorlds[i].Destroy();
			}
			serviceData.vegetationWorlds.Clear();
			
			if (serviceData.miscWorld != null) 
			{
				serviceData.miscWorld.Destroy();
				serviceData.miscWorld = null;
			}
			if (serviceData.interWorld != null)
			{
				serviceData.interWorld.Destroy();
				serviceData.interWorld = null;
			}
		}

		public int CreateRandomTree(int zoneID, Vector3 position)
		{
			Components.EZVegetationWorld vegWorld = GetVegetationWorld(zoneID);
			return CreateRandomTree(vegWorld, position);
		}

		public int CreateRandomTree(Components.EZVegetationWorld vegWorld, Vector3 position)
		{
			// Random.Range with integers excludes the upper bound, so every definition can be
			// picked. Rotation is a whole number of degrees from 0 to 359 around the vertical
			// axis.
			var treeDef = treeEntityDefinitions[UnityEngine.Random.Range(0, treeEntityDefinitions.Length)];
			
			return CreateEntityFromAsset(vegWorld, treeDef, position, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0), 1, true);
		}

		public int CreateRandomScrap(int zoneID, Vector3 position)
		{
			Components.EZVegetationWorld vegWorld = GetVegetationWorld(zoneID);
			return CreateRandomScrap(vegWorld, position);
		}

		public int CreateRandomScrap(Components.EZVegetationWorld vegWorld, Vector3 position)
		{
			// The pick is uniform over the cached scrap definitions, with a random yaw and scale
			// 1.
			var scrapDef = scrapEntityDefinitions[UnityEngine.Random.Range(0, scrapEntityDefinitions.Length)];
			var entity = CreateEntityFromAsset(vegWorld, scrapDef, position, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0), 1, true);
			vegWorld.AddTag(entity, TAG_ACTIVE);
			return entity;
		}

		public int CreateRandomPlant(int zoneID, Vector3 position)
		{
			Components.EZVegetationWorld vegWorld = GetVegetationWorld(zoneID);
			return CreateRandomPlant(vegWorld, position);
		}

		public int CreateRandomPlant(Components.EZVegetationWorld vegWorld, Vector3 position)
		{
			// The pick is uniform over the cached plant definitions, like the scrap case.
			var plantDef = plantEntityDefinitions[UnityEngine.Random.Range(0, plantEntityDefinitions.Length)];
			var entity = CreateEntityFromAsset(vegWorld, plantDef, position, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0), 1, true);
			vegWorld.AddTag(entity, TAG_ACTIVE);
			return entity;
		}

		#endregion
		
		#region Parent/Child Logic
		
		public void AddChild(int parentEntity, int childEntity)
		{
			// The children component is created on first use.
			Components.MWAGlobal.GetOrAddChildrenComponent(parentEntity).AddChild(childEntity);
		}

		/// <summary>
		/// Removes all children with a specific tag
		/// </summary>
		/// <returns>The amount of removed children</returns>
		public int RemoveChildren(
			int parentEntity, 
			ulong filter)
		{
			// Children whose tags contain every bit of the filter are marked for destruction and
			// dropped from the list. Walking backward keeps RemoveAt from shifting entries still
			// to be checked.
			int res = 0;
			var childComp = Components.MWAGlobal.GetChildrenComponent(parentEntity);
			if (childComp.childEntities != null)
			{
				for(int i = childComp.childEntities.Count-1; i >= 0; i--)
				{
					int child = childComp.childEntities[i];
					if (Components.MWAGlobal.HasTagAll(child, filter))
					{
						Components.MWAGlobal.AddTag(child, TAG_MARKEDFORDESTRUCTION);
						childComp.childEntities.RemoveAt(i);
						res += 1;
					}
				}	
					
			}
			
			// The parent's children component is deleted once no children remain, or if it never
			// held a list.
			if (childComp.childEntities == null || childComp.childEntities.Count == 0)
			{
				Components.MWAGlobal.DelChildrenComponent(parentEntity);
			}
			return res;
		}
		
		#endregion
		
		
		#region Spawn
		
		/// <summary>
		/// Returns the world appropriate to the given entity by using the ecsEntityType bits.
		/// </summary>
		public EcsWorld GetWorldForEntityType(ulong entityType, int currentZoneId)
		{
			entityType = entityType & MASK_ECSENTITYTYPE;   // Only the lowest four bits count

			// STATIC and UNIT go to the zone world and VEGETATION to the vegetation world of
			// currentZoneId. ROUTE and INTERWORLDOBJECT go to the inter world. NO_TYPE, EFFECT and
			// any other value throw.
			switch(entityType)
			{
				case EcsEntityType.NO_TYPE:                          throw new Exception("Cannot determine EcsWorld for NO_TYPE");
				case EcsEntityType.STATIC:                           return GetZoneWorld(currentZoneId);
				case EcsEntityType.EFFECT:                           throw new Exception("Cannot determine EcsWorld for EFFECT. (It can be spawned in multiple world types");
				case EcsEntityType.VEGETATION:                       return GetVegetationWorld(currentZoneId);
				case EcsEntityType.UNIT:                             return GetZoneWorld(currentZoneId);
				case EcsEntityType.ROUTE:                            return GetInterWorld();
				case EcsEntityType.INTERWORLDOBJECT:                 return GetInterWorld();
			}
			throw new Exception($"Cannot determine EcsWorld for entityType:{entityType}");
		}

		/// <summary>
		/// Marks the vegetation entities found in the given box for destruction and returns their count.
		/// </summary>
		public int DestroyResourceEntities(Components.EZVegetationWorld vegWorld, Vector3 origin, Vector2 fullsize)
		{
			// Only vegetation entities inside the box are collected into the shared queryResult
			// buffer, and each one is then marked for destruction.
			var query = CoarseQuery.QueryEntityType(EcsEntityType.VEGETATION);
			var res = coarseGridService.QueryRandomEntitiesInBox(
				vegWorld.WorldArrayIdx,
				origin,
				fullsize,
				amount: 0,
				query,
				queryResult);
			
			if (res)
			{
				int lcount = 0;
				for (int i = 0, count = queryResult.Count; i < count; ++i)
		        {
					var qrentity = queryResult[i];
					MarkEntityForDestruction(vegWorld, qrentity.entity);
					lcount += 1;
		        }
				// Equals the number of query results. A failed query returns 0 and marks nothing.
				return lcount;
			}
			return 0;
		}
		
		#endregion
		
		#region Locking/Timeout
		/// <summary>
		/// Add a locked entity component with the specified type and optional tags to manipulate during lock/unlock phases.
		/// </summary>
		public void LockEntity(
			int entity, 
			Components.LockedEntityComponent.LockType type, 
		    ulong? addTagOnLock= null, 
		    ulong? removeTagOnLock= null)
		{
			// The optional tags take effect only at unlock time: the value passed as addTagOnLock
			// is added, and the value passed as removeTagOnLock is removed, when
			// _UnlockAllEntitiesWithLocktype releases the entity.
			ref var c = ref entity.GetGlobalEcsWorld().AddLockedEntityComponent(entity);
			c.lockType = type;
			c.removeTagOnUnlock = removeTagOnLock;
			c.addTagOnUnlock = addTagOnLock;
		}

		/// <summary>
		/// Requests a world wide unlock of an entity type on the next call to Tick()
		/// </summary>
		/// <param name="lockType"></param>
		public void RequestUnlock(Components.LockedEntityComponent.LockType lockType)
		{
			requestedUnlockTypes.Add((int)lockType);
		}

		/// <summary>
		/// Services internal function: Executes all requests currently on hold. DO NOT CALL WHILE QUERYING ENTITIES!
		/// will create/remove tags from entities we query, and thereby screw up the query.
		/// </summary>
		public void _ExecuteUnlockRequestedTypes()
		{
			// Every queued type is processed before the set is cleared, so requests made during
			// this loop's callbacks would modify the set being enumerated.
			foreach (var req in requestedUnlockTypes)
			{
				_UnlockAllEntitiesWithLocktype((Components.LockedEntityComponent.LockType)req);	
			}
			requestedUnlockTypes.Clear();
		}

		/// <summary>
		/// Unlocks all entities of a specific type. NEVER CALL DIRECTLY DURING ENTITY QUERIES AS SIDE EFFECTS MIGHT SCREW UP THE QUERY
		/// </summary>
		public void _UnlockAllEntitiesWithLocktype(Components.LockedEntityComponent.LockType lockType)
		{
			// Only the cached filters are scanned, that is the zone and vegetation worlds. Locked
			// entities in the inter or misc world are never released here.
			foreach (var filter in filters_LockedEntities)
			{
				var world = (Components.IGlobalEcsWorld) filter.GetWorld();
				foreach (var idxEntityTuple in filter)
				{
					var entity = idxEntityTuple.Item1;
					var comp = world.GetLockedEntityComponent(entity);

					// A lock of type ALLTYPES is released by a request for any lock type.
					if (comp.lockType == Components.LockedEntityComponent.LockType.ALLTYPES /* all types, thats why "Any":*/
						||
						comp.lockType == lockType) // lock type specific unlock
					{
						if (comp.addTagOnUnlock.HasValue)
							world.AddTag(entity, comp.addTagOnUnlock.Value);
						if (comp.removeTagOnUnlock.HasValue)
							world.RemoveTag(entity, comp.removeTagOnUnlock.Value);
						// The tag changes are applied before the lock component is removed, so the
						// entity leaves the filter only after its tags are updated.
						world.DelLockedEntityComponent(entity);
					}
				}	
			}
		}
		
		
		public bool IsEntityLocked(int entity)
		{
			// The world is resolved from the entity id itself, so callers need not know which
			// world holds it.
			var world = entity.GetGlobalEcsWorld();
			return world.HasLockedEntityComponent(entity);
		}
		#endregion

		#region General Utility
		public EntityDefinition GetEntityDefinitionFromEntity(int entity)
		{
			var comp = Components.MWAGlobal.GetEntityDefinitionComponent(entity);
			// The definition is found through the id stored on the entity's definition component.
			return assetService.GetEntityDefinition(comp.entityDefinitionID);
		}
		
		public void Tick()
		{
			// Unlocks are deferred to here so that no tag or component changes happen while other
			// code is iterating filters.
			_ExecuteUnlockRequestedTypes();
		}
		
		private void CacheEntityDefinitions()
		{
			// Each resource kind's definition ids are resolved to definitions once. An empty kind
			// leaves an empty array, and creating a random entity of that kind would then fail on
			// the index.
			List<int> allTreeDefinitionsRaw = assetService.GetWorldResources(WorldResourceEntityDefinitionType.Tree);
            treeEntityDefinitions = new EntityDefinition[allTreeDefinitionsRaw.Count];
			for (int i = 0; i < allTreeDefinitionsRaw.Count; ++i)
			{
				treeEntityDefinitions[i] = assetService.GetEntityDefinition(allTreeDefinitionsRaw[i]);
			}
            List<int> allScrapDefinitionsRaw = assetService.GetWorldResources(WorldResourceEntityDefinitionType.Scrap);
            scrapEntityDefinitions = new EntityDefinition[allScrapDefinitionsRaw.Count];
			for (int i = 0; i < allScrapDefinitionsRaw.Count; ++i)
			{
				scrapEntityDefinitions[i] = assetService.GetEntityDefinition(allScrapDefinitionsRaw[i]);
			}
            List<int> allPlantDefinitionsRaw = assetService.GetWorldResources(WorldResourceEntityDefinitionType.Plant);
            plantEntityDefinitions = new EntityDefinition[allPlantDefinitionsRaw.Count];
			for (int i = 0; i < allPlantDefinitionsRaw.Count; ++i)
			{
				plantEntityDefinitions[i] = assetService.GetEntityDefinition(allPlantDefinitionsRaw[i]);
			}
		}

		#endregion



        #endregion
	}
}
