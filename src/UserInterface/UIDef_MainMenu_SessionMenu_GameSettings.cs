/*
 * Builds the game-settings page of the new-session menu. It lays out two columns of toggles,
 * dropdowns and a slider, and each row reads and writes one field of options.sessionOptions, with
 * the matching presetOptions field passed alongside. The command panel offers a reset dialog and a
 * start button. The start button stays disabled while UIMapPreview reports a preview still
 * generating, and the static onPreviewFinished event re-enables it. The handler is removed again
 * on dispose.
 */
using Data;
using Framework.Services;
using GentlyUI.UIElements;
using Service.MainMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_MainMenu_SessionMenu_GameSettings : UIDef_MainMenu_SessionMenu_Base
    {
        [InjectService]
        private readonly IMainMenuService mainMenuService;

        private UIButton newGameButton;

        public UIDef_MainMenu_SessionMenu_GameSettings(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) :
            base(container, data)
        { }

        protected override void CreateMainUI()
        {
            // Each row's getter and setter lambdas capture these locals, so they work on whatever
            // options.sessionOptions and options.presetOptions held when the page was built.
            var o = options.sessionOptions;
            var p = options.presetOptions;

            // Outer horizontal layout
            AddContent("MainMenu/mm_horizontalLayout_session");

            // Left vertical layout
            AddContent("MainMenu/mm_verticalLayout_session");

            // The integer arguments in this method are localization hashes for the headers and row
            // labels, resolved by the base helpers.
            AddLocalizedHeader("MainMenu/mm_header_sleek", 635305206);

            // Row helpers take a getter, a setter, the preset's value for the same field and a
            // label hash; dropdowns add their option list.
            AddToggleUI(() => { return o.showHelpTexts; }, (v) => { o.showHelpTexts = v; }, p.showHelpTexts, 1910897593);
            AddToggleUI(() => { return o.removeFogOfWar; }, (v) => { o.removeFogOfWar = v; }, p.removeFogOfWar, -1290090642);
            AddDropdownUI(() => { return o.difficultySettlerConsumption; }, (v) => { o.difficultySettlerConsumption = v; }, p.difficultySettlerConsumption, 1149700048, difficultyOptions);
            AddDropdownUI(() => { return o.difficultyStartResources; }, (v) => { o.difficultyStartResources = v; }, p.difficultyStartResources, 430676267, difficultyOptions);
            AddToggleUI(() => { return o.unlockAllTechnologies; }, (v) => { o.unlockAllTechnologies = v; }, p.unlockAllTechnologies, -2091592544);
            AddToggleUI(() => { return o.unlockAllSeeds; }, (v) => { o.unlockAllSeeds = v; }, p.unlockAllSeeds, 952656776);
            // The slider is bounded 0 to 100 and its float value is cast to int when stored, so a
            // value such as 37.0 is saved as 37.
            AddSliderUI(() => { return o.initialTechPoints; }, (v) => { o.initialTechPoints = (int)v; }, p.initialTechPoints, 1740882638, 0, 100, true);
            AddToggleUI(() => { return o.spawnAdditionalVehicle; }, (v) => { o.spawnAdditionalVehicle = v; }, p.spawnAdditionalVehicle, -1078575153);
            AddToggleUI(() => { return o.bridgesAreRepaired; }, (v) => { o.bridgesAreRepaired = v; }, p.bridgesAreRepaired, 755444007);

            // Every AddContent must be closed by a matching EndContent, innermost first, or later
            // rows land in the wrong layout.
            EndContent(); // left vertical layout

            // Right vertical layout
            AddContent("MainMenu/mm_verticalLayout_session");

            AddLocalizedHeader("MainMenu/mm_header_sleek", -1446007431);
            // Hazard dropdowns use difficultyOrOffOptions, while catastrophe frequency uses
            // amountOptions.
            AddDropdownUI(() => { return o.difficultyRain; }, (v) => { o.difficultyRain = v; }, p.difficultyRain, 463469776, difficultyOrOffOptions);
            AddDropdownUI(() => { return o.difficultyDrought; }, (v) => { o.difficultyDrought = v; }, p.difficultyDrought, -648858441, difficultyOrOffOptions);
            AddDropdownUI(() => { return o.difficultySickness; }, (v) => { o.difficultySickness = v; }, p.difficultySickness, 588223603, difficultyOrOffOptions);
            AddDropdownUI(() => { return o.difficultyRadiation; }, (v) => { o.difficultyRadiation = v; }, p.difficultyRadiation, 441680565, difficultyOrOffOptions);
            AddDropdownUI(() => { return o.catastropheFrequency; }, (v) => { o.catastropheFrequency = v; }, p.catastropheFrequency, -625875671, amountOptions);

            AddToggleUI(() => { return o.permanentDrought; }, (v) => { o.permanentDrought = v; }, p.permanentDrought, 1226993378);
            AddLocalizedHeader("MainMenu/mm_header_sleek", 640808048);
            AddToggleUI(() => { return o.enableLowConfidenceConsequences; }, (v) => { o.enableLowConfidenceConsequences = v; }, p.enableLowConfidenceConsequences, 1677440719);
            AddDropdownUI(() => { return o.difficultySickness; }, (v) => { o.difficultySickness = v; }, p.difficultySickness, 588223603, difficultyOrOffOptions);
            EndContent(); // right vertical layout

            EndContent(); // outer horizontal layout
        }

        protected override void CreateCommandPanel()
        {
            // The reset button opens the base class's reset-options dialog instead of clearing
            // values directly.
            AddLocalizedButton("MainMenu/mm_button_labelIcon2", TriggerResetSessionOptionsDialog, 1257782599, UIData.UIIcons.GetIconSprite("close"));
            // The returned button is kept so the preview callbacks can toggle whether it can be
            // clicked.
            newGameButton = AddLocalizedButton("MainMenu/mm_button_labelIcon2", StartSession, 303736309, UIData.UIIcons.GetIconSprite("checkmark"));

            if (UIMapPreview.IsPreviewGenerating)
            {
                // Removing before adding keeps at most one copy of this handler on the static
                // event, even if the panel is built again.
                UIMapPreview.onPreviewFinished -= OnPreviewFinished;
                UIMapPreview.onPreviewFinished += OnPreviewFinished;

                // Starting is blocked until the preview finishes.
                newGameButton.SetInteractable(false);
            }
        }

        private void OnPreviewFinished()
        {
            newGameButton.SetInteractable(true);
        }

        /// <summary>
        /// Hands the session options to the main-menu service by reference; any prompting before
        /// the session is created happens in that service.
        /// </summary>
        private void StartSession()
        {
            mainMenuService.CreateNewSessionWithPrompt(ref options.sessionOptions);
        }

        public override void OnDispose()
        {
            base.OnDispose();
            // Unsubscribing here stops the static event from calling into this disposed page and
            // its button.
            UIMapPreview.onPreviewFinished -= OnPreviewFinished;
        }
    }
}
