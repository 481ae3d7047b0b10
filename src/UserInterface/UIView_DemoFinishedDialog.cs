/*
 * A dialog shown when the demo ends. During a session or expedition, opening it stores the game
 * speed and pauses, stops in-game modes, and turns off in-game and camera input. When closing
 * finishes, it restores the stored speed and turns input back on. The text is filled with the
 * localized binding of the feedback action. The three buttons are rewired on every opening: two
 * close all dialogs and one opens a store page through the backend service.
 */
using System.Collections.Generic;
using Framework.Services;
using Framework.Services.GamestateService;
using Gamestate;
using GentlyUI;
using GentlyUI.ModularUI;
using Service.Backend;
using Service.ControlMapping;
using Service.Input;
using Service.IngameUI;
using Service.Localization;
using Service.GameTime;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIView_DemoFinishedDialog : UIView
    {
        [InjectService] private IInputService inputService;
        [InjectService] private IIngameUIService ingameUiService;
        [InjectService] private IGamestateService gamestateService;
        [InjectService] private IGameTimeService gameTimeService;
        [InjectService] private IBackendService backendService;

        public UITextComponent content;
        public UIButton continueButton;
        public UIButton closeButton;
        public UIButton storePageButton;

        private const string SHORTCUT = "shortcut";
        private Dictionary<string, string> contentReplacements;

        public override string ViewType
        {
            get { return "DemoFinishedDialog"; }
        }

        /// <summary>
        /// Replaces the open sound that UIView plays when playAudio is set.
        /// </summary>
        protected override int OpenSoundHash
        {
            get { return -2002877346; }
        }

        #region View Logic

        private GameSpeedEnum lastGameSpeed;

        /// <summary>
        /// The dictionary is built once with only the shortcut key; its value is overwritten on
        /// each opening.
        /// </summary>
        public UIView_DemoFinishedDialog()
        {
            contentReplacements = new Dictionary<string, string>
            {
                {SHORTCUT, null}
            };
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // In any other game state the speed, modes and input maps are left alone, and the
            // close applies the same check.
            if (gamestateService.Current is SessionGS || gamestateService.Current is ExpeditionGS)
            {
                // The speed is saved before pausing so that OnCloseViewFinished can put it back.
                lastGameSpeed = gameTimeService.GetGameSpeed();
                gameTimeService.SetGameSpeed(GameSpeedEnum.Paused, false, false);
                ingameUiService.TryStopAllModes(false);
                inputService.DeactivateIngameInputMap();
                inputService.DeactivateCameraInputMap();
            }
            // Only the first binding of the feedback action is shown as the shortcut.
            string shortcut = ControlMappingServiceImpl.Settings.GetLocalizedBinding(
                inputService.GetCurrentInputState().feedback.Action.bindings[0]);
            contentReplacements[SHORTCUT] = shortcut;
            content.SetTextByLocaHash(-492758077, contentReplacements);

            // Listeners are cleared before each one is added, so repeated openings don't stack
            // duplicate handlers.
            storePageButton.OnClick.RemoveAllListeners();
            storePageButton.OnClick.AddListener(OpenStorePage);
            continueButton.OnClick.RemoveAllListeners();
            continueButton.OnClick.AddListener(CloseView);
            closeButton.OnClick.RemoveAllListeners();
            closeButton.OnClick.AddListener(CloseView);
        }

        private void CloseView()
        {
            // Closes every view on the Dialog canvas, which ends in OnCloseViewFinished through
            // the normal close path.
            uiService.CloseAllViews(CanvasType.Dialog);
        }

        private void OpenStorePage()
        {
            backendService.OpenURL("https://store.steampowered.com/app/STEAM_APP_ID/");
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            // The game state is checked again at close time, so the speed and input are restored
            // only if the current state is still a session or an expedition.
            if (gamestateService.Current is SessionGS || gamestateService.Current is ExpeditionGS)
            {
                gameTimeService.SetGameSpeed(lastGameSpeed, false, false);
                inputService.ActivateIngameInputMap();
                inputService.ActivateCameraInputMap();
            }
            UIManager.Instance.DeactivateCanvas("Dialog");
        }

        #endregion
    }
}
