/*
 * Drives the main menu canvas. A pre-screen with a logo and an any-key prompt comes first. Once it
 * is dismissed, the main view opens, or a one-time GPU memory warning opens in its place, followed
 * by the legal agreement. AfterInitialize sets the starting state of the pre-screen containers.
 * OnEnable starts a delay that removes the fake menu and hides the background. Tick then ends the
 * sequence once the fake menu is gone and either a key is pressed or the skip option is set. The
 * bug button label carries the localized feedback shortcut and is refreshed on language change.
 */
using System.Collections;
using System.Collections.Generic;
using Service.ControlMapping;
using Service.Feedback;
using Service.GraphicsQuality;
using Service.Localization;
using Service.MainMenu;
using Service.Options;
using Service.UI;
using Framework.Services;
using GentlyUI.UIElements;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIMainMenuRoot : UIRootEZ2
    {
        [SerializeField] private UITextComponent versionOutput;
        [SerializeField] private UIButton bugButton;
        
        [SerializeField] private GMAnimatedContainer preScreenBG;
        [SerializeField] private GMAnimatedContainer preScreenFG;
        [SerializeField] private GMAnimatedContainer logoReveal;
        [SerializeField] private GMAnimatedContainer anyKey;
        
        [InjectService] private IOptionsService options;
        [InjectService] private IMainMenuService mainMenu;
        [InjectService] private IFeedbackService feedbackService;
        [InjectService] private ILocalizationService localizationService;

        /// <summary>
        /// True until the pre-screen is dismissed; Tick clears it, so the dismissal runs only once
        /// per root instance.
        /// </summary>
        private bool preScreenSequence = true;
        /// <summary>
        /// Lets ShowMain show the GPU warning only once; later calls open Main instead.
        /// </summary>
        private bool gpuWarningShown = false;

        /// <summary>
        /// Cached yield instructions reused by every Delay call.
        /// </summary>
        private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        private WaitForSeconds waitForSeconds = new WaitForSeconds(0.5f);
        
        private IOptionsService.GameOptions gameOptions;
        
        protected override Dictionary<string, List<string>> OpenDefinition
        {
            get
            {
                // Each of these getters builds a new dictionary on every access. Opening Main also
                // opens News.
                Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
                result.Add("Main", new List<string> { "News"});
                return result;
            }
        }

        protected override Dictionary<string, List<string>> CloseDefinition
        {
            get
            {
                // Closing Main also closes News.
                Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
                result.Add("Main", new List<string> { "News"});
                return result;
            }
        }

        protected override Dictionary<string, List<string>> ToggleDefinition
        {
            get
            {
                // The key is the view to open and the value lists the views that must finish
                // closing first; e.g. opening SessionMenu closes Main and SessionWizard and waits
                // for both.
                Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
                result.Add("Options", new List<string> { "Main" });
                result.Add("SessionMenu", new List<string> {"Main", "SessionWizard" });
                result.Add("SessionWizard", new List<string> { "Main" });
                result.Add("TutorialMenu", new List<string> { "Main", "SessionWizard" });
                result.Add("LoadGameMenu", new List<string> { "Main" });
                result.Add("NewsExtended", new List<string> { "Main", "News" });
                result.Add("SaveMenu", new List<string> { "Main" });
                result.Add("Credits", new List<string> { "Main" });
                
                // Opening Main first closes dialogs and sub-menus that may still be up, including
                // the GPU warning.
                result.Add("Main", new List<string> {"GameOverDialog", "NewsExtended", "SaveMenu", "Credits", "GPUWarning"});

                return result;
            }
        }

        protected override Dictionary<string, string> EscapeDefinition
        {
            get
            {
                // Escaping from a view opens the mapped one, e.g. TutorialMenu returns to
                // SessionWizard rather than Main.
                Dictionary<string, string> result = new Dictionary<string, string>();
                result.Add("Options", "Main");
                result.Add("SessionMenu", "SessionWizard");
                result.Add("SessionWizard", "Main");
                result.Add("TutorialMenu", "SessionWizard");
                result.Add("LoadGameMenu", "Main");
                result.Add("NewsExtended", "Main");
                result.Add("SaveMenu", "Main");
                result.Add("Credits", "Main");
                

                return result;
            }
        }
        

        protected override void AfterInitialize()
        {
            base.AfterInitialize();

            gameOptions = options.GetGameOptions();
            // The logo and prompt start hidden and both pre-screen layers start shown. The branch
            // below then either shows the logo and prompt or removes the pre-screen when it is
            // skipped or already dismissed.
            anyKey.HideContainer(true);
            logoReveal.HideContainer(true);
            preScreenFG.ShowContainer(true);
            preScreenBG.ShowContainer(true);
            
            if (!gameOptions.SkipPreScreen.Value && preScreenSequence)
            {
                logoReveal.ShowContainer(false);
                anyKey.ShowContainer(false);
            }
            else
            {
                preScreenBG.HideContainer(true);
                preScreenFG.HideContainer(true);
            }
            
            versionOutput.text = BuildManager.BuildManagerRuntimeSettings.Instance.VersionCode
                                 + " #" + BuildManager.BuildManagerRuntimeSettings.Instance.GitHash
                                 + " [Version]";
            
            // Sets the bug button label once here; OnEnable also subscribes this method to
            // language changes.
            OnLanguageChanged();

            bugButton.SetClickCallback(feedbackService.OpenFeedbackWindow);
            
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Intro opens alongside the pre-screen, and Tick ignores key presses while it is open.
            if (options.GetGameOptions().ShowIntro.Value)
            {
                OpenView("Intro");
            }
            
            if (preScreenSequence)
            {
                // Without the pre-screen, e.g. on a later enable after it was dismissed, Main
                // opens directly.
                StartCoroutine(StartDelayed());
            }
            else {
                ShowMain();
            }
            
            localizationService.AddLanguageChangedListener(OnLanguageChanged);
        }

        private void ShowMain()
        {
            // GameOverDialog lives on the Dialog canvas, so it is closed through the UI service
            // rather than through this root.
            uiService.CloseView(CanvasType.Dialog, "GameOverDialog");
            
            if (IGraphicsQualityService.IsGraphicsMemoryTooLow() && !gpuWarningShown) {
                gpuWarningShown = true;
                OpenView("GPUWarning");
                Debug.Log("GPU Warning was displayed!");
            }
            else {
                OpenView("Main");
            }

            feedbackService.OpenLegalAgreement(true, new UIDef_LegalAgreementDialogData()
            {
                type = UIDef_LegalAgreementDialogData.LegalAgreementType.Default,
                openFeedbackWindow = false
            });
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            // Stops any pending StartDelayed or ShowMenuDelayed so they do not run on a disabled
            // root.
            StopAllCoroutines();
            localizationService.RemoveLanguageChangedListener(OnLanguageChanged);
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            bool anyKeyPressed = false;
            // Key presses count only while the Intro view is closed, so a key pressed during the
            // intro does not end the pre-screen.
            if (inputService.GetCurrentInputState().anyKeyPressed && !uiService.IsViewOpen(CanvasType.MainMenu, "Intro"))
            {
                anyKeyPressed = true;
            }
            
            // Waits until StartDelayed has removed the fake menu; with the skip option set, the
            // sequence ends on the first such tick even without input.
            if (!mainMenu.IsFakeMenuActive() && preScreenSequence && (gameOptions.SkipPreScreen.Value | anyKeyPressed))
            {
                preScreenSequence = false;
                preScreenFG.HideContainer();
                StartCoroutine(ShowMenuDelayed());
            }
        }

        private IEnumerator Delay()
        {
            yield return waitForEndOfFrame;
            // The delay lasts until the end of the current frame plus 0.5 seconds.
            yield return waitForSeconds;
        }
        
        private IEnumerator StartDelayed()
        {
            yield return Delay();
            mainMenu.RemoveFakeMenu();
            preScreenBG.HideContainer();
        }

        private IEnumerator ShowMenuDelayed()
        {
            yield return Delay();
            ShowMain();
        }
        
        private void OnLanguageChanged()
        {
            // Takes the first binding of the feedback action, formatted for the current language,
            // and uses it to fill the shortcut placeholder of the label text.
            string shortcut = ControlMappingServiceImpl.Settings.GetLocalizedBinding(inputService.GetCurrentInputState().feedback.Action.bindings[0]);
            string results = localizationService.GetLocalization(1614746511, new Dictionary<string, string>()
            {
                { "shortcut", shortcut }
            });
            bugButton.SetLabel(results);
        }
    }
}
