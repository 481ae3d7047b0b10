/*
 * An options-menu row wrapping a GMButton: Setup labels it, sets an optional icon and registers
 * the click callback, which Cleanup later removes.
 */
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Events;
using static UserInterface.UIData;
using GMButton = GentlyUI.UIElements.GMButton;

public class UIOptionsButton : UIOptionsInteractableBase<GMButton>
{
    public override bool IsMainInteractable => item.Interactable;

    /// <summary>
    /// Kept so that Cleanup removes the same delegate Setup added.
    /// </summary>
    UnityAction onClick;

    public void Setup(int labelLocaHash, UnityAction onClick, string iconIdentifier = null, bool trigger = false, float width = -1.0f)
    {
        base.Setup(labelLocaHash, width);
        
        this.onClick = onClick;

        if (iconIdentifier != null)
        {
            item.SetIcon(UIIcons.GetIconSprite(iconIdentifier));    
        }
        
        item.OnClick.AddListener(onClick);
        
        // With trigger set, the callback runs once at once, after it is registered.
        if (trigger)
            onClick();
    }

    public override void Cleanup()
    {
        item.OnClick.RemoveListener(onClick);
    }

    /// <summary>
    /// A button has no value, so both default setters do nothing.
    /// </summary>
    public override void SetDefaultValue(int defaultValue)
    {
    }

    public override void SetDefaultValue(bool defaultValue = false)
    {
    }

    public override void SetMainInteractable(bool interactable, bool force = false)
    {
        item.SetInteractable(interactable, force);
    }
}
