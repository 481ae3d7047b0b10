/*
 * ScriptableObject asset, loaded from Resources at EXPECTED_PATH, that configures the roadmap. It
 * holds the card template, the status and update-type strings matched against entry fields, the
 * localization identifiers, the USS class names used to query the UI, and the fallback file and
 * API locations.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace Service.Roadmap
{
  [CreateAssetMenu(fileName = "RoadmapSettings", menuName = "Settings/RoadmapSettings", order = 2)]
  public class RoadmapSettings : ScriptableObject
  {
    /// <summary>
    /// Resources path without a file extension; it must match where the asset sits under a
    /// Resources folder.
    /// </summary>
    public const string EXPECTED_PATH = "Settings/RoadmapSettings";

    [Tooltip("Reference to the roadmap card template/partial")]
    public VisualTreeAsset roadmapCardPartial;

    [Tooltip("Path to the ui prefab")]
    public string pathToUIPrefab = "Roadmap/Roadmap";

    [Tooltip("Name of the roadmap card status that signals this lies in the pased/ is 'done'")]
    public string cardIsDoneStatus = "Done";
    /// <summary>
    /// The presenter maps only the Done, Current and Next statuses to localized text, and Done
    /// cards are also shown unfocused.
    /// </summary>
    public string cardIsNextStatus = "Next";
    public string cardIsCurrentStatus = "Current";

    /// <summary>
    /// Keys for the presenter's update-type lookup; an entry type that matches none of them is
    /// shown as raw text.
    /// </summary>
    [Tooltip("Recognized card update types")]
    public string cardUpdateTypeUpdate = "Update";
    public string cardUpdateTypeRelease = "Release";
    public string cardUpdateTypePatch = "Patch";
    public string cardUpdateTypeEarlyAccessRelease = "EarlyAccessRelease";

    /// <summary>
    /// Identifiers passed to the localization service for the status texts, the type texts and the
    /// placeholder card's texts.
    /// </summary>
    public LocaIDs locaIdentifiers;

    public StyleSheetIDs styleSheetIdentifiers;

    public FallbackSetttings fallbackSettings;

    public APISettings apiSettings;

    /// <summary>
    /// Each call clones a new card tree from the template.
    /// </summary>
    public VisualElement CreateRoadmapCardPartial()
    {
      return roadmapCardPartial.CloneTree();
    }

    [Serializable]
    public class LocaIDs
    {
      [LocaHashSelection]
      public int roadmapStatusNext = 1514429782;
      [LocaHashSelection]
      public int roadmapStatusCurrent = -2127470232;
      [LocaHashSelection]
      public int roadmapStatusDone = -771021133;
      [LocaHashSelection]
      public int roadmapStatusFake = -1684995014;
      [LocaHashSelection]
      public int roadmapUpdateTypePatch = -21627628;
      [LocaHashSelection]
      public int roadmapUpdateTypeUpdate = -1073579137;
      [LocaHashSelection]
      public int roadmapUpdateTypeEarlyAccessRelease = -1224024100;
      [LocaHashSelection]
      public int roadmapUpdateTypeRelease = -748960909;
      [LocaHashSelection]
      public int roadmapUpdateTypeFake = 1090545879;
      [LocaHashSelection]
      public int roadmapDescriptionFake = 1291441798;
      [LocaHashSelection]
      public int roadmapTitleFake = 2032746102;

    }

    /// <summary>
    /// USS class names, which the presenter passes as the class argument of Q rather than as
    /// element names; each must match a class in the UI document or the card template.
    /// </summary>
    [Serializable]
    public class StyleSheetIDs
    {
      public string stage = "scrollView";
      public string cardContainer = "cardContainer";
      public string status = "type";
      public string updateName = "updateName";
      public string updateType = "updateType";
      public string updateDescription = "content";
      public string updateImage = "img";
      public string loading = "loading";
      public string close = "cancel";


      /// <summary>
      /// Added to cards whose status is Done or not recognized.
      /// </summary>
      public string unfocus = "unfocus";
    }

    /// <summary>
    /// Paths inside streaming assets for the fallback JSON and image. Each is built by joining
    /// basePath and the file name with no separator in between, so basePath has to end with one.
    /// </summary>
    [Serializable]
    public class FallbackSetttings
    {
      [SerializeField]
      private string basePath = "path/to/resources";
      public string JsonPath
      {
        get => basePath + jsonPath;
      }
      [SerializeField]
      private string jsonPath = "Roadmap.json";

      public string FallbackImagePath
      {
        get => basePath + fallbackImagePath;
      }
      [SerializeField]
      private string fallbackImagePath = "fallback.png";
    }

    /// <summary>
    /// Web API locations: GetRequestUrl appends the published filter to baseUrl, and
    /// RoadmapServiceImpl.SetImage builds image URLs from imageBaseUrl and imageSpecificUrl.
    /// </summary>
    [Serializable]
    public class APISettings
    {
      public string GetRequestUrl
      {
        get => baseUrl + collectionFilter;
      }
      public string collectionFilter = "?filter[published]=true";
      public string baseUrl = "https://api.velvetia.example/api/collections/get/RoadmapEntry";
      public string imageBaseUrl = "https://api.velvetia.example/";
      public string imageSpecificUrl = "storage/uploads/";
    }

  }
}
