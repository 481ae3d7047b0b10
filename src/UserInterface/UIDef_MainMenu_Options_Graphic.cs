/*
 * Builds the graphics options page of the main menu as two-column rows of dropdowns. The display
 * rows come first: display, resolution, screen mode, VSync and frame limiter. The quality rows
 * follow: texture, shadows, bloom, anti-aliasing, sharpen and ground fog, then a reset button.
 * Quality dropdowns are handed the graphics option objects directly, while the display dropdowns
 * are filled from the display settings service and refilled whenever it reports that an adjustment
 * ended. Non-HDR adjustments also open a timed confirmation dialog. Memory and restart warnings
 * are switched as values change, and static fields keep the first texture quality seen so the
 * restart warning survives reopening the page.
 */
using Framework.Services;
using Service.DisplaySettings;
using Service.GraphicsQuality;
using Service.Options;
using Service.UI;
using DisplayHelper;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using static GentlyUI.UIElements.GMDropdown;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static Service.Options.IOptionsService.GraphicsOptions;
using Debug = UnityEngine.Debug;
using GarreTo.Runtime;

namespace UserInterface
{
  public class UIDef_MainMenu_Options_Graphic : UIDef_MainMenu_LayoutedBase
  {
      [InjectService]
      private IOptionsService options;

      [InjectService]
      private IDisplaySettingsService displaySettings;

      [InjectService]
      private IUIService ui;

      #region Private Fields

      // Display Settings
      private UIOptionsDropdown displayDropdown;
      private UIOptionsDropdown textureQualityDropdown;
      private UIOptionsDropdown resolutionDropdown;
      private UIOptionsDropdown framelimiterDropdown;

      private UIOptionsDropdown screenModeDropdown;

      private UIOptionsWarning resolutionToHighWarning;
      private UIOptionsWarning textureQualityToHighWarning;
      private UIOptionsWarning textureQualityNeedsRestartWarning;

      // Graphics Settings
      private IOptionsService.GraphicsOptions graphicsOptions;

      /// <summary>
      /// For VSync the selected index is cast straight to VSyncQuality, so this list's two entries
      /// must follow that enum's order.
      /// </summary>
      private List<DropdownOptionData> onOffSwitch;
      private List<DropdownOptionData> commonQualityLevels;
      private List<DropdownOptionData> deactivatableCommonQualityLevels;
      private List<DropdownOptionData> frameLimitLevels;

      /// <summary>
      /// Key in the shared GraphicReplacements dictionary that is set to a dropdown's label right
      /// before a warning built from that dictionary is added.
      /// </summary>
      private const string OPTION = "option";
      private const int CONFIRMATION_DIALOG_WAIT_IN_SECONDS = 10;
      private const int ITEM_WIDTH = 255;

      /// <summary>
      /// Static, so these outlive the page: _textureQuality holds the texture setting from the
      /// first CreateUI of the run, and _optionsGraphic records whether the restart warning was
      /// showing so the next build of the page shows it again.
      /// </summary>
      private static bool _optionsGraphic = false;
      private static TextureQuality _textureQuality;
      private static bool _textureQualityStored = false;

      #endregion

      protected override int HeadlineLocaHash => LocalizationKeys.KEY_29EBF2CF;

      protected override int DefaultColumnCount => 2;

      public UIDef_MainMenu_Options_Graphic(UIDefinitionContainer container, object data = null) : base(container, data)
      {
      }

