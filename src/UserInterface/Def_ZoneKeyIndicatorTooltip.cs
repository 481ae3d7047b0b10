/*
 * Tooltip for a zone key indicator: a header with a localized title and icon, a centered
 * percentage built from a normalized value, and a localized description entry. The elements are
 * made once from the parsed data. OnUpdateTooltip reuses them, rewriting texts and icon and
 * refreshing the appended sub-definitions.
 */
using GentlyUI.UIElements;
using Service.IngameUI;
using SharedData;
using TMPro;
using UnityEngine;

#nullable enable
namespace UserInterface
{
    public class UIDef_ZoneKeyIndicatorTooltipData : UITooltipDataBase
    {
        /// <summary>The icon to use in the header.</summary>
        public Sprite titleIcon;
        /// <summary>The title to output.</summary>
        public int titleLoca;
        /// <summary>The description string.</summary>
        public int descriptionLoca;
        /// <summary>The inital indicator value.</summary>
        public float initialNormalizedValue;
    }



    public class UIDef_ZoneKeyIndicatorTooltip : UIDef_TooltipBase
    {
        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [Framework.Services.InjectService] private IIngameUIService ingameUIService;


        private UIDef_ZoneKeyIndicatorTooltipData keyIndicatorsData;
        private GMTextComponent valueOutput;
        private UIHeader header;
        private UITooltipEntry description;


        public UIDef_ZoneKeyIndicatorTooltip(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) : base(container, data) { }


        /// <summary>
        /// Relies on keyIndicatorsData already being set, since the base CreateUI parses the data
        /// before building the header and content.
        /// </summary>
        protected override void CreateTooltipContent(object data = null)
        {
            valueOutput = AddText(ingameUIService.FormatNormalizedValueToPercentage(keyIndicatorsData.initialNormalizedValue), TextAlignmentOptions.Center);

            description = AddTooltipEntry(new UITooltipEntryDataLocalized()
            {
                text = keyIndicatorsData.descriptionLoca,
                icon = null,
                addBorderBelow = false
            });
        }


        protected override void CreateTooltipHeader(object data = null)
        {
            header = AddLocalizedHeader("header_tooltip", keyIndicatorsData.titleLoca);
            header.SetIcon(keyIndicatorsData.titleIcon);
        }


        /// <summary>
        /// Data of another type changes nothing, not even the appended sub-definitions.
        /// </summary>
        public override void OnUpdateTooltip(object data)
        {
            if (ParseData(data))
            {
                header.SetLocalizedTitle(keyIndicatorsData.titleLoca);
                header.SetIcon(keyIndicatorsData.titleIcon);
                // The description entry is set up again with no icon and midline-left alignment.
                description.Setup(keyIndicatorsData.descriptionLoca, null, false, TextAlignmentOptions.MidlineLeft);
                UpdateValue(keyIndicatorsData.initialNormalizedValue);
                UpdatedAppendedSubDefinitions(data);
            }
        }


        /// <summary>
        /// Accepts only UIDef_ZoneKeyIndicatorTooltipData; header, content and updates all read the
        /// stored reference.
        /// </summary>
        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_ZoneKeyIndicatorTooltipData kdata)
            {
                keyIndicatorsData = kdata;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Formats the normalized value the same way as at creation.
        /// </summary>
        private void UpdateValue(float value)
        {
            valueOutput.SetText(ingameUIService.FormatNormalizedValueToPercentage(value));
        }
    }
}
