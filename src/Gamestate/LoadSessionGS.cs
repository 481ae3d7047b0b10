/*
 * Loads a savegame and rebuilds the running session from it before handing control on.
 * OnEnterAsync runs the data load on a worker task while its own loop drains work queued for the
 * calling thread. It then notifies every service, rebuilds terrain, roads, fluff, POIs and the
 * navmesh, and patches entity data written by older file formats. PostEnter reads the error flag
 * left by the load to choose the next state: the session on success, or the main menu with a
 * load-error message. PreEnter, UpdateNavMesh and OnExitAsync advance the map generation startup
 * step in that order.
 */
using Framework;
using Framework.Services;
using Service;
using Service.Asset;
using UserInterface;
using UnityEngine;
using System;
using System.Threading.Tasks;
using Utils;
using Service.MainMenu;
using Logger = Framework.Logger;


namespace Gamestate
{
	/// <summary>
	/// The Load Session gamestate
	///
	/// state for loading a savegame. it is the starting state for a normal run
	/// </summary>
	public class LoadSessionGS : EZ2GameState<LoadSessionGS.Context>
	{
		/// <summary>
		/// Handed to this state on switch; filename names the savegame in the SaveGames domain, and
		/// loadAsStream is passed unchanged to the data service load.
		/// </summary>
		public struct Context
		{
			public string filename;
			public bool loadAsStream;
		}
		[InjectService]private Service.Data.IDataService dataService;
		[InjectService]private Service.Asset.IAssetService assetService;
		[InjectService]private Service.FluffRequest.IFluffRequestService fluffService;
		[InjectService]private Service.Terrain.ITerrainService terrainService;
		[InjectService]private Service.Zone.IZoneService zoneService;
		[InjectService]private Service.Pathfinding.IPathfindingService pathfindingService;
		[InjectService]private Service.CustomizableUI.ICustomizableUIService customizableUIService;
		[InjectService]private Service.MapGeneration.IMapGenerationService mapGenService;
		[InjectService]private Service.EntityManager.IEntityManagerService entityManagerService;
		[InjectService]private Service.Roads.IRoadsService roadsService;
		[InjectService]private Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
		[InjectService]private Service.Building.IBuildingService buildingService;
		[InjectService]private Service.POI.IPOIService poiService;
		[InjectService]private Service.ZoneNotifications.IZoneNotificationsService zoneNotificationsService;
		[InjectService]private Service.VisualEffects.IVisualEffectsService visualEffectsService;
		[InjectService]private Service.AutoSave.IAutoSaveService autoSaveService;
		[InjectService]private Service.GlobalNotifications.IGlobalNotificationService globalNotificationService;
		[InjectService]private Service.Audio.IAudioService audioService;
		[InjectService]private Service.EventService.IEventService eventService;
		[InjectService]private Service.FileSystem.IFileSystemService fileSystemService;
		[InjectService]private IMainMenuService mainMenuService;
		
		/// <summary>
		/// Set from inside the load task when LoadData reports failure and read by PostEnter; it is
		/// reset at the start of each OnEnterAsync so an earlier failure does not carry over.
		/// </summary>
		bool error;
		[InjectService]private Service.Worker.IWorkerService workerService;
		[InjectService]private Service.ZoneQuery.IZoneQueryService zoneQueryService;
		[InjectService]private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;
		[InjectService]Service.EntityManager.IEntityManagerService em;
		[InjectService]Service.Settler.ISettlerService settlerService;
		/// <summary>
		/// Filled by FixECSData before any zone world is patched, because FixZoneWorld reads the
		/// settler death-child base time from it.
		/// </summary>
		Data.ModSettings settings;

		///<summary>
		/// Context of the load gamestate, has the name of the savegame to load
		/// </summary>
		public Context loadContext => context;

