/*
 * Builds the map page of the new-session menu. It has a map-seed input, a map preview with its
 * legend, and toggles and dropdowns for zone generation. Editing the seed, rolling a random seed,
 * or switching large or medium zones regenerates the preview from options.sessionOptions. The
 * other rows only store their value. The command panel offers the reset dialog and moves on to
 * page 2. The preview instance is created here and destroyed on dispose.
 */
using Data;
using Framework.Services;
using Service.Asset;
using Service.Localization;
using Service.MainMenu;
using Service.MapGeneration;
using Service.UI;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using GentlyUI.ModularUI;

namespace UserInterface
{
    public class UIDef_MainMenu_SessionMenu_Main : UIDef_MainMenu_SessionMenu_Base
    {
        private UISessionInput mapSeedInput;
        private UIMapPreview mapPreview;

        /// <summary>
        /// The seed text is limited to this many characters, both by the input's character limit
        /// and by truncation in OnMapSeedChanged.
        /// </summary>
        private const int MAX_MAPSEED_LENGTH = 6;

        public UIDef_MainMenu_SessionMenu_Main(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) :
            base(container, data)
        { }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
        }

        protected override void CreateMainUI()
        {
            var o = options.sessionOptions;
            var p = options.presetOptions;

            // Map seed input
            mapSeedInput = AddSessionInput(SetRandomSeed, OnMapSeedChanged, options.MapSeed.ToString() ?? "", "dice", localizationService.GetLocalization(996199661)); //"Map Seed"
            mapSeedInput.SetCharacterLimit(MAX_MAPSEED_LENGTH);

            // Outer horizontal layout
            AddContent("MainMenu/mm_horizontalLayout_session");

            // Left vertical layout
            AddContent("MainMenu/mm_verticalLayout_session");

            // The preview prefab is loaded from Resources and instantiated into the current
            // layout. It is not pooled, so OnDispose destroys it.
            mapPreview = Instantiate<UIMapPreview>(Resources.Load<UIMapPreview>(Path.Join("UI", "Elements", "MainMenu/mm_mapPreview")), currentContainer);
            // The preview must exist before this call and before the zone toggles below can call
            // UpdatePreview.
            UpdatePreview();

            EndContent(); // left vertical layout

            // Right vertical layout
            AddContent("MainMenu/mm_verticalLayout_session");

            // Only the large and medium zone toggles refresh the preview; the remaining rows
            // change settings that are not redrawn here.
            AddToggleUI(() => { return o.allowLargeZones; }, (v) => { o.allowLargeZones = v; UpdatePreview(); }, p.allowLargeZones, -1851618846);
            AddToggleUI(() => { return o.allowMediumZones; }, (v) => { o.allowMediumZones = v; UpdatePreview(); }, p.allowMediumZones, -1950499026);
            AddToggleUI(() => { return o.allZonesHaveScrap; }, (v) => { o.allZonesHaveScrap = v; }, p.allZonesHaveScrap, 91360476);
            AddToggleUI(() => { return o.allZonesHaveTrees; }, (v) => { o.allZonesHaveTrees = v; }, p.allZonesHaveTrees, -308307908);
            AddToggleUI(() => { return o.allZonesHaveLakes; }, (v) => { o.allZonesHaveLakes = v; }, p.allZonesHaveLakes, -519690185);
            AddToggleUI(() => { return o.largeRuinsOnZones; }, (v) => { o.largeRuinsOnZones = v; }, p.largeRuinsOnZones, 650939231);
            AddDropdownUI(() => { return o.scrapDensityOnZones; }, (v) => { o.scrapDensityOnZones = v; }, p.scrapDensityOnZones, -1717439432, amountOptions);
            AddDropdownUI(() => { return o.treesDensityOnZones; }, (v) => { o.treesDensityOnZones = v; }, p.treesDensityOnZones, 1283156832, amountOptions);

            AddToggleUI(() => { return o.noMutualExclusionOfSoilTypes; }, (v) => { o.noMutualExclusionOfSoilTypes = v; }, p.noMutualExclusionOfSoilTypes, 81186311);
            AddToggleUI(() => { return o.noMutualExclusionOfResourceSlots; }, (v) => { o.noMutualExclusionOfResourceSlots = v; }, p.noMutualExclusionOfResourceSlots, 7686224);

            AddLocalizedHeader("MainMenu/mm_header_sleekVar", 588690488);
            // The legend is placed under its header in the right column and linked to the preview
            // created above.
            AddMapPreviewLegend(mapPreview);
            EndContent(); // right vertical layout

            EndContent(); // outer horizontal layout
        }

        protected override void CreateCommandPanel()
        {
            AddLocalizedButton("MainMenu/mm_button_labelIcon2", TriggerResetSessionOptionsDialog, 1257782599, UIData.UIIcons.GetIconSprite("close"));
            // Goes to page 2 of the parent menu.
            AddLocalizedButton("MainMenu/mm_button_labelIcon2", () => { SetPage(2); }, -157051472, UIData.UIIcons.GetIconSprite("speed1"));
        }

        private void AddMapPreviewLegend(UIMapPreview mapPreview)
        {
            var prefabPath = Path.Join("UI", "Elements", "MainMenu/mm_mapPreviewLegend");
            // The legend comes from a spawner pool. Caching it with a release action hands it back
            // to that pool instead of destroying it.
            var legend = UISpawner<UIMapPreviewLegend>.SpawnUI(prefabPath, currentContainer);
            legend.Setup(mapPreview);

            CacheUIObject(legend.gameObject, () => UISpawner<UIMapPreviewLegend>.ReturnUI(legend));
        }

        private void UpdatePreview()
        {
            // Every refresh regenerates from the current session options, passing Rivers as the
            // generation step.
            mapPreview.UpdatePreview(options.sessionOptions, IMapGenerationService.GenerationSteps.Rivers);
        }

        private void SetRandomSeed()
        {
            // The seed is rolled in the options first, and then the text field is updated to show
            // it.
            options.SetRandomSeed();
            mapSeedInput.SetText(options.MapSeed.ToString() ?? "");
            UpdatePreview();
        }

        private void OnMapSeedChanged(string mapSeed)
        {
            // Clearing the field writes the current seed back and changes nothing.
            if (string.IsNullOrEmpty(mapSeed))
            {
                mapSeedInput.SetText(options.MapSeed.ToString());
                return;
            }
            else if (mapSeed.Length > MAX_MAPSEED_LENGTH)
            {
                // A longer entry is cut to its first characters and written back, e.g. "1234567"
                // becomes "123456" and parses to 123456.
                mapSeed = mapSeed.Substring(0, MAX_MAPSEED_LENGTH);
                mapSeedInput.SetText(mapSeed);
            }

            // The field takes digits only (the validation of its prefab, mm_sessionInput), so the text parses.
            var seed = int.Parse(mapSeed);

            // The preview is regenerated only when the parsed seed differs, so retyping the same
            // number costs nothing.
            if (options.MapSeed != seed)
            {
                options.MapSeed = seed;
                UpdatePreview();
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();

            mapSeedInput = null;

            // Only the preview GameObject is destroyed; the legend returns to its pool through the
            // cached release action.
            Destroy(mapPreview.gameObject);
        }
    }
}
