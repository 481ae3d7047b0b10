/*
 * Shows a fly-up listing sprite-keyed numbers. SetValueOutputs takes a pooled list and spawns one
 * valueOutput_flyUp row per dictionary entry. Each value is formatted to text by ingameUIService.
 * ResetPooledUI returns the rows and the list to their pools and clears the field.
 */
using System.Collections.Generic;
using System.IO;
using Framework.Services;
using GentlyUI.ModularUI;
using Service.IngameUI;
using UnityEngine;
using UnityEngine.Pool;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class WorldUI_ValueOutputFlyUp : FlyUpUI, IPooledUIResetter
    {
        [InjectService]
        IIngameUIService ingameUIService;

        string valueUIPath = Path.Join("UI", "Elements", "valueOutput_flyUp");

        [SerializeField]
        RectTransform contentContainer;

        List<UIValueOutput> valueOutputs;

        public virtual void CreatePooledUICache()
        {
        }

        public virtual void ResetPooledUI()
        {
            // The null check makes a reset before SetValueOutputs, or a repeated reset, do
            // nothing.
            if (valueOutputs is not null)
            {
                UISpawner<UIValueOutput>.ReturnCollection(ref valueOutputs);
                CollectionPool<List<UIValueOutput>, UIValueOutput>.Release(valueOutputs);
                valueOutputs = null;
            }
        }

        public void SetValueOutputs(Dictionary<Sprite, float> values)
        {
            // Rows follow the dictionary's enumeration order. An empty dictionary leaves the
            // pooled list empty.
            valueOutputs = CollectionPool<List<UIValueOutput>,UIValueOutput>.Get();

            foreach (var item in values)
            {
                var valueOutput = UISpawner<UIValueOutput>.SpawnUI(valueUIPath, contentContainer);
                // Each sprite key becomes the row's icon, and the float value passes through the
                // shared number formatter.
                valueOutput.Setup(item.Key, ingameUIService.FormatNumberToString(item.Value));
                
                valueOutputs.Add(valueOutput);
            }
        }
    }
}
