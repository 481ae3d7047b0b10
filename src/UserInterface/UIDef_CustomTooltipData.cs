/*
 * Input for UIDef_CustomTooltip: title hash, optional header icon, tooltip entries, and
 * sub-definitions to spawn keyed by type.
 */
using GentlyUI.ModularUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_CustomTooltipData : UITooltipDataBase
    {
        public int titleLocaHash;

        public Sprite titleIcon;

        public List<UITooltipEntryData> entries;

        public Dictionary<Type, object> subDefinitionsToSpawn;
    }
}