		public override async Task OnEnterAsync()
		{
			await base.OnEnterAsync();
			Logger.Log("Entering " + this);

			audioService.EnterMusicMode(Service.Audio.IAudioService.MusicMode.Menu);

			Logger.Log("Entering " + this);

			//init for callbacks and used everywhere
			error = false;
			// The file load runs on the thread pool and logs the file size first; a false return
			// from LoadData only raises the flag, so a failed load ends the wait without an
			// exception.
			var loadTask =Task.Run(() => 
			{
				long len = fileSystemService.GetFileSize(fileSystemService.GetPath(Service.FileSystem.FSDomain.SaveGames, context.filename));
				Logger.Log($"Loading SaveGame: {context.filename} [length: {len}]");
				if (!dataService.LoadData(context.filename,context.loadAsStream))
				{
					error = true;
				}
			});

			// Polls every 16 ms and gives the data service about 0.0166 seconds, one frame at 60
			// Hz, per pass to run work queued for this thread. The loop also stops as soon as the
			// error flag is seen, even if the task is still running.
			while(!loadTask.IsCompleted && !error)
			{	
				dataService.ExecuteEnqueuedTasks(0.0166f);
				await Task.Delay(16);
			}

			// On failure the rest of the setup is skipped, and PostEnter sends the player back to
			// the main menu.
			if (error)
				return;

			// Awaiting the completed task rethrows any exception thrown inside it.
			await loadTask;

			// Every service gets its OnSaveGameLoaded call before the zone count is read, so the
			// per-zone setup below works on the loaded data.
			await TriggerServiceCallbacks();
			var numzones = zoneService.GetZoneCount();
			fluffService.Setup(numzones);
			zoneNotificationsService.InitZoneNotificationsData(numzones, true);
			globalNotificationService.InitGlobalNotificationsData();

			// Terrain must exist before POIs, entities and the navmesh are handled, since
			// UpdateNavMesh reads the terrain data created here.
			await HandleTerrain();
			await poiService.OnPostSaveGameLoaded(new TimedYieldHelper(500));
			visualEffectsService.OnPostSaveGameLoaded();
			
			entityManagerService.OnPostSavegameLoaded();

			await UpdateNavMesh();
			terrainService.InitializeGroundTypeBlocks();
			poiService.AutocompleteResetPOIs();
			// These fixes run last, on fully restored data, and are keyed to the file format the
			// save was written with.
			FixECSData();
			FixOthers();

			eventService.OnPostSavegameLoaded();
			//autosave effects the savegame display, so we disable it
			autoSaveService.CancelAutoSave();
		}

		/// <summary>
		/// Awaits each registered service in list order, so one service's OnSaveGameLoaded finishes
		/// before the next one starts.
		/// </summary>
		private static async Task TriggerServiceCallbacks()
		{
			var services = Framework.Core.GetInstance().GetServices();

			for (int i = 0, iEnd = services.Count; i < iEnd; i++)
			{
				await services[i].OnSaveGameLoaded();
			}
		}

		/// <summary>
		/// applying the loaded ground type data to the terrain, and applying it to the terrain renderer
		/// </summary>
		private async Task HandleTerrain()
		{
			// Derived runtime settings are refreshed before the serialized map layout is restored.
			mapGenService.GetRuntimeSettings().UpdateDerived();
			var data = dataService.Get<Service.MapGeneration.IMapGenerationService.MapGenerationSerializationData>(false);
			var r = await mapGenService.RestoreMapLayoutFromSerializedData(assetService, zoneService, data);

			//create the world => this also clears al terrain data
			await terrainService.CreateTerrain(r);

			// create all road prefabs
			await roadsService.RestoreRoadVisuals();
			
			// spawn fluff
			await terrainService.SpawnFluff();

			//update visuals
			renderService.PassMapDataToRenderer();

			// hunting cam + the others need this
			gameplayCameraService.InitializeAfterMapGeneration();

		}

