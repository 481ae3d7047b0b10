using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;
using TMPro;
using Framework.Services;
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class UIOptionsItemBase : GMSelectableStyled, IOptionsItem
{
    [InjectService] protected Service.Localization.ILocalizationService localizationService;

    [SerializeField] protected RectTransform content;

    // This base class need to inject the service itself
    // because it should not add more references to all implemented classes of UIOptionsItemBase
    public UIOptionsItemBase()
    {
        // If no Core instance exists yet, injection is skipped and localizationService stays null,
        // so Setup would then throw.
        Core.GetInstance()?.InjectServicesFor(this, true);
    }

    // Its empty, bc its not needed in option items
    protected override void OnEnable()
    {
    }

    /// <summary>
    /// A width of 0 or less keeps the prefab layout. Otherwise content gets that width, and the
    /// label's right edge moves left by the same amount so the two don't overlap.
    /// </summary>
    public virtual void Setup(int labelLocaHash, float width = -1)
    {
        SetLabel(localizationService.GetLocalization(labelLocaHash));

        if (width <= 0)
            return;

        content?.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        if (LabelOutput != null)
            LabelOutput.rectTransform.offsetMax =
                new Vector2(-width, LabelOutput.rectTransform.offsetMax.y);
    }

    public string GetLabel()
    {
        // Returns an empty string when there is no label output.
        return LabelOutput != null ? LabelOutput.text : "";
    }

    public abstract void Cleanup();

    public virtual void ResetValue()
    {
    }
}
