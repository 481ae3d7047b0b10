using Service.TradeRoute;

namespace UserInterface
{
    /// <summary>
    /// Data of the prompt that confirms removing a trade route.
    /// </summary>
    public class UIDef_TradeRouteRemoveData
    {
        public TradeRouteData tradeRouteData;
    }
}
