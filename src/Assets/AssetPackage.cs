using System.Collections.Generic;

namespace Assets
{
    /// <summary>
    /// A content file that holds many assets of one kind, e.g. all resources of a mod
    /// (IngameResources) or all its professions: <c>{ "content": [ ... ] }</c>.
    /// </summary>
    public class AssetPackage<T>
    {
        public List<T> content = new List<T>();

        public static AssetPackage<T> FromBytes(byte[] bytes)
        {
            AssetPackage<T> package = AssetJson.FromBytes<AssetPackage<T>>(bytes);
            if (package.content == null)
            {
                package.content = new List<T>();
            }

            return package;
        }
    }
}
