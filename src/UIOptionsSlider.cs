/*
 * An options-menu row wrapping a GMSlider: Setup labels it, registers the value callback and sets
 * the initial value and range, 0 to 100 by default. ResetValue returns to the stored default.
 */
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Events;
using GMSlider = GentlyUI.UIElements.GMSlider;

public class UIOptionsSlider : UIOptionsInteractableBase<GMSlider>
{
    public override bool IsMainInteractable => item.Interactable;

    UnityAction<float> onValueChanged;
    /// <summary>
    /// Set only by Setup; the SetDefaultValue overloads pass values to the slider without changing
    /// it.
    /// </summary>
    float defaultValue;

    public void Setup(int labelLocaHash, UnityAction<float> onValueChanged, float defaultValue = 0f,
        float minValue = 0f, float maxValue = 100f, bool wholeNumbers = false, float width = -1.0f)
    {
        base.Setup(labelLocaHash, width);

        this.onValueChanged = onValueChanged;
        this.defaultValue = defaultValue;
        item.OnValueChanged.AddListener(onValueChanged);
        SetDefaultValue(defaultValue, minValue, maxValue, wholeNumbers);
    }

    public override void ResetValue()
    {
        // Assigns Value directly, unlike the SetInitialValue call that Setup uses.
        item.Value = defaultValue;
    }

    public override void Cleanup()
    {
        item.OnValueChanged.RemoveListener(onValueChanged);
    }

    public void SetDefaultValue(float defaultValue, float minValue = 0f, float maxValue = 100f,
        bool wholeNumbers = false)
    {
        item.SetInitialValue(defaultValue, minValue, maxValue, wholeNumbers);
    }

    public override void SetDefaultValue(int defaultValue)
    {
        // Passes the value on without a range.
        item.SetInitialValue(defaultValue);
    }

    public override void SetDefaultValue(bool defaultValue = false)
    {
        // true maps to 0 and false maps to 1.
        item.SetInitialValue(defaultValue ? 0 : 1);
    }

    public override void SetMainInteractable(bool interactable, bool force = false)
    {
        item.SetInteractable(interactable, force);
    }
}
