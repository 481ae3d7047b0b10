/*
 * A view that only reports its view type, TradeRouteWindow.
 */
using GentlyUI;

namespace UserInterface
{
    public class UIView_TradeRouteWindow : UIView
    {
        public override string ViewType => "TradeRouteWindow";
    }
}
