/*
 * Builds and drives the roadmap UI. The constructor instantiates a UI prefab from Resources, keeps
 * it across scene loads and starts it hidden. PrepareStage shows it, looks up the scroll view,
 * loading bar and close button, and clears old cards. AddNewCardToStage then clones one card per
 * entry from the template. Status and update-type strings are turned into localized text through
 * two lookups built from the settings. PrepareStage must run before cards are added or the loading
 * bar is changed, because the element references and the language code are only set there.
 */
using Service.Localization;
using Service.Roadmap.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

namespace Service.Roadmap
{
  public class RoadmapUIPresenter
  {
    private readonly UIDocument roadmapUIDocument;
    private readonly GameObject roadmapGameobject;

    private VisualElement uiRoot;
    private readonly RoadmapSettings settings;
    private readonly ILocalizationService loca;

    // declared structural elements
    private ScrollView stage;
    private VisualElement loading;
    private VisualElement close;

    private Action closeClicked;
    private string currentLanguageCode;

    private Entry fakeEntry;
    private Dictionary<string, int> typeToLocaIdentifierLookup;
    /// <summary>
    /// Maps a status string to its localization identifier and to whether the card is greyed out
    /// with the unfocus class.
    /// </summary>
    private Dictionary<string, (int locaIdentifier, bool unfocus)> statusActionLookup;

    public RoadmapUIPresenter(RoadmapSettings settings, ILocalizationService localizationService, Action closeClicked)
    {
      this.settings = settings;
      this.loca = localizationService;
      this.closeClicked = closeClicked;
      // The instance survives scene loads (see Instantiate below), so one instance serves every
      // showing.
      roadmapGameobject = Instantiate(ref settings.pathToUIPrefab);

      roadmapUIDocument = roadmapGameobject.GetComponent<UIDocument>();

      typeToLocaIdentifierLookup = new()
      {
        { settings.cardUpdateTypeUpdate, settings.locaIdentifiers.roadmapUpdateTypeUpdate },
        { settings.cardUpdateTypeEarlyAccessRelease, settings.locaIdentifiers.roadmapUpdateTypeEarlyAccessRelease },
        { settings.cardUpdateTypeRelease, settings.locaIdentifiers.roadmapUpdateTypeRelease },
        { settings.cardUpdateTypePatch, settings.locaIdentifiers.roadmapUpdateTypePatch }
      };

      statusActionLookup = new()
      {
         { settings.cardIsDoneStatus, (settings.locaIdentifiers.roadmapStatusDone, true)},
         { settings.cardIsCurrentStatus, (settings.locaIdentifiers.roadmapStatusCurrent, false)},
         { settings.cardIsNextStatus, (settings.locaIdentifiers.roadmapStatusNext, false)},
      };
      // Starts hidden; stage is still null here, so only the GameObject is deactivated.
      HideStage();
    }

    public void PrepareStage()
    {
      roadmapGameobject.SetActive(true);
      // The elements are looked up again on every call.
      uiRoot = roadmapUIDocument.rootVisualElement;

      stage = uiRoot.Q<ScrollView>(null, settings.styleSheetIdentifiers.stage);
      loading = uiRoot.Q<VisualElement>(null, settings.styleSheetIdentifiers.loading);
      close = uiRoot.Q<VisualElement>(null, settings.styleSheetIdentifiers.close);
      close.RegisterCallback<ClickEvent>(_ => closeClicked());

      // Removes cards left over from a previous showing.
      stage.Clear();
      ShowLoadingBar();

      // Cached for the localized getters used in AddNewCardToStage.
      currentLanguageCode = loca.GetCurrentLanguage();

      // Placeholder card built only from localized strings, keyed "name" and "description" like
      // the Entry getters; AddFakeEntry shows it after the real cards.
      fakeEntry = new()
      {
        status = loca.GetLocalization(settings.locaIdentifiers.roadmapStatusFake),
        type = loca.GetLocalization(settings.locaIdentifiers.roadmapUpdateTypeFake),
        LocalizedFields = new Dictionary<string, string>()
        {
          { "name", loca.GetLocalization(settings.locaIdentifiers.roadmapTitleFake)},
          { "description", loca.GetLocalization(settings.locaIdentifiers.roadmapDescriptionFake)}
        }
      };
    }

