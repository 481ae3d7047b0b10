/*
 * A toggle tab for one zone. Setup takes the tab's icon, icon colour, name and active-indicator
 * colour from the zone's metadata.
 */
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Zone;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIZoneTab : UIToggle
    {
        [InjectService]
        private IZoneService zoneService;

        [InjectService]
        private IAssetService assetService;

        [UnityEngine.SerializeField]
        private GMImageComponent activeIndicatorImage;

        public void Setup(int zoneID)
        {
            var zoneMeta = zoneService.GetZoneMetaData(zoneID);
            SetIcon(assetService.GetZoneIcon(zoneMeta.IconID));
            IconVisualElement.SetDefaultColor(zoneMeta.Color);
            SetLabel(zoneMeta.ZoneName);
            // The secondary colour marks the active indicator, while the primary colour is used
            // for the icon.
            activeIndicatorImage.color = zoneMeta.SecondaryColor;
        }
    }
}
