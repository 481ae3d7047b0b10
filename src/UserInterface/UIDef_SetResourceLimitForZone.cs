using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.TradeRoute;
using Service.ZoneInventory;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Window that sets how much of a resource a zone keeps back from its trade routes: a slider
    /// from nothing up to the zone's storage limit for the resource. Settler and corpse limits
    /// are shown but cannot be changed.
    /// </summary>
    public class UIDef_SetResourceLimitForZone : UIDefinitionEZ2
    {
        [InjectService] private IAssetService assetService;
        [InjectService] private ITradeRouteService tradeRouteService;
        [InjectService] private IZoneInventoryService zoneInventoryService;

        private UIDef_SetResourceLimitForZoneData limitData;

        public UIDef_SetResourceLimitForZone(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_SetResourceLimitForZoneData setLimitData)
            {
                limitData = setLimitData;

                IngameResource resource = assetService.GetResourceByRandomID(setLimitData.resourceID);
                AddLocalizedHeader(resource.ui.nameLocaHash);

                int maxLimit = zoneInventoryService.GetLimitForResource(setLimitData.zoneID, setLimitData.resourceID);
                tradeRouteService.GetResourceLimitObservableForZone(setLimitData.zoneID).Value.TryGetValue(setLimitData.resourceID, out int currentLimit);

                AddContent("content_footer");
                GMSlider slider = AddSlider(Mathf.Min(currentLimit, maxLimit), 0, maxLimit, true, OnLimitChanged);
                if (slider != null)
                {
                    slider.Interactable = !ModIndexAccess.IsSettler(setLimitData.resourceID) && !ModIndexAccess.IsCorpse(setLimitData.resourceID);
                }
                EndContent();
            }
        }

        private void OnLimitChanged(float newLimit)
        {
            var zoneLimits = tradeRouteService.GetResourceLimitObservableForZone(limitData.zoneID);
            zoneLimits.Value[limitData.resourceID] = Mathf.RoundToInt(newLimit);
            // Writing through Value does not notify the observers of the dictionary.
            zoneLimits.MarkDirty();
        }
    }
}
