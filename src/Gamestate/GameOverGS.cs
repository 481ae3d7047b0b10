/*
 * Opens the game-over dialog once this state has entered and keeps the session's services ticking
 * while it is shown. The dialog data is built on the spot: seasons takes the current year from the
 * game time service, and zones takes the count of the player's zones. OnTick replaces the base
 * tick set, adding audio and the gameplay camera to render, input and UI.
 */
using Framework;
using Framework.Services;
using Service.Asset;
using Service.Audio;
using Service.Backend;
using Service.Cursor;
using Service.Input;
using Service.Render;
using Service.Settler;
using Service.UI;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UserInterface;
using Logger = Framework.Logger;

namespace Gamestate
{	
	/// <summary>
	/// The game over gamestate
	/// </summary> 
	public partial class GameOverGS : EZ2GameState<GameOverGS.Context>
	{
		[InjectService]private Service.Audio.IAudioService audioService;
		[InjectService]private Service.GameplayCamera.IGameplayCameraService gameplayCamera;
		[InjectService]private Service.Zone.IZoneService zoneService;
		[InjectService]private Service.GameTime.IGameTimeService gameTimeService;

		public override async Task OnEnterAsync()
		{
			await base.OnEnterAsync();
			Logger.Log("Entering " + this);
			await Task.Yield();
		}

		public override void PostEnter()
		{
			base.PostEnter();
			// The dialog is opened after base.PostEnter, whose fade and input activation run
			// first.
			uiService.OpenView(UserInterface.CanvasType.Dialog, "GameOverDialog", new UIView_GameOverDialog.Data
			{
				seasons = gameTimeService.GetCurrentYear(), zones=zoneService.GetAllPlayerZones().Value.Count
			});
		}

		public override async Task OnResume()
		{
			await base.OnResume();
		}

		/// <summary>
		/// Calls uiInputService.Tick() rather than the base's TickFromMainMenu, so this state uses
		/// the in-session UI input path.
		/// </summary>
		protected override void OnTick(float unscaledDeltaTime)
		{
			// services
			renderService.Tick(unscaledDeltaTime);
			inputService.Tick(unscaledDeltaTime);
			uiService.Tick(unscaledDeltaTime);
			uiInputService.Tick();
			audioService.Tick(unscaledDeltaTime, false);
			gameplayCamera.Tick(unscaledDeltaTime);
		}
	}
}
