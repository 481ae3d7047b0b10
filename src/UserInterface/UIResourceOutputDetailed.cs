/*
 * Extends the resource output with a per-zone limit slider and a tinted header. Setup either
 * refreshes the numbers for the same resource and zone through UpdateStats, or runs the full base
 * setup for a new pair. Both paths end in UpdateResourceLimitOutput, which reads its values from
 * the zone inventory and trade-route services.
 */
using Data;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Modsettings.Roads;
using Service.Asset;
using Service.TradeRoute;
using Service.UI;
using Service.ZoneInventory;
using UnityEngine;

namespace UserInterface
{
    public class UIResourceOutputDetailed : UIResourceOutput
    {
        [InjectService] private ITradeRouteService tradeRouteService;
        [InjectService] private IZoneInventoryService zoneInventoryService;
        
        [SerializeField] private UISlider resourceLimitSlider;

        [Space]
        [SerializeField] private GMImageComponent headerBackground;

        public IngameResource IngameResource => ingameResource;

    
    
        private IngameResource ingameResource;
        private int zoneID;

        public void Setup(IngameResource ingameResource, int amount, int maxAmount, int zoneID)
        {
            // Same resource in the same zone again: only numbers and the limit are refreshed; the
            // zone ID and icon are kept.
            if (ingameResource.resourceID == ResourceID && zoneID == this.zoneID)
            {
                UpdateStats(amount, maxAmount);
                return;
            }
            
            this.ingameResource = ingameResource;
            this.zoneID = zoneID;

            Setup(new Data.ResourceAmount(ingameResource.resourceID, amount), true, maxAmount);
            SetIcon(assetService.GetSprite(ingameResource.resourceID));
            // Sets the label again after the base Setup, replacing its formatted amount with the
            // default formatting.
            SetLabel(ingameUIService.FormatNumberToString(amount));
            
            UpdateResourceLimitOutput();
            SetBackgroundByCategory();
        }

        /// <summary>
        /// The explicit SetCapacity replaces the fill that SetResourceAmount computed from the
        /// stored maxCapacity with one based on the new maxAmount. Example: 30 of 120 gives 0.25,
        /// while maxAmount 0 gives a full bar for 30 and an empty one for 0.
        /// </summary>
        private void UpdateStats(int amount, int maxAmount)
        {
            SetResourceAmount(amount);
            if (maxAmount > 0)
            {
                SetCapacity((float)amount / maxAmount);
            } else if (amount > 0)
            {
                SetCapacity(1.0f);
            }
            else
            {
                SetCapacity(0.0f);
            }

            UpdateResourceLimitOutput();
        }

        /// <summary>
        /// The slider runs from 0 to the zone's limit for the resource and starts at the
        /// trade-route limit; it is locked for settlers and corpses.
        /// </summary>
        private void UpdateResourceLimitOutput()
        {
            int maxLimitForResource = zoneInventoryService.GetLimitForResource(zoneID, ingameResource.resourceID);
            resourceLimitSlider.SetInitialValue(tradeRouteService.GetResourceLimitForZone(zoneID, ingameResource.resourceID), 0,
                maxLimitForResource);
            resourceLimitSlider.SetInteractable(!ModIndexAccess.IsSettler(ResourceID) && !ModIndexAccess.IsCorpse(ResourceID));
        }

        /// <summary>
        /// The header gets the category color at alpha 0.9, after the base has tinted the main
        /// background at 0.6.
        /// </summary>
        protected override UnityEngine.Color SetBackgroundByCategory()
        {
            var color = base.SetBackgroundByCategory();
            color.a = 0.9f;
            headerBackground.color = color;
            return color;
        }
    }
}
