using Service.TradeRoute;

namespace UserInterface
{
    /// <summary>
    /// Data of the preview of one trade route on a minimap.
    /// </summary>
    public class UIDef_Minimap_TradeRoutePreviewData
    {
        public TradeRouteData tradeRoute;
    }
}
