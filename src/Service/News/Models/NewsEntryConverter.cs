using System.Collections.Generic;
using Utils.CockpitAPI;

namespace Service.News.Models
{
    /// implementation of a base API entry converter to support multiple content based languages
    /// will be automatically registered as a type converter and will be used while serilaizing
    /// a Newtonsoft.Json string into our news entry content container
    public class NewsEntryConverter : BaseLocalizedFieldConverter<Entry>
    {
        /// define the fields within our news entry which contain localized content based on a language code
        protected override IEnumerable<string> LocalizedFieldNames => new List<string> { title, content };

        /// <summary>
        /// These strings are the base field names the converter treats as localized;
        /// GetLocalizedTitle and GetLocalizedContent pass the same literals, so a rename here must
        /// be matched there.
        /// </summary>
        public readonly string title = "title";
        public readonly string content = "content";
    }

}
