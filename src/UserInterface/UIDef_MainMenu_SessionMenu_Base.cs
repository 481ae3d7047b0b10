/*
 * Base for the session menu pages. It takes the shared SessionOptions from the creation data,
 * builds the amount and difficulty label lists, and lets a subclass add rows through CreateMainUI
 * and buttons through CreateCommandPanel in a centered two-column grid. The Add*UI helpers wrap
 * each setter so that any value differing from the preset's reference marks the session as
 * customized and switches the headline. Every control is kept in interactibles so a confirmed
 * reset can restore each one and put the preset's name back in the header.
 */
using Service.SessionOptions;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using static GentlyUI.UIElements.GMDropdown;
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework.Services;
using Service.UI;
using GarreTo.Runtime;

namespace UserInterface
{
  public class UIDef_MainMenu_SessionMenu_Base : UIDef_MainMenu_LayoutedBase
  {
    [InjectService]
    private IUIService uiService;

    protected override int HeadlineLocaHash => 0;

    protected List<DropdownOptionData> amountOptions;
    protected List<DropdownOptionData> difficultyOptions;
    protected List<DropdownOptionData> difficultyOrOffOptions;

    protected SessionOptions options;

    /// <summary>
    /// Cleared on each CreateUI, filled by the Add*UI helpers and walked by Reset.
    /// </summary>
    protected List<UIOptionsItemBase> interactibles = new List<UIOptionsItemBase>();

    protected const int ITEM_WIDTH = 200;

    public UIDef_MainMenu_SessionMenu_Base(UIDefinitionContainer container, object data = null) : base(container, data)
    {
    }

    public override void CreateUI(object data = null)
    {
      // data must be the SessionOptions handed over by the session menu; any other type throws at
      // this cast.
      options = (SessionOptions)data;

      base.CreateUI(data);

      interactibles.Clear();

      // The ??= guards build the lists once per instance, so rebuilding the page reuses them.
      amountOptions ??= new List<DropdownOptionData>()
        {
          new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_6DD6601F)),
          new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_B02E9E50)),
          new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_A446E18B))
        };

      difficultyOptions ??= new List<DropdownOptionData>()
        {
          new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_216C282C)),
          new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_3C5FC763)),
          new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_EE4B2B85)),
        };

      // Four entries: the off label at index 0, then the three difficulty levels at 1 to 3.
      if (difficultyOrOffOptions == null)
      {
        difficultyOrOffOptions = new List<DropdownOptionData>()
          {
            // None
            new DropdownOptionData(localizationService.GetLocalization(LocalizationKeys.KEY_85916105))
          };

        // Add all difficultyOptions to difficultyOrOffOptions after the "off" entry
        difficultyOrOffOptions.AddRange(difficultyOptions);
      }


      CreateMainUI();

      AddContent("MainMenu/mm_verticalPusher");
      EndContent();

      const int MAX_COLUMN_COUNT = 2;

      // Two fixed columns of 50-high items for the command panel buttons, centered after
      // CreateCommandPanel has added them.
      var grid = AddContent_GridFixedColumns(MAX_COLUMN_COUNT, itemHeight: 50, spacing: new Vector2(15, 0));
      CreateCommandPanel();
      EndContent();
      grid.childAlignment = TextAnchor.MiddleCenter;
    }

    protected virtual void CreateMainUI()
    {

    }

    protected virtual void CreateCommandPanel()
    {
    }

    protected void AddToggleUI(Func<bool> get, Action<bool> set, bool reference, int locaHash)
    {
      // The change callback passes the new value through UpdateAndCheck before calling set, so the
      // preset check runs on every change.
      interactibles.Add(AddOptionsToggle(value => set(UpdateAndCheck(value, reference)), locaHash, get(), ITEM_WIDTH));
    }

    protected void AddDropdownUI<T>(Func<T> get, Action<T> set, T reference, int locaHash, List<DropdownOptionData> dropdownOptions) where T : Enum
    {
      // The enum value is unboxed as int to pick the starting index, so its numeric value must
      // match the dropdown position, e.g. value 2 selects the third entry.
      interactibles.Add(AddOptionsDropdown(value => set(UpdateAndCheck(value, reference)), locaHash, defaultValue: (int)(object)get(), dropdownOptions, width: ITEM_WIDTH));
    }

    protected void AddSliderUI(Func<float> get, Action<float> set, float reference, int locaHash, float minValue, float maxValue, bool wholeNumbers)
    {
      interactibles.Add(AddOptionsSlider(value => set(UpdateAndCheck(value, reference)), locaHash, get(), minValue, maxValue, wholeNumbers, ITEM_WIDTH));
    }

    // Check if value change differs from reference to flag session as _custom_
    private float UpdateAndCheck(float targetValue, float reference)
    {
      // Exact comparison; returning to the reference raises no notification but leaves
      // isCustomized set, e.g. reference 0.5, moving to 0.7 then back to 0.5 still counts as
      // customized.
      if(targetValue != reference)
      {
        NotifyCustomPreset();
      }

      return targetValue;
    }

    private bool UpdateAndCheck(bool targetValue, bool reference)
    {
      if(targetValue != reference)
      {
        NotifyCustomPreset();
      }

      return targetValue;
    }

    private T UpdateAndCheck<T>(int targetValue, T reference) where T : Enum
    {
      // Boxing the index and unboxing as T turns it into the enum value with that number.
      T value = (T)(object)targetValue;
      if(!value.Equals(reference)) // Treak .Equals as equality operator (==) fails on enums
      {
        NotifyCustomPreset();
      }

      return value;
    }

    /// <summary>
    /// Switches the headline through the session menu's static event and marks the options
    /// customized; nothing here clears the flag.
    /// </summary>
    private void NotifyCustomPreset()
    {
      UIDef_MainMenu_SessionMenu.TriggerChangeHeader(LocalizationKeys.KEY_32C18B59);
      options.isCustomized = true;
    }

    /// <summary>
    /// Handed to the reset dialog as an Action; it resets the options and each tracked control,
    /// then sets the header back to the preset's name.
    /// </summary>
    private void Reset()
    {
      options.Reset();
      foreach (var item in interactibles)
      {
        item.ResetValue();
      }

      UIDef_MainMenu_SessionMenu.TriggerChangeHeader(options.preset.presetNameLocaKey);
    }

    protected void TriggerResetSessionOptionsDialog()
    {
      uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData
      {
        uiDefinition = typeof(UIDef_PromptResetSessionOptions),
        data = new Action(Reset)
      }, false);
    }

    protected void SetPage(int pageIndex)
    {
      // Page changes go through the toggle group base's static trigger.
      UIDef_MainMenu_ToggleGroupMenuBase.TriggerChangePage(pageIndex);
    }
  }
}
