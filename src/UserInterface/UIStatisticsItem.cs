/*
 * Fills one toggleable statistics row for a resource in a zone. It shows the name, current stock
 * against its limit with a trend arrow, totals produced and consumed, the stored amount and the
 * RPM value. All of these are read from the zone inventory service when Setup is called. Nothing
 * refreshes afterwards, so callers repeat Setup to update the row.
 */
using Data;
using Framework.Services;
using Service.Asset;
using Service.IngameUI;
using Service.Localization;
using Service.ZoneInventory;
using UnityEngine;

namespace UserInterface
{
    public class UIStatisticsItem : UIToggle
    {
        [SerializeField] private UIResourceOutput resourceOutput;
        [SerializeField] private UITextComponent totalProduced;
        [SerializeField] private UITextComponent totalConsumed;
        [SerializeField] private UITextComponent rpmOutput;
        [SerializeField] private UITextComponent storedOutput;

        [InjectService] private IZoneInventoryService zoneInventoryService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private ILocalizationService localizationService;

        public void Setup(int zoneID, int resourceID)
        {
            // Resource amounts
            int amount = zoneInventoryService.GetResourceAmount(zoneID, resourceID);
            int limit = zoneInventoryService.GetLimitForResource(zoneID, resourceID);

            float rpm = zoneInventoryService.GetRPM(zoneID, resourceID);

            UIResourceOutput.TrendType trendType = UIResourceOutput.TrendType.HideTrend;
            // A dead band of ±0.1 keeps small rates from showing a trend: 0.05 hides the arrow,
            // 0.1 shows Up and -0.25 shows Down.
            if (rpm >= 0.1f)
                trendType = UIResourceOutput.TrendType.Up;
            else if (rpm <= -0.1f)
                trendType = UIResourceOutput.TrendType.Down;

            IngameResource ingameResource = assetService.GetResourceByRandomID(resourceID);

            SetLabel(localizationService.GetLocalization(ingameResource.ui.nameLocaHash));
            // The stock display receives the zone limit and the trend chosen above; the rate
            // itself is printed separately below.
            resourceOutput.Setup(new ResourceAmount(resourceID, amount), true, limit, trendType);

            // Statistics
            totalProduced.SetText(ingameUIService.FormatNumberToString(zoneInventoryService.GetProduction(zoneID, resourceID)));
            totalConsumed.SetText(ingameUIService.FormatNumberToString(zoneInventoryService.GetConsumption(zoneID, resourceID)));

            storedOutput.SetText(ingameUIService.FormatNumberToString(zoneInventoryService.GetResourceAmount(zoneID, resourceID)));

            // RPM
            rpmOutput.SetText(ingameUIService.FormatRPMToString(rpm));
        }
    }
}
