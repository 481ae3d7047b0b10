/*
 * Shows a fly-up listing resource amounts. SetResources takes a pooled list and spawns one
 * resourceOutput_flyUp row per entry into contentContainer. ResetPooledUI returns the rows to
 * UISpawner, releases the list and clears the field.
 */
using System.Collections.Generic;
using System.IO;
using Data;
using GentlyUI.ModularUI;
using UnityEngine;
using UnityEngine.Pool;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class WorldUI_ResourceFlyUp : FlyUpUI, IPooledUIResetter
    {
        string resourceUIPath = Path.Join("UI", "Elements", "resourceOutput_flyUp");

        [SerializeField]
        RectTransform contentContainer;

        List<UIResourceOutput> resourceOutputs;

        public virtual void CreatePooledUICache()
        {
        }

        public virtual void ResetPooledUI()
        {
            // The null check makes a reset before SetResources, or a second reset, do nothing.
            if (resourceOutputs is not null)
            {
                // The rows go back to the spawner before the list itself goes back to the
                // collection pool. Setting the field to null marks the element as empty.
                UISpawner<UIResourceOutput>.ReturnCollection(ref resourceOutputs);
                CollectionPool<List<UIResourceOutput>, UIResourceOutput>.Release(resourceOutputs);
                resourceOutputs = null;
            }
        }

        public void SetResources(List<ResourceAmount> resources)
        {
            // An empty resources list still takes a pooled list but spawns no rows.
            resourceOutputs = CollectionPool<List<UIResourceOutput>,UIResourceOutput>.Get();

            for (int i = 0, c = resources.Count; i < c; i++)
            {
                var resourceOutput = UISpawner<UIResourceOutput>.SpawnUI(resourceUIPath, contentContainer);
                resourceOutput.Setup(resources[i], true);
                resourceOutputs.Add(resourceOutput);
            }
        }
    }
}
