using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Assets
{
    /// <summary>
    /// The ModSettings folder of a mod: every .json file in it holds some of the setting groups
    /// as top-level members named like the fields of Data.ModSettings, e.g.
    /// <c>{ "buildings": { ... }, "units": { ... } }</c>. Files are read in file-name order; a
    /// group named in a later file replaces the same group of an earlier one.
    /// </summary>
    public class ModSettings
    {
        public Data.ModSettings settings;

        public static async Task<ModSettings> FromFolder(string path)
        {
            string[] files = Directory.GetFiles(path, "*.json", SearchOption.TopDirectoryOnly)
                .OrderBy(file => file, StringComparer.Ordinal)
                .ToArray();

            Data.ModSettings settings = new Data.ModSettings();
            // A folder without files defines no group.
            settings.MarkDefined(Array.Empty<string>());
            foreach (string file in files)
            {
                string json = await File.ReadAllTextAsync(file);
                JObject groups = JObject.Parse(json);
                settings.MarkDefined(groups.Properties().Select(property => property.Name));
                AssetJson.Populate(json, settings);
            }

            return new ModSettings { settings = settings };
        }
    }
}
