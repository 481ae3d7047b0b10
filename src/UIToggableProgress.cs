/*
 * Shows a labelled progress bar paired with a toggle whose icon reflects the toggle state: a
 * spinning gear when on, a paused icon when off, or a caller-supplied override icon that never
 * spins. Setup applies the initial toggle value and progress. It then wires the toggle so each
 * change refreshes the icon before the caller is notified. Every state change, whether from the
 * toggle or the override setters, funnels through UpdateVisuals.
 */
using Framework;
using Framework.Services;
using Service.Localization;
using Service.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GentlyUI.UIElements;
using UserInterface;
using Service.Asset;
using Components;
using UnityEngine.EventSystems;
using Service.UIData;
using static UserInterface.UIData;

public class UIToggableProgress : GMSelectableStyled
{
    [InjectService] ILocalizationService localizationService;

    [SerializeField] private UIProgressBar progressbar;
    [SerializeField] private UIToggle activeToggle;
    [SerializeField] private RotatingUI iconRotation;

    private const float DEFAULT_GEAR_SPEED = 50f;

    private Sprite overrideIcon;

    public override void Initialize()
    {
        base.Initialize();
        Core.GetInstance().InjectServicesFor(this, true);
    }

    public void Setup(int labelLocaHash, UnityAction<bool> onToggleChanged, bool initialToggleValue = true, float initialProgress = 0.0f)
    {
        SetActivateProductionToggleValue(initialToggleValue);

        SetProgress(initialProgress);
        
        // Registered after the initial value is applied, so that initial assignment above is not
        // reported to onToggleChanged through this callback.
        activeToggle.SetToggleCallback((_isOn) =>
        {
            UpdateVisuals();
            onToggleChanged.Invoke(_isOn);
        });

        SetLabel(localizationService.GetLocalization(labelLocaHash));
    }

    public void SetProgress(float progress)
    {
        progressbar.SetProgress(progress);
    }

    public void SetOverrideIcon(Sprite icon)
    {
        overrideIcon = icon;
        UpdateVisuals();
    }

    public void ClearOverrideIcon()
    {
        overrideIcon = null;
        UpdateVisuals();
    }

    public void SetActivateProductionToggleValue(bool isActive)
    {
        activeToggle.SetInitialValue(isActive);
        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        Sprite sprite = null;

        if (overrideIcon != null)
        {
            sprite = overrideIcon;
        }
        else
        {
            if (activeToggle.IsOn)
            {
                sprite = UIIcons.GetIconSprite("gear");
            }
            else
            {
                sprite = UIIcons.GetIconSprite("pausedProduction");
            }
        }

        activeToggle.SetIcon(sprite);

        // The gear only turns while the toggle is on and no override icon is shown; otherwise the
        // rotation is reset before stopping, so the icon rests at its reset orientation rather
        // than mid-turn.
        if (!activeToggle.IsOn || overrideIcon != null)
        {
            iconRotation.ResetRotation();
            iconRotation.SetSpeed(0.0f);
        }
        else
        {
            iconRotation.SetSpeed(DEFAULT_GEAR_SPEED);
        }
    }
}
