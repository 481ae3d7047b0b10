/*
 * Models roadmap entries read from JSON, with a converter that names which fields are localized
 * and getters that look those fields up for a language code.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Utils.CockpitAPI;

namespace Service.Roadmap.Models
{
  public class RoadmapEntryConverter : BaseLocalizedFieldConverter<Entry>
  {
    /// <summary>
    /// These keys match the strings the Entry getters pass: "name" for the title and "description"
    /// for the body.
    /// </summary>
    public readonly string name = "name";
    public readonly string description = "description";

    protected override IEnumerable<string> LocalizedFieldNames
    {
      get => new List<string>(2)
      {
        name,
        description
      };
    }
  }

  public class RoadmapCollection : Collection<Entry>
  {

  }

  [JsonConverter(typeof(RoadmapEntryConverter))]
  public class Entry : Utils.CockpitAPI.Entry
  {
    public string status;
    public string type;
    public Image image;
    /// <summary>
    /// Filled at runtime by the roadmap service from the downloaded or file-based image.
    /// </summary>
    [System.NonSerialized]
    public Sprite imageSprite;
    public string GetLocalizedTitle(ref string languageCode)
    {
      return Helper.GetLocalized(this, "name", ref languageCode);
    }
    public string GetLocalizedDescription(ref string languageCode)
    {
      return Helper.GetLocalized(this, "description", ref languageCode);
    }
  }
}
