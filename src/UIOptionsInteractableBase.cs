/*
 * The generic base for option rows that wrap one UI element of type T and expose its interactable
 * state and default-value setters.
 */
using GentlyUI;
using GentlyUI.Core;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class UIOptionsInteractableBase<T> : UIOptionsItemBase, IOptionsInteractable where T : UIBase
{
    [SerializeField] protected T item;

    public abstract bool IsMainInteractable { get; }

    public abstract void SetMainInteractable(bool interactable, bool force = false);

    public abstract void SetDefaultValue(int defaultValue = 0);

    public abstract void SetDefaultValue(bool defaultValue = false);

    public override void ResetPooledUI()
    {
        base.ResetPooledUI();
        // Pooled rows come back interactable, whatever state they were released in.
        SetMainInteractable(true);
    }
}
