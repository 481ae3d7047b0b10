/*
 * An options-menu row wrapping a GMDropdown: Setup labels it, registers the value callback, fills
 * the options and selects the default index. ResetValue returns to that index.
 */
using System.Collections.Generic;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Events;
using GMDropdown = GentlyUI.UIElements.GMDropdown;

public class UIOptionsDropdown : UIOptionsInteractableBase<GMDropdown>
{
    public List<GMDropdown.DropdownOptionData> Options => item.Options;
    public override bool IsMainInteractable => item.IsInteractable;

    // defaultValue is the index of option list, which should indicate the default option
    UnityAction<int> onValueChanged;
    /// <summary>
    /// Stored by Setup for ResetValue; the SetDefaultValue parameter does not change it.
    /// </summary>
    int defaultValue;

    public override void SetDefaultValue(int defaultValue)
    {
        item.SetDefaultValue(defaultValue);
    }

    public override void SetDefaultValue(bool defaultValue = false)
    {
        // true selects index 1, false selects index 0.
        item.SetDefaultValue(defaultValue ? 1 : 0);
    }

    public override void ResetValue()
    {
        item.SetValue(defaultValue, true);
    }

    public override void SetMainInteractable(bool interactable, bool force = false)
    {
        item.SetInteractable(interactable, force);
    }

    public void Setup(int labelLocaHash, UnityAction<int> onValueChanged, int defaultValue = 0,
        List<GMDropdown.DropdownOptionData> options = null, float width = -1.0f)
    {
        base.Setup(labelLocaHash, width);

        // Without options, the dropdown still gets one entry with empty text.
        options ??= new List<GMDropdown.DropdownOptionData> { new("", null) };

        this.defaultValue = defaultValue;
        // Cleanup removes this same stored delegate.
        this.onValueChanged = onValueChanged;
        item.OnValueChanged.AddListener(onValueChanged);
        item.SetOptions(options);
        SetDefaultValue(defaultValue);
    }

    public override void Cleanup()
    {
        item.OnValueChanged.RemoveListener(onValueChanged);
    }
}
