using System.Collections.Generic;
using Framework.Services;
using Generator;
using Service.Data;

namespace Service.TradeRoute
{
    /// <summary>
    /// The player's trade routes, their warnings and the resource limits per zone that the
    /// routes keep to.
    /// </summary>
    [EZService]
    public interface ITradeRouteService : IService
    {
        ObservableData<List<int>> GetTradeRoutes();
        TradeRouteData GetTradeRouteData(int id);
        /// <summary>
        /// Stores the route, under a new ID when it has none yet, and returns the stored route.
        /// </summary>
        TradeRouteData SaveTradeRoute(TradeRouteData tradeRoute);
        bool DeleteTradeRoute(TradeRouteData tradeRoute);
        bool IsTradeRouteValid(TradeRouteData tradeRoute);
        void UpdateWarningsForTradeRoute(TradeRouteData tradeRoute);
        /// <summary>
        /// Checks again every route that has a waypoint in this zone.
        /// </summary>
        void ValidateAllTradeRoutesWithZone(int zoneID);
        ObservableData<int> GetTradeRouteWithErrorsCountObservable();

        void InitZoneResourceLimits();
        int GetResourceLimitForZone(int zoneID, int resourceID);
        ObservableDictionary<int, int> GetResourceLimitObservableForZone(int zoneID);
    }
}
