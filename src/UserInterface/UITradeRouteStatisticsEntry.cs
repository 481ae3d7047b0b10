/*
 * Fills one row of a trade route resource statistics list. It shows the resource icon, the
 * formatted amount change, the trade route name, and how long ago the change happened. The elapsed
 * time is the current total game seconds minus the stored timestamp.
 */
using Service.Asset;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using static Service.Statistics.IStatisticsService;
using static UserInterface.UIData.UIIcons;
using UnityEngine;
using UnityEngine.EventSystems;
using Service.GameTime;
using Service.IngameUI;

namespace UserInterface
{
    public class UITradeRouteStatisticsEntry : GMSelectableStyled
    {
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private IIngameUIService ingameUIService;
        [InjectService]
        private IGameTimeService gameTimeService;



        [SerializeField]
        private UITextComponent tradeRouteNameOutput;
        [SerializeField]
        private UITextComponent timestampOutput;

        public UITradeRouteStatisticsEntry()
        {
            var core = Framework.Core.GetInstance();
            // The services are injected only when a core instance exists at construction time.
            core?.InjectServicesFor(this);
        }
        
        public void Setup(int resourceID, TradeRouteResourceStatisticsData data)
        {
            // get icon
            Sprite sprite = assetService.GetSprite(resourceID);

            SetIcon(sprite);
            SetLabel(ingameUIService.FormatNumberToString(data.amountChange, true, false));

            tradeRouteNameOutput.SetText(data.tradeRouteName);

            // For example, a total of 600 game seconds and a timestamp of 480 give 120 seconds
            // ago.
            float secondsAgo = gameTimeService.GetTotalSeconds() - data.timestamp;


            timestampOutput.SetText(ingameUIService.FormatSecondsToMinWithSuffix(secondsAgo));
        }

    }
}
