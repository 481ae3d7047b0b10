using Framework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using UnityEngine;
using UserInterface;
using Logger = Framework.Logger;

namespace Gamestate
{
	/// <summary>
	/// Base for every gamestate here: wraps enter, resume, exit and suspend with a shared UI
	/// routine that sets the UI state, runs black fades, closes this state's canvases and turns
	/// input on or off.
	/// </summary>
	public class EZ2GameState<TContext> : Framework.Services.GamestateService.GamestateBase<TContext>
	{
		[Framework.Services.InjectService]protected Service.UIState.IUIStateService uiStateService = default;
		[Framework.Services.InjectService]protected Service.UI.IUIService uiService = default;
		[Framework.Services.InjectService]protected Service.Input.IInputService inputService = default;
		[Framework.Services.InjectService]protected Framework.Services.GamestateService.IGamestateService gameStateService = default;
		[Framework.Services.InjectService]protected Service.Cursor.ICursorService cursorService = default;
		[Framework.Services.InjectService]protected Service.Feedback.IFeedbackService feedbackService = default;
		[Framework.Services.InjectService]protected Service.Render.IRenderService renderService = default;
		[Framework.Services.InjectService]protected Service.UIInput.IUIInputService uiInputService = default;
		[Framework.Services.InjectService]protected Service.Backtrace.IBacktraceService backtraceService;

		/// <summary>
		/// Shared by every CloseStateUI call on this instance, so it only times the current close
		/// loop.
		/// </summary>
		private Stopwatch watch = new Stopwatch();


		/// <summary>
		/// Derived states set this to false when they close their own UI; CloseStateUI then returns
		/// at once and neither waits nor fades.
		/// </summary>
		protected bool closeAllUIsOnExitAndSuspend = true;
		protected virtual bool CloseAllUIsOnExitAndSuspend => closeAllUIsOnExitAndSuspend;

        public override void PreEnter()
        {
            base.PreEnter();

			Logger.Log("Base Pre Enter " + this);

			//do these always
			PreEnterUI();	
        }

		public override async Task OnEnterAsync()
		{
			await base.OnEnterAsync();

			Logger.Log("Base Entering " + this);

			await EnterAsyncUI();
		}
				
		public override void PostEnter()
		{
			base.PostEnter();

			Logger.Log("Base Post Enter " + this);

			// The inverse of the check in PreEnterUI: a state that did not start a fade on entry
			// still fades out here, so every entry ends with a FadeOut.
			if (!uiStateService.ShouldBlackFade(this))
			{
				uiService.StartBlackFade(UIView_BlackFade.FadeOut);
			}

			// possibly a good time to activate input (if it is not already)
			inputService.ActivateInput();
		}

		/// <summary>
		/// Resume skips base.OnResume and PreEnter, so the UI-state setup and entry fade are
		/// repeated here.
		/// </summary>
		public override async Task OnResume()
		{
			//do the pre enter because it doesnt matter if we are not newly entered
			PreEnterUI();

			Logger.Log("Base Resuming " + this);

			await EnterAsyncUI();

			inputService.ActivateInput();
		}

		public override async Task OnExitAsync()
		{
			await base.OnExitAsync();

			Logger.Log("Base Exitting " + this);

			// Input is turned off before the UI closes so that nothing reacts while views are
			// shutting.
			inputService.DeactivateInput();

			await CloseStateUI();
		}

		public override async Task OnSuspend()
		{
			await base.OnSuspend();

			Logger.Log("Base Suspending " + this);

			inputService.DeactivateInput();

			await CloseStateUI();
		}

		/// <summary>
		/// Returns true as soon as one canvas has an open view; an empty list gives false.
		/// </summary>
		private bool AnyViewOpenForCanvasTypes(List<CanvasType> canvasTypes)
		{
			for (int i = 0, iEnd= canvasTypes.Count; i < iEnd; i++)
			{
				if (uiService.AnyViewOpen(canvasTypes[i]))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Overrides the pure virtual version and instead
		/// calls a virtual function than can be overridden per GS
		/// </summary>
		public sealed override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);
			TickInternal(unscaledDeltaTime);
			OnTick(unscaledDeltaTime);
		}

		private void TickInternal(float unscaledDeltaTime)
		{
			// these we want to tick for all EZ2 Gamestates
			cursorService.Tick();
			feedbackService.Tick();
		}

		/// <summary>
		/// Derived states that override this without calling base must tick render, input and UI
		/// themselves, as GameOverGS does.
		/// </summary>
		protected virtual void OnTick(float unscaledDeltaTime)
		{
			// each Gamestate must act upon their render, UI, input and feedback needs
			renderService.Tick(unscaledDeltaTime);
			inputService.Tick(unscaledDeltaTime);
			uiService.Tick(unscaledDeltaTime);
			uiInputService.TickFromMainMenu();
		}