		private async Task UpdateNavMesh()
		{
			// Only the x extent of the terrain size is passed, truncated to an int, so a map 512.0
			// wide gives 512.
			mapGenService.SetCurrentSessionStartupStep(Service.MapGeneration.IMapGenerationService.SessionStartupSteps.CreateNavmeshes);
			var td = terrainService.GetTerrainData();
			var mapSize = td.terrainSize;
			await pathfindingService.SetupNavMesh(td.heightmap, td.Datamap, (int)mapSize.x, td.maxHeight, false);
		}

		public override void PreEnter()
		{
			base.PreEnter();
			// Puts the startup step back to Initialization at the start of every load, ahead of
			// the later steps.
			mapGenService.SetCurrentSessionStartupStep(Service.MapGeneration.IMapGenerationService.SessionStartupSteps.Initialization);
		}

		public override void PostEnter()
		{
			base.PostEnter();
			// On success the session starts with its camera fly-in suppressed. On failure the
			// session is marked as not running, and the main menu gets the filename to show in its
			// load-error message.
			if (!error)
			{
				gamestateService.SwitchTo<SessionGS>(new SessionGS.Context { preventCameraFlyIn = true },false);
			}
			else 
			{
				mainMenuService.ToggleSessionRunningState(sessionRunning: false);
				gamestateService.SwitchTo<MainMenuGS>(new MainMenuGS.Context { messageType = MainMenuGS.Context.MessageType.loaderror, userdata = context.filename }, false);
			}
		}

		public override async Task OnExitAsync()
		{
			await base.OnExitAsync();		
			mapGenService.SetCurrentSessionStartupStep(Service.MapGeneration.IMapGenerationService.SessionStartupSteps.Complete);

			// Runs after the base exit has deactivated input and closed this state's UI.
			zoneProfessionService._SanityCheck(-1, true);
		}

		private void FixOthers()
		{
			// Saves older than format 10 get their ground type blocks recomputed after the
			// initialization in OnEnterAsync.
			if (Service.Serializer.FileFormat.LOADED_FILEFORMAT < 10)
			{
				terrainService.RecalculateGroundTypeBlocks();
			}
		}

		void FixECSData()
		{

			// Must be set before the zone loop below, because FixZoneWorld reads it.
			settings = assetService.GetSettings();
			entityManagerService.GetZoneWorlds();
			entityManagerService.GetVegetationWorlds();
		
			
			var inter = entityManagerService.GetInterWorld();

			// The inter world is patched once, then each zone index from 0 up to the zone count
			// gets its vegetation world and zone world patched.
			FixInterWorld(inter, Service.Serializer.FileFormat.LOADED_FILEFORMAT);

			for (int z = 0, zEnd = zoneService.GetZoneCount(); z < zEnd; z++)
			{
				var veg = entityManagerService.GetVegetationWorld(z);
				var world = entityManagerService.GetZoneWorld(z);

				FixVegWorld(veg, Service.Serializer.FileFormat.LOADED_FILEFORMAT);
				FixZoneWorld(world, Service.Serializer.FileFormat.LOADED_FILEFORMAT);
			}
		}

		void FixZoneWorld(Components.EZEcsWorld zoneWorld, int formatInFile)
		{
			// Every entity matched by each filter is visited whatever the format; the format
			// checks live inside the per-entity fixes.
			var buldingsEnum = zoneWorld.Filter(1ul).End();
			foreach (var building in buldingsEnum)
			{
				FixBuilding(building.Item1, zoneWorld, Service.Serializer.FileFormat.LOADED_FILEFORMAT);
			}

			var settlerEnum = zoneWorld.Filter(2ul).End();
			foreach (var settler in settlerEnum)
			{
				FixSettler(zoneWorld, settler.Item1, Service.Serializer.FileFormat.LOADED_FILEFORMAT);
			}

			if (formatInFile < 21)
			{
				// Saves before format 21 have no death-child timer for the zone, so one is created
				// with the settings base time and stored in the zone's settler data.
				settlerService.GetSettlerZoneData(zoneWorld.ZoneID).deathChildTimerEntity = settlerService.__CreateSettlerZoneTimer(zoneWorld, 0, settings.settlers.deathChildBasetime, 0, Components.SettlerTimerEntityTags.DeathChild);
			}

			if (formatInFile < 38)
			{
				var children = zoneWorld.Filter<Components.ChildrenComponent>().End();
				foreach (var item in children)
				{
					var child = item.Item1;
					ref var c = ref zoneWorld.GetChildrenComponent(child);

					if (c.childEntities != null)
					{
						// Walks backwards so RemoveAt does not shift entries not yet visited. For
						// [4, 7, 9] with 7 dead: i=2 keeps 9, i=1 removes 7 leaving [4, 9], and
						// i=0 keeps 4.
						for (int i = c.childEntities.Count - 1; i >= 0; i--)
						{
							int cId = c.childEntities[i];
							if (!zoneWorld.IsEntityAliveInternal(cId))
							{
								c.childEntities.RemoveAt(i);
							}
						}
					}
					
				}
			}
		}

