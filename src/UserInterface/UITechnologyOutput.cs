/*
 * Shows a technology as an icon with a tooltip; both come from the caller in Setup, and
 * GetTooltipData returns null until Setup has run.
 */
using GentlyUI.UIElements;
using UnityEngine;
using GentlyUI.ModularUI;
using Framework.Services;
using Service.Technology;
using UnityEngine.UI;
using Service.Localization;
using Data;
using UnityEngine.Events;
using Service.UI;
using Service.SelectEntity;

namespace UserInterface
{
    public class UITechnologyOutput : GMSelectableStyled, ITooltip
    {
        private TooltipData tooltipData;

        public TooltipData GetTooltipData()
        {
            return tooltipData;
        }

        public void Setup(Sprite icon, TooltipData tooltipData)
        {
            this.tooltipData = tooltipData;
            SetIcon(icon);
        }
    }
}
