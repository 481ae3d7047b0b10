/*
 * Carries a zone id and an initial float value as tooltip data, extending UITooltipDataBase.
 */
using Data;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.IngameUI;
using Service.Localization;
using Service.Zone;
using Service.Technology;
using Service.UIData;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_HappinessTooltipData : UITooltipDataBase
    {
        public int zoneID;
        public float initialNormalizedValue;
    }
}
