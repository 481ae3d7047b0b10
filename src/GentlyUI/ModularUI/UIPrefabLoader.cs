using System.Collections.Generic;
using UnityEngine;

namespace GentlyUI.ModularUI
{
    /// <summary>
    /// Loads UI prefabs from Resources and caches them by path.
    /// </summary>
    public static class UIPrefabLoader
    {
        static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

        /// <summary>
        /// Loads the prefab at the Resources path (without extension). Logs an error and returns
        /// null when there is none.
        /// </summary>
        public static GameObject LoadFromPath(string path)
        {
            if (cache.TryGetValue(path, out GameObject prefab) && prefab != null)
                return prefab;

            prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError($"UIPrefabLoader: no UI prefab at Resources path '{path}'.");
                return null;
            }

            cache[path] = prefab;
            return prefab;
        }

        /// <summary>
        /// Loads an element prefab by its name below UI/Elements.
        /// </summary>
        public static GameObject LoadUIElement(string elementName)
        {
            return LoadFromPath(UIDefinitionContainer.uiFolder + "/" + UIDefinitionContainer.elementFolder + "/" + elementName);
        }
    }
}
