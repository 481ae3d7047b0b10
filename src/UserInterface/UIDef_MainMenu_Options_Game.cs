/*
 * Builds the game options page from the game option set. It adds a language dropdown, then
 * toggles, sliders and dropdowns for cursor confinement, edge scroll, auto-save, UI clamping, UI
 * scale and camera, followed by two legal-agreement toggles and a reset button. Small handlers
 * turn dropdown indices back into option values, so each handler depends on the order its entry
 * list was built in. The legal-agreement toggles open an agreement dialog through the feedback
 * service instead of storing a value, and reopen the Options view when it closes.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using static GentlyUI.UIElements.GMDropdown;
using Service.Feedback;
using Service.Options;
using Service.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIDef_MainMenu_Options_Game : UIDef_MainMenu_LayoutedBase
    {
        [InjectService]
        private IOptionsService options;
        [InjectService]
        private IUIService ui;
        [InjectService]
        private IFeedbackService feedbackService;

        /// <summary>
        /// Kept for OnLanguageDropdownChanged, which maps a dropdown index back to a culture; it
        /// holds the cultures in the same order as the dropdown entries.
        /// </summary>
        private List<System.Globalization.CultureInfo> avaiableCultures;

        private IOptionsService.GameOptions gameOptions;
        private UIOptionsDropdown languageDropdown;
        private const string BASE_LANGUAGE_LOCAKEY = "languageCode_";
        private const int ITEM_WIDTH = 350;
        private const int ITEM_WIDTH_TWO_COLUMNS = 200;

        protected override int HeadlineLocaHash => 1180517063;

        public UIDef_MainMenu_Options_Game(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            gameOptions = options.GetGameOptions();

            avaiableCultures = localizationService.GetAvailableCultures();

            AddLayoutedContent();
            List<DropdownOptionData> optionData = new List<DropdownOptionData>();
            // Stays 0, the first culture, when no culture name equals the current language; if
            // several match, the last one wins.
            int currentActiveLanguageIndex = 0;

            for (int i = 0; i < avaiableCultures.Count; i++)
            {
                System.Globalization.CultureInfo culture = avaiableCultures[i];
                string localizedLanguageName;
                if (!TryGetLocalizedLanguageName(culture.TwoLetterISOLanguageName, out localizedLanguageName))
                {
                    // Example: a DisplayName of "English (United States)" yields "English".
                    localizedLanguageName = culture.DisplayName.Split(' ')[0]; // We use the fallback if we have no translation present, we don't need the brackets in the displayname
                }
                optionData.Add(new DropdownOptionData(localizedLanguageName));

                if (culture.Name == localizationService.GetCurrentLanguage())
                {
                    currentActiveLanguageIndex = i;
                }
            }
            languageDropdown = AddOptionsDropdown(OnLanguageDropdownChanged, 66667951, currentActiveLanguageIndex, optionData, 450f);
            EndContent();

            AddLayoutedContent();
            AddOptionsToggle(gameOptions.SkipPreScreen, -387017437, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            List<DropdownOptionData> dataTmp = new List<DropdownOptionData>()
            {
                new DropdownOptionData(localizationService.GetLocalization(-244049747), false),
                new DropdownOptionData(localizationService.GetLocalization(1865266539), true)
            };
            // Index 0 maps to false and 1 to true, matching CursorConfinedChanged, which reads the
            // index rather than the entries' bool data.
            AddOptionsDropdown(CursorConfinedChanged, 1746694730, gameOptions.CursorConfined.Value ? 1 : 0, dataTmp, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsToggle(gameOptions.AllowEdgeScroll, 1729211330, ITEM_WIDTH);
            EndContent();

            AddLocalizedText("MainMenu/mm_text_headline", -1538384424, TextAlignmentOptions.Center);
            AddLayoutedContent(2, DefaultCellHeight);

            AddOptionsToggle(gameOptions.AutoSaveEnabled, 315880427, ITEM_WIDTH_TWO_COLUMNS);
            // The auto-save interval is limited to 2 through 60.
            AddOptionsSlider(gameOptions.AutoSaveInMinutes, 699108907, 2, 60, ITEM_WIDTH_TWO_COLUMNS);
            EndContent();

            AddLayoutedContent();
            List<DropdownOptionData> uiClampingOptionData = new List<DropdownOptionData>()
            {
                new DropdownOptionData(localizationService.GetLocalization(1760206813)),
                new DropdownOptionData("21:9"),
                new DropdownOptionData("16:9")
            };
            // The stored mode is the dropdown index itself: 0 is the localized first entry, 1 is
            // 21:9 and 2 is 16:9. Reordering this list changes the meaning of stored values.
            AddOptionsDropdown(OnUIClampingChanged, 1618541642, gameOptions.UIClampingMode.Value, uiClampingOptionData, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            // Labels and stored factors differ; choosing "100%" stores 0.75, and "50%" stores
            // 0.55.
            List<DropdownOptionData> scaleOptionData = new List<DropdownOptionData>()
            {
                new DropdownOptionData("50%", 0.55f),
                new DropdownOptionData("75%", 0.6f),
                new DropdownOptionData("90%", 0.65f),
                new DropdownOptionData("100%", 0.75f),
                new DropdownOptionData("110%", 0.8f),
                new DropdownOptionData("125%", 0.85f),
            };
            // The saved factor may match no entry exactly, so the nearest entry is preselected.
            int index = FindNearestFloatIndex(scaleOptionData, gameOptions.UIScaleFactor.Value);

            AddOptionsDropdown((index) =>
            {
                gameOptions.UIScaleFactor.Value = (float)scaleOptionData[index].Data;
            }, 862692036, index, scaleOptionData, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsToggle(gameOptions.EnableScreenShake, 1890468973, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsSlider(gameOptions.CameraMoveSpeed, -76173198, 0.5f, 1.5f, false, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsSlider(gameOptions.RotationSpeed, 959041958, 0.5f, 1.5f, false, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsToggle(gameOptions.PlayBarks, 1220819328, ITEM_WIDTH);
            EndContent();

            AddLocalizedText("MainMenu/mm_text_headline", 1655169431, TextAlignmentOptions.Center);
            AddLayoutedContent(2, DefaultCellHeight);

            // The current agreement values only set the initial toggle states; the change handlers
            // below do not write them back.
            AddOptionsToggle(OnLegalAgreementBacktraceToggleChanged, -481769750, gameOptions.AgreeLegalAgreementBacktrace.Value, ITEM_WIDTH_TWO_COLUMNS);
            AddOptionsToggle(OnLegalAgreementFeedbackToggleChanged, 694389545, gameOptions.AgreeLegalAgreementFeedback.Value, ITEM_WIDTH_TWO_COLUMNS);
            EndContent();

            AddContent("MainMenu/mm_verticalPusher");
            EndContent();

            AddLocalizedButton("MainMenu/mm_button_label", ResetAll, 1257782599);
        }

        private void CursorConfinedChanged(int index)
        {
            gameOptions.CursorConfined.Value = index == 0 ? false : true;
        }

        /// <summary>
        /// Scans linearly for the entry whose float data is closest to target. The list must be
        /// non-empty, since entry 0 seeds the search, and the strict less-than keeps the earlier
        /// entry on ties. Example: target 0.72 against the scale list gives differences 0.17, 0.12,
        /// 0.07, 0.03, 0.08 and 0.13, so index 3 ("100%") is returned.
        /// </summary>
        private int FindNearestFloatIndex(List<DropdownOptionData> dropdownData, float target)
        {
            int closestIndex = 0;
            float closestDiff = Mathf.Abs(target - (float)dropdownData[0].Data);

            for (int i = 1; i < dropdownData.Count; i++)
            {
                float currentValue = (float)dropdownData[i].Data;
                float diff = Mathf.Abs(currentValue - target);

                if (diff < closestDiff)
                {
                    closestDiff = diff;
                    closestIndex = i;
                }
            }
            return closestIndex;
        }

        private void ResetAll()
        {
            gameOptions.ResetAll();
            // Unlike the audio page, the view is reopened with null and false.
            ui.OpenView(CanvasType.MainMenu, "Options", null, false);
        }

        private void OnUIClampingChanged(int newIndex)
        {
            gameOptions.UIClampingMode.Value = newIndex;
        }

        private void OnLanguageDropdownChanged(int newIndex)
        {
            // Relies on the dropdown entries being in the same order as avaiableCultures. The
            // stored value is the culture name, such as "de-DE", not the displayed label.
            gameOptions.Language.Value = avaiableCultures[newIndex].Name;
        }

        private bool TryGetLocalizedLanguageName(string isoName, out string localizedLanguageName)
        {
            // The key is "languageCode_" plus the two-letter code, for example "languageCode_fr",
            // hashed to an ID.
            int localaIndex = Assets.StringToID.ToID(BASE_LANGUAGE_LOCAKEY + isoName);
            localizedLanguageName = localizationService.GetLocalization(localaIndex);
            // The out value is set even when this returns false. False covers both a missing and
            // an empty translation, and makes the caller fall back to the culture's display name.
            return localizationService.TranslationExists(localaIndex) && !string.IsNullOrEmpty(localizedLanguageName);
        }

        private void OnLegalAgreementBacktraceToggleChanged(bool newBool)
        {
            // newBool is not used. Toggling opens the default agreement dialog without the
            // feedback window, and closing it reopens the Options view with 0, the Game entry's
            // position in the menu's Toggles array.
            feedbackService.OpenLegalAgreement(false, new UIDef_LegalAgreementDialogData()
            {
                type = UIDef_LegalAgreementDialogData.LegalAgreementType.Default,
                openFeedbackWindow = false,
                closeCallback = () =>
                    {
                        ui.OpenView(CanvasType.MainMenu, "Options", 0, true);
                    }
            });
        }

        private void OnLegalAgreementFeedbackToggleChanged(bool newBool)
        {
            // Same flow as the backtrace toggle, but with the Feedback agreement type.
            feedbackService.OpenLegalAgreement(false, new UIDef_LegalAgreementDialogData()
            {
                type = UIDef_LegalAgreementDialogData.LegalAgreementType.Feedback,
                openFeedbackWindow = false,
                closeCallback = () =>
                {
                    ui.OpenView(CanvasType.MainMenu, "Options", 0, true);
                }
            });
        }
    }
}
