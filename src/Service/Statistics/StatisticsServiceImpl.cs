/*
 * Collects per-zone statistics: resource counters for the current period, the daytime span of each
 * zone state, and a capped trade-route log per resource. Tick closes the period when the game time
 * service reports a different year. It stamps stored amounts, closes open states at 1, appends the
 * record to a history of at most 11 entries, and starts a new record. InitStatistics must run
 * before the write methods, since they index the arrays it creates.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Framework.Services;
using global::Data;
using Service.Statistics;
using Service.Timer;
using Service.Data;
using Service.GameTime;
using Service.TradeRoute;
using Service.Zone;
using Service.ZoneInventory;
using Service.ZoneState;

namespace Service.Statistics
{
    public class StatisticsServiceImpl : IStatisticsService
    {
        [InjectService]
        private IDataService dataService;
        [InjectService]
        private IGameTimeService gameTimeService;
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IZoneInventoryService zoneInventoryService;

        private IStatisticsService.StatisticsData serviceData;

        /// <summary>
        /// Per zone and resource, the log keeps the newest 20 entries; adding a 21st drops the
        /// oldest.
        /// </summary>
        private const int MAX_TRADEROUTE_HISTORY_ENTIRES_PER_RESOURCE = 20;
        public const int MAX_DAILY_HISTORY_ENTRIES = 11;

        /// <summary>
        /// Adds one log entry per resource in amounts, each stamped with the route's id and name
        /// and the current total game seconds. An empty dictionary returns at once.
        /// </summary>
        public void AddToTradeRouteHistoryForZone(int zoneID, Dictionary<int, int> amounts, TradeRouteData tradeRouteData)
        {
            if (amounts.Count == 0)
            {
                return;
            }

            var zonesTradeRouteHistory = serviceData.tradeRouteHistory[zoneID];

            foreach (var amount in amounts)
            {
                IStatisticsService.TradeRouteResourceStatisticsData data = new()
                {
                    amountChange = amount.Value,
                    tradeRouteID = tradeRouteData._id,
                    tradeRouteName = tradeRouteData.name,
                    timestamp = gameTimeService.GetTotalSeconds(),
                };

                if (zonesTradeRouteHistory.TryGetValue(amount.Key, out var tradeRouteStatisticsList))
                {
                    tradeRouteStatisticsList.Add(data);

                    if (tradeRouteStatisticsList.Count > MAX_TRADEROUTE_HISTORY_ENTIRES_PER_RESOURCE)
                    {
                        tradeRouteStatisticsList.RemoveAt(0);
                    }
                }
                else
                {
                    zonesTradeRouteHistory.Add(amount.Key, new List<IStatisticsService.TradeRouteResourceStatisticsData>() { data });
                }
            }
        }

        /// <summary>
        /// Adds to the zone's current record. removed and consumed are stored as absolute values,
        /// so -3 and 3 both add 3, while produced keeps its sign.
        /// </summary>
        public void WriteToCurrentDailyStatisticsForZone(int zoneID, int resourceID, int produced, int removed, int consumed)
        {
            var resourceStats = serviceData.currentDailysStatistics[zoneID].resourceStats;

            if (resourceStats.TryGetValue(resourceID, out var resourceStatisticsData))
            {
                resourceStatisticsData.produced += produced;
                resourceStatisticsData.removed += Mathf.Abs(removed);
                resourceStatisticsData.consumed += Mathf.Abs(consumed);

                // The struct from TryGetValue is a copy, so the updated value has to be written
                // back.
                resourceStats[resourceID] = resourceStatisticsData;
            }
            else
            {
                resourceStats.Add(resourceID, new()
                {
                    produced = produced,
                    removed = Mathf.Abs(removed),
                    consumed = Mathf.Abs(consumed),
                });
            }
        }

        /// <summary>
        /// Opens a state with start at the current normalized daytime and end 0. If the state
        /// already has an entry in this period, even a closed one, nothing changes, so the first
        /// span is kept.
        /// </summary>
        public void StartZoneStateForCurrentDailyDayOfZone(int zoneID, ZoneState.ZoneState zoneState)
        {
            if (!serviceData.currentDailysStatistics[zoneID].activeZoneStates.ContainsKey(zoneState))
            {
                serviceData.currentDailysStatistics[zoneID].activeZoneStates.Add(zoneState, new Vector2(gameTimeService.GetNormalizedDaytime(), 0));
            }
        }

        /// <summary>
        /// Closes the state only while it is open (end 0), setting its end to the current
        /// normalized daytime.
        /// </summary>
        public void EndZoneStateForCurrentDailyDayOfZone(int zoneID, ZoneState.ZoneState zoneState)
        {
            if (serviceData.currentDailysStatistics[zoneID].activeZoneStates.TryGetValue(zoneState, out var timestamps)
                && timestamps.y == 0)
            {
                serviceData.currentDailysStatistics[zoneID].activeZoneStates[zoneState] = new(timestamps.x, gameTimeService.GetNormalizedDaytime());
            }
        }

        /// <summary>
        /// Returns the live list, or null when the zone has no trade-route entries for that
        /// resource.
        /// </summary>
        public IReadOnlyList<IStatisticsService.TradeRouteResourceStatisticsData> GetResourceTradeRouteHistoryForZone(int zoneID, int resourceID)
        {
            if (serviceData.tradeRouteHistory[zoneID].TryGetValue(resourceID, out var resourceTradeRouteHistoryData))
            {
                return resourceTradeRouteHistoryData;
            }
            return null;
        }

        /// <summary>
        /// Returns the live history list, oldest first, since new entries are appended and the
        /// oldest is removed from index 0.
        /// </summary>
        public IReadOnlyList<IStatisticsService.DailyStatisticsData> GetDailyStatisticsHistoryForZone(int zoneID)
        {
            return serviceData.dailyStatisticsHistory[zoneID];
        }

        /// <summary>
        /// DailyStatisticsData is a struct, so this is a copy, but its dictionaries are the same
        /// objects as the stored record's.
        /// </summary>
        public IStatisticsService.DailyStatisticsData GetCurrentDailyStatisticsForZone(int zoneID)
        {
            return serviceData.currentDailysStatistics[zoneID];
        }

        public void Tick()
        {
            var currentYear = gameTimeService.GetCurrentYear();
            if (currentYear != serviceData.currentYear)
            {
                //new day detected of local time
                serviceData.currentYear = currentYear;

                // Each record read here is a struct copy. New dictionaries are built for the copy
                // that goes into history, and the stored record is replaced at the end.
                for (int z = 0, zCount = serviceData.currentDailysStatistics.Length; z < zCount; z++)
                {
                    //copy current state before writing to history

                    var zonesCurrentStatistics = serviceData.currentDailysStatistics[z];

                    //update stored amount
                    var newResourceStats = new Dictionary<int, IStatisticsService.ResourceStatisticsData>();
                    foreach (var resourceStats in zonesCurrentStatistics.resourceStats)
                    {
                        var resourceData = resourceStats.Value;
                        // Only resources with an entry in this period get a stored amount.
                        resourceData.stored = zoneInventoryService.GetResourceAmount(z, resourceStats.Key);
                        newResourceStats.Add(resourceStats.Key, resourceData);
                    }
                    zonesCurrentStatistics.resourceStats = newResourceStats;

                    var newActiveZoneStates = new Dictionary<ZoneState.ZoneState, Vector2>();
                    foreach (var zoneStateData in zonesCurrentStatistics.activeZoneStates)
                    {
                        // States still open at day end are closed at 1, the end of the day; states
                        // that already ended are kept with their end time.
                        if (zoneStateData.Value.y == 0)
                        {
                            newActiveZoneStates.Add(zoneStateData.Key, new(zoneStateData.Value.x, 1));
                        }
                        else
                        {
                            newActiveZoneStates.Add(zoneStateData.Key, zoneStateData.Value);
                        }
                    }

                    zonesCurrentStatistics.activeZoneStates = newActiveZoneStates;


                    var zonesDailyStatisticsHistory = serviceData.dailyStatisticsHistory[z];
                    //add current daily statistics to history
                    zonesDailyStatisticsHistory.Add(zonesCurrentStatistics);

                    //remove oldest day
                    if (zonesDailyStatisticsHistory.Count > MAX_DAILY_HISTORY_ENTRIES)
                    {
                        zonesDailyStatisticsHistory.RemoveAt(0);
                    }

                    //reset resource produced/removed/consumed
                    var resetCurrentDaily2StatisticsData = new IStatisticsService.DailyStatisticsData();
                    resetCurrentDaily2StatisticsData.resourceStats = new();
                    // The new record keeps the same resource keys with every counter at 0, so
                    // resources seen this period still appear in the next one.
                    foreach (var key in zonesCurrentStatistics.resourceStats.Keys)
                    {
                        resetCurrentDaily2StatisticsData.resourceStats.Add(key, new());
                    }

                    resetCurrentDaily2StatisticsData.activeZoneStates = new();
                    // Only states whose end is 1 or more carry over, reopened with start 0 and end
                    // 0, that is, from the start of the period and still open.
                    foreach (var activeZoneStates in zonesCurrentStatistics.activeZoneStates)
                    {
                        //if end of day
                        if (activeZoneStates.Value.y >= 1)
                        {
                            //add not ended that change over day as new entry
                            resetCurrentDaily2StatisticsData.activeZoneStates.Add(activeZoneStates.Key, new());
                        }
                    }

                    //save cleared current statistics
                    serviceData.currentDailysStatistics[z] = resetCurrentDaily2StatisticsData;
                }
            }
        }

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Sizes all three arrays by the zone count and gives each zone empty collections,
        /// discarding earlier statistics. Setting currentYear here keeps the next Tick from closing
        /// a period right away.
        /// </summary>
        public void InitStatistics()
        {
            var zoneCount = zoneService.GetZoneCount();

            serviceData.currentYear = gameTimeService.GetCurrentYear();

            serviceData.currentDailysStatistics = new IStatisticsService.DailyStatisticsData[zoneCount];

            serviceData.dailyStatisticsHistory = new List<IStatisticsService.DailyStatisticsData>[zoneCount];
            serviceData.tradeRouteHistory = new Dictionary<int, List<IStatisticsService.TradeRouteResourceStatisticsData>>[zoneCount];
            for (int i = 0; i < zoneCount; i++)
            {
                IStatisticsService.DailyStatisticsData currentDailysStatisticsData = new();
                currentDailysStatisticsData.resourceStats = new();
                currentDailysStatisticsData.activeZoneStates = new();
                serviceData.currentDailysStatistics[i] = currentDailysStatisticsData;

                serviceData.dailyStatisticsHistory[i] = new();
                serviceData.tradeRouteHistory[i] = new();
            }
        }

        public void OnExitSession()
        {
        }

        /// <summary>
        /// Fetches data with Get(true) and records the current year; the per-zone arrays are left
        /// to InitStatistics.
        /// </summary>
        public void OnNewSession()
        {
            serviceData = dataService.Get<IStatisticsService.StatisticsData>(true);
            serviceData.currentYear = gameTimeService.GetCurrentYear();
        }

        public void OnQuit()
        {
        }

        /// <summary>
        /// Fetches data with Get(true), then fills gaps. With no history, InitStatistics rebuilds
        /// all arrays. If zone 0 lacks activeZoneStates, every zone gets an empty dictionary.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();

            serviceData = dataService.Get<IStatisticsService.StatisticsData>(true);
            if (serviceData.dailyStatisticsHistory == null)
            {
                InitStatistics();
            }

            if (serviceData.currentDailysStatistics[0].activeZoneStates == null)
            {
                for (int z = 0, zCount = serviceData.currentDailysStatistics.Length; z < zCount; z++)
                {
                    serviceData.currentDailysStatistics[z].activeZoneStates = new();
                }
            }

            await Task.Yield();
        }
    }
}
