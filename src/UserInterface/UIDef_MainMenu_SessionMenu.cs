/*
 * Hosts the session setup menu as three toggled pages that share one SessionOptions, created fresh
 * on each CreateUI and exposed through Data. A static event lets any page change the subheadline
 * through TriggerChangeHeader without a reference to this menu; CreateUI subscribes the instance
 * and OnDispose clears the event.
 */
using Service.SessionOptions;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using GarreTo.Runtime;

namespace UserInterface
{
  public class UIDef_MainMenu_SessionMenu : UIDef_MainMenu_ToggleGroupMenuBase
  {
    protected override bool AddPusher => true;

    protected override int DefaultActiveElementIndex => 0;

    protected override int HeadlineLocaHash => LocalizationKeys.KEY_E0227263;

    protected override string HeadlineIcon => "star";

    protected override int SubHeadlineLocaHash => LocalizationKeys.KEY_526AE7E4;

    protected override object Data => sessionOptions;

    private SessionOptions sessionOptions;

    public delegate void ChangeHeaderEvent(int subheadline);
    /// <summary>
    /// Static, so it outlives instances; the instance subscribed in CreateUI receives the calls.
    /// </summary>
    public static event ChangeHeaderEvent onChangeHeader;

    public static void TriggerChangeHeader(int subheadline)
    {
      onChangeHeader?.Invoke(subheadline);
    }

    private void OnChangeHeader(int subheadline)
    {
      ChangeHeader(subheadline);
    }

    protected override ref ToggleInfo[] Toggles
    {
      get
      {
        // Built once and kept in the base's toggles field; returned by ref so the base works on
        // that same array.
        toggles ??= new ToggleInfo[]
        {
          new() { locaHash = LocalizationKeys.KEY_9230D5E8, type = typeof(UIDef_MainMenu_SessionMenu_PresetSelection)},
          new() { locaHash = LocalizationKeys.KEY_2CBC140F, type = typeof(UIDef_MainMenu_SessionMenu_Main)},
          new() { locaHash = LocalizationKeys.KEY_035BEB4A, type = typeof(UIDef_MainMenu_SessionMenu_GameSettings) }
        };

        return ref toggles;
      }
    }

    public UIDef_MainMenu_SessionMenu(UIDefinitionContainer container, object data = null) : base(container, data)
    {
    }

    public override void CreateUI(object data = null)
    {
      // Remove and add this function every creation to ensure only one listener is added
      onChangeHeader -= OnChangeHeader;
      onChangeHeader += OnChangeHeader;

      // A new SessionOptions per build, so the pages start from fresh options each time the menu
      // is created.
      sessionOptions = new SessionOptions();

      base.CreateUI(data);
    }

    public override void OnDispose()
    {
      base.OnDispose();

      // Unsubscribes every handler on the static event, not only this instance's.
      foreach (ChangeHeaderEvent d in onChangeHeader.GetInvocationList())
      {
        // remove running methods event pointer from the list
        onChangeHeader -= d;
      }
    }

    protected override void CreateUIInMainContainer()
    {
      // Override and handle Main Container creation internally
    }
  }
}