		void FixBuilding(int buildingEntity, Components.EZEcsWorld world, int formatInFile)
		{
			// The checks are cumulative by threshold: a format 5 save gets all five fixes, a
			// format 19 save only the format 20 and 44 ones, and format 44 or later gets none.
			if (formatInFile < 6)
			{
				if (world.HasDeBuffComponent(buildingEntity))
				{
					buildingService._RecalculateGenericAllBuffsForEntity(buildingEntity, world);
				}
			}

			if (formatInFile < 7)
			{
				if (EcsEntityType.IsConstructionSite(world, buildingEntity))
				{
					if (world.HasParentComponent(buildingEntity, out var parentComp) && !world.HasTagSome(buildingEntity, 2205465706625ul))
					{

						// prior versions of the game did not set this entity up correctly. we now set it to invalid to prevent soft locks
						zoneQueryService._UnregisterBuilding(buildingEntity, world);

						// remove and destroy it
						ref var workerComponent = ref world.GetWorkersComponent(buildingEntity);
						// The max worker amount is read from the component before the entity is
						// marked for destruction, and the builder limit is lowered by that amount.
						workerService.SetWorkerTarget(buildingEntity, 0, world);
						zoneProfessionService.DecreaseProfessionLimit(world.ZoneID,  Data._ProfessionID.builder, workerComponent.maxWorkerAmount);
						em.MarkEntityForDestruction(world, buildingEntity);
					}
				}
			}

			if (formatInFile < 9)
			{
				ref var def = ref world.GetEntityDefinitionComponent(buildingEntity);
				// Only definitions that declare an ambient audio component get one added, holding
				// a copy of the definition's values.
				if (assetService.GetEntityDefinition(def.entityDefinitionID).GetComponent<Components.AudioAmbientComponent>(out var settlerComponent))
				{
					//copy the setttlerComponent values into the componnet
					world.AddAudioAmbientComponent(buildingEntity) = settlerComponent;
				}
			}

			if (formatInFile < 20)
			{
				//recalc the warehouse boni
				if (world.HasDeBuffComponent(buildingEntity))
				{
					ref var deBuffComponent = ref world.GetDeBuffComponent(buildingEntity);
					// Buildings with the warehouse buff active get it re-enabled with a freshly
					// computed cached storage.
					if (deBuffComponent.IsBuffActiveWarehouseInRadius())
					{
						buildingService.IsInAnyStorageRadius(buildingEntity, world,out var cachedStorage);
						deBuffComponent.EnableBuffWarehouseInRadius(true, cachedStorage);
					}
				}
			}
			if(formatInFile < 44)
			{
				//was missing constructed flag after the finishededConstruction was added
				if(world.HasTagAll(buildingEntity, 4294967297ul)){
					// The flag is set on the timer of the building's construction entity, so
					// finishing construction sets FINISHED.
					var cEntity = world.GetBuildingConstructionEntity(buildingEntity);
					ref var finished = ref world.GetTimerSetFlagAfterFinishComponent(cEntity);
					finished.flagToSetAfterFinish = Components.EntityTagBits.FINISHED;
				}
			}	
		}

