/*
 * Pause menu state. Before its UI enters, it tells the main menu whether a session is running. On
 * entry it requests disk space for the save game domain. While the state is active, the music
 * channel is set to zero volume. On exit, re-firing the audio option observables restores the
 * volumes. Each tick drives input, UI, roadmap, audio and data observables with real frame time,
 * but passes zero to rendering so time-scaled rendering does not advance.
 */
using Service.Asset;
using System.Threading.Tasks;
using Framework;
using Framework.Services;
using UserInterface;
using Sirenix.OdinInspector;
using Service.Audio;
using Service.Options;
using Service.MainMenu;
using Service.Data;
using Service.GameplayCamera;
using Service.FileSystem;
using Service.Roadmap;

namespace Gamestate
{
    public class PauseMenuGS : EZ2GameState<PauseMenuGS.Context>
    {
		[InjectService] private IAudioService audioService;
		[InjectService] private IMainMenuService mainMenuService;
		[InjectService] private IDataService dataService;
		[InjectService] private IOptionsService optionsService;
		[InjectService] private IAssetService assetService;
		[InjectService] private IRoadmapService roadmapService;
		[InjectService] private IFileSystemService filesystemService;

		public struct Context
        {
			[EnumToggleButtons]
			public enum MessageType
			{
				error,
			}

			public bool isSessionRunning;
			public MessageType messageType;
			public string messageHeaderLoca;
			public string messageStringLoca;
		}

		protected override void BeforePreEnterUI()
		{
			mainMenuService.ToggleSessionRunningState(context.isSessionRunning);
        }

		public override async Task OnEnterAsync()
		{
			await base.OnEnterAsync();

			// The request is not awaited. The following yield gives it one turn to update the
			// values before the menu uses them.
			filesystemService.RequestDiskSpaceForDomainAsync(FSDomain.SaveGames, 2000);

			// give filesystemservice a chance to update values
			await Task.Yield();
		}

		public override void PostEnter()
		{
			base.PostEnter();

			// Only the music flag is set, so only music is set to 0.0 while paused.
			audioService.SetVolumes(master: false
				, music: true
				, voice: false
				, ingamesfx: false
				, uisfx: false
				, environmentsfx: false
				, volume: 0.0f);
		}

		public override void PreExit()
		{
			base.PreExit();

			// Re-triggering the stored audio options pushes the configured volumes again, which
			// undoes the pause muting.
			optionsService.GetAudioOptions().TriggerObservables();
		}

		protected override void OnTick(float unscaledDeltaTime)
		{
			// A fixed zero is passed to rendering so that the scene stays frozen while paused.
			float scaledDeltaTime = 0;

			inputService.Tick(unscaledDeltaTime);
			uiService.Tick(unscaledDeltaTime);
			uiInputService.TickFromMainMenu();
			roadmapService.Tick();
			renderService.Tick(scaledDeltaTime);
			audioService.Tick(unscaledDeltaTime, false);
			dataService.ExecuteDirtyObservables();
		}
	}
}
