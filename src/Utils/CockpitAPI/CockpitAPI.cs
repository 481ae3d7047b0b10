// Models of the content API the news and the roadmap are read from: a response holds a list of
// entries, and an entry's localized fields come as "field" (default language) and
// "field_<language>".
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Utils.CockpitAPI
{
    /// <summary>
    /// An entry of a collection. The localized fields (all languages) are kept by their json name.
    /// </summary>
    public class Entry
    {
        [JsonIgnore]
        public Dictionary<string, string> LocalizedFields = new Dictionary<string, string>();
    }

    /// <summary>
    /// An image asset an entry refers to: where it is found (a path under the API's image base
    /// url, or a local file path).
    /// </summary>
    public class Image
    {
        public string path;
    }

    /// <summary>
    /// A collection response: its entries.
    /// </summary>
    public class Collection<T> where T : Entry
    {
        public List<T> entries;
    }

    /// <summary>
    /// Reads an entry like the default reader and also collects every localized variant of the
    /// fields named by LocalizedFieldNames into the entry's LocalizedFields.
    /// </summary>
    public abstract class BaseLocalizedFieldConverter<T> : JsonConverter where T : Entry, new()
    {
        protected abstract IEnumerable<string> LocalizedFieldNames { get; }

        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject json = JObject.Load(reader);
            T entry = existingValue as T ?? new T();
            using (JsonReader entryReader = json.CreateReader())
            {
                serializer.Populate(entryReader, entry);
            }

            foreach (JProperty property in json.Properties())
            {
                if (property.Value.Type != JTokenType.String && property.Value.Type != JTokenType.Null)
                {
                    continue;
                }

                foreach (string fieldName in LocalizedFieldNames)
                {
                    if (property.Name == fieldName || property.Name.StartsWith(fieldName + "_", StringComparison.Ordinal))
                    {
                        entry.LocalizedFields[property.Name] = property.Value.Type == JTokenType.Null ? null : (string)property.Value;
                        break;
                    }
                }
            }

            return entry;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException("Entries are only read.");
        }
    }

    public static class Helper
    {
        /// <summary>
        /// The text of the field in the language; when the entry has none, the default text, and
        /// language is cleared to say the default language was used.
        /// </summary>
        public static string GetLocalized(Entry entry, string fieldName, ref string language)
        {
            if (!string.IsNullOrEmpty(language)
                && entry.LocalizedFields.TryGetValue(fieldName + "_" + language, out string localized)
                && !string.IsNullOrEmpty(localized))
            {
                return localized;
            }

            language = string.Empty;
            return entry.LocalizedFields.TryGetValue(fieldName, out string fallback) ? fallback : null;
        }
    }
}
