/*
 * Adds a private EZInterWorld field to the trade route unit info element.
 */
using Components;

namespace UserInterface
{
    public partial class UITradeRouteUnitInfo
    {
        private EZInterWorld interWorld;
    }
}
