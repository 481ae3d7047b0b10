/*
 * An options-menu row wrapping a GMToggle: Setup labels it, registers the value callback and sets
 * the initial state. ResetValue restores the stored default.
 */
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Events;
using GMToggle = GentlyUI.UIElements.GMToggle;

public class UIOptionsToggle : UIOptionsInteractableBase<GMToggle>
{
    // defaultValue true => toggle is active/on
    // defaultValue false => toggle is inactive/off
    UnityAction<bool> onValueChanged;
    /// <summary>
    /// Stored only by Setup; the SetDefaultValue overloads leave it unchanged.
    /// </summary>
    bool defaultValue;

    public override bool IsMainInteractable => item.Interactable;

    public void Setup(int labelLocaHash, UnityAction<bool> onValueChanged, bool defaultValue = false,
        float width = -1.0f)
    {
        base.Setup(labelLocaHash, width);

        this.onValueChanged = onValueChanged;
        item.OnValueChanged.AddListener(onValueChanged);
        this.defaultValue = defaultValue;
        // Setup writes the field before applying the value, so ResetValue later returns to this
        // state.
        SetDefaultValue(defaultValue);
    }

    public override void ResetValue()
    {
        // Restores the default through SetIsOnWithoutNotify rather than SetInitialValue.
        item.SetIsOnWithoutNotify(defaultValue);
    }

    public override void Cleanup()
    {
        item.OnValueChanged.RemoveListener(onValueChanged);
    }

    // != 0 => toggle is active/on
    // == 0 => toggle is inactive/off
    public override void SetDefaultValue(int defaultValue)
    {
        item.SetInitialValue(defaultValue != 0);
    }

    public override void SetDefaultValue(bool defaultValue = false)
    {
        item.SetInitialValue(defaultValue);
    }

    public override void SetMainInteractable(bool interactable, bool force = false)
    {
        item.SetInteractable(interactable, force);
    }
}
