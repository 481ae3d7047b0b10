/*
 * Toggle for one road type: Setup stores the type, loads its icon from identifierHash and attaches
 * a road tooltip keyed by the type's roadType value.
 */
using Data;
using Framework;
using Framework.Services;
using Modsettings.Roads;
using Service.Asset;
using Service.TradeRoute;

namespace UserInterface
{
    public class UIRoadToggle : UIToggle
    {
        [InjectService] private IAssetService assetService;
        private RoadType roadType;

        public RoadType RoadType => roadType;
        /// <summary>
        /// Services are injected only if a Core instance exists at construction.
        /// </summary>
        public UIRoadToggle()
        {
            if (Core.GetInstance() != null)
            {
                Core.GetInstance().InjectServicesFor(this, true);
            }
        }
    
        public void Setup(RoadType roadType)
        {
            this.roadType = roadType;

            var icon = assetService.GetSprite(roadType.identifierHash);
            SetIcon(icon);

            SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_RoadTooltip),
                new UIDef_RoadTooltipData()
                {
                    roadID = roadType.roadType
                })
            );
        }

    }
}
