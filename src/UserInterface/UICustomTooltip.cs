/*
 * Builds tooltip data from inspector values and hands it to whichever component shows tooltips for
 * this object. Awake copies the localized entries into an internal list and wraps title, icon,
 * entries and sub-definitions in one UIDef_CustomTooltipData. The setters update both their own
 * field and that data object, so values set before Awake are used when it is built, and values set
 * afterwards are written into the object already passed on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UserInterface
{
    public class UICustomTooltip : UITooltip
    {
        #region Inspector

        [SerializeField, LocaHashSelection] private int titleLocaHash; 
        [SerializeField] private Sprite titleIcon;
        [SerializeField] private List<UITooltipEntryDataLocalized> entries;

        #endregion Inspector

        private UIDef_CustomTooltipData customTooltipData;
        private List<UITooltipEntryData> entriesInternal;
        private Dictionary<Type, object> subDefinitionsToSpawnInternal;

        private void Awake()
        {
            // Copies only when SetEntries has not already supplied a list before Awake; the
            // localized entries are stored in a list of the base entry type.
            if (entriesInternal == null && entries != null)
            {
                entriesInternal = new List<UITooltipEntryData>();
                for (int i = 0, count = entries.Count; i < count; i++)
                {
                    entriesInternal.Add(entries[i]);
                }
            }

            customTooltipData = new UIDef_CustomTooltipData
            {
                titleLocaHash = titleLocaHash,
                titleIcon = titleIcon,
                entries = entriesInternal,
                subDefinitionsToSpawn = subDefinitionsToSpawnInternal
            };
            
            // Order matters: a UIButton takes the data first, then a UIValueOutput, and only when
            // neither is present does this tooltip call its own Setup.
            if(TryGetComponent(out UIButton button))
                button.SetTooltipData(new TooltipData(transform as RectTransform, typeof(UIDef_CustomTooltip), customTooltipData));
            else if(TryGetComponent(out UIValueOutput valueOutput))
                valueOutput.SetTooltipData(new TooltipData(transform as RectTransform, typeof(UIDef_CustomTooltip), customTooltipData));
            else
                Setup(new TooltipData(transform as RectTransform, typeof(UIDef_CustomTooltip), customTooltipData));
        }

        public void SetTitle(int titleLocaHash)
        {
            this.titleLocaHash = titleLocaHash;
            if (customTooltipData != null)
            {
                customTooltipData.titleLocaHash = titleLocaHash;
            }
        }

        public void SetTitleIcon(Sprite icon)
        {
            titleIcon = icon;
            if (customTooltipData != null)
            {
                customTooltipData.titleIcon = titleIcon;
            }
        }

        /// <summary>
        /// Stores the caller's list itself and does not copy it, so later changes the caller makes
        /// to the list show up in the tooltip data.
        /// </summary>
        public void SetEntries(List<UITooltipEntryData> entries)
        {
            entriesInternal = entries;
            if (customTooltipData != null)
            {
                customTooltipData.entries = entries;
            }
        }

        public void AppendSubDefinition(Dictionary<Type, object> subDefinitions)
        {
            subDefinitionsToSpawnInternal = subDefinitions;
            if(customTooltipData != null)
                customTooltipData.subDefinitionsToSpawn = subDefinitions;
        }
    }
}