		void FixVegWorld(Components.EZVegetationWorld vegWorld, int formatInFile)
		{
			// Same backward dead-child pruning as in FixZoneWorld, applied to vegetation entities.
			if (formatInFile < 38)
			{
				var children = vegWorld.Filter<Components.ChildrenComponent>().End();
				foreach (var item in children)
				{
					var child = item.Item1;
					ref var c = ref vegWorld.GetChildrenComponent(child);

					if (c.childEntities != null)
					{
						for (int i = c.childEntities.Count - 1; i >= 0; i--)
						{
							int cId = c.childEntities[i];
							if (!vegWorld.IsEntityAliveInternal(cId))
							{
								c.childEntities.RemoveAt(i);
							}
						}
					}
				}
			}
		}

		void FixInterWorld(Components.EZInterWorld interWorld, int formatInFile)
		{
			var unitEnum = interWorld.Filter(5ul).End();
			foreach (var unit in unitEnum) 
			{
				// Units are patched on every load, while the child pruning below only runs for
				// saves before format 38.
				FixUnit(interWorld, unit.Item1, Service.Serializer.FileFormat.LOADED_FILEFORMAT);
			}

			if (formatInFile < 38)
			{
				var children = interWorld.Filter<Components.ChildrenComponent>().End();
				foreach (var item in children)
				{
					var child = item.Item1;
					ref var c = ref interWorld.GetChildrenComponent(child);

					if (c.childEntities != null)
					{
						for (int i = c.childEntities.Count - 1; i >= 0; i--)
						{
							int cId = c.childEntities[i];
							if (!interWorld.IsEntityAliveInternal(cId))
							{
								c.childEntities.RemoveAt(i);
							}
						}
					}

				}
			}

		}

		void FixUnit(Components.EZInterWorld interWorld, int unitEntity, int formatInFile)
		{
			// Cleared on every load, whatever the format.
			interWorld.RemoveTag(unitEntity, Components.EntityTagBits.INITIALIZED);

			if(interWorld.HasSlotBasedInventoryComponent(unitEntity) && interWorld.HasEntityDefinitionComponent(unitEntity, out var e))
			{
				ref var s = ref interWorld.GetSlotBasedInventoryComponent(unitEntity);
				var def = assetService.GetEntityDefinition(e.entityDefinitionID);
				def.GetComponent<Components.SlotBasedInventoryComponent>(out var inventory);

				//update the slots
				if(s.slotCount != inventory.slotCount || s.itemSlotCount != inventory.itemSlotCount)
				{
					var resources = new Data.ResourceAmount[s.slotCount];
					var items = new Data.ResourceAmount[s.itemSlotCount];
					int cp = 0;
					//save the currents
					for (int i = 0; i < s.TotalSlotCount; i++)
					{
						if (i < s.slotCount) { 
							resources[i] = s.GetSlotData(i);
						}
						else
						{
							items[cp] = s.GetSlotData(i);
							cp++;
						}
					}
					//upgrade the inventory
					s.UpgradeInventory(inventory.slotCount, inventory.itemSlotCount);

					//load the new inventory
					var resLen =resources.Length;
					// Copies are cut to the new sizes. For example, 3 resource and 2 item slots
					// upgraded to 2 and 4 keep resources 0 and 1, drop the third, and put both
					// items at ItemStartSlot and ItemStartSlot+1.
					for (int i = 0; i < s.slotCount; i++)
					{
						if (i >= resLen)
							break;

						s.AddToSlot(i, resources[i]);
					}

					var itemsLen = items.Length;
					for (int i = 0; i < s.itemSlotCount; i++)
					{
						if (i >= itemsLen)
							break;

						s.AddToSlot(s.ItemStartSlot + i, items[i]);
					}
				}
			}
		}

		void FixSettler(Components.EZEcsWorld zoneWorld, int settlerEntity, int formatInFile)
		{
			
		}
	}
}