    public void HideStage()
    {
      if (stage != null)
      {
        stage.Clear();
      }
      roadmapGameobject.SetActive(false);
    }

    private void ShowLoadingBar()
    {
      loading.style.display = DisplayStyle.Flex;
    }

    public void HideLoadingBar()
    {
      loading.style.display = DisplayStyle.None;
    }

    public void AddFakeEntry()
    {
      AddNewCardToStage(fakeEntry);
    }

    public void Tick()
    {
      if (loading != null && loading.style.display == DisplayStyle.Flex)
      {
        // Turns the bar by 0.25 degrees around Z on each Tick call while it is displayed, so the
        // spin speed follows the call rate.
        loading.transform.rotation *= Quaternion.Euler(0f, 0f, 0.25f);
      }
    }

    /// <summary>
    /// Each card is a new clone of the template; its labels are found by class name, filled from
    /// the entry, and the card is appended to the stage in call order.
    /// </summary>
    public void AddNewCardToStage(Entry entry)
    {
      VisualElement cardTemplate = settings.CreateRoadmapCardPartial();

      VisualElement cardContainer = cardTemplate.Q<VisualElement>(null, settings.styleSheetIdentifiers.cardContainer);
      Label status = cardTemplate.Q<Label>(null, settings.styleSheetIdentifiers.status);
      Label updateName = cardTemplate.Q<Label>(null, settings.styleSheetIdentifiers.updateName);
      Label updateType = cardTemplate.Q<Label>(null, settings.styleSheetIdentifiers.updateType);
      Label updateDescription = cardTemplate.Q<Label>(null, settings.styleSheetIdentifiers.updateDescription);
      VisualElement image = cardTemplate.Q<VisualElement>(null, settings.styleSheetIdentifiers.updateImage);

      HandleCardStatus(entry, status, cardContainer);

      updateName.text = entry.GetLocalizedTitle(ref currentLanguageCode);
      // Guards ToUpper against a missing localized title.
      if (updateName.text != null) // make it pretty
      {
        updateName.text = updateName.text.ToUpper();
      }

      HandleCardUpdateType(entry, updateType);

      string description = entry.GetLocalizedDescription(ref currentLanguageCode);
      // Strips "<br>" tags; a null description stays null.
      description = description?.Replace("<br>", "");
      updateDescription.text = description;
      // Without a sprite, the template's own background stays.
      if (entry.imageSprite != null)
      {
        image.style.backgroundImage = new StyleBackground(entry.imageSprite);
      }

      stage.Add(cardTemplate);
    }

    /// <summary>
    /// A known status gets its text and focus from the lookup, while an unknown status is shown as
    /// raw text with the card unfocused. The lowercased status is always added as a class: "Done"
    /// gives "done" plus "unfocus", and "Current" gives only "current".
    /// </summary>
    private void HandleCardStatus(Entry entry, Label status, VisualElement cardContainer)
    {
      string localization = entry.status;
      bool unfocused = true;
      if (statusActionLookup.TryGetValue(entry.status, out var lookupResult))
      {
        localization = loca.GetLocalization(lookupResult.locaIdentifier);
        unfocused = lookupResult.unfocus;
      }

      cardContainer.AddToClassList(entry.status.ToLower()); // pass & done status shall color the card itself
      status.text = localization;
      if (unfocused)
      {
        cardContainer.AddToClassList(settings.styleSheetIdentifiers.unfocus);
      }
    }

    /// <summary>
    /// Unknown update types fall back to the raw string.
    /// </summary>
    private void HandleCardUpdateType(Entry entry, Label updateType)
    {
      if (typeToLocaIdentifierLookup.TryGetValue(entry.type, out var localization))
      {
        updateType.text = loca.GetLocalization(localization);
      }
      else
      {
        updateType.text = entry.type;
      }
    }

    private GameObject Instantiate(ref string pathToUIPrefab)
    {
      GameObject instance = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(pathToUIPrefab));
      UnityEngine.Object.DontDestroyOnLoad(instance);
      return instance;
    }
  }
}
