/*
 * Counts an auto-save timer down each tick while auto-save is enabled and, when it reaches zero
 * and saving conditions hold, pushes an auto-save gamestate. Once inside the warning window, it
 * publishes the remaining whole seconds to an observable for UI. InitializeAsync subscribes to
 * game options, which supply the enabled flag and the interval. OnNewSession, TriggerAutoSave and
 * CancelAutoSave each restart the countdown from the interval.
 */
using UnityEngine;
using System.Threading.Tasks;
using Service.Options;
using Service.Audio;
using Service.Data;
using Framework.Services;
using Service.CameraAnimation;
using Service.UI;
using UserInterface;
using Service.Feedback;
using Gamestate;

namespace Service.AutoSave
{
	public class AutoSaveServiceImpl : IAutoSaveService
	{
        [InjectService]
        Framework.Services.GamestateService.IGamestateService gamestateService;
        [InjectService]
        IOptionsService optionsService;
        [InjectService]
        IUIService uiService;
        [InjectService]
        IFeedbackService feedbackService;
        [InjectService]
        IAudioService audioService;
        [InjectService]
        private ICameraAnimationService cameraAnimationService;
        [InjectService]
        private IDataService dataService;

        private bool autoSaveEnabled = false;
        /// <summary>
        /// Timer and interval start at float.MaxValue, so the countdown never nears the warning
        /// threshold until the minutes option assigns an interval.
        /// </summary>
        private float autoSaveTimer = float.MaxValue;
        private float autoSaveInterval = float.MaxValue;

        /// <summary>
        /// Warning window in seconds, compared against the unscaled countdown.
        /// </summary>
        public static int AUTO_SAVE_WARNING = 10;
        /// <summary>
        /// To be observable from UI
        /// </summary>
        private ObservableData<int> autoSaveTimerObservable = new ObservableData<int>();

        public ObservableData<int> GetAutoSaveTimerObservable()
        {
            return autoSaveTimerObservable;
        }

        public async Task InitializeAsync()
        {
            var optionsGame = optionsService.GetRootOptions().game;
            // Toggling the option restarts the countdown from the current interval.
            optionsGame.AutoSaveEnabled.SubscribeTo(this, enabled =>
            {
                autoSaveEnabled = enabled;
                autoSaveTimer = autoSaveInterval;
            });
            optionsGame.AutoSaveInMinutes.SubscribeTo(this, minutes =>
            {
                // For example, 5 minutes gives a timer and interval of 300 seconds; changing the
                // option restarts the countdown at once.
                autoSaveTimer = minutes * 60;
                autoSaveInterval = autoSaveTimer;
            });

            await Task.Yield();
        }

        public void OnExitSession()
        {
            
        }

        public void OnNewSession()
        {
            autoSaveTimer = autoSaveInterval;
        }

        public void OnQuit()
        {
            
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        private bool CheckAutoSaveRequirements()
        {
            return !audioService.IsVoiceOverPlaying() && GentlyUI.UIElements.GMDraggable.currentDraggedElement == null;
        }

        public void Tick(float unscaledDeltaTime, float scaledDeltaTime)
        {
			if (autoSaveEnabled && IsAutoSaveTimerUpdateAllowed())
			{
                // Unscaled time keeps the countdown independent of game time scaling.
                autoSaveTimer -= unscaledDeltaTime;
                if (autoSaveTimer <= AUTO_SAVE_WARNING)
                {
                    // The value is rounded up and clamped at zero, so 9.2 seconds shows 10 and
                    // -0.5 shows 0.
                    autoSaveTimerObservable.Value = Mathf.CeilToInt(Mathf.Max(0, autoSaveTimer));
                }

                // If the requirements fail, the timer keeps going negative and the save is retried
                // on every following tick.
                if (autoSaveTimer <= 0 && CheckAutoSaveRequirements())
                {
                    TriggerAutoSave();
                }
			}
        }

        private bool IsAutoSaveTimerUpdateAllowed()
        {
            // Above the warning window the countdown always runs. Inside it, the countdown pauses
            // unless the HUD is open and no feedback, camera animation or transfer view is active.
            if(autoSaveTimer > AUTO_SAVE_WARNING)
            {
                return true;
            }
            else if (uiService.IsViewOpen(CanvasType.Ingame, "HUD")
                && !feedbackService.IsOpen()
                && !cameraAnimationService.IsCameraAnimationRunning()
                && !uiService.IsViewOpen(CanvasType.Ingame, "TransferResources"))
            {
                return true;
            }

            return false;
        }

		public void TriggerAutoSave()
		{
            // The timer is reset even when saving is refused, so a refused save waits a full
            // interval.
            bool canSaveGame = dataService.CanSaveGame();
            //Reset back to interval as soon as possible.
            autoSaveTimer = autoSaveInterval;
            //Update UI (if applicable)
            autoSaveTimerObservable.Value = (int) autoSaveTimer;

            //Triggers an autosave if possible
            if(!canSaveGame)
            {
                Framework.Logger.Log("Tried to AUTOSAVE! But there dataService says is cannot save the game (not enough diskspace?)");
                return;
            }

            Framework.Logger.Log("AUTOSAVE AUTOSAVE AUTOSAVE AUTOSAVE AUTOSAVE");
            // Only the gamestate push happens here; the save itself runs within that gamestate.
            gamestateService.PushGamestate<AutoSaveSessionGS>(new SaveSessionGS.Context());
		}

		public void CancelAutoSave()
		{
			Framework.Logger.Log("AutoSave canceled.");
            // Restarts the countdown without saving.
            autoSaveTimer = autoSaveInterval;
            autoSaveTimerObservable.Value = (int)autoSaveTimer;
        }

        public void _SetCurrentAutoSaveTimer(float timeLeft)
        {
            // The observable is not updated here; a value inside the warning window is published
            // on the next allowed tick.
            autoSaveTimer = timeLeft;
        }
    }
}
