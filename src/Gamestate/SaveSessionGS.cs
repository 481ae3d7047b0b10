/*
 * Saves the running session to a file while keeping the save game UI on screen. On entry it picks
 * a timestamped file name when none is given, creates the folder, and takes a 1280 by 720
 * screenshot with the ground type view hidden. It then runs the save on a worker thread. While the
 * save runs, the main thread executes queued data tasks and ticks rendering, input, UI, camera and
 * cursor by hand, because OnTick does nothing. A successful save updates the main menu's last save
 * time, and the state pops itself after entering.
 */
using Service.GameplayCamera;
using Service.Audio;
using System.Threading.Tasks;
using Framework;
using Framework.Services;
using Service.Session;
using Service.Data;
using UserInterface;
using Service.FileSystem;
using Leopotam.EcsLite;
using Service.Zone;
using Service.EntityManager;
using Systems;
using Service.MainMenu;
using System.Collections.Generic;
using Service.AutoSave;
using Service.IngameUI;

namespace Gamestate
{
	public class SaveSessionGS : EZ2GameState<SaveSessionGS.Context>
    {
		#region State Context

		public struct Context
		{
			/// <summary>
			/// This field can only be switched on, through SetIsAutoSave, never back off.
			/// </summary>
			private bool isAutoSave;

			public string filename;
			public bool saveToJSON;
			public string title;
			public bool IsAutoSave { get => isAutoSave; }
			public void SetIsAutoSave() { isAutoSave = true; }
			public System.Type overrideFollowupGameState;
			public object overrideFollowupContext;
		}

		#endregion

		#region Services

		[InjectService] protected IGameplayCameraService gameplayCamera;
		[InjectService] protected IAudioService audioService;
		[InjectService] protected ISessionService sessionService;
		[InjectService] protected IDataService dataService;
		[InjectService] protected IFileSystemService fileSystemService;
		[InjectService] protected IZoneService zoneService;
		[InjectService] protected IEntityManagerService entityManager;
		[InjectService] protected IMainMenuService mainMenu;
		[InjectService] protected IAutoSaveService autoSaveService;
		[InjectService] protected IIngameUIService ingameUIService;

		#endregion

		/// <summary>
		/// One systems group per world captured in InitSystems. It is cleared on each entry so
		/// groups from a previous save are not kept.
		/// </summary>
		readonly List<EcsSystems> saveGameSystems = new List<EcsSystems>();

		public override void PreEnter()
		{
			base.PreEnter();

			ShowUI();
		}

		protected virtual void ShowUI()
		{
			uiService.OpenView(CanvasType.SaveGame, "SaveGame", false, true);
		}

		protected virtual string GetSavegamePostfix()
		{
			return "";
		}

		protected virtual void OnSaveSessionSuccess()
		{

		}

		public override async Task OnEnterAsync()
		{
			await base.OnEnterAsync();

			Logger.Log("Entering " + ToString());

			// The default name is the session folder, then the local time as
			// year-month-day-hour-minute-second, then the subclass postfix, which is empty here,
			// then ".sav".
			if (context.filename == null)
			{
				string postfix = GetSavegamePostfix();
				string savegameFolder = sessionService.GetSessionFolder();
				context.filename = string.Format("{0}/{1:yyyy-MM-dd-HH-mm-ss}{2}.sav", savegameFolder, System.DateTime.Now, postfix);
			}

			string dir = System.IO.Path.GetDirectoryName(context.filename);
			if (!fileSystemService.DirectoryExistsInDomain(FSDomain.SaveGames, dir))
			{
				fileSystemService.CreateDirectoryInDomain(FSDomain.SaveGames, dir);
			}

			// this mess is to make the "save game" UI appear as a background while
			// still saving the session.
			InitSystems();
			// One tick before the blocking work below, so the save game view is drawn.
			TickSystems();

			// The previous ground type state is remembered so that it is restored only if it was
			// on, keeping it out of the screenshot.
			bool isGroundTypeShown = ingameUIService.GetGroundTypeActiveObservable().Value;
			ingameUIService.ToggleGroundTypeView(false);
			dataService.SaveScreenshot(FSDomain.SaveGames, context.filename, 1280, 720);

			if (isGroundTypeShown)
				ingameUIService.ToggleGroundTypeView(true);

			// OnSaveSessionSuccess runs on the worker thread, not the main thread.
			var taskSaveGame = Task.Run(() => {
				if (dataService.SaveData(context, true))
				{
					OnSaveSessionSuccess();
					return true;
				}
				return false;
			});

			// this also will tick at 60 fps _or less_ depending on the editor framerate settings!
			while (!taskSaveGame.IsCompleted)
			{
				// 0.0166 seconds is about one frame at 60 fps, used as the time budget for queued
				// work each loop.
				dataService.ExecuteEnqueuedTasks(0.0166f);
				TickSystems();
				await Task.Yield();
			}

			// A save that returns false without throwing is neither recorded nor logged.
			if (taskSaveGame.IsCompletedSuccessfully && taskSaveGame.Result)
				mainMenu.UpdateLastSaveTime();
			else if (taskSaveGame.IsFaulted)
				Logger.Error("Saving the session failed: " + taskSaveGame.Exception);
		}

        protected override void OnTick(float unscaledDeltaTime)
		{
			
		}

		public override void TickThreaded(float unscaledDeltaTime)
		{
			base.TickThreaded(unscaledDeltaTime);
		}

		public override void PostEnter()
		{
			base.PostEnter();

			// The state removes itself right after entering, so control returns to the state below
			// it.
			gamestateService.PopGamestate();
		}

		#region private methods

		void InitSystems()
		{
			saveGameSystems.Clear();
			AddSystemsForWorld(entityManager.GetInterWorld());
			// Zone and vegetation worlds are included only when the pointer is over a zone.
			int currentZone = zoneService.GetZoneAtPointer();
			if (currentZone != NodeData.NO_ZONE)
			{
				AddSystemsForWorld(entityManager.GetZoneWorld(currentZone));
				AddSystemsForWorld(entityManager.GetVegetationWorld(currentZone));
			}
		}

		void AddSystemsForWorld(EcsWorld world)
		{
			EcsSystems systems = new EcsSystems(world);
			saveGameSystems.Add(systems);
			
			systems.Add(new SetupRendererSystem(world));
			systems.Add(new RenderSystem(world));
			systems.Init();
		}

		void TickSystems()
		{
			float deltaTime = UnityEngine.Time.unscaledDeltaTime;
			audioService.Tick(deltaTime, true); // before render 
			renderService.Tick(deltaTime);
			inputService.Tick(deltaTime);   // handle input after rendering to skip _members that where added during rendering			
			uiService.Tick(deltaTime);
			gameplayCamera.Tick(deltaTime);
			cursorService.Tick();
		}

		#endregion
	}
}
