using GentlyUI;
using GentlyUI.ModularUI;
using Service.Asset;
using System;
using System.Collections.Generic;
using UnityEngine;
using static UserInterface.UIData;

namespace UserInterface
{
    /// <summary>
    /// An external custom tooltip-based on the standard tooltip (supports entries with an icon).
    /// </summary>

    public class UIDef_CustomTooltip : UIDef_TooltipBase
    {
        UIDef_CustomTooltipData customTooltipData;

        /// <summary>
        /// Creates a new instance of the <see cref="UIDef_CustomTooltip"/> definition.
        /// </summary>

        public UIDef_CustomTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }

        /// <summary>
        /// Tries to parse the given data object as a <see cref="UIDef_CustomTooltipData"/> object.
        /// </summary>

        protected override bool ParseData(object data = null)
        {
            // Returning false for any other type, including null, leaves customTooltipData unset,
            // so header and content creation depend on this succeeding.
            if (data is UIDef_CustomTooltipData customTooltipData)
            {
                this.customTooltipData = customTooltipData;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets called before UI creation.
        /// </summary>

        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);
            // Drops sub-definitions left over from a previous showing, so the spawn loop in
            // CreateTooltipContent does not add duplicates on top of old ones.
            ReturnAllSubdefinitions();
        }

        /// <summary>
        /// Creates the tooltip header.
        /// </summary>

        protected override void CreateTooltipHeader(object data = null)
        {
            // With an icon, the "header_tooltip" variant is used so SetIcon has a slot; without
            // one, the plain header needs no sprite.
            if (customTooltipData.titleIcon != null)
            {
                AddLocalizedHeader("header_tooltip", customTooltipData.titleLocaHash).SetIcon(customTooltipData.titleIcon);
            }
            else
            {
                AddLocalizedHeader(customTooltipData.titleLocaHash);
            }
        }

        /// <summary>
        /// Creates the tooltip content.
        /// </summary>

        protected override void CreateTooltipContent(object data = null)
        {
            // A null entry list also skips the sub-definitions below, so extra panels only appear
            // when entries is non-null.
            if (customTooltipData.entries == null)
            {
                return;
            }

            for (int i = 0, count = customTooltipData.entries.Count; i < count; i++)
            {
                UITooltipEntryData entryData = customTooltipData.entries[i];
                AddTooltipEntry(entryData);
            }

            // Each key is the definition type to spawn and its value the data passed to it; every
            // type can appear only once, being a dictionary key.
            if (customTooltipData.subDefinitionsToSpawn != null && customTooltipData.subDefinitionsToSpawn.Count > 0)
            {
                foreach (KeyValuePair<Type, object> entry in customTooltipData.subDefinitionsToSpawn)
                {
                    SpawnSubDefinition(currentContainer, entry.Key, entry.Value);
                }
            }
        }

        /// <summary>
        /// Disposes this object properly.
        /// </summary>

        public override void OnDispose()
        {
            base.OnDispose();
            // Returns spawned sub-definitions on disposal as well, so none outlive this tooltip.
            ReturnAllSubdefinitions();
        }
    }
}