		private void PreEnterUI()
		{
			//always play pre enter stuff
			//setting uistates needs this fist
			BeforePreEnterUI();
			
			//set the ui state
			uiStateService.SetUIState(this);

			// check if the requested state wants a black fadein on entry
			if (uiStateService.ShouldBlackFade(this))
			{
				uiService.StartBlackFade(UIView_BlackFade.FadeOut);
            }
        }

		protected virtual void BeforePreEnterUI(){}

		///<summary>
		/// waits until whatever screen effect we need is done
		/// </summary>
		private async Task EnterAsyncUI()
		{
			// some ui transitions need more a little time to finish before we can start the render, especially camera zooms will look weird without this
			while (uiService.IsBlackFadeRunning())
			{

				// I would usually call "renderService.Tick(Time.unscaledDeltaTime);" as well but doing so kind of breaks some transitions. Weird.
				inputService.Tick(Time.unscaledDeltaTime);
				uiService.Tick(Time.unscaledDeltaTime);
		
				// this is only here for ui transitions that don't work when the Task finishes to early. 
				// it is safe to remove this if we don't have such transitions anymore.
				await Task.Yield();
			}
		}

		/// <summary>
		/// closes all open UI and waits until black screen is finished.
		/// </summary>
		protected async Task CloseStateUI()
		{
			// some GS want to close their UI themselves
			if (!CloseAllUIsOnExitAndSuspend)
			{
				return;
			}
	
			// what canvasses do we want to close?
			List<CanvasType> canvasTypes = uiStateService.GetCanvassesForState(this);

			// check if any view is open and save that information
			// some ui transitions need a way longer to close so we first check if any view is open
			bool anyViewOpen = AnyViewOpenForCanvasTypes(canvasTypes);

			// if any ui is still open: close them all
			if (anyViewOpen)
			{
				// Each close callback re-checks every canvas, so anyViewOpen turns false only once
				// the last view has closed.
				for (int i = 0, iEnd = canvasTypes.Count; i < iEnd; i++)
				{
					uiService.CloseAllViews(canvasTypes[i], () => anyViewOpen = AnyViewOpenForCanvasTypes(canvasTypes));
				}
			}

			// should we fade to black before that menu?
			if (uiStateService.ShouldBlackFade(gamestateService.Current, gameStateService.Next))
			{
				uiService.StartBlackFade(UIView_BlackFade.FadeIn);
			}

			// we stop after 5 seconds, because something went wrong. but we should not! need to check the callbacks above to see why it failed to close
			watch.Restart();

			// wait until ui and black screen is closed
			while (anyViewOpen || uiService.IsBlackFadeRunning())
			{
				renderService.Tick(Time.unscaledDeltaTime);
				inputService.Tick(Time.unscaledDeltaTime);
				uiService.Tick(Time.unscaledDeltaTime);
				await Task.Yield();

				// After 5000 ms the wait gives up: it logs the open views, reports them to
				// Backtrace and leaves, so a view that never closes cannot block the transition.
				if (watch.Elapsed.TotalMilliseconds > 5000)
				{
					string openViews = "";
					for (int a = 0, aEnd = canvasTypes.Count; a < aEnd; a++)
					{
						var canvasIdentifier = uiService.GetCanvasIdentifierByCanvasType(canvasTypes[a]);
						// Only runs in the timeout branch, so the cost of the direct UIManager
						// lookup is not paid on normal transitions.
						List<UIView> uiViews = GentlyUI.UIManager.Instance.GetCanvas(canvasIdentifier).GetComponent<UIRootEZ2>().GetAllViews();

						for (int i = 0, iEnd = uiViews.Count; i < iEnd; i++)
						{
							UIView view = uiViews[i];
							if (!view.IsOpen)
							{
								continue;
							}

							if (openViews.Length > 0)
							{
								openViews += ", ";
							}

							openViews += view.ViewType;
						}

					}

					UnityEngine.Debug.LogWarning($"Gamestate TransitionError: anyviewOpen:{anyViewOpen} IsBlackScreenRunning:{uiService.IsBlackFadeRunning()} OpenViews:{openViews}");
					backtraceService.ReportData($"Gamestate TransitionError: anyviewOpen:{anyViewOpen} IsBlackScreenRunning:{uiService.IsBlackFadeRunning()} OpenViews:{openViews}");
					break;
				}
			}

			watch.Stop();
		}
	}
}
