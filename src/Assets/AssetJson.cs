using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Assets
{
    /// <summary>
    /// The format of the content files in the mod folders: UTF-8 JSON whose member names are the
    /// field names of the asset classes. A value whose declared type is a base class, an interface
    /// or object (entity components, technologies, graph nodes) names its concrete type in
    /// "$type" ("Namespace.Type, Game").
    /// </summary>
    internal static class AssetJson
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        internal static T FromBytes<T>(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes, false))
            {
                return FromStream<T>(stream);
            }
        }

        internal static T FromStream<T>(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            using (var jsonReader = new JsonTextReader(reader))
            {
                return JsonSerializer.Create(Settings).Deserialize<T>(jsonReader);
            }
        }

        /// <summary>
        /// Writes the members present in the JSON onto an existing object; members the JSON does
        /// not name keep their values.
        /// </summary>
        internal static void Populate(string json, object target)
        {
            JsonConvert.PopulateObject(json, target, Settings);
        }
    }
}
