/*
 * Holds the session's game data as one object per type in a dictionary, saves it to and loads it
 * from savegames, and keeps the registry of data subscriptions. Get hands out the stored instance
 * for a type and creates it on request. SaveData serializes the whole store plus a format number
 * and writes a JSON meta file beside it. LoadData swaps in the loaded store, puts the previous
 * store back on failure, and tags entities for reinitialization. Subscribe methods attach a
 * subscription to the entity's data watch component and record it under its owner in
 * subscriptionMap. Dirty observables and main-thread tasks are queued and drained when called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Framework.Services;
using Newtonsoft.Json;
using Service.FileSystem;
using UnityEngine;

namespace Service.Data
{
	public class DataServiceImpl : IDataService
	{
		[InjectService] private Service.Serializer.ISerializerService serializerService;
		[InjectService] private Service.FileSystem.IFileSystemService fileSystemService;
		[InjectService] private Service.EntityManager.IEntityManagerService em;
		[InjectService] private Service.Session.ISessionService sessionService;
		[InjectService] private Service.GameTime.IGameTimeService gameTimeService;

		[global::Generator.EZServiceData]
		public class DataServiceData
		{
			public Int32 dataFormat = 46;
			public Dictionary<Type, object> dataStore = new Dictionary<Type, object>();
		}

		/// <summary>
		/// Maps each owner to its live subscriptions. An owner's key exists only while its list is
		/// non-empty, because _RemoveSubscriptionFromOwner drops empty lists.
		/// </summary>
		public Dictionary<object, List<IUnsubscribable>> subscriptionMap = new Dictionary<object, List<IUnsubscribable>>();

		private DataServiceData data = new DataServiceData();

		private Queue<Task> queuedTasks = new Queue<Task>();
		private Stopwatch queueWatch = new Stopwatch();
		/// <summary>
		/// A concurrent queue so that observables can be queued from any thread; it is drained only
		/// in ExecuteDirtyObservables.
		/// </summary>
		private ConcurrentQueue<IObservableData> dirtyObservablesQueue = new ConcurrentQueue<IObservableData>();

        Stopwatch                     watch                      = new Stopwatch();
        /// <summary>
        /// 1024 * 1024 * 50 = 52,428,800 bytes, the free space CanSaveGame requires.
        /// </summary>
        private const long            MIN_DISKSPACE_FOR_SAVEGAME = 1024 * 1024 * 50;

        public long GetMinDiskpaceForSavegame() { return MIN_DISKSPACE_FOR_SAVEGAME; }
        
        public async Task InitializeAsync()
		{
			// Sets the static reference that subscriptions use in Unsubscribe to reach
			// _RemoveSubscriptionFromOwner, so it must be set before any subscription is
			// unsubscribed.
			IObservableData.dataservice = this;
			await Task.Yield();
		}

		/// <summary>
		/// Stores one instance per type. The first Get&lt;T&gt;(true) stores a new T, and every
		/// later Get&lt;T&gt; returns that same object. With createIfNotPresent false and no entry,
		/// the result is default(T), which is null for class types.
		/// </summary>
		public T Get<T>(bool createIfNotPresent = false) where T : new()
		{
			var type = typeof(T);
			object val;
            if (data.dataStore.TryGetValue(type, out val))
			{
				return (T)val;
			}
			else if (createIfNotPresent)
			{
				var newInstance = new T();
				data.dataStore[type] = newInstance;
				return newInstance;
			}
			else
			{
				return default;
			}
		}

		public Dictionary<Type, object> __GetDataStore() { return data.dataStore; }
		#region savegames
		public bool SaveData(global::Gamestate.SaveSessionGS.Context ctx, bool createMetaFile = true)
		{
            //the actual user version may be not up2date to CURRENT_FORMAT which is also not written in the save
            //but when saving the game, the data in it will be in the current format
            data.dataFormat = 46;

			watch.Restart();
			// Binary format unless the context asks for JSON.
			var success = serializerService.SerializeToDisk(data, ctx.filename, !ctx.saveToJSON, ctx.saveToJSON ? OdinSerializer.DataFormat.JSON : OdinSerializer.DataFormat.Binary, true);
			watch.Stop();
			UnityEngine.Debug.Log($"SaveData: Data-Serialization took:{watch.Elapsed.TotalSeconds} seconds");

			//fail of saving -> remove broken file
			if (!success) fileSystemService.RemoveFileInDomain(FSDomain.SaveGames, ctx.filename);

			//write meta-file beside the real savegame, this contains all infos needed for the savegame-menu
			if (success && createMetaFile)
			{
				// The meta file is named filename + ".meta" and carries the same format number as
				// the data. If writing it fails, that file is removed and the method returns
				// false.
				SavegameMetaData metaData = new SavegameMetaData {
					date       = DateTime.Now,
					gameType   = (int)SaveGameType.Session,
					seasons    = gameTimeService.GetCurrentYear(),
					sessionId  = sessionService.GetSessionId(),
					fileFormat = 46,
					filename   = ctx.filename,
					title      = ctx.title,
					isAutosave = ctx.IsAutoSave
				};
				string json = JsonConvert.SerializeObject(metaData, Newtonsoft.Json.Formatting.Indented);
				success = fileSystemService.WriteStringToFileAtDomain(FSDomain.SaveGames, ctx.filename + ".meta", json, false);
				if (!success) fileSystemService.RemoveFileInDomain(FSDomain.SaveGames, ctx.filename + ".meta");

				sessionService.AddSavegameMetaData(metaData);
			}

			return success;
		}

		public bool LoadData(string filename, bool useStream = false)
		{
			// Keeps the current store so the catch block can put it back if anything below throws.
			DataServiceData tempData = this.data;
			try
			{
				watch.Restart();
				// Read as binary first; a save that cannot be read that way is read as JSON.
				DataServiceData loadedData = null;
				try { loadedData = serializerService.DeserializeFromDisk<DataServiceData>(filename, true, OdinSerializer.DataFormat.Binary, useStream); }
				catch (Exception) { }
				// If this JSON read returns null, reading data.dataFormat below throws, and the
				// catch puts the old store back.
				if (loadedData == null) loadedData = serializerService.DeserializeFromDisk<DataServiceData>(filename, false, OdinSerializer.DataFormat.JSON, useStream);
				data = loadedData;
				watch.Stop();
				UnityEngine.Debug.Log($"LoadData: Data-Deserialization took:{watch.Elapsed.TotalSeconds} seconds");

				//needed for DataStoreUseSerialization and conversion functions
				Service.Serializer.FileFormat.LOADED_FILEFORMAT = this.data.dataFormat;

				// Once the new store is in place, the entity manager is rebuilt from it and
				// entities tagged TEMPORARY are deleted. Entities matching each mask, in every
				// zone or in the inter area, then get NEEDS_INITIALIZING.
				em.SetupFromDataService();
				em.DeleteEntitiesWithTag(Components.EntityTagBits.TEMPORARY);
				em.AddTagForEntitiesInAllZones(1ul, Components.EntityTagBits.NEEDS_INITIALIZING);
				em.AddTagForEntitiesInAllZones(2ul, Components.EntityTagBits.NEEDS_INITIALIZING);
				em.AddTagForEntitiesInAllZones(5ul, Components.EntityTagBits.NEEDS_INITIALIZING);
				em.AddTagForEntitiesInInterArea(5ul, Components.EntityTagBits.NEEDS_INITIALIZING);
				em.AddTagForEntitiesInAllZones(68719476739ul, Components.EntityTagBits.NEEDS_INITIALIZING);
				em.AddTagForEntitiesInInterArea(3ul, Components.EntityTagBits.NEEDS_INITIALIZING);
				em.AddTagForEntitiesInInterArea(9ul, Components.EntityTagBits.NEEDS_INITIALIZING);

				Framework.Logger.Log("EcsWorlds:");
				for (int i = 0; i < 31; i++)
				{
					var w = Leopotam.EcsLite.EcsWorld.worlds[i];
					if(!(w is null))
						Framework.Logger.Log($"{i} : EntitiesCount: {w._EntitiesCount} RecycledEntitiesCount: {w._RecycledEntitiesCount} Type:{w.GetType()}");
				}
				Framework.Logger.Log("----------");

				tempData = null;
				return true;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
				data = tempData;
				return false;
			}
		}

		/// <summary>
		/// A new session starts from an empty store, so instances from the previous session are
		/// gone and later Get&lt;T&gt;(true) calls create fresh ones.
		/// </summary>
		public void OnNewSession() { data = new DataServiceData(); global::Generator.EZServiceDataStore.AddNewSessionData(data.dataStore, typeof(DataServiceData)); }
		public void OnExitSession() { }
		public async Task OnSaveGameLoaded() { await Task.Yield(); }

        #endregion

        #region observer

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool IsEntityWatched(int entity, Components.IGlobalEcsWorld world) { return world.HasDataWatchComponent(entity); }

		public IDataSubscription SubscribeToTags(System.Object owner, int entity, ulong tagMask, Action<Int32, Bitmask, Bitmask> updateCallback, Action<Int32> onEntityDestruction = null)
		{
			return SubscribeToTags(owner, entity, OptionsTagSubscription.NONE, tagMask, updateCallback, onEntityDestruction);
		}

		public IDataSubscription SubscribeToTags(System.Object owner, int entity, OptionsTagSubscription options, ulong tagMask, Action<Int32, Bitmask, Bitmask> updateCallback, Action<Int32> onEntityDestruction = null)
		{
			var subscription = new TagSubscription(owner, entity, (int)options, tagMask, updateCallback, onEntityDestruction);

			// GetOrAddDataWatchComponent creates the entity's watch component on the first
			// subscription. DataSubscriptionBase.Unsubscribe deletes it once the last subscription
			// is removed.
			Components.MWAGlobal.GetOrAddDataWatchComponent(entity).AddSubscription(subscription);
			_AddSubscriptionToOwner(owner, subscription);
			return subscription;
		}

		public IDataSubscription SubscribeToEntity(System.Object owner, int entity, OptionsEntitySubscription options, Action<Int32> updateCallback, Action<Int32> onDestruction = null)
		{
			var subscription = new EntitySubscription(owner, entity, updateCallback, onDestruction, (int)options);

			Components.MWAGlobal.GetOrAddDataWatchComponent(entity).AddSubscription(subscription);
			_AddSubscriptionToOwner(owner, subscription);
			return subscription;
		}

		public IDataSubscription SubscribeToEntity(System.Object owner, int entity, Action<Int32> updateCallback, Action<Int32> onDestruction = null)
		{
			return SubscribeToEntity(owner, entity, OptionsEntitySubscription.NONE, updateCallback, onDestruction);
		}

		public List<IDataSubscription> SubscribeToEntities(System.Object owner, OptionsEntitySubscription options, Action<Int32> updateCallback, Action<Int32> destructionCallback, params Int32[] entities)
		{
			var subs = new List<IDataSubscription>();
			// Returns one subscription per entity, in the order given.
			for (int i = 0, imax = entities.Length; i < imax; i++)
			{
				var entity = entities[i];
				subs.Add(SubscribeToEntity(owner, entity, options, updateCallback, destructionCallback));
			}
			return subs;
		}

		public IDataSubscription SubscribeToComponent<T>(System.Object owner, int entity, OptionsComponentSubscription options, Action<Int32, T> updateCallback,
														 Action<Int32, T> creationCallback = null, Action<Int32> destructionCallback = null)
			where T : struct
		{
			var subscription = new ComponentSubscription<T>(owner, entity, updateCallback, creationCallback, destructionCallback, (int)options);

			Components.MWAGlobal.GetOrAddDataWatchComponent(entity).AddSubscription(subscription);
			_AddSubscriptionToOwner(owner, subscription);
			return subscription;
		}

		public IDataSubscription SubscribeToComponent<T>(System.Object owner, int entity, Action<Int32, T> updateCallback, Action<Int32, T> creationCallback = null, Action<Int32> destructionCallback = null)
			where T : struct
		{
			return SubscribeToComponent(owner, entity, OptionsComponentSubscription.NONE, updateCallback, creationCallback, destructionCallback);
		}

		public List<IDataSubscription> SubscribeToComponent<T>(System.Object owner, OptionsComponentSubscription options, Action<Int32, T> updatecallback, Action<Int32, T> constructionCallback, Action<Int32> destructionCallback, params Int32[] entities) where T : struct
		{
			var subs = new List<IDataSubscription>();
			for (int i = 0, imax = entities.Length; i < imax; i++)
			{
				var entity = entities[i];
				subs.Add(SubscribeToComponent(owner, entity, options, updatecallback, constructionCallback, destructionCallback));
			}
			return subs;
		}

		#region unsubscribe
		/// <summary>
		/// Unsubscribes only the subscriptions that owner holds on this one entity. An entity
		/// without a watch component is left alone.
		/// </summary>
		public void UnsubscribeFromEntity(System.Object owner, Int32 entity)
		{
			var gworld = global::EcsUtils.GetGlobalEcsWorld(entity);
			if(gworld.HasDataWatchComponent(entity))
			{
				ref var dataWatchComp = ref gworld.GetDataWatchComponent(entity);
				for (int i = 0, imax = dataWatchComp.SubscriptionAmount; i < imax; i++)
				{
					var subscription = dataWatchComp.Subscriptions[i];
					if(subscription.Owner == owner) subscription.Unsubscribe();
				}
			}
		}

		public void _AddSubscriptionToOwner(System.Object owner, IUnsubscribable subscription)
		{
			List<IUnsubscribable> list;
			// The owner is a dictionary key, so its Equals and GetHashCode decide which list a
			// subscription joins.
			if(!subscriptionMap.TryGetValue(owner, out list))
			{
				list                      = new List<IUnsubscribable>();
				subscriptionMap[owner] = list;
			}
			list.Add(subscription);
		}

		public void _RemoveSubscriptionFromOwner(System.Object owner, IUnsubscribable unsubscribable)
		{
			if(!subscriptionMap.ContainsKey(owner)) return;
			List<IUnsubscribable> list;
			if(subscriptionMap.TryGetValue(owner, out list))
			{
				// List.Remove uses the subscription's Equals, which EntitySubscription and
				// ComponentSubscription override, and removes only the first match.
				list.Remove(unsubscribable);
				if(list.Count == 0) subscriptionMap.Remove(owner);
			}
		}

		public void UnsubscribeAll(object owner)
		{
			List<IUnsubscribable> list;
			// Iterates backward because each Unsubscribe calls _RemoveSubscriptionFromOwner, which
			// removes that entry from this same list. With three entries, index 2 goes first, then
			// 1, then 0, and emptying the list drops the owner key.
			if(subscriptionMap.TryGetValue(owner, out list))
				for (int i = list.Count - 1; i >= 0; i--)
					list[i].Unsubscribe();
		}

		public void __UnsubscribeAllSubscriptions(bool outputLeakWarning = false)
		{
			if (outputLeakWarning) Framework.Logger.Warning($"Leaked subsciptions:");
			// Copies the keys first, because UnsubscribeAll removes owners from subscriptionMap
			// during the loop and changing a Dictionary while enumerating its Keys throws.
			foreach (var owner in new List<object>(subscriptionMap.Keys))
			{
				if (owner is Framework.Services.IService)
				{
					//dont unsubscribe from services, because we might call a serice from another service in the onQuit() call
					continue;
				}
				
				if (outputLeakWarning) Framework.Logger.Warning($"Owner:{owner} SubscriptionAmount:{subscriptionMap[owner].Count} ");
				UnsubscribeAll(owner);
			}
		}
		
		public void UnsubscribeFromEntities(System.Object owner, params int[] entities)
		{
			if(entities == null) throw new Exception("Tried to call Unsubscribe all without specifying an entitiy");
			for (int i = 0, imax = entities.Length; i < imax; i++)
			{
				var entity = entities[i];
				this.UnsubscribeFromEntity(owner, entity);
			}
		}
		#endregion unsubscribe

		public void QueueDirtyObservable(IObservableData dirtyObservable) { dirtyObservablesQueue.Enqueue(dirtyObservable); }

		public void ExecuteDirtyObservables()
		{
			var count = 0;
			// The count is read once, so observables queued while others trigger wait for the next
			// call.
			lock (dirtyObservablesQueue)
				count = dirtyObservablesQueue.Count;

			for (int i = 0; i < count; i++)
			{
				if (!dirtyObservablesQueue.TryDequeue(out IObservableData observable))
					throw new Exception("ExecuteDirtyObservables produces a 'false' result in TryDequeue! Seems we need the if after all");

				// Every queued observable must still be dirty when it is dequeued. Otherwise this
				// throws and the rest of the batch stays queued.
				if (!observable.IsDirty) throw new Exception($"Tried to execute observable[{observable}] that is not dirty(anymore?)");
				observable.Trigger();
			}
		}

        #endregion
		public void UnsubscribeAndSetNull(ref IUnsubscribable subscription) {
			// Returns at once for null, and clearing the reference makes a second call do nothing.
			if (subscription != null) {
	            subscription.Unsubscribe();
	            subscription = null;
            }
		}
		public List<IUnsubscribable> _GetAllSubscriptionForOwner(object owner) {
			List<IUnsubscribable> list;
			// Returns the live list from subscriptionMap, not a copy, so changes to it alter the
			// registry; returns null when the owner has none.
			if(subscriptionMap.TryGetValue(owner, out list)) return list;
			return null;
		}
		public int GetAllSubscriptionAmountForOwner(object owner) {
			var subs = _GetAllSubscriptionForOwner(owner);
			if(subs != null) return subs.Count;
			return 0;
		}

		#region GameLoop

		/// <summary>
		/// The task is stored unstarted. ExecuteEnqueuedTasks runs it with RunSynchronously, which
		/// throws for a task that has already started.
		/// </summary>
		public void CallOnMain(Task func) {queuedTasks.Enqueue(func);}
		
		public void ExecuteEnqueuedTasks(float timeThreshold = 0.0166f)
		{
			queueWatch.Restart();
			// Time is checked before each dequeue. With a positive threshold at least one task
			// runs per call, and a slow task can overrun the budget. The default of 0.0166 s is
			// about one frame at 60 fps, and leftover tasks wait for the next call.
			while (queueWatch.Elapsed.TotalSeconds < timeThreshold && queuedTasks.TryDequeue(out var task))
			{
				task.RunSynchronously();
			}
			queueWatch.Stop();
		}


		public void OnQuit() { }

		#endregion GameLoop

		public async Task SaveScreenshot(FSDomain domain, String filename, int width, int height, Camera camera = null, int quality = 90)
		{
			if (camera == null) camera = Camera.main;

			var backupRenderTexture = RenderTexture.active;
			RenderTexture renderTexture = new RenderTexture(width, height, 24);
			// ReadPixels copies from RenderTexture.active, so the new texture must stay active
			// until the pixels are read. The previous target is restored right after.
			RenderTexture.active = camera.targetTexture = renderTexture;
			camera.Render();

			Texture2D renderResult = new Texture2D(width, height, TextureFormat.RGB24, false);
			renderResult.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			renderResult.Apply();

			camera.targetTexture = null;
			RenderTexture.active = backupRenderTexture;
			
			byte[] jpgBytes = renderResult.EncodeToJPG(quality);
			await Task.Yield();

			GameObject.DestroyImmediate(renderTexture);
			await Task.Yield();

			GameObject.DestroyImmediate(renderResult);
			await Task.Yield();

			// The file write runs on the thread pool and is not awaited, so the returned task can
			// complete before the .jpg exists.
			Task.Run(() =>
			         {
				         fileSystemService.WriteBytesToFileAtDomain(domain, filename + ".jpg", jpgBytes);
			         });
		}

		public bool CanSaveGame()
		{
            Framework.Logger.Log("Try to get Diskspace!");
            // The request is not awaited, so the check uses whatever value GetLastKnownDiskspace
            // holds at this point.
            fileSystemService.RequestDiskSpaceForDomainAsync(FSDomain.SaveGames);
			var diskspace = fileSystemService.GetLastKnownDiskspace();
			Framework.Logger.Log($"DiskSpace:{diskspace}");
			bool spaceEnough   = diskspace >= MIN_DISKSPACE_FOR_SAVEGAME;
			bool cantReadSpace = diskspace == -1; //means cant get space -> platform not supported
			// A reading of -1 allows saving. Otherwise, for example, 40 MiB free returns false and
			// 60 MiB returns true.
			return spaceEnough | cantReadSpace;
		}
	}
}
