/*
 * Declares the contract of a service holding integer resource amounts per zone: add and remove
 * overloads for single amounts and arrays, capacity checks against per-category limits, and
 * production, consumption and rate queries. Zone, resource and category are passed as plain int
 * ids. Remove-style methods return a bool and take an enum that chooses how the removal is written
 * to statistics, defaulting to DontWrite; add methods take a bool for the same purpose, defaulting
 * to false. The nested data class holds the state, and its field types match the
 * underscore-prefixed accessors.
 */
using System.Collections.Generic;
using Data;
using Framework.Services;
using Generator;
using Service.Data;
using Service.EventService;
using Service.Statistics;

namespace Service.ZoneInventory
{
    [EZService]
    public interface IZoneInventoryService : IService
    {
        void InitZoneInventories();

        /// <summary>
        /// Returns an observable wrapper around a plain Dictionary, a different type from the
        /// ObservableDictionary that _GetZoneInventory hands out.
        /// </summary>
        ObservableData<Dictionary<int, int>> CreateZoneInventory(int zone);

        void AddResourceAmount(int zone, int resource, int amount,
            bool writeToStatistics = false);

        void AddResourceAmount(int zone, global::Data.ResourceAmount resourceAmount,
            bool writeToStatistics = false);

        void AddResourceAmount(int zone, global::Data.ResourceAmount[] resourceAmount,
            bool writeToStatistics = false);

        bool RemoveResourceAmount(int zone, int resource, int amount,
            Service.Statistics.IStatisticsService.StatisticsRemoveType writeToStatisticsType =
                Service.Statistics.IStatisticsService.StatisticsRemoveType.DontWrite);

        bool RemoveResourceAmount(int zone, global::Data.ResourceAmount resourceAmount,
            Service.Statistics.IStatisticsService.StatisticsRemoveType writeToStatisticsType =
                Service.Statistics.IStatisticsService.StatisticsRemoveType.DontWrite);

        void AddResourceAmountWithFactor(int zone, global::Data.ResourceAmount[] resourceAmount, float factor,
            bool writeToStatistics = false);

        bool HasAllResources(int zone, global::Data.ResourceAmount[] resourceAmount);

        float CalculateResourceAvailablityRatio(int zone, int resourceId, int checkWithAmount);

        bool TryToRemove(int zone, global::Data.ResourceAmount[] resourceAmount,
            Service.Statistics.IStatisticsService.StatisticsRemoveType writeToStatisticsType =
                Service.Statistics.IStatisticsService.StatisticsRemoveType.DontWrite);

        bool CanAdd(int zone, global::Data.ResourceAmount[] resources);
        bool TryToAdd(int zone, global::Data.ResourceAmount[] resourceAmount, bool writeToStatistics = false);

        int GetResourceAmount(int zone, int resource);

        void IncreaseCategoryLimit(int zone, int category, int amount);
        void DecreaseCategoryLimit(int zone, int category, int amount);
        void SetCategoryLimit(int zone, int category, int amount);

        ObservableDictionary<int, int> _GetZoneInventory(int zone);
        ObservableDictionary<int, int> _GetZoneCategoryLimits(int zone);

        ZoneInventoryData _GetZoneData();

        bool IsLimitReachedForResource(int zone, int resourceID);
        bool IsLimitReachedForResource(int zone, int resourceID, int amount);
        int GetLimitForResource(int zone, int resourceID);
        int GetLimitForCategory(int zone, int categoryID);
        int GetFreeSpaceForResource(int zone, int resourceID);

        ObservableData<bool> GetObservableChildAdultCorpseChanged(int zoneID);
        /// <summary>
        /// Takes no zone, matching the single non-array globalResourceAmountPerInventorySlot
        /// dictionary in the data class.
        /// </summary>
        int GetResourceAmountPerInventorySlot(int resourceID);

        float GetRPM(int zoneID, int resourceID);
        float GetProduction(int zoneID, int resourceID);
        /// <summary>
        /// The overloads that add a zoneState parallel the jagged ZoneState fields of the data
        /// class, which carry one more array index than the plain production and consumption
        /// fields.
        /// </summary>
        float GetProduction(int zoneID, int resourceID, int zoneState);
        float GetConsumption(int zoneID, int resourceID);
        float GetConsumption(int zoneID, int resourceID, int zoneState);
        ObservableDictionary<int, float> _GetZoneRPM(int zoneID);

        [EZServiceData]
        public class ZoneInventoryData
        {
            /// <summary>
            /// Every field except the last is an array of dictionaries keyed by int id;
            /// ObservableDictionary is used for inventories, limits and rates, and plain Dictionary
            /// for production and consumption.
            /// </summary>
            public ObservableDictionary<int, int>[] zoneInventories;
            public ObservableDictionary<int, int>[] zoneCategoryLimits;
            public ObservableDictionary<int, float>[] zoneRPM;
            public Dictionary<int, float>[] zoneProduction;
            public Dictionary<int, float>[][] zoneProductionZoneState;
            public Dictionary<int, float>[] zoneConsumption;
            public Dictionary<int, float>[][] zoneConsumptionZoneState;

            /// <summary>
            /// A single dictionary shared by all zones rather than an array.
            /// </summary>
            public Dictionary<int, int> globalResourceAmountPerInventorySlot;
        }
    }
}
