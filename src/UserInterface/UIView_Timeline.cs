/*
 * Runs the timeline HUD, which shows the current year with a day or night icon and tints a
 * background each frame from a time-of-day gradient. It also shows an autosave countdown panel
 * with save-now and cancel buttons once the timer reaches the warning threshold. Opening the view
 * subscribes to the game-time and autosave-timer observables and spawns the time controls into
 * their container, and closing it despawns them.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.Settings;
using GentlyUI.UIElements;
using Service.AutoSave;
using Service.GameTime;
using TMPro;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
  public class UIView_Timeline : UIView, IUITickable
  {
    [SerializeField] private GMImageComponent dayNightIndicator;
    [SerializeField] private GMImageComponent dayNightBackground;
    [SerializeField] private GMTextComponent timeOutput;

    [Header("Containers")] 
    [SerializeField] private GMToggleGroup timeControls;
    [Header("Autosave")]
    [SerializeField] private GMAnimatedContainer autosaveInfo;

    [SerializeField] private UITextComponent autoSaveTimerOutput;
    [SerializeField] private UIButton saveImmediately;
    [SerializeField] private UIButton cancelAutoSave;
    [SerializeField] private GameObject buttonContainer;
    [SerializeField] private ContentSizeFitter contentSizeFitter;
    
    [InjectService] private IGameTimeService gameTimeService;
    [InjectService] private IAutoSaveService autoSaveService;
    
    /// <summary>
    /// Colour gradient sampled at the normalized daytime in Tick.
    /// </summary>
    private Gradient dayNightGradient;
    /// <summary>
    /// Reused placeholder map for the localized autosave text; its "timer" entry is set before each
    /// SetTextByLocaHash call.
    /// </summary>
    private Dictionary<string, string> replacements;
    
    private bool canSave;
    private Color backgroundColor;
    
    public override string ViewType => "Timeline";

    protected override void OnInitialize()
    {
      base.OnInitialize();
      dayNightGradient = UIManager.UISettings.GetGradient("timeOfDay");

      // The buttons call the autosave service methods directly.
      saveImmediately.SetClickCallback(autoSaveService.TriggerAutoSave);
      saveImmediately.SetTooltipData(new TooltipData(saveImmediately.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
      {
        locaHash = -1234763240
      }));
      cancelAutoSave.SetClickCallback(autoSaveService.CancelAutoSave);
      cancelAutoSave.SetTooltipData(new TooltipData(cancelAutoSave.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
      {
        locaHash = -2059050219
      }));
      
      autosaveInfo.Initialize();
    }

    protected override void OnOpenViewStarted(object data = null)
    {
      base.OnOpenViewStarted(data);
      
      replacements = new Dictionary<string, string>();
      // The autosave panel starts hidden; the timer subscription shows it once the countdown
      // reaches the warning threshold.
      autosaveInfo.HideContainer(true);
      gameTimeService.GetGameTimeDataChangedObservable().SubscribeTo(this, OnGameTimeDataChanged, true);
      autoSaveService.GetAutoSaveTimerObservable().SubscribeTo(this, OnAutoSaveTimerChanged, true);
      UIDefinitionSpawner.SpawnDefinition<UIDef_TimeControls>(timeControls.transform as RectTransform, timeControls);
    }

    private void UpdateContent()
    {
      canSave = dataService.CanSaveGame();
      // When saving is not allowed, the buttons are hidden and a negative-coloured notice replaces
      // the countdown.
      buttonContainer.gameObject.SetActive(canSave);
      
      if (!canSave)
      {
        autoSaveTimerOutput.SetTextByLocaHash(1821647438);
        autoSaveTimerOutput.color = UIManager.UISettings.GetColor("negative");
      }
      else
      {
        // The timer is read back from the observable and passed in as the "timer" replacement.
        replacements["timer"] = autoSaveService.GetAutoSaveTimerObservable().Value.ToString();
        autoSaveTimerOutput.SetTextByLocaHash(1768242154, replacements);
        autoSaveTimerOutput.color = UIManager.UISettings.GetColor("text-default");
      }
    }

    private void OnAutoSaveTimerChanged(int timer)
    {
      // At or below AUTO_SAVE_WARNING, each timer change refreshes the text and shows the panel;
      // above it, the panel is hidden.
      if (timer <= AutoSaveServiceImpl.AUTO_SAVE_WARNING)
      {
        UpdateContent();
        autosaveInfo.ShowContainer(false);
      }
      else
      {
        autosaveInfo.HideContainer(false);
      }
    }

    protected override void OnCloseViewFinished()
    {
      base.OnCloseViewFinished();
      
      UIDefinitionSpawner.DespawnDefinition(timeControls.transform as RectTransform);
    }

    private void OnGameTimeDataChanged(bool changed)
    {
      // The bool argument is not read; each change reads the year and the day state again from the
      // service.
      timeOutput.SetText(gameTimeService.GetCurrentYear().ToString(), true);

      if (gameTimeService.IsDaytime())
      {
        dayNightIndicator.sprite = UIIcons.GetIconSprite("day");
        dayNightIndicator.color = UIManager.UISettings.GetColor("sun");
      }
      else
      {
        dayNightIndicator.sprite = UIIcons.GetIconSprite("night");
        dayNightIndicator.color = UIManager.UISettings.GetColor("moon");
      }
    }

    public void Tick(float unscaledDeltaTime)
    {
      // Samples the gradient every frame at the normalized daytime and forces alpha to 0.1, so the
      // background stays a faint tint whatever alpha the gradient holds.
      backgroundColor = dayNightGradient.Evaluate(gameTimeService.GetNormalizedDaytime());
      backgroundColor.a = 0.1f;
      dayNightBackground.color = backgroundColor;
    }
  }
}
