/*
 * Builds the tutorial start screen. It creates a fresh SessionOptions marked as tutorial and fills
 * it from the preset whose name key equals 187858252, if there is one. After a seed update it
 * shows a seed input, a map preview and a start button. Seed edits and random seeds regenerate the
 * preview, and starting hands the options to the main-menu service. The preview instance is
 * destroyed on dispose.
 */
using Assets;
using Data;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.MainMenu;
using Service.MapGeneration;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_MainMenu_TutorialMenu : UIDefinitionEZ2
    {
        [InjectService] private readonly IAssetService assetService;
        [InjectService] private readonly IMainMenuService mainMenuService;

        private SessionOptions options;
        private UISessionInput mapSeedInput;
        private UIMapPreview mapPreview;

        public UIDef_MainMenu_TutorialMenu(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) :
            base(container, data)
        { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            var sessionPresets = assetService.GetAllSessionOptionPresets();
            // The options start from defaults, so they stay at defaults when no preset matches the
            // key.
            options = new SessionOptions() { TutorialActive = true };
            for (int i = 0; i < sessionPresets.Count; i++)
            {
                var sessionOption = sessionPresets[i];
                if (sessionOption.sessionOptionPreset.presetNameLocaKey == 187858252)
                {
                    SessionOptions.Clone(options, sessionOption.sessionOptionPreset.sessionOptions);
                    // The first matching preset is copied and recorded, and the search stops
                    // there.
                    options.preset = sessionOption.sessionOptionPreset;
                    break;
                }
            }
            // Run after the preset is cloned, so the seed is set on the final options before the
            // input and preview read it.
            options.UpdateSeed();

            // The -1 sub-headline hash is passed as is to the advanced header.
            AddLocalizedAdvancedHeader("MainMenu/mm_header_advanced", "scholar", 788223619, -1);

            // Content
            AddContent("MainMenu/mm_content");

            // Padding
            AddContent("MainMenu/mm_verticalLayout_padding");

            // Map seed input
            mapSeedInput = AddSessionInput(SetRandomSeed, OnMapSeedChanged, options.MapSeed.ToString() ?? "", "dice", localizationService.GetLocalization(996199661)); //"Map Seed"

            // Map preview
            FlexibleGridLayout previewContent = AddContent_GridFixedColumns(1, 512, 512, new Vector2(0,0), null);
            // Placed inside the single-column grid that sizes cells at 512 by 512.
            mapPreview = Instantiate<UIMapPreview>(Resources.Load<UIMapPreview>(Path.Join("UI", "Elements", "MainMenu/mm_mapPreview")), currentContainer);
            mapPreview.UpdatePreview(options.sessionOptions, IMapGenerationService.GenerationSteps.Rivers);
            EndContent(); // previewContent

            // Alignment is set after closing the grid, on the component returned when it was
            // opened.
            previewContent.childAlignment = TextAnchor.MiddleCenter;

            // Vertical pusher
            AddContent("MainMenu/mm_verticalPusher");
            EndContent();

            // Two-column grid for the command buttons, holding just the start button.
            FlexibleGridLayout commandContent = AddContent_GridFixedColumns(2, 50, new Vector2(15, 0), null);
            {
                AddLocalizedButton("MainMenu/mm_button_labelIcon2", StartSession, 303736309, UIData.UIIcons.GetIconSprite("checkmark"));
            }
            EndContent(); // commandContent

            commandContent.childAlignment = TextAnchor.MiddleCenter;

            EndContent(); // padding

            EndContent(); // content
        }

        private void SetRandomSeed()
        {
            options.SetRandomSeed();
            mapSeedInput.SetText(options.MapSeed.ToString() ?? "");
            mapPreview.UpdatePreview(options.sessionOptions, IMapGenerationService.GenerationSteps.Rivers);
        }

        private void OnMapSeedChanged(string mapSeed)
        {
            // An empty field gets the current seed written back and changes nothing.
            if (string.IsNullOrEmpty(mapSeed))
            {
                mapSeedInput.SetText(options.MapSeed.ToString());
                return;
            }

            if (mapSeed.Length > 6)
            {
                // Text longer than 6 characters is cut, e.g. "9876543" becomes "987654".
                mapSeed = mapSeed.Substring(0, 6);
                mapSeedInput.SetText(mapSeed);
            }

            // Unlike the main session page, the seed is stored and the preview regenerated even
            // when the value did not change.
            options.MapSeed = int.Parse(mapSeed);
            mapPreview.UpdatePreview(options.sessionOptions, IMapGenerationService.GenerationSteps.Rivers);
        }

        private void StartSession()
        {
            // Passes the session options by reference so the service works on this menu's options.
            mainMenuService.CreateNewSessionWithPrompt(ref options.sessionOptions);
        }

        public override void OnDispose()
        {
            base.OnDispose();

            mapSeedInput = null;

            // The preview was instantiated directly, not pooled, so it is destroyed with the menu.
            Destroy(mapPreview.gameObject);
        }
    }
}
