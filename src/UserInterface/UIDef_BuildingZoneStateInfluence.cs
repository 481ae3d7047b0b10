/*
 * Shows how drought and rain change a building's production, using factors from a
 * ZoneStateInfluenceComponent where 1 is neutral. The headline and the two entries are created the
 * first time they are needed. After that they are reused, shown and hidden. Each entry's icon is
 * tinted with the positive color when its factor is above 1 and with the negative color otherwise.
 * GetText turns a factor into a localized line for an increase, a decrease or a failure.
 */
using Components;
using GentlyUI.ModularUI;
using Service.Asset;
using Service.UI;
using Service.UIData;
using Service.IngameUI;
using Service.ZoneState;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_BuildingZoneStateInfluence : UIDefinitionEZ2
    {
        [Framework.Services.InjectService]
        private IUIDataService uiDataService;
        [Framework.Services.InjectService]
        private IIngameUIService ingameUIService;
        [Framework.Services.InjectService]
        private IAssetService assetService;
        
        private UIHeadline headline;
        private UITooltipEntry droughtInfluenceOutput;
        private UITooltipEntry rainInfluenceOutput;

        public UIDef_BuildingZoneStateInfluence(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if(data is ZoneStateInfluenceComponent zoneStateInfluenceComponent)
            {
                Update(zoneStateInfluenceComponent);
            }
        }

        public void Update(ZoneStateInfluenceComponent zoneStateInfluenceComponent)
        {
            // Only a factor of exactly 1 counts as no influence; both boosts above 1 and
            // reductions below 1 are displayed.
            bool hasDroughtInfluence = zoneStateInfluenceComponent.productionDroughtInfluence != 1f;
            bool hasRainInfluence = zoneStateInfluenceComponent.productionRainInfluence != 1f;
            
            if (hasDroughtInfluence  || hasRainInfluence)
            {
                if (headline != null)
                {
                    headline.gameObject.SetActive(true);
                }
                else
                {
                    headline = AddHeadline("tooltipHeadline", -797658228);
                }
            }
            else
            {
                if (headline != null)
                {
                    headline.gameObject.SetActive(false);
                }
            }

            if (hasDroughtInfluence)
            {
                // The drought icon comes from the UI data for the Drought zone state, resolved to
                // a sprite through its icon hash.
                Sprite icon = assetService.GetSprite(uiDataService.GetUIDataForEnum(ZoneState.Drought).iconHash);
                string text = GetText(zoneStateInfluenceComponent.productionDroughtInfluence);

                // The positive tint applies only above 1, so factors between 0 and 1, and factors
                // at or below 0, get the negative color.
                OutputBuff(ref droughtInfluenceOutput, icon, text, zoneStateInfluenceComponent.productionDroughtInfluence > 1);
            }
            else
            {
                HideBuff(droughtInfluenceOutput);
            }
            
            if (hasRainInfluence)
            {
                Sprite icon = null;

                // A rain factor below 1 uses the no-rain icon, while one above 1 uses the icon of
                // the Raining zone state.
                if (zoneStateInfluenceComponent.productionRainInfluence < 1f)
                {
                    icon = UIData.UIIcons.GetIconSprite(UIHelper.UIIconNames.noRain);
                }
                else
                {
	                icon = assetService.GetSprite(uiDataService.GetUIDataForEnum(ZoneState.Raining).iconHash);
                }

                string text = GetText(zoneStateInfluenceComponent.productionRainInfluence);

                OutputBuff(ref rainInfluenceOutput, icon, text, zoneStateInfluenceComponent.productionRainInfluence > 1);
            }
            else
            {
                HideBuff(rainInfluenceOutput);
            }
        }
        
        /// <summary>
        /// The entry is created on first use through the ref field, or else set up again and
        /// reactivated. In both cases the icon color is overwritten afterwards, so the tint always
        /// matches the latest call.
        /// </summary>
        private void OutputBuff(ref UITooltipEntry tooltipEntry, Sprite icon, string text, bool positive)
        {
            if (tooltipEntry != null)
            {
                tooltipEntry.Setup(text, icon, false, TMPro.TextAlignmentOptions.MidlineLeft);
                tooltipEntry.gameObject.SetActive(true);
            }
            else
            {
                tooltipEntry = AddTooltipEntry(text,icon,false,TMPro.TextAlignmentOptions.MidlineLeft);
            }

            // Colors are looked up in the UI settings by the string form of the color name enum
            // value.
            tooltipEntry.IconOutput.color = positive ? GentlyUI.UIManager.UISettings.GetColor(Data.Colors.ColorName.positive.ToString()) : GentlyUI.UIManager.UISettings.GetColor(Data.Colors.ColorName.negative.ToString());
        }
        
        private void HideBuff(UITooltipEntry tooltipEntry)
        {
            if (tooltipEntry != null)
            {
                tooltipEntry.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Worked values: 1.25 gives the increase label followed by the formatted 0.25. 0.8 gives
        /// the decrease label followed by the formatted -0.2. 0 or anything below gives the failure
        /// text alone, with no percentage. Update never passes exactly 1.
        /// </summary>
        private string GetText(float value)
        {
            if (value > 1)
            {
                //Increase
                return localizationService.GetLocalization(966323797) + ": " + ingameUIService.FormatNormalizedBuffValueToPercentage(value - 1);
            }
            else if (value <= 0)
            {
                //Fail
				return localizationService.GetLocalization(1093274561);
            }
            else
            {
                // decrease
				return localizationService.GetLocalization(114625225) + ": " + ingameUIService.FormatNormalizedBuffValueToPercentage(value - 1);
			}
        }

    }
}