      /// <summary>
      /// Adds the display rows with empty dropdowns at index 0; they only get entries from
      /// SetupDisplaySettingsUI(true), which runs after displaySettings.Setup() at the end. The
      /// adjustment listeners added here are removed again in OnDispose.
      /// </summary>
      private void CreateDisplaySettingsUI()
      {
        AddLayoutedContent();
        displayDropdown = AddOptionsDropdown(DisplayDropdownChanged, LocalizationKeys.KEY_B020FCF8, 0, width: ITEM_WIDTH);
        resolutionDropdown = AddOptionsDropdown(OnResolutionChanged, LocalizationKeys.KEY_A80C1E46, 0, width: ITEM_WIDTH);
        EndContent();
        IGraphicsQualityService.GraphicReplacements[OPTION] = resolutionDropdown.GetLabel();
        // The resolution warning starts hidden; SetResolutionWarning shows it once the current
        // resolution is found.
        resolutionToHighWarning = AddOptionsWarning(LocalizationKeys.KEY_BB662B3C, IGraphicsQualityService.GraphicReplacements, false, ITEM_WIDTH);

        // screenMode had to be below resolution due to a CraabyDX12 bug, that ignores the resolution in ExclusiveFullscreen when switching modes
        // But at the same time the resolution has to load at the start, since the system has no idea what refresh rates are suitable for a resolution when it is loaded at the same time as the resolution (?!)
        // (Same issue occurs when going from ExclusiveFullscreen to other modes. Here it is exactly opposite. The resolution has to be loaded at the same time as the screenMode (and before refresh rate)

        VSyncQuality vSyncSetting = graphicsOptions.VSync.Value;
        AddLayoutedContent();
        screenModeDropdown = AddOptionsDropdown(OnScreenModeChanged, LocalizationKeys.KEY_9DFD0FA2, 0, width: ITEM_WIDTH);
        AddOptionsDropdown(OnVsyncChanged, LocalizationKeys.KEY_EE91E062, (int)vSyncSetting, onOffSwitch, width: ITEM_WIDTH);
        EndContent();

        #region FrameLimiter
        AddLayoutedContent();
        framelimiterDropdown = AddOptionsDropdown(graphicsOptions.FrameLimiter, LocalizationKeys.KEY_7369C11D, frameLimitLevels, width: ITEM_WIDTH);
        // The frame limiter starts locked when the saved VSync setting is On, matching what
        // OnVsyncChanged does on later changes.
        SetFrameLimiterDropdownActive(vSyncSetting == VSyncQuality.On);

        EndContent();
        #endregion

        displaySettings.Setup();

        displaySettings.AddAdjustmentListeners(DisplaySettingsAdjustmentStarted, DisplaySettingsAdjustmentEnded);
        SetupDisplaySettingsUI(true);
      }

      /// <summary>
      /// Reads graphicsOptions.Texture rather than the argument, then re-evaluates the restart
      /// warning against the texture quality stored at first open.
      /// </summary>
      private void OnTextureQualityChanged(TextureQuality textureQuality)
      {
        textureQualityToHighWarning?.SetActive(IsTextureQualityToHigh());
        DoRestartWarning();
      }

      /// <summary>
      /// True only for High textures when the quality service reports graphics memory below the
      /// recommendation; any other texture level never raises the warning.
      /// </summary>
      private bool IsTextureQualityToHigh()
      {
        return graphicsOptions.Texture.Value == TextureQuality.High && IGraphicsQualityService.IsGraphicsMemoryLowerAsRecommended();
      }

      private void CreateGraphicSettingsUI()
      {
        AddLocalizedText("MainMenu/mm_text_headline", MainMenu_LocalizationKeys.KEY_298F1F4C, TextAlignmentOptions.Center);

        AddLayoutedContent();
        textureQualityDropdown = AddOptionsDropdown(graphicsOptions.Texture, LocalizationKeys.KEY_0088A783, commonQualityLevels, OnTextureQualityChanged, ITEM_WIDTH);
        AddOptionsDropdown(graphicsOptions.Shadows, LocalizationKeys.KEY_C00391F8, deactivatableCommonQualityLevels, width: ITEM_WIDTH);
        EndContent();

        // The option entry the resolution warning was given is overwritten with the texture
        // dropdown's label before the two texture warnings are added.
        IGraphicsQualityService.GraphicReplacements[OPTION] = textureQualityDropdown.GetLabel();
        // The memory warning starts visible if the saved texture setting already exceeds memory;
        // the restart warning starts hidden and is raised by DoRestartWarning.
        textureQualityToHighWarning = AddOptionsWarning(LocalizationKeys.KEY_BB662B3C, IGraphicsQualityService.GraphicReplacements, IsTextureQualityToHigh(), -1);
        textureQualityNeedsRestartWarning = AddOptionsWarning(LocalizationKeys.KEY_E910CB44, IGraphicsQualityService.GraphicReplacements, false, -1);


        AddLayoutedContent();
        AddOptionsDropdown(graphicsOptions.Bloom, LocalizationKeys.KEY_3DD0E7E2, onOffSwitch, width: ITEM_WIDTH);
        AddOptionsDropdown(graphicsOptions.AntiAliasing, LocalizationKeys.KEY_0E46C115, onOffSwitch, width: ITEM_WIDTH);
        EndContent();

        AddLayoutedContent();
        AddOptionsDropdown(this.graphicsOptions.Sharpen, LocalizationKeys.KEY_8282BC1A, onOffSwitch, width: ITEM_WIDTH);
        AddOptionsDropdown(graphicsOptions.GroundFog, LocalizationKeys.KEY_EED5B0C8, onOffSwitch, width: ITEM_WIDTH);
        EndContent();

        AddContent("MainMenu/mm_verticalPusher");
        EndContent();
        AddLocalizedButton("MainMenu/mm_button_label", ResetAll, MainMenu_LocalizationKeys.KEY_CB38A787);
      }

