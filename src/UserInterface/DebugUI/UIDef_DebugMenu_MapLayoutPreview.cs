/*
 * Builds a debug menu for previewing map layouts. It takes the starting seed, ruin count and
 * toggle states from the session options, and falls back to zero or off when the service or the
 * options are null. The build buttons write the seed and ruin count into the session options. They
 * then ask the current MapLayoutPreviewGS to rebuild up to the generation step picked in the
 * dropdown, and they do nothing if another game state is current. The return button cleans up that
 * state and switches to the main menu.
 */
using GentlyUI.ModularUI;

using GentlyUI.UIElements;

using TMPro;

using UnityEngine;




using Framework.Services;
using Framework.Services.GamestateService;
using Gamestate;
using Service.MapGeneration;
using Service.SessionOptions;

namespace UserInterface.DebugUI
{
    public class UIDef_DebugMenu_MapLayoutPreview : UIDebugMenu
    {
        [InjectServiceAttribute]
        private IGamestateService gameStateService;
        [InjectServiceAttribute]
        private ISessionOptionsService sessionOptionsService;
        /// <summary>
        /// The dropdown index and this enum are converted by plain casts, so option i stands for
        /// enum value i. This holds while the enum's values run 0, 1, 2… in declaration order.
        /// </summary>
        private IMapGenerationService.GenerationSteps lastGenerationStep = IMapGenerationService.GenerationSteps.All; 
        

        public UIDef_DebugMenu_MapLayoutPreview(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            #region Generation step options

            var dropdownOptions = new System.Collections.Generic.List<GMDropdown.DropdownOptionData>();

            // Enum.GetNames returns the names sorted by value, which gives the option order the
            // index casts rely on.
            var names = System.Enum.GetNames(typeof(IMapGenerationService.GenerationSteps));

            for (int i = 0, cnt=names.Length; i < cnt; i++)
            {
                dropdownOptions.Add(new GMDropdown.DropdownOptionData(names[i]));        
            }

            #endregion

            int defaultSeed = 0;
            int defaultRuinCount = 0;
            Data.SessionOptions defaultSessionOptions = null;

            if (sessionOptionsService != null)
            {
                // Keeps the object returned here so that the toggle callbacks below can write
                // straight into it.
                var sessionOptions = defaultSessionOptions = sessionOptionsService.GetSessionOptions();

                if (sessionOptions != null)
                {
                    defaultSeed = sessionOptions.mapSeed;
                    defaultRuinCount = sessionOptions.ruinSetCount;
                }


            }

            // The change callback is empty, so the slider's value is read only when one of the
            // build buttons is pressed.
            var mapSeedSlider = this.AddSlider(defaultSeed, 0f, 999999f, true, (_newValue) =>
            {
            }, "Map Seed", null);



            this.AddContent("content_horizontal");
            this.AddText("Activate Tutorial", uiLabelAlignment: TextAlignmentOptions.MidlineLeft);


            // The toggles read defaultSessionOptions and show off when it is null, as the seed
            // block above allows.
            this.AddToggle("toggle_checkmark", active: defaultSessionOptions?.tutorialActive ?? false, onClickedAction: (active) =>
            {
                if (defaultSessionOptions != null) defaultSessionOptions.tutorialActive = active;
            });
            this.EndContent();

            this.AddContent("content_horizontal");
            this.AddText("No mutual exclusion (soil types)", uiLabelAlignment: TextAlignmentOptions.MidlineLeft);

            this.AddToggle("toggle_checkmark", active: defaultSessionOptions?.noMutualExclusionOfSoilTypes ?? false, onClickedAction: (active) =>
            {
                if (defaultSessionOptions != null) defaultSessionOptions.noMutualExclusionOfSoilTypes = active;
            });
            this.EndContent();


            this.AddButton(() => {
                // Bumps the slider first and then builds with the new value. For example, at 41
                // the slider is set to 42 and seed 42 is built. The ruin count stays the value
                // read when the menu was created.
                RebuildMapLayout((int)(mapSeedSlider.Value = mapSeedSlider.Value + 1), defaultRuinCount);
            }, "Build Next Map Layout");

            this.AddButton(() => {
                RebuildMapLayout((int)mapSeedSlider.Value, defaultRuinCount);
            }, "Build Map Layout");

            this.AddButton(() =>
            {
                ReturnToMainMenu();
            }, "Return to Main Menu");

            
            // Preselects the stored step. That value lives only on this definition instance, so a
            // new instance starts again at All.
            this.AddDropdown((int)this.lastGenerationStep, this.OnGenerationStepsChanged, dropdownOptions);      
        }

        private void OnGenerationStepsChanged(int index)
        {
            // Only stores the choice; it takes effect at the next rebuild.
            this.lastGenerationStep = (IMapGenerationService.GenerationSteps)index;
        }

        void RebuildMapLayout(int mapSeed, int ruinSetCount)
        {
            // The as-cast yields null when another game state is current, and the rebuild is then
            // skipped.
            var currGS = this.gameStateService.Current as MapLayoutPreviewGS;

            if (currGS != null)
            {
                var sessionOptions = this.sessionOptionsService.GetSessionOptions();
                sessionOptions.mapSeed = mapSeed;
                sessionOptions.ruinSetCount = ruinSetCount;
                 
                // Only the step is passed here, so the seed and ruin count reach the rebuild
                // through the session options written above.
                currGS.RebuildMapLayout(this.lastGenerationStep);
            }
        }

        void ReturnToMainMenu()
        {
            var currGS = this.gameStateService.Current as MapLayoutPreviewGS;

            // Cleans up the preview state before leaving it for the main menu.
            if (currGS != null)
                currGS.Cleanup();

            gameStateService.SwitchTo<MainMenuGS>(default(MainMenuGS.Context), false);
        }

    }




}
