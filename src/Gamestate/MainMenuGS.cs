using Framework;
using Framework.Services;
using Service.Cursor;
using Service.Input;
using Service.Render;
using System;
using System.Threading.Tasks;
using UserInterface;
using Utils;
using Service.CameraAnimation;
using Service.MainMenu;
using Service.Terrain;
using Service.Asset;
using Service.EntityManager;
using Service.Settler;
using Service.Pathfinding;
using Service.Data;
using UnityEngine;
using Service.Audio;
using Service.Backend;
using Service.Achievement;
using Service.GameTime;
using Service.Options;
using Service.FileSystem;
using Logger = Framework.Logger;

namespace Gamestate
{
	/// <summary>
	/// The Main Menu gamestate
	///
	/// state for before the Session is created
	/// </summary>
	public class MainMenuGS : EZ2GameState<MainMenuGS.Context>
	{
		public struct Context
		{
			public enum MessageType
			{
				None,
				loaderror
			}

			public MainMenuGS.Context.MessageType messageType;
			[Tooltip("Put some messagetype related info in this object! (e.g. the filename to the file you tried to load ")]
			public object userdata;
		}
		[InjectService]private Service.Audio.IAudioService audioService;
		[InjectService]private Service.Data.IDataService dataService;
		[InjectService] private IBackendService backendService;
		[InjectService] Service.Roadmap.IRoadmapService roadmapService;
		[InjectService] IAchievementService achievementService;
		[InjectService] Service.Terrain.ITerrainService terrainService;
		[InjectService] Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
		[InjectService] ICameraAnimationService cameraAnimationService;
		[InjectService] IGameTimeService gameTimeService;
		[InjectService]Service.MainMenu.IMainMenuService mainMenu;
		[InjectService]Service.Options.IOptionsService options;
		[InjectService] IFileSystemService filesystemService;


		/// <summary>
		/// One-time setup on first entry; it is not reset on later visits.
		/// </summary>
		bool startUpInitialized;

		public override void PreEnter()
		{
			base.PreEnter();
			StartupInitialize();

			// Runs on each entry, so a return from a session or a failed load resets every
			// service.
			TriggerOnNewSessionCall();

			//audio
			if (options.GetGameOptions().ShowIntro.Value == false)
				audioService.EnterMusicMode(IAudioService.MusicMode.Menu);


			// we can get messages (e.g. for the load error case). display this message
			if (context.messageType == Context.MessageType.loaderror)
				uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData
				{
					uiDefinition = typeof(UIDef_GenericDialog),
					data=new UIDef_GenericDialogData
					{
						title= 1252235491,
						message=391414094,
						buttonLabel = -1358306848
		            }
				});
			
			// Asks for space in the save-game domain without awaiting the result.
			filesystemService.RequestDiskSpaceForDomainAsync(FSDomain.SaveGames, 2000);
		}

		void StartupInitialize()
		{
			if (startUpInitialized)
				return;

			new DebugHelper();
			new Utils.PerformanceTest();

			Logger.Log($"UNKNOWN MODE");

			Logger.Log($"UNKNOWN MODE");

			startUpInitialized = true;
		}

		public override async Task OnEnterAsync()
		{
			await base.OnEnterAsync();
			Logger.Log("Entering " + this);
			//generate the map for the menu
			await terrainService.CreateDummyTerrain(new Vector2(512, 512));
			terrainService.Tick(0);

			//init the camera
			gameplayCameraService.InitializeAfterMapGeneration();
			
			//time is paused by default, so we advance it for the menu
			gameTimeService.SetAdvanceShaderTimeOnPause(true, GameSpeedEnum.Default);
			//load and Spawn Main screen, will init the camera etc
			await mainMenu.SpawnMainMenuWorld();

			await Task.Yield();
	}

	public override async Task OnExitAsync()
		{
			await base.OnExitAsync();
			await mainMenu.DestroyWorld();

			(Framework.Core.GetInstance() as Endzone2Core).TriggerOnExitSessionServiceCalls();
			//reset the time
			gameTimeService.SetAdvanceShaderTimeOnPause(false, GameSpeedEnum.Default);
			gameplayCameraService.ReleaseFixedCamera(false);
			await Task.Yield();
		}

		/// <summary>
		/// Every instance has aspects that need to be "reset" when a new session starts
		/// It is the maingamestatergs job to call that.
		///
		/// Services have an OnNewSession Callback, while Gamestates have an OnEnter
		///
		/// Its pretty simple, we cannot add such a callback to the GS since we would have to 
		/// add it to a lot of them and some of the OnNewSesison calls require a "Context" which
		/// the callbacks dont offer.
		///
		/// </summary>
		private void TriggerOnNewSessionCall()
		{
			//the dataservice needs it first
			dataService.OnNewSession();

			var services = Framework.Core.GetInstance().GetServices();

			for (int i = 0, iEnd = services.Count; i < iEnd; i++)
			{
				var s = services[i];
				//tryget -> is expensive => we dont need to do that for the dataservie
				if (s != dataService)
					s.OnNewSession();
			}
		}


		protected override void OnTick(float unscaledDeltaTime)
		{
			// Base ticks render, input and UI.
			base.OnTick(unscaledDeltaTime);

			//services
			//do not pause audio because we want intro to keep playing
			audioService.Tick(unscaledDeltaTime, true);
			backendService.Tick(unscaledDeltaTime);
			achievementService.Tick(unscaledDeltaTime);
			roadmapService.Tick();
			dataService.ExecuteDirtyObservables();

			
			mainMenu.TickWorld(unscaledDeltaTime);
			cameraAnimationService.Tick(unscaledDeltaTime);

			// Moves shader time forward while game time is paused, as turned on in OnEnterAsync.
			gameTimeService.AdvanceShaderTime(unscaledDeltaTime);
		}
	}
}