      /// <summary>
      /// Resets every graphics option, then reopens the Options view instead of updating each
      /// control here.
      /// </summary>
      private void ResetAll()
      {
        graphicsOptions.ResetAll();
        ui.OpenView(CanvasType.MainMenu, "Options", 1, true);
      }

      /// <summary>
      /// Shows the restart warning whenever the texture setting differs from the level stored at
      /// first open and mirrors that in _optionsGraphic; switching away shows it, switching back
      /// hides it.
      /// </summary>
      private void DoRestartWarning()
      {
        if(graphicsOptions.Texture.Value == _textureQuality)
        {
          textureQualityNeedsRestartWarning?.SetActive(false);
          _optionsGraphic = false;
          return;
        }
        textureQualityNeedsRestartWarning?.SetActive(true);
        _optionsGraphic = true;
    }
      
      /// <summary>
      /// Order matters: options are fetched and the label lists built before the two Create methods
      /// use them, and the restart warning is replayed only after its control exists.
      /// </summary>
      public override void CreateUI(object data = null)
      {
        base.CreateUI(data);

        graphicsOptions = options.GetGraphicsOptions(); // Has to be LateInit to load options first on launch
        // Runs once per run of the program because the flag is static, so later openings compare
        // against the first value seen, not the value at each opening.
        if (!_textureQualityStored)
        {
          _textureQuality = graphicsOptions.Texture.Value;
          _textureQualityStored = true;
        }

        onOffSwitch = new List<DropdownOptionData>()
        {
            new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_85916105)),
            new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_283F0B2E))
        };

        commonQualityLevels = new List<DropdownOptionData>()
        {
            new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_938BE701)),
            new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_C061ADA4)),
            new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_2C1DABBA))
        };

        // Copy of the quality levels with the first on/off entry in front, giving four entries:
        // index 0 is that entry and indices 1 to 3 are the quality levels; used for shadows.
        deactivatableCommonQualityLevels = new List<DropdownOptionData>(commonQualityLevels);
        deactivatableCommonQualityLevels.Insert(0, onOffSwitch[0]);

        // Four frame limit entries: one localized label, then the fixed labels 60, 48 and 30.
        frameLimitLevels = new List<DropdownOptionData>()
        {
            new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_4FB12199)),
            new DropdownOptionData("60"),
            new DropdownOptionData("48"),
            new DropdownOptionData("30"),
        };

        CreateDisplaySettingsUI();
        CreateGraphicSettingsUI();

        // If the warning was showing when the page was last built, re-evaluate it so the new
        // control shows it again.
        if(_optionsGraphic)
        {
          DoRestartWarning();
        }
    }

      /// <summary>
      /// Drops control references and unregisters the adjustment listeners so a later adjustment no
      /// longer refills this page; passing the same method groups works because delegates compare
      /// equal by target and method.
      /// </summary>
      public override void OnDispose()
      {
        base.OnDispose();
        displayDropdown = null;
        resolutionDropdown = null;
        framelimiterDropdown = null;
        screenModeDropdown = null;

        resolutionToHighWarning = null;
        textureQualityToHighWarning = null;
        textureQualityNeedsRestartWarning = null;

        displaySettings.RemoveAdjustmentListeners(DisplaySettingsAdjustmentStarted, DisplaySettingsAdjustmentEnded);
      }

      #region SetupUI
      /// <summary>
      /// Refills the display, resolution and screen mode dropdowns in that order; updateSettings is
      /// passed to each service query and is true only for the first fill from
      /// CreateDisplaySettingsUI.
      /// </summary>
      private void SetupDisplaySettingsUI(bool updateSettings = false)
      {
        SetupDisplayDropdown(updateSettings);
        SetupResolutionDropdown(updateSettings);
        SetupScreenModeDropdown(updateSettings);
      }

      private void SetupDisplayDropdown(bool updateSettings)
      {
        // targetIndex from the service becomes the selected entry.
        List<UnityEngine.DisplayInfo> displays = displaySettings.GetAvailableDisplays(out int targetIndex, updateSettings);

        int valueCount = displays.Count;
        for (int i = 0; i < valueCount; i++)
        {
          string displayName = displays[i].name;

          // Names containing \DISPLAY are shown as plain Display, and the list position is
          // appended, so the second entry reads Display (1).
          if (displayName.Contains("\\DISPLAY"))
          {
            displayName = "Display";
          }

          SetOrCreateDropdownOption(displayDropdown.Options, i, $"{displayName} ({i})");
        }

        RemoveUneededItemsAndSetIndex(displayDropdown, valueCount, targetIndex);
      }

      private void SetupScreenModeDropdown(bool updateSettings)
      {
        // Each entry pairs a localization id with its mode; the mode is stored as option data that
        // OnScreenModeChanged casts back.
        List<(int, FullScreenMode)> screenModes = displaySettings.GetAvailableScreenModes(out FullScreenMode currentScreenMode, updateSettings);

        int valueCount = screenModes.Count;
        int index = 0;
        for (int i = 0; i < valueCount; i++)
        {
          (int textID, FullScreenMode screenMode) = screenModes[i];
          SetOrCreateDropdownOption(screenModeDropdown.Options, i, localizationService.GetLocalization(textID), screenMode);

          // If the current mode is not in the list, index stays 0 and the first entry is selected.
          if (currentScreenMode == screenMode)
          {
            index = i;
          }
        }

        RemoveUneededItemsAndSetIndex(screenModeDropdown, valueCount, index);
      }

      /// <summary>
      /// Shows the warning only on low graphics memory and when either side exceeds 1920x1200, e.g.
      /// 2560x1440 shows it while 1920x1080 and 1920x1200 do not.
      /// </summary>
      private void SetResolutionWarning(int width, int height)
      {
        if (IGraphicsQualityService.IsGraphicsMemoryLowerAsRecommended() && (width > 1920 || height > 1200))
        {
          resolutionToHighWarning?.SetActive(true);
          return;
        }
        resolutionToHighWarning?.SetActive(false);
      }

      private void SetupResolutionDropdown(bool updateSettings)
      {
        List<ResolutionInfo> resolutions = displaySettings.GetAvailableResolutions(out int currentResolutionID, updateSettings);

        int valueCount = resolutions.Count;
        int index = 0;

        // Reverses the order of the resolutions
        for (int i = valueCount - 1; i >= 0; i--)
        {

          // Walking backwards fills the dropdown in reverse: for service entries A, B, C the
          // dropdown reads C, B, A, and a current id on B (i 1) selects index 3 - 1 - 1 = 1.
          ResolutionInfo resolution = resolutions[i];
          int iReversed = valueCount - 1 - i;

          string resolutionLabel = $"{resolution.width}x{resolution.height}";

          // The resolution id is stored as option data, which OnResolutionChanged reads instead of
          // mapping the index.
          SetOrCreateDropdownOption(resolutionDropdown.Options, iReversed, resolutionLabel, resolution.resolutionID);

          if (resolution.resolutionID == currentResolutionID)
          {
            // The warning is refreshed only when the current id is found; otherwise it keeps its
            // last state and index stays 0.
            SetResolutionWarning(resolution.width, resolution.height);
            index = iReversed;
          }
        }
        RemoveUneededItemsAndSetIndex(resolutionDropdown, valueCount, index);
      }

      /// <summary>
      /// Trims options left over from a longer earlier list, then selects index; e.g. 5 old options
      /// and count 3 removes positions 4 and 3. Removing from the end keeps the remaining positions
      /// valid.
      /// </summary>
      private void RemoveUneededItemsAndSetIndex(UIOptionsDropdown dropdown, int count, int index)
      {
        for (int i = dropdown.Options.Count - 1; i >= count; i--)
        {
          dropdown.Options.RemoveAt(i);
        }

        dropdown.SetDefaultValue(index);
      }

      /// <summary>
      /// Reuses existing option objects in place on a refill; data is only replaced when a value is
      /// given, so display options, which pass none, keep whatever data they had.
      /// </summary>
      private void SetOrCreateDropdownOption(List<DropdownOptionData> dropdownOptions, int index, string label, object data = null)
      {
        DropdownOptionData optionData;

        // Swap value with existing option or create a new one if none exists
        if (index < dropdownOptions.Count)
        {
          optionData = dropdownOptions[index];

          optionData.SetLabel(label);

          if (data != null)
          {
            optionData.SetData(data);
          }
        }
        else
        {
          optionData = new DropdownOptionData(label, data);
          dropdownOptions.Add(optionData);
        }
      }

      /// <summary>
      /// Locks the frame limiter when VSync is on and it is still interactable; in any other call
      /// where it is locked, it is unlocked.
      /// </summary>
      private void SetFrameLimiterDropdownActive(bool isVSyncActive)
      {
        if (isVSyncActive && framelimiterDropdown.IsMainInteractable)
        {
          framelimiterDropdown.SetMainInteractable(false, true);
        }
        else if (!framelimiterDropdown.IsMainInteractable)
        {
          framelimiterDropdown.SetMainInteractable(true, true);
        }
      }
      #endregion

      #region **** Display Settings
      /// <summary>
      /// The VSync dropdown uses onOffSwitch, so index 0 or 1 is cast straight to VSyncQuality and
      /// stored; the limiter is updated first.
      /// </summary>
      private void OnVsyncChanged(int index)
      {
        SetFrameLimiterDropdownActive(index == (int)VSyncQuality.On);

        var vsyncQuality = (VSyncQuality)index;

        graphicsOptions.VSync.Value = vsyncQuality;
      }
      #endregion

      #region **** Display Settings
      /// <summary>
      /// These handlers only await the service; the dropdowns are refilled by the
      /// DisplaySettingsAdjustmentEnded listener.
      /// </summary>
      private async void DisplayDropdownChanged(int index)
      {
        await displaySettings.ChangeDisplay(index);
      }
      private async void OnResolutionChanged(int index)
      {
        int resolutionID = (int)resolutionDropdown.Options[index].Data; //call to UIOptionsDropdown fails at just index calling - maybe due to shifting data? Would explain why only first index works
        (int, int) resolution = displaySettings.GetResolutionByID(resolutionID);
        SetResolutionWarning(resolution.Item1, resolution.Item2);
        await displaySettings.ChangeResolution(resolutionID);
      }

      private async void OnScreenModeChanged(int index)
      {
        await displaySettings.ChangeScreenMode((FullScreenMode)screenModeDropdown.Options[index].Data);
      }

      async void OnRefreshRateChanged(int index)
      {

        await displaySettings.ChangeRefreshRate(index);
      }

      /// <summary>
      /// Any finished adjustment, whatever its type or status, refills the display dropdowns
      /// without asking the service to update settings.
      /// </summary>
      private void DisplaySettingsAdjustmentEnded(AsyncHelper.AdjustmentType adjustmentType, AsyncHelper.Status status)
      {
        SetupDisplaySettingsUI();
      }

      /// <summary>
      /// HDR adjustments skip the confirmation dialog; every other adjustment opens it when it
      /// starts.
      /// </summary>
      private void DisplaySettingsAdjustmentStarted(AsyncHelper.AdjustmentType adjustmentType)
      {
        if (adjustmentType != AsyncHelper.AdjustmentType.HDR)
        {
          OpenDisplaySettingsConfirmationDialog();
        }
      }

      /// <summary>
      /// The dialog definition receives CONFIRMATION_DIALOG_WAIT_IN_SECONDS (10) as its data.
      /// </summary>
      private void OpenDisplaySettingsConfirmationDialog()
      {
        ui.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData
        {
          uiDefinition = typeof(UIDef_DialogDisplaySettings),
          data = CONFIRMATION_DIALOG_WAIT_IN_SECONDS
        }, false);
      }
      #endregion
    }
}
