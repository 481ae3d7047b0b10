/*
 * Declares the statistics service and its data. Per zone, it covers daily resource counters
 * (produced, removed, consumed, stored), the time span of each zone state within the period, a
 * history of past periods, and a per-resource log of trade-route changes. Each array in
 * StatisticsData has one entry per zone, indexed by zone id.
 */
using Generator;
using Service.ZoneState;
using Service.Statistics;
using System.Collections.Generic;
using Service.TradeRoute;

namespace Service.Statistics {
    [EZService]
    public interface IStatisticsService : Framework.Services.IService {
        public void WriteToCurrentDailyStatisticsForZone(int zoneID, int resourceID, int produced, int removed, int consumed);
        public void AddToTradeRouteHistoryForZone(int zoneID, Dictionary<int, int> amounts, TradeRouteData tradeRouteData);
        public void StartZoneStateForCurrentDailyDayOfZone(int zoneID, ZoneState.ZoneState zoneState);
        public void EndZoneStateForCurrentDailyDayOfZone(int zoneID, ZoneState.ZoneState zoneState);
        public void Tick();
        public void InitStatistics();
        public IReadOnlyList<TradeRouteResourceStatisticsData> GetResourceTradeRouteHistoryForZone(int zoneID, int resourceID);
        public IReadOnlyList<DailyStatisticsData> GetDailyStatisticsHistoryForZone(int zoneID);
        public DailyStatisticsData GetCurrentDailyStatisticsForZone(int zoneID);
        public struct ResourceStatisticsData {
            public int produced;
            public int removed;
            public int consumed;
            /// <summary>
            /// Filled only when a period closes, from the inventory amount at that moment.
            /// </summary>
            public int stored;
        }
        public struct DailyStatisticsData {
            public Dictionary<int, ResourceStatisticsData> resourceStats;
            /// <summary>
            /// Maps each state to (start, end) in normalized daytime; an end of 0 marks a state
            /// that is still open.
            /// </summary>
            public Dictionary<ZoneState.ZoneState, UnityEngine.Vector2> activeZoneStates;
        }
        /// <summary>
        /// Passed with inventory removals; the settler service passes Consumed. DontWrite is the
        /// zero value.
        /// </summary>
        public enum StatisticsRemoveType {
            Removed = 1,
            Consumed = 2,
            DontWrite = 0
        }

        public struct TradeRouteResourceStatisticsData {
            public int amountChange;
            /// <summary>
            /// Game time in total seconds when the change was recorded.
            /// </summary>
            public float timestamp;
            public string tradeRouteName;
            public int tradeRouteID;
        }
        [EZServiceData]
        public class StatisticsData {
            /// <summary>
            /// Year value last seen by Tick; a different value closes the current period.
            /// </summary>
            public int currentYear;
            public DailyStatisticsData[] currentDailysStatistics;
            public List<DailyStatisticsData>[] dailyStatisticsHistory;
            public Dictionary<int, List<TradeRouteResourceStatisticsData>>[] tradeRouteHistory;
        }
    }
}
