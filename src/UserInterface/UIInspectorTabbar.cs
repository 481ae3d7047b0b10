/*
 * Keeps a row of pooled toggles in sync with a list of tab entries. Setup reuses existing toggles
 * by index, spawns any that are missing and returns the surplus to the pool. This lets the same
 * tab bar be reconfigured repeatedly without rebuilding it. ResetPooledUI hands back every toggle
 * and drops the list, and the next Setup creates a new one.
 */
using System.Collections.Generic;
using System.IO;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIInspectorTabbar : GMToggleGroup, IPooledUIResetter
    {
        /// <summary>
        /// Holds one toggle per entry in entry order. It is null after a pool reset until the next
        /// Setup.
        /// </summary>
        private List<UIToggle> tabs;

        /// <summary>
        /// The prefab path that UISpawner uses when more toggles are needed than are cached.
        /// </summary>
        private string togglePath = Path.Join("UI", "Elements", "toggle_labelIcon_floating");

        public void CreatePooledUICache()
        {
        }

        public void ResetPooledUI()
        {
            UISpawner<UIToggle>.ReturnCollection(ref tabs, false);
            // Setting the list to null makes the next Setup allocate a fresh list instead of
            // reusing returned toggles.
            tabs = null;
        }

        public void Setup(params UIInspectorTabbarEntry[] entries)
        {
            tabs ??= new List<UIToggle>();

            for (int i = 0, length = entries.Length; i < length; i++)
            {
                var data = entries[i];

                UIToggle toggle;

                // Existing toggles are reused in order, so entry i always lands on tab i.
                if (i < tabs.Count)
                {
                    toggle = tabs[i];
                }
                else
                {
                    toggle = UISpawner<UIToggle>.SpawnUI(togglePath, container);
                    tabs.Add(toggle);
                }

                // Every property is re-applied on each pass, because a reused toggle still carries
                // the settings of its previous entry.
                toggle.Group = this;
                toggle.SetLabel(data.labelLocaHash);
                // When the hash is meant as a tooltip, the visible label is hidden and the text
                // moves into the tooltip instead.
                toggle.ToggleLabelOutput(!data.labelLocaHashIsTooltip);
                toggle.SetIcon(data.icon);
                toggle.SetInitialValue(data.isOn);
                toggle.SetToggleCallback(data.onValueChanged);
                
                if (data.labelLocaHashIsTooltip)
                {
                    toggle.SetTooltipData(new TooltipData(toggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
                    {
                        locaHash = data.labelLocaHash,
                    }));
                }
                else
                {
                    // Clears any tooltip left over from a previous entry that used the tooltip
                    // mode.
                    toggle.SetTooltipData(null);
                }
            }

            // Trims surplus toggles from the end. For example, with 5 cached tabs and 3 entries,
            // indices 4 and then 3 are returned and removed.
            for (int i = tabs.Count - 1, length = entries.Length; i >= length; i--)
            {
                UISpawner<UIToggle>.ReturnUI(tabs[i]);
                tabs.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Plain data for one tab, read by Setup.
    /// </summary>
    public class UIInspectorTabbarEntry
    {
        public UnityEngine.Sprite icon;
        public int labelLocaHash;
        public bool labelLocaHashIsTooltip;
        public UnityEngine.Events.UnityAction<bool> onValueChanged;
        public bool isOn;
    }
}
