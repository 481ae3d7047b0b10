/*
 * Keeps each zone's resource stock, per-category storage limits and per-resource rate values, and
 * reacts to every stock change. Adding or removing changes a zone's stock dictionary. For adults
 * and children it then hands settlers to or from the profession and settler services. It also
 * refreshes the homeless, corpse and low food or water notifications and sets or clears the zone's
 * dead flag, optionally writes daily statistics, and marks the observable dirty so listeners fire.
 * All persisted state sits in one ZoneInventoryData object from the data service.
 * InitZoneInventories allocates it for a new game, CreateZoneInventory fills each zone, and
 * OnSaveGameLoaded patches older saves. InitializeAsync must run first, because it reads the
 * resource IDs that every branch compares against.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Framework.Services;
using Data;
using Service.Asset;
using Service.Data;
using Service.Zone;
using Service.EntityManager;
using Service.Statistics;
using Service.Settler;
using Service.ZoneProfession;
using Service.ZoneNotifications;
using Service.Serializer;
using Unity.Mathematics;
using UnityEngine;
using Random = System.Random;
using Debugging;
using UnityEngine.Pool;

namespace Service.ZoneInventory
{
    public class ZoneInventoryServiceImpl : IZoneInventoryService
    {
        public async Task InitializeAsync()
        {
            // The resource IDs are cached once from settings, and the settlers category is taken
            // from the adult resource's category. Every add, remove and notification branch
            // compares against these fields, so they must be set before any inventory call.
            var s = assetService.GetSettings();
            resIDAdult = s.resources.resourceID.adult.resourceID;
            resIDChild = s.resources.resourceID.child.resourceID;
            resIDCorpse = s.resources.resourceID.corpse.resourceID;
            resIDFood = s.resources.resourceID.food.resourceID;
            resIDWater = s.resources.resourceID.water.resourceID;

            // get settlers ID
            resCategoryIDSettlers = assetService.GetResourceByRandomID(resIDAdult).categoryID;
            
            await Task.Yield();
        }

        private void InitObservables()
        {
            int zoneCount = zoneService.GetZoneCount();
            // These flags are not part of the saved data. They are rebuilt with one entry per zone
            // during new-game setup and after each load, and any earlier subscriptions are dropped
            // with the old instances.
            childAdultCorpseChanged = new ObservableData<bool>[zoneCount];
            for (int i = 0; i < zoneCount; i++)
            {
                childAdultCorpseChanged[i] = new ObservableData<bool>();
            }
        }

        public void InitZoneInventories()
        {
            int zoneCount = zoneService.GetZoneCount();
            var allResources = assetService.GetAllResources();
            var allResourcesCount = allResources.Count;
            // Each zone gets eight zone-state slots, and OnSaveGameLoaded pads older saves to this
            // same count.
            var stateCount = 8; // 8
            
            // Only the outer arrays are created here. Each zone's stock, limit and rate
            // dictionaries stay null until CreateZoneInventory runs for that zone.
            data.zoneInventories = new ObservableDictionary<int, int>[zoneCount];
            data.zoneCategoryLimits = new ObservableDictionary<int, int>[zoneCount];
            data.zoneRPM = new ObservableDictionary<int, float>[zoneCount];
            
            data.zoneProduction = new Dictionary<int, float>[zoneCount];
            data.zoneConsumption = new Dictionary<int, float>[zoneCount];
              
            for (int i = 0; i < zoneCount; i++)
            {
                data.zoneProduction[i] = new Dictionary<int, float>(allResourcesCount);
                data.zoneConsumption[i] = new Dictionary<int, float>(allResourcesCount);
            }
            
            // The jagged layout is [zone][zone state], and each slot holds a dictionary keyed by
            // resource ID, presized to the resource count.
            data.zoneProductionZoneState = new Dictionary<int, float>[zoneCount][];
            data.zoneConsumptionZoneState = new Dictionary<int, float>[zoneCount][];
              
            for (int i = 0; i < zoneCount; i++)
            {
                data.zoneProductionZoneState[i] = new Dictionary<int, float>[stateCount];
                data.zoneConsumptionZoneState[i] = new Dictionary<int, float>[stateCount];
                
                for (int j = 0; j < stateCount; j++)
                {
                    data.zoneProductionZoneState[i][j] = new Dictionary<int, float>(allResourcesCount);
                    data.zoneConsumptionZoneState[i][j] = new Dictionary<int, float>(allResourcesCount);        
                }
            }

            InitObservables();

            // This maps each resource ID to its maximum amount per inventory slot. If an ID
            // appears twice, the later entry's value is kept.
            data.globalResourceAmountPerInventorySlot = new Dictionary<int, int>(allResources.Count);
            for (int i = 0; i < allResourcesCount; i++)
            {
                var r = allResources[i];
                data.globalResourceAmountPerInventorySlot[r.resourceID] = r.maxAmountPerInventorySlot;
            }
        }

        public ObservableData<Dictionary<int, int>> CreateZoneInventory(int zone)
        {
            // This replaces whatever the zone held before: every known resource starts at stock 0
            // and rate 0, and every category starts at limit 0. The object returned is the same
            // instance stored for the zone.
            var zoneInventory = new ObservableDictionary<int, int>();
            var rpmData   = new ObservableDictionary<int, float>();
            
            var allResources = assetService.GetAllResources();
            var allResourceCategories = assetService.GetResourceCategories();

            // set all resources to 0
            var allResourcesCount = allResources.Count;
            for (int i = 0; i < allResourcesCount; i++)
            {
                var resourceID = allResources[i].resourceID;
                // Pre-filling every ID means later lookups of any known resource find a key.
                zoneInventory.Value[resourceID] = 0;
                rpmData.Value[resourceID] = 0;
            }
            
            data.zoneInventories[zone] = zoneInventory;
            data.zoneRPM[zone] = rpmData;

            var zoneCategoryLimit = new ObservableDictionary<int, int>();
            var allResourceCategoriesCount = allResourceCategories.Count;
            for (int i = 0; i < allResourceCategoriesCount; i++)
            {
                // With every category at limit 0, CanAdd rejects any positive amount until
                // IncreaseCategoryLimit or SetCategoryLimit raises the limit.
                zoneCategoryLimit.Value[allResourceCategories[i]] = 0;
            }
            data.zoneCategoryLimits[zone] = zoneCategoryLimit;
            
            return zoneInventory;
        }

        /// <summary>
        /// Directly adds the given amount without checking if there is space for it. Use TryToAdd if you just want to add when the inventories can fit the resources
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="resource"></param>
        /// <param name="amount"></param>
        /// <param name="writeToStatistics"></param>
        public void AddResourceAmount(int zone, int resource, int amount, bool writeToStatistics = false)
        {
            // A zero amount returns before any side effect, so no event fires.
            if (amount == 0) return;
            
            var zoneInventory = data.zoneInventories[zone];
            var resourceAmount = zoneInventory[resource] + amount;
            
            zoneInventory.Value[resource] = resourceAmount;
            
            if (resource == resIDAdult)
            {
                // New adults enter the profession none and are marked available. Both adult and
                // child additions are placed into buildings as new settlers.
                zoneProfessionService._IncreaseProfessionCount(zone, _ProfessionID.none, amount, makeAvailable: true);
                childAdultCorpseChanged[zone].MarkDirty();
                
                settlerService.DistributeSettlersToInhabitableBuildings(zone, addAdultsAmount: amount, addChildAmount: 0, areNewSettlers: true);
            }
            else if(resource == resIDChild)
            {
                childAdultCorpseChanged[zone].MarkDirty();
                
                settlerService.DistributeSettlersToInhabitableBuildings(zone, addAdultsAmount: 0, addChildAmount: amount, areNewSettlers: true);
            }

            // Notifications are evaluated with the stock already updated.
            TryUpdateNotifications(resource, resourceAmount, zone, zoneInventory.Value);

            if (resource == resIDAdult || resource == resIDChild)
            {
                // Any adult or child present clears the dead flag. For example, adding 2 children
                // to an empty zone marks it alive again.
                if (zoneInventory[resIDAdult] + zoneInventory[resIDChild] > 0)
                {
                    zoneService.GetZoneMetaData(zone).SetIsDead(false);
                }
            }

            if (writeToStatistics)
            {
                // The added amount goes into the first statistics slot, and both removal slots
                // stay 0.
                statisticsService.WriteToCurrentDailyStatisticsForZone(zone, resource, amount, 0, 0);
            }

            // You have to call this manually, because we want to allow the function to set the
            // same value multiple times to fire the event discriptor.
            zoneInventory.MarkDirty();
        }

        public void AddResourceAmount(int zone, global::Data.ResourceAmount resourceAmount, bool writeToStatistics = false)
        {
            // The struct's ID and amount feed the single-resource add, so the same side effects
            // apply.
            AddResourceAmount(zone, resourceAmount.ResourceID, resourceAmount.Amount, writeToStatistics);
        }

        public void AddResourceAmount(int zone, global::Data.ResourceAmount[] resourceAmount, bool writeToStatistics = false)
        {
            var length = resourceAmount.Length;
            for (int i = 0; i < length; i++)
            {
                // Entries are applied in order, and a repeated resource ID is simply added again.
                AddResourceAmount(zone, resourceAmount[i], writeToStatistics);
            }
        }

        public void AddResourceAmountWithFactor(int zone, global::Data.ResourceAmount[] resourceAmount, float factor, bool writeToStatistics = false)
        {
            var length = resourceAmount.Length;
            for (int i = 0; i < length; i++)
            {
                // Each entry is scaled by the factor through ResourceAmount before the same
                // per-entry add.
                AddResourceAmount(zone, resourceAmount[i].NewWithAppliedFactor(factor), writeToStatistics);
            }
        }

        /// <summary>
        /// Removes the given amount from the inventory if available. If not, it will NOT remove any
        /// resources and return false and not remove anything.
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="resource"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public bool RemoveResourceAmount(int zone, int resource, int amount, 
            IStatisticsService.StatisticsRemoveType writeToStatisticsType = IStatisticsService.StatisticsRemoveType.DontWrite)
        {
            // A zero amount reports false and changes nothing.
            if (amount == 0) return false;

            var zoneInventory = data.zoneInventories[zone];
            // For an unknown resource, TryGetValue leaves resAmount at 0, so any positive request
            // fails.
            zoneInventory.Value.TryGetValue(resource, out var resAmount);
            
            if (resAmount >= amount)
            {
                var resourceAmount = zoneInventory[resource] - amount;
                zoneInventory[resource] = resourceAmount;
                // removedAmount keeps the requested total because amount is used up by the
                // profession steps below.
                var removedAmount = amount;

                if (resource == resIDAdult)
                {
                    // Adults are taken from unassigned settlers first, then one at a time from
                    // random professions. For example, removing 5 adults with 3 unassigned takes 3
                    // from none and then makes 2 random single picks, provided the first decrease
                    // succeeds. If it fails, all 5 go through the random picks.
                    var settlers = zoneProfessionService.GetProfessionCount(zone, _ProfessionID.none);
                    settlerService.RemoveSettlersFromInhabitableBuildings(zone, removeAdultsAmount: amount, removeChildAmount: 0);
                    if (settlers > 0)
                    {
                        var removeAmount = Mathf.Min(amount, settlers);
                        if (zoneProfessionService._DecreaseProfessionCount(zone, _ProfessionID.none, removeAmount))
                        {
                            amount -= removeAmount;
                        }
                    }

                    if (amount > 0)
                    {
                        var adultProfessions = zoneProfessionService.GetProfessionCountsWithSettlers(zone).Value;
                        var count = adultProfessions.Count;
                        while (amount > 0 && count > 0)
                        {
                            // The count is refreshed from the list after each removal, and the
                            // loop stops once either amount or the count reaches 0.
                            var randomProfIndex = random.Next() % count;
                            var randomProf = adultProfessions[randomProfIndex];

                            zoneProfessionService._DecreaseProfessionCount(zone, randomProf, 1);
                            amount--;

                            count = adultProfessions.Count;
                        }
                    }

                    childAdultCorpseChanged[zone].MarkDirty();
                }
                else if(resource == resIDChild)
                {
                    childAdultCorpseChanged[zone].MarkDirty();
                    // For children, amount has not been reduced by any profession step, so the
                    // full request is removed from buildings.
                    settlerService.RemoveSettlersFromInhabitableBuildings(zone, removeAdultsAmount: 0, removeChildAmount: amount);
                }

                TryUpdateNotifications(resource, resourceAmount, zone, zoneInventory.Value);


                if (resource == resIDAdult || resource == resIDChild)
                {
                    var totalAdults = zoneInventory[resIDAdult];
                    var totalChildren = zoneInventory[resIDChild];
                    var totalAmount = totalAdults + totalChildren;
                    // When the zone has no adults and no children left, it is marked dead.
                    if (totalAmount == 0)
                    {
                        var m = zoneService.GetZoneMetaData(zone);
                        m.SetIsDead(true);
                    }
                }

                // You have to call this manually, because we want to allow the function to empty the
                // same inventory multiple times to fire the event discriptor.
                zoneInventory.MarkDirty();

                // Statistics are written after the professions loop and record the full amount
                // that was removed from stock.
                if (writeToStatisticsType == IStatisticsService.StatisticsRemoveType.Removed)
                    statisticsService.WriteToCurrentDailyStatisticsForZone(zone, resource, 0, removedAmount, 0);
                else if (writeToStatisticsType == IStatisticsService.StatisticsRemoveType.Consumed)
                    statisticsService.WriteToCurrentDailyStatisticsForZone(zone, resource, 0, 0, removedAmount);


                return true;
            }
            // If the stock is too small, the method returns false and leaves stock, settlers,
            // notifications and statistics untouched.
            return false;
        }

        private void TryUpdateNotifications(int resource, int newAmount, int zone, Dictionary<int, int> inventory)
        {
            
            // Any adult or child change re-evaluates the homeless notification against the
            // settlers category limit. For example, 8 adults and 4 children against a limit of 10
            // activate it.
            if (resource == resIDAdult || resource == resIDChild)
            {
                inventory.TryGetValue(resIDAdult, out var adultAmount);
                inventory.TryGetValue(resIDChild, out var childAmount);
                
                if (ShowHomelessSettlersNotification(adultAmount, childAmount, GetLimitForCategory(zone, resCategoryIDSettlers)))
                {
                    zoneNotificationsService.ActivateNotificationForZone(zone, HOMELESS_SETTLERS_NOTIFICATION);
                }
                else
                {
                    zoneNotificationsService.DeactivateNotificationForZone(zone, HOMELESS_SETTLERS_NOTIFICATION);
                }
            }
            else if (resource == resIDCorpse)
            {
                childAdultCorpseChanged[zone].MarkDirty();
                
                // The corpse warning uses two thresholds: it appears at 10 or more and is removed
                // at 5 or fewer. A count of 6 to 9 keeps whatever state the warning had.
                if (newAmount >= SHOW_CORPSE_WARNING_THRESHOLD)
                {
                    zoneNotificationsService.ActivateNotificationForZone(zone, CORPSES_NOTIFICATION);
                }
                else if (newAmount <= HIDE_CORPSE_WARNING_THRESHOLD)
                {
                    zoneNotificationsService.DeactivateNotificationForZone(zone, CORPSES_NOTIFICATION);
                }
            }
            else if (resource == resIDWater)
            {
                // Water and food both check their new stock against the zone's current rate value
                // for that resource.
                TryShowLowStockNotification(newAmount, GetRPM(zone, resIDWater), LOW_WATER_NOTIFICATION, zone);
            }
            else if (resource == resIDFood)
            {
                TryShowLowStockNotification(newAmount, GetRPM(zone, resIDFood), LOW_FOOD_NOTIFICATION, zone);
            }
        }

        private void TryShowLowStockNotification(int resourceAmount, float rpm, int notificationType, int zoneID)
        {
            // The rate is divided by 60 and the stock by that result. For example, stock 100 with
            // rpm -30 gives -0.5 and a time of 200, which is at or below 240 and falling, so the
            // warning activates. A zero rate gives float.MaxValue, which deactivates it. A
            // positive rate with a time below 360 leaves the state unchanged.
            var rpmPerSecond = rpm / 60f;
            var timeLeft = float.MaxValue;
            if(rpmPerSecond != 0)
                timeLeft = Mathf.Abs(resourceAmount / rpmPerSecond); // divide by rpm (should collaps to zero if consumption is zero) 
            
            if (timeLeft <= SHOW_LOW_RESOURCE_WARNING_THRESHOLD && rpmPerSecond < 0)
            {
                zoneNotificationsService.ActivateNotificationForZone(zoneID, notificationType);
            }
            else if (timeLeft >= HIDE_LOW_RESOURCE_WARNING_TRESHOLD)
            {
                zoneNotificationsService.DeactivateNotificationForZone(zoneID, notificationType);
            }
        }

        private bool ShowHomelessSettlersNotification(int adultCount, int childCount, int limit)
        {
            var totalSettlerCount = adultCount + childCount;
            
            // At least one settler is required, so an empty zone never shows the notification,
            // even at limit 0.
            return totalSettlerCount > 0 && totalSettlerCount > limit;
        }

        public bool RemoveResourceAmount(int zone, global::Data.ResourceAmount resourceAmount, 
            IStatisticsService.StatisticsRemoveType writeToStatisticsType = IStatisticsService.StatisticsRemoveType.DontWrite)
        {
            return RemoveResourceAmount(zone, resourceAmount.ResourceID, resourceAmount.Amount, writeToStatisticsType);
        }

        public bool HasAllResources(int zone, global::Data.ResourceAmount[] resourceAmount)
        {
            var zoneInventory = data.zoneInventories[zone];
            var length = resourceAmount.Length;

            for (int i = 0; i < length; i++)
            {
                // Each entry is checked against the current stock on its own, and the first short
                // entry returns false.
                if (zoneInventory[resourceAmount[i].ResourceID] < resourceAmount[i].Amount)
                {
                    return false;
                }
            }

            return true;
        }

        public float CalculateResourceAvailablityRatio(int zone, int resourceId, int checkWithAmount)
        {
            var inventoryAmount = GetResourceAmount(zone, resourceId);

            // This is plain float division. For example, 30 in stock against 60 gives 0.5. A
            // checkWithAmount of 0 yields infinity, or NaN when the stock is also 0.
            return (float)inventoryAmount / checkWithAmount;
        }

        public bool CanAdd(int zone, global::Data.ResourceAmount[] resources)
        {
            var length = resources.Length;
            for (int i = 0; i < length; i++)
            {
                var r = resources[i];
                // The limit is the whole category's limit but is compared with this one resource's
                // stock. For example, limit 100 and stock 90 leave 10 free, so an entry of 15
                // fails.
                var limit = GetLimitForResource(zone, r.ResourceID);
                var amount = GetResourceAmount(zone, r.ResourceID);
                
                var avaialbleAmount = Mathf.Max(0, limit - amount);
                
                if (avaialbleAmount < r.Amount)
                {
                    return false;
                }
            }

            return true;
        }

        public bool TryToAdd(int zone, global::Data.ResourceAmount[] resources, bool writeToStatistics = false)
        {
            if (!CanAdd(zone, resources))
            {
                return false;
            }

            // Limits are checked once before adding, and the add itself does no further checking.
            AddResourceAmount(zone, resources, writeToStatistics);
            
            return true;
        }

        public bool TryToRemove(int zone, global::Data.ResourceAmount[] resourceAmount, IStatisticsService.StatisticsRemoveType writeToStatisticsType = IStatisticsService.StatisticsRemoveType.DontWrite)
        {
            // Stock is checked for every entry first, so removal runs for all entries or for none.
            if (!HasAllResources(zone, resourceAmount))
            {
                return false;
            }

            var length = resourceAmount.Length;
            for (int i = 0; i < length; i++)
            {
                // The per-entry return values are not checked after the precheck passes.
                RemoveResourceAmount(zone, resourceAmount[i], writeToStatisticsType);
            }

            return true;
        }

        public int GetResourceAmount(int zone, int resource)
        {
            return data.zoneInventories[zone][resource];
        }

        /// <summary>
        /// Increases limit for category, for example from 100 to 150
        /// IMPORTANT: This needs to be in sync with "settlerService.AdjustSettlersHumanServices()", please always call that after this method.  
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="category"></param>
        /// <param name="amount"></param>
        public void IncreaseCategoryLimit(int zone, int category, int amount)
        {
            var zoneInventoryCategoryLimits = data.zoneCategoryLimits[zone];
            zoneInventoryCategoryLimits[category] += amount;
            // Value has been changed so please call this
            zoneInventoryCategoryLimits.MarkDirty();

            var zoneInventory = data.zoneInventories[zone];
            // Raising a limit cannot create new homelessness, so only deactivation is checked
            // here.
            if (!ShowHomelessSettlersNotification(zoneInventory[resIDAdult], zoneInventory[resIDChild], GetLimitForCategory(zone, resCategoryIDSettlers)))
            {
                zoneNotificationsService.DeactivateNotificationForZone(zone, HOMELESS_SETTLERS_NOTIFICATION);
            }
        }

        /// <summary>
        /// Sets limit for category, for example from 100 to 150
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="category"></param>
        /// <param name="amount"></param>
        public void SetCategoryLimit(int zone, int category, int amount)
        {
            var zoneInventoryCategoryLimits = data.zoneCategoryLimits[zone];
            zoneInventoryCategoryLimits[category] = amount;
            // Value has been changed so please call this
            zoneInventoryCategoryLimits.MarkDirty();

            var zoneInventory = data.zoneInventories[zone];
            // Setting a limit can move it either way, so the notification is activated or
            // deactivated to match.
            if (ShowHomelessSettlersNotification(zoneInventory[resIDAdult], zoneInventory[resIDChild], GetLimitForCategory(zone, resCategoryIDSettlers)))
            {
                zoneNotificationsService.ActivateNotificationForZone(zone, HOMELESS_SETTLERS_NOTIFICATION);
            }
            else
            {
                zoneNotificationsService.DeactivateNotificationForZone(zone, HOMELESS_SETTLERS_NOTIFICATION);
            }
        }

        public void DecreaseCategoryLimit(int zone, int category, int amount)
        {
            // A zone whose limits were never created is skipped without error.
            if (data.zoneCategoryLimits[zone] == null) return;
            
            var zoneInventoryCategoryLimits = data.zoneCategoryLimits[zone];
            // The limit cannot fall below 0. For example, 30 minus 50 stores 0.
            zoneInventoryCategoryLimits.Value[category] = Mathf.Max(zoneInventoryCategoryLimits[category] - amount, 0);
            // Value has been changed so please call this
            zoneInventoryCategoryLimits.MarkDirty();
            
            var zoneInventory = data.zoneInventories[zone];
            // Lowering a limit can only create homelessness, so only activation is checked here.
            if (ShowHomelessSettlersNotification(zoneInventory[resIDAdult], zoneInventory[resIDChild], GetLimitForCategory(zone, resCategoryIDSettlers)))
            {
                zoneNotificationsService.ActivateNotificationForZone(zone, HOMELESS_SETTLERS_NOTIFICATION);
            }
        }

        /// <summary>
        /// Internal method. Returns a reference to the zone inventory.
        /// </summary>
        public ObservableDictionary<int, int> _GetZoneInventory(int zone)
        {
            // This returns the stored instance. Writing through it skips the settler,
            // notification, dead-flag and statistics steps that the add and remove methods
            // perform.
            return data.zoneInventories[zone];
        }

        public ObservableDictionary<int, int> _GetZoneCategoryLimits(int zone)
        {
            return data.zoneCategoryLimits[zone];
        }

        public IZoneInventoryService.ZoneInventoryData _GetZoneData()
        {
            return data;
        }

        public bool IsLimitReachedForResource(int zone, int resourceID)
        {
            var amount = GetResourceAmount(zone, resourceID);
            
            return IsLimitReachedForResource(zone, resourceID, amount);
        }

        public bool IsLimitReachedForResource(int zone, int resourceID, int amount)
        {
            var r = assetService.GetResourceByRandomID(resourceID);
            // The check compares against the category limit, so stock 50 with limit 50 counts as
            // reached.
            var limit = data.zoneCategoryLimits[zone][r.categoryID];
            
            return amount >= limit;
        }

        public int GetLimitForResource(int zone, int resourceID)
        {
            var r = assetService.GetResourceByRandomID(resourceID);
            return GetLimitForCategory(zone, r.categoryID);
        }
        
        public int GetLimitForCategory(int zone, int categoryID)
        {
            // A category that is not in the dictionary yields a limit of 0.
            data.zoneCategoryLimits[zone].Value.TryGetValue(categoryID, out var limit);

            return limit;
        }

        /// <summary>
        /// Returns free space in unit
        /// </summary>
        /// <returns></returns>
        public int GetFreeSpaceForResource(int zone, int resourceID)
        {
            var amount = GetResourceAmount(zone, resourceID);
            var limit = GetLimitForResource(zone, resourceID);

            // Free space is the limit minus the stock, never below 0. For example, limit 40 and
            // stock 55 give 0.
            return Mathf.Max(0, limit - amount);
        }

        public ObservableData<bool> GetObservableChildAdultCorpseChanged(int zoneID)
        {
            return childAdultCorpseChanged[zoneID];
        }

        public int GetResourceAmountPerInventorySlot(int resourceID)
        {
            // An ID missing from this Dictionary makes the indexer throw KeyNotFoundException.
            return data.globalResourceAmountPerInventorySlot[resourceID];
        }


        public void OnNewSession()
        {
            // Passes true, so the data object is created when none exists.
            data = dataService.Get<IZoneInventoryService.ZoneInventoryData>(true);
        }


        public async Task OnSaveGameLoaded()
        {
            // Passes false, unlike OnNewSession, so no data object is created here.
            data = dataService.Get<IZoneInventoryService.ZoneInventoryData>(false);
            
            // For saves below file format 14, empty production and consumption tables are rebuilt
            // in the same shape InitZoneInventories uses, and any saved values are discarded.
            if (FileFormat.LOADED_FILEFORMAT < 14)
            {
                var zoneCount = zoneService.GetZoneCount();
                var allResourcesCount = assetService.GetAllResources().Count;
                var stateCount = 8; // 8

                data.zoneProduction = new Dictionary<int, float>[zoneCount];
                data.zoneConsumption = new Dictionary<int, float>[zoneCount];
                  
                for (int i = 0; i < zoneCount; i++)
                {
                    data.zoneProduction[i] = new Dictionary<int, float>(allResourcesCount);
                    data.zoneConsumption[i] = new Dictionary<int, float>(allResourcesCount);
                }
                
                data.zoneProductionZoneState = new Dictionary<int, float>[zoneCount][];
                data.zoneConsumptionZoneState = new Dictionary<int, float>[zoneCount][];
                  
                for (int i = 0; i < zoneCount; i++)
                {
                    data.zoneProductionZoneState[i] = new Dictionary<int, float>[stateCount];
                    data.zoneConsumptionZoneState[i] = new Dictionary<int, float>[stateCount];
                    
                    for (int j = 0; j < stateCount; j++)
                    {
                        data.zoneProductionZoneState[i][j] = new Dictionary<int, float>(allResourcesCount);
                        data.zoneConsumptionZoneState[i][j] = new Dictionary<int, float>(allResourcesCount);        
                    }
                }
            }

            // Recalculate produciton and consumption states, as apparently they are not being read from the savegame
            if (data.zoneConsumptionZoneState[0].Length != 8) // original amount we needed
            {
                // Zone 0's state count decides the padding for every zone. For example, a save
                // with 6 states gets 2 empty dictionaries appended per zone, and the existing ones
                // are kept.
                var addAmount = 8 - data.zoneConsumptionZoneState[0].Length;
                data.zoneConsumptionZoneState = __AddFloatArrayToSecondLayer(data.zoneConsumptionZoneState, addAmount);
                data.zoneProductionZoneState = __AddFloatArrayToSecondLayer(data.zoneProductionZoneState, addAmount);
            }

            // The changed flags are rebuilt for the loaded zone count.
            InitObservables();

            await Task.Yield();
        }

        public float GetRPM(int zoneID, int resourceID)
        {
            // This reads the zone's rate value for the resource, which TryShowLowStockNotification
            // takes in as rpm.
            return data.zoneRPM[zoneID][resourceID];
        }

        public float GetProduction(int zoneID, int resourceID)
        {
            return data.zoneProduction[zoneID][resourceID];
        }

        public float GetProduction(int zoneID, int resourceID, int zoneState)
        {
            // The zoneState index must be below the per-zone slot count, which is 8 after setup or
            // a load.
            return data.zoneProductionZoneState[zoneID][zoneState][resourceID];
        }

        public float GetConsumption(int zoneID, int resourceID)
        {
            return data.zoneConsumption[zoneID][resourceID];
        }

        public float GetConsumption(int zoneID, int resourceID, int zoneState)
        {
            return data.zoneConsumptionZoneState[zoneID][zoneState][resourceID];
        }

        public ObservableDictionary<int, float> _GetZoneRPM(int zoneID)
        {
            return data.zoneRPM[zoneID];
        }

        private bool __HasSameResourceMultipleTimes(global::Data.ResourceAmount[] resources, bool throwAssert = false)
        {
            // Returns true at the first repeated resource ID and false once every entry has been
            // seen.
            var resourceIDHash = CollectionPool<HashSet<int>, int>.Get();
            var length = resources.Length;
            for (int i = 0; i < length; i++)
            {
                var r = resources[i];
                if (!resourceIDHash.Contains(r.ResourceID))
                {
                    resourceIDHash.Add(r.ResourceID);
                }
                else
                {
                    return true;
                }
            }

            return false;
        }
        public static string __ResourceArray2String(global::Data.ResourceAmount[] resources)
        {
            // Builds a comma-separated list of name:amount pairs using the debug resource names,
            // with no comma before the first pair.
            StringBuilder builder = new StringBuilder();
            var length = resources.Length;
            for (int i = 0; i < length; i++)
            {
                var r = resources[i];
                if (i != 0)
                {
                    builder.Append(",");
                }
                builder.Append($"{Debugging.DEBUGONLY_Resources.GetStringFromId(r.ResourceID)}:{r.Amount}");
            }

            return builder.ToString();
        }

        public void OnQuit()
        {}

        public void OnExitSession()
        {}

        private Dictionary<int, float>[][] __AddFloatArrayToSecondLayer(Dictionary<int, float>[][] originalArray, int additionalElements)
        {
            int firstDimension = originalArray.Length;
            // The new inner length is zone 0's length plus additionalElements and is applied to
            // every zone.
            int secondDimension = originalArray[0].Length + additionalElements;
            // New dictionaries are presized to the entry count of the very first one.
            int count = originalArray[0][0].Count;

            Dictionary<int, float>[][] newArray = new Dictionary<int, float>[firstDimension][];

            for (int i = 0; i < firstDimension; i++)
            {
                newArray[i] = new Dictionary<int, float>[secondDimension];

                for (int j = 0; j < secondDimension; j++)
                {
                    if (j < originalArray[i].Length)
                    {
                        // Existing dictionaries are carried over by reference, not copied.
                        newArray[i][j] = originalArray[i][j];
                    }
                    else
                    {
                        newArray[i][j] = new Dictionary<int, float>(count); // Initialize the newly added elements
                    }
                }
            }

            return newArray;
        }
        
        /// <summary>
        /// One shared generator supplies the random profession picks when adults are removed.
        /// </summary>
        private Random random = new Random();
        
        [InjectService] 
        private IEntityManagerService entityManager;
        [InjectService] 
        private IAssetService assetService;
        [InjectService] 
        private IDataService dataService;
        [InjectService] 
        private IZoneProfessionService zoneProfessionService;
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IZoneNotificationsService zoneNotificationsService;
        [InjectService]
        private ISettlerService settlerService;
        [InjectService]
        private IStatisticsService statisticsService;

        private IZoneInventoryService.ZoneInventoryData data;

        private int resIDAdult;
        private int resIDChild;
        private int resIDCorpse;
        private int resIDFood;
        private int resIDWater;
        private int resCategoryIDSettlers;

        /// <summary>
        /// These values are compared with the computed time left. The gap between 240 and 360
        /// leaves the low-stock notification's state unchanged.
        /// </summary>
        private const int SHOW_LOW_RESOURCE_WARNING_THRESHOLD = 240;
        private const int HIDE_LOW_RESOURCE_WARNING_TRESHOLD = 360;
        private const int SHOW_CORPSE_WARNING_THRESHOLD = 10;
        private const int HIDE_CORPSE_WARNING_THRESHOLD = 5;

        /// <summary>
        /// Notification IDs 1, 2 and 3 are the ones the health service reads for its buffs.
        /// </summary>
        private const int LOW_WATER_NOTIFICATION = 0;
        private const int LOW_FOOD_NOTIFICATION = 1;
        private const int HOMELESS_SETTLERS_NOTIFICATION = 2;
        private const int CORPSES_NOTIFICATION = 3;
        
        /// <summary>
        /// One flag per zone is marked dirty whenever adults, children or corpses change.
        /// </summary>
        private ObservableData<bool>[] childAdultCorpseChanged;
    }
}
