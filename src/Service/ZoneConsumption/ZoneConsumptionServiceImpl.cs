/*
 * Runs settler resource production and consumption for every zone each tick, and keeps per-zone
 * shortage and rate data. InitZones builds the per-zone entries from the difficulty's consumption
 * list and the shared spawning list. It must run before Tick or any per-zone getter, because
 * OnNewSession leaves 16 slots whose collections are null. Tick scales the rates by each zone's
 * adult and child counts, adds spawned resources to the zone inventory, removes consumed ones,
 * records shortfalls and rewrites the per-minute rate dictionaries. Resources the player
 * disallowed for a zone are skipped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Data;
using Framework.Services;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.Statistics;
using Service.Terrain;
using Service.Zone;
using Service.Serializer;
using Service.SessionOptions;
using Service.ZoneInventory;

namespace Service.ZoneConsumption
{
    public class ZoneConsumptionServiceImpl : IZoneConsumptionService
    {
        [InjectService]
        private IDataService dataService;

        [InjectService]
        private IZoneService zoneService;
        
        [InjectService]
        private IZoneInventoryService zoneInventoryService;
        
        [InjectService]
        private ITerrainService terrainService;

        [InjectService]
        private IAssetService assetService;
        
        [InjectService]
        private ISessionOptionsService sessionOptionsService;

        private IZoneConsumptionService.ZoneConsumptionServiceData serviceData;
        private ModSettings settings;
        
        public async Task InitializeAsync()
        {
            serviceData = dataService.Get<IZoneConsumptionService.ZoneConsumptionServiceData>(true);
            InitGlobalSettings();
            await Task.Yield();
        }

        public void OnNewSession()
        {
            serviceData = dataService.Get<IZoneConsumptionService.ZoneConsumptionServiceData>(true);
            
            // Starts with room for 16 zones. InitZones grows both arrays when the zone count is
            // larger, but never shrinks them.
            serviceData.zoneData = new IZoneConsumptionService.SpawnConsumptionZoneData[16];
            serviceData.rpm = new Dictionary<int, float>[16];
            serviceData.consumptionByResourceID.Clear();
        }

        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<IZoneConsumptionService.ZoneConsumptionServiceData>(false);
            if(FileFormat.LOADED_FILEFORMAT < 30)
            {
                // fileData.zoneConsumptionServiceData was introduced with file format version 30.
                // set resourceNoConsumption to new HashSets as necessary.
                for(int i = 0; i < zoneService.GetZoneCount(); i++)
                {
                    serviceData.zoneData[i].resourceNoConsumption = new HashSet<int>();
                }
            }
            // Saves older than format 45 get a fresh observable per zone, so DisallowConsumption
            // and AllowConsumption can call MarkDirty on it.
            if(FileFormat.LOADED_FILEFORMAT < 45)
            {
                for(int i = 0; i < zoneService.GetZoneCount(); i++)
                {
                    serviceData.zoneData[i].resourceNoConsumptionChangedObservable = new ObservableData<bool>();
                    // This leaves the observable unset (set but no value)
                }
            }

            await Task.Yield();
        }

        public void OnQuit()
        {
            
        }

        public void OnExitSession()
        {
        }

        public void Tick(float deltaTime)
        {
            for(int zoneID = 0, zoneCount = zoneService.GetZoneCount(); zoneID < zoneCount; zoneID++)
            {
                ref var zoneConsumptionData = ref serviceData.zoneData[zoneID];
                var rpm = serviceData.rpm[zoneID];
                // All spawned and consumed resources are first set to 0. A resource that is both
                // spawned and consumed therefore ends with its net rate, and a disallowed one
                // stays at 0.
                for(int i = 0, count = zoneConsumptionData.resourceSpawning.Length; i < count; i++)
                {
                    rpm[zoneConsumptionData.resourceSpawning[i].resourceID] = 0.0f;
                }
                for(int i = 0, count = zoneConsumptionData.resourceConsumption.Length; i < count; i++)
                {
                    rpm[zoneConsumptionData.resourceConsumption[i].resourceID] = 0.0f;
                }
                int adultCount = zoneInventoryService.GetResourceAmount(zoneID, ModIndexAccess.res_adult);
                int childrenCount = zoneInventoryService.GetResourceAmount(zoneID, ModIndexAccess.res_child);
                // Zones with no settlers skip all progress, and their shortages keep the values
                // from the last tick in which they had settlers.
                if(adultCount + childrenCount == 0)
                {
                    continue;
                }
                for(int i = 0, count = zoneConsumptionData.resourceSpawning.Length; i < count; i++)
                {
                    ref var resourceSpawn = ref zoneConsumptionData.resourceSpawning[i];
                    // Rate per minute. For example, 10 adults at 0.01 per second and 4 children at
                    // 0.005 per second give (0.1 + 0.02) * 60 = 7.2.
                    rpm[resourceSpawn.resourceID] += (adultCount * resourceSpawn.adultAmountPerSecond + 
                                                      childrenCount * resourceSpawn.childAmountPerSecond) * 60.0f;

                    // Progress accumulates this tick's amount, and only the whole amount returned
                    // by GetIntAndKeepRest reaches the inventory.
                    resourceSpawn.Progress(deltaTime, adultCount, childrenCount);
                    int spawnAmount = resourceSpawn.GetIntAndKeepRest();
                    if(spawnAmount > 0)
                    {
                        zoneInventoryService.AddResourceAmount(zoneID, resourceSpawn.resourceID, spawnAmount, true);
                    }
                }
                for(int i = 0, count = zoneConsumptionData.resourceConsumption.Length; i < count; i++)
                {
                    ref var resource = ref zoneConsumptionData.resourceConsumption[i];
                    // check if the player had denied consumption of this resource for this zone.
                    if(zoneConsumptionData.resourceNoConsumption.Contains(resource.resourceID))
                    {
                        continue;
                    }

                    // Subtracted even when the stock runs short, so rpm shows demand rather than
                    // what was actually taken.
                    rpm[resource.resourceID] -= (adultCount * resource.adultAmountPerSecond + 
                                                     childrenCount * resource.childAmountPerSecond) * 60.0f;

                    // The stock is read before this tick's consumption is taken.
                    int currentAmount = zoneInventoryService.GetResourceAmount(zoneID, resource.resourceID);
                    resource.Progress(deltaTime, adultCount, childrenCount);
                    int consumptionAmount = resource.GetIntAndKeepRest();
                    if(consumptionAmount > 0)
                    {
                        // When demand exceeds stock, all stock is removed and the rest is
                        // recorded. Needing 5 with 3 stored removes 3 and stores a shortage of 2.
                        // With 0 stored, the shortage equals the demand and the removal is
                        // skipped.
                        if(consumptionAmount > currentAmount)
                        {
                            int shortage = consumptionAmount - currentAmount;
                            if(shortage < consumptionAmount) // But it should already be
                            {
                                zoneInventoryService.RemoveResourceAmount(zoneID, resource.resourceID, currentAmount, 
                                    IStatisticsService.StatisticsRemoveType.Consumed);
                            }
                            zoneConsumptionData.resourceConsumptionShortages[resource.resourceID] = shortage;
                        }
                        else
                        {
                            zoneInventoryService.RemoveResourceAmount(zoneID, resource.resourceID, consumptionAmount, 
                                IStatisticsService.StatisticsRemoveType.Consumed);
                            zoneConsumptionData.resourceConsumptionShortages[resource.resourceID] = 0.0f;
                        }
                    }
                    else if(resource.GetRest() > 0.0f)
                    {
                        if(currentAmount == 0)
                        {
                            zoneConsumptionData.resourceConsumptionShortages[resource.resourceID] = resource.GetRest();
                        }
                        else
                        {
                            zoneConsumptionData.resourceConsumptionShortages[resource.resourceID] = 0.0f;
                        }
                    }
                    else
                    {
                        zoneConsumptionData.resourceConsumptionShortages[resource.resourceID] = 0.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy of the struct. Assigning its fields does not change the stored entry,
        /// although its collections are the same objects.
        /// </summary>
        public IZoneConsumptionService.SpawnConsumptionZoneData _GetZoneData(int zone)
        {
            return serviceData.zoneData[zone];
        }
        
        private void InitGlobalSettings()
        {
            settings = assetService.GetSettings();
        }
        
        public void InitZones()
        {
            serviceData.zoneAmount = zoneService.GetZoneCount();

            // Grows only when needed. Every entry up to zoneAmount is overwritten below in either
            // case.
            if(serviceData.zoneData.Length < serviceData.zoneAmount)
            {
                //resize
                Array.Resize(ref serviceData.zoneData, serviceData.zoneAmount);
                Array.Resize(ref serviceData.rpm, serviceData.zoneAmount);
            }
            
            List<ResourceConsumption> DefaultResourceConsumptionSetting = null;
            Difficulty diff = sessionOptionsService.GetSessionOptions().difficultySettlerConsumption;
            // Medium and any difficulty not listed here use the medium consumption list.
            switch(diff)
            {
                case Difficulty.Easy:
                    DefaultResourceConsumptionSetting = settings.settlers.resourceConsumptionEasy;
                    break;

                case Difficulty.Medium:
                default:
                    DefaultResourceConsumptionSetting = settings.settlers.resourceConsumptionMedium;
                    break;

                case Difficulty.Hard:
                    DefaultResourceConsumptionSetting = settings.settlers.resourceConsumptionHard;
                    break;
            }

            // A later entry with the same resource id overwrites an earlier one. The dictionary is
            // not cleared here, so keys from a previous call remain unless they are overwritten.
            for(int i = 0, c = DefaultResourceConsumptionSetting.Count; i < c; i++)
            {
                ResourceConsumption item = DefaultResourceConsumptionSetting[i];
                serviceData.consumptionByResourceID[item.resourceID] = item;
            }
            for(int i = 0; i < serviceData.zoneAmount; i++)
            {
                // Each zone gets its own arrays copied from the settings lists, plus new shortage,
                // disallow and rate collections. Calling InitZones again therefore discards the
                // disallowed resources and shortages.
                serviceData.zoneData[i].resourceConsumption = DefaultResourceConsumptionSetting.ToArray();
                serviceData.zoneData[i].resourceSpawning = settings.settlers.resourceSpawning.ToArray();
                serviceData.zoneData[i].resourceConsumptionShortages = new Dictionary<int, float>();
                serviceData.zoneData[i].resourceNoConsumption = new HashSet<int>();
                serviceData.zoneData[i].resourceNoConsumptionChangedObservable = new ObservableData<bool>();
                serviceData.rpm[i] = new Dictionary<int, float>();
            }
        }

        public ResourceConsumption GetDefaultConsumptionDataByResourceID(int resourceId)
        {
            // The dictionary indexer throws KeyNotFoundException for an id that is not in the
            // difficulty's list.
            return serviceData.consumptionByResourceID[resourceId];
        }


        public Dictionary<int, float> GetConsumptionShortage(int zoneID)
        {
            return serviceData.zoneData[zoneID].resourceConsumptionShortages;
        }

        public Dictionary<int, float> GetRPM(int zoneID)
        {
            return serviceData.rpm[zoneID];
        }

        /// <summary>
        /// zoneData is a copy of the struct, but the set and the observable are references, so both
        /// the change and the MarkDirty reach the stored entry.
        /// </summary>
        public void DisallowConsumption(int zoneID, int resourceID)
        {
            var zoneData = serviceData.zoneData[zoneID];
            zoneData.resourceNoConsumption.Add(resourceID);
            zoneData.resourceNoConsumptionChangedObservable.MarkDirty();
        }

        public void AllowConsumption(int zoneID, int resourceID)
        {
            var zoneData = serviceData.zoneData[zoneID];
            zoneData.resourceNoConsumption.Remove(resourceID);
            zoneData.resourceNoConsumptionChangedObservable.MarkDirty();
        }

        public HashSet<int> GetDisallowedConsumptionResources(int zoneID)
        {
            return serviceData.zoneData[zoneID].resourceNoConsumption;
        }

        public bool IsResourceConsumptionAllowed(int zoneID, int resourceID)
        {
            return !serviceData.zoneData[zoneID].resourceNoConsumption.Contains(resourceID);
        }
    }
}
