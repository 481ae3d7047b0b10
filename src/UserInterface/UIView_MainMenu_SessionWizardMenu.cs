/*
 * Main-menu step that offers the tutorial, survival mode or a return to the main view. The
 * tutorial button stays disabled while a map preview is being generated and is re-enabled by the
 * static UIMapPreview.onPreviewFinished event. The view subscribes to that event on open and
 * unsubscribes when closing finishes. Survival mode leads to the "SessionMenu" view.
 */
namespace UserInterface
{
    using Framework.Services;
    using GentlyUI;
    using UnityEngine;
    using Service.MainMenu;
    using SharedData;

    public class UIView_MainMenu_SessionWizardMenu : UIView_MainMenuBase
    {
        [InjectService] private IMainMenuService mainMenuService;
        [InjectService] private Service.Asset.IAssetService assetService;

        [SerializeField] private UIButton closeButton;
        [SerializeField] private UIButton tutorialButton;
        [SerializeField] private UIButton survivalModeButton;

        protected override bool ShouldBlurBackground => true;
        public override string ViewType => "SessionWizard";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            this.tutorialButton.OnClick.RemoveAllListeners();
            this.tutorialButton.OnClick.AddListener(this.StartTutorial);

            if (UIMapPreview.IsPreviewGenerating)
            {
                // Removing before adding keeps a single subscription if the view is opened again
                // while a preview is still running.
                UIMapPreview.onPreviewFinished -= this.OnPreviewFinished;
                UIMapPreview.onPreviewFinished += this.OnPreviewFinished;
                this.tutorialButton.SetInteractable(false);
            }
            else
            {
                this.tutorialButton.SetInteractable(true);
            }
            this.survivalModeButton.OnClick.RemoveAllListeners();
            this.survivalModeButton.OnClick.AddListener(this.StartSurvivalMode);

            this.closeButton.OnClick.RemoveAllListeners();
            this.closeButton.OnClick.AddListener(this.Close);
        }

        /// <summary>
        /// Builds SessionOptions with the tutorial active. If a preset whose name key equals the
        /// fixed hash is found, SessionOptions.Clone is applied with that preset's options and the
        /// preset is recorded; the loop stops at the first match. Without a match the plain options
        /// with TutorialActive are used. The tutorial seed and help texts are set after this step,
        /// and the options are passed by ref to CreateNewSessionWithPrompt.
        /// </summary>
        private void StartTutorial()
        {
            var sessionOptionPresets = this.assetService.GetAllSessionOptionPresets();

            SessionOptions options = new SessionOptions
            {
                TutorialActive = true
            };

            for (var index = 0; index < sessionOptionPresets.Count; index++)
            {
                var preset = sessionOptionPresets[index];

                if (preset.sessionOptionPreset.presetNameLocaKey == 187858252)
                {
                    SessionOptions.Clone(options, preset.sessionOptionPreset.sessionOptions);
                    options.preset = preset.sessionOptionPreset;
                    break;
                }
            }

            options.SetTutorialSeed();
            options.sessionOptions.showHelpTexts = true;
            this.mainMenuService.CreateNewSessionWithPrompt(ref options.sessionOptions);
        }

        private void StartSurvivalMode()
        {
            this.uiService.OpenView(CanvasType.MainMenu, "SessionMenu");
        }

        /// <summary>
        /// Closes this view and then opens the "Main" view.
        /// </summary>
        private void Close()
        {
            this.CloseView();
            this.uiService.OpenView(CanvasType.MainMenu, "Main");
        }

        protected override void OnCloseViewFinished()
        {
         base.OnCloseViewFinished();
         // Unsubscribes from the static event so a closed view is not called back when a later
         // preview finishes.
         UIMapPreview.onPreviewFinished -= this.OnPreviewFinished;
        }

        private void  OnPreviewFinished()
        {
         this.tutorialButton.SetInteractable(true);
        }
    }
}
