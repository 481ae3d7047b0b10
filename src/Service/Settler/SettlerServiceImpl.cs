/*
 * Manages settlers per zone on two levels: head counts live as adult, child and corpse resources
 * in the zone inventory, while SettlerZoneData tracks how many are housed or homeless and holds
 * each zone's timer entity ids. Distribution walks the zone's inhabitable buildings and fills free
 * settler capacity, alternating adult and child; whoever does not fit stays or becomes homeless.
 * Removal takes homeless settlers first, then residents. InitSettlerLifeCycleTimers needs the
 * settings from InitializeAsync and the serviceData from OnNewSession or OnSaveGameLoaded. It
 * builds five timers per zone and subscribes to zone state and radiation changes so the two death
 * timers get new rates.
 */
using System.Threading.Tasks;
using Data;
using Framework.Services;
using global::Data;
using Components;
using UnityEngine;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.SessionOptions;
using Service.Timer;
using Service.Zone;
using Service.ZoneInventory;
using Service.ZoneProfession;
using Service.ZoneState;
using Systems;
using Service.Building;
using Service.Radiation;
using Service.Statistics;
using Service.ECSFilter;


namespace Service.Settler
{
    /// <summary>
    /// Serializable holder of the per-zone settler array, indexed by zone id.
    /// </summary>
    [System.Serializable]
    public class SettlerServiceData
    {
        public SettlerZoneData[] zoneData;
    }
    
    public class SettlerServiceImpl : DORLAREXEcsWorld, ISettlerService
    {
        [InjectService]
        private IZoneProfessionService zoneProfessionService;
        [InjectService]
        private IZoneInventoryService zoneInventoryService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private IDataService dataService;
        [InjectService]
        private IEntityManagerService entityManagerService;
        [InjectService]
        private ITimerService timerService;
        [InjectService]
        private IZoneStateService zoneStateService;
        /// <summary>
        /// The service's own interface; UpdateDeathTimer calls both death-rate methods through it.
        /// </summary>
        [InjectService]
        private ISettlerService settlerService;
        [InjectService]
        private IRadiationService radiationService;
        [InjectService]
        private IECSFilterService ecsFilterService;
        /// <summary>
        /// Set by OnNewSession or OnSaveGameLoaded; its zoneData array is created by
        /// InitSettlerLifeCycleTimers, and every zone method indexes into it.
        /// </summary>
        private SettlerServiceData serviceData;
        
        
        /// <summary>
        /// Resource ids taken from settings in InitializeAsync, used for every inventory add,
        /// remove and count below.
        /// </summary>
        private int resourceIDAdult;
        private int resourceIDChild;
        private int resourceIDCorpse;
        /// <summary>
        /// Category of the adult resource; distribution reads building capacity for this one
        /// category and counts adults and children together against it.
        /// </summary>
        private int resourceSettlerCatID;
        private ModSettings settings;
        
        public async Task InitializeAsync()
        {
            await Task.Yield();
            settings = assetService.GetSettings();
            resourceIDAdult = (int)settings.resources.resourceID.adult.resourceID;
            resourceIDChild = (int)settings.resources.resourceID.child.resourceID;
            resourceIDCorpse = (int)settings.resources.resourceID.corpse.resourceID;
            resourceSettlerCatID = assetService.GetResourceByRandomID(resourceIDAdult).categoryID;
        }

        /// <summary>
        /// Houses up to addAdultsAmount adults and addChildAmount children in buildings with free
        /// settler capacity. With areNewSettlers false, the settlers are taken from the homeless
        /// counts, which drop by one for each settler placed, and any who do not fit simply stay
        /// homeless. With true, whoever did not fit is added to the homeless counts at the end.
        /// </summary>
        public void DistributeSettlersToInhabitableBuildings(int zoneID, int addAdultsAmount, int addChildAmount, bool areNewSettlers)
        {
            //get all buildings with room
            var inhabitableBuildingsFilter = ecsFilterService.GetInhabitableBuildingsForZone(zoneID);
            EZEcsWorld ecsWorld = entityManagerService.GetZoneWorld(zoneID);
            ref var zoneData = ref serviceData.zoneData[zoneID];
            foreach (var (bEntity, _) in inhabitableBuildingsFilter)
            {
                var pool = ecsWorld.GetStorageComponent(bEntity);
                ref var inhabitantsComp = ref ecsWorld.GetBuildingInhabitantsComponent(bEntity);
                // Capacity is the storage override amount for the settler category; if no override
                // matches, or its amount is 0, a positive baseValueForAllCategories is used
                // instead.
                int maxCap = 0;
                //get max cap
                for (int i = 0; i < pool.overrideBaseValue.Length; i++)
                {
                    var overwriteBaseValue = pool.overrideBaseValue[i];

                    if (overwriteBaseValue.categoryID == resourceSettlerCatID)
                    {
                        maxCap = overwriteBaseValue.amount;
                        break;
                    }
                }

                if (maxCap == 0 && pool.baseValueForAllCategories > 0)
                {
                    maxCap = pool.baseValueForAllCategories;
                }

                // Example: capacity 5 with 2 adults and 1 child already living there leaves 2 free
                // slots.
                var capacityLeft = maxCap - (inhabitantsComp.adultSettlerCount + inhabitantsComp.childSettlerCount);

                // Adults and children are placed alternately, so one loop step can use two slots;
                // a child is placed only while a slot is still left after the adult.
                while (capacityLeft > 0)
                {
                    // Set when this step placed anyone; a step that places no one ends this
                    // building and moves on to the next.
                    bool dwid = false;
                    // Example: 2 free slots, 3 adults and 3 children to place. Step one places one
                    // adult and one child, the slots reach 0, and the next building gets 2 adults
                    // and 2 children.
                    if (addAdultsAmount > 0)
                    {
                        inhabitantsComp.adultSettlerCount++;
                        zoneData.distributedAdults++;
                        if (!areNewSettlers)
                        {
                            zoneData.homelessAdults--;
                        }

                        addAdultsAmount--;
                        capacityLeft--;
                        dwid = true;
                    }

                    if (addChildAmount > 0 && capacityLeft > 0)
                    {
                        inhabitantsComp.childSettlerCount++;
                        zoneData.distributedChildren++;
                        if (!areNewSettlers)
                        {
                            zoneData.homelessChildren--;
                        }

                        addChildAmount--;
                        capacityLeft--;
                        dwid = true;
                    }

                    if (!dwid)
                    {
                        //capacity is left but no more settler are in need of a place to stay, get outta loop
                        break;
                    }
                    // Reached only after a step that placed someone, since the break above skips
                    // it otherwise.
                    ecsWorld.MarkDirtyBuildingInhabitantsComponent(bEntity);
                }
            }

            // New settlers who found no room become homeless. Existing ones were never taken off
            // the homeless counts, so nothing is added for them.
            if (areNewSettlers)
            {
                zoneData.homelessAdults += addAdultsAmount;
                zoneData.homelessChildren += addChildAmount;
            }
        }

        /// <summary>
        /// Takes settlers off the homeless counts first, then from buildings in filter order, one
        /// adult and one child per step, until the requested amounts are met. An amount still left
        /// after the last building is dropped without further effect.
        /// </summary>
        public void RemoveSettlersFromInhabitableBuildings(int zoneID, int removeAdultsAmount, int removeChildAmount)
        {
            //get all inhabited buildings
            var inhabitableBuildingsFilter = ecsFilterService.GetInhabitableBuildingsForZone(zoneID);
            EZEcsWorld ecsWorld = entityManagerService.GetZoneWorld(zoneID);
            ref var zoneData = ref serviceData.zoneData[zoneID];
            // Example: removing 5 adults with 3 homeless sets homeless adults to 0 and leaves 2 to
            // take from buildings.
            var removeHomelessAdultsAmount = Mathf.Min(removeAdultsAmount, zoneData.homelessAdults);
            zoneData.homelessAdults -= removeHomelessAdultsAmount;
            removeAdultsAmount -= removeHomelessAdultsAmount;

            var removeHomelessChildrenAmount = Mathf.Min(removeChildAmount, zoneData.homelessChildren);
            zoneData.homelessChildren -= removeHomelessChildrenAmount;
            removeChildAmount -= removeHomelessChildrenAmount;

            foreach (var (bEntity, _) in inhabitableBuildingsFilter)
            {
                ref var bInhabitantsComponent = ref ecsWorld.GetBuildingInhabitantsComponent(bEntity);

                // Keeps removing from this building until it has none of the still-requested kinds
                // left, so one building is emptied before the next is touched.
                while (true)
                {
                    bool dwid = false;

                    if (removeAdultsAmount > 0 && bInhabitantsComponent.adultSettlerCount > 0)
                    {
                        bInhabitantsComponent.adultSettlerCount--;
                        zoneData.distributedAdults--;
                        removeAdultsAmount--;
                        dwid = true;
                    }

                    if (removeChildAmount > 0 && bInhabitantsComponent.childSettlerCount > 0)
                    {
                        bInhabitantsComponent.childSettlerCount--;
                        zoneData.distributedChildren--;
                        removeChildAmount--;
                        dwid = true;
                    }

                    if (!dwid)
                    {
                        //we are done here
                        break;
                    }
                    ecsWorld.MarkDirtyBuildingInhabitantsComponent(bEntity);
                }
            }

        }

        /// <summary>
        /// Runs distribution with the homeless counts as the amounts and areNewSettlers false, so
        /// each settler placed moves from homeless to distributed.
        /// </summary>
        public void RedistributeHomelessSettlers(int zoneID)
        {
            ref var zoneData = ref serviceData.zoneData[zoneID];
            DistributeSettlersToInhabitableBuildings(zoneID, zoneData.homelessAdults, zoneData.homelessChildren, false);
        }
        
        /// <summary>
        /// Moves the given counts from distributed to homeless and then tries to house every
        /// homeless settler again. Only the zone counts change here; no building's inhabitant
        /// component is lowered.
        /// </summary>
        public void MakeSettlersHomelessAndRedistribute(int zoneID, int adults, int children)
        {
            ref var zoneData = ref serviceData.zoneData[zoneID];
            zoneData.homelessAdults += adults;
            zoneData.homelessChildren += children;

            zoneData.distributedAdults -= adults;
            zoneData.distributedChildren -= children;
            
            RedistributeHomelessSettlers(zoneID);     
            
        }

        /// <summary>
        /// Sum of homeless adults and homeless children for the zone.
        /// </summary>
        public int GetHomelessSettler(int zoneId)
        {
            var zoneSettlerData = serviceData.zoneData[zoneId];
            return zoneSettlerData.homelessAdults + zoneSettlerData.homelessChildren;
        }

        /// <summary>
        /// Adds child resources to the zone inventory only; housing counts are left untouched.
        /// </summary>
        public void GiveBirth(int zoneId, int amountChildren = 1)
        {
            zoneInventoryService.AddResourceAmount(zoneId, new ResourceAmount(resourceIDChild, amountChildren));
        }

        /// <summary>
        /// Moves amount from the child resource to the adult resource; the child removal is
        /// recorded as consumed.
        /// </summary>
        public void TransformChildToAdult(int zoneId, int amount = 1)
        {
            zoneInventoryService.RemoveResourceAmount(zoneId, new ResourceAmount(resourceIDChild, amount), 
                IStatisticsService.StatisticsRemoveType.Consumed);
            zoneInventoryService.AddResourceAmount(zoneId, new ResourceAmount(resourceIDAdult, amount));
        }

        /// <summary>
        /// Kills at most as many children as the inventory holds and returns how many died.
        /// Example: amount 3 with 2 children present kills 2 and returns 2. With no children, or
        /// amount 0, it returns 0 and changes nothing.
        /// </summary>
        public int TryToKillChild(int zoneId, int amount = 1)
        {
            int amountWanted =  zoneInventoryService.GetResourceAmount(zoneId, resourceIDChild);
            int amountToRemove = Mathf.Min(amount, amountWanted);
            if (amountToRemove == 0){return 0;}
            KillChild(zoneId, amountToRemove);
            return amountToRemove;
        }

        /// <summary>
        /// Each dead child becomes one corpse resource; the child removal is recorded as consumed.
        /// </summary>
        public void KillChild(int zoneId, int amountChildren = 1)
        {
            zoneInventoryService.RemoveResourceAmount(zoneId, new ResourceAmount(resourceIDChild, amountChildren), 
                IStatisticsService.StatisticsRemoveType.Consumed);
            zoneInventoryService.AddResourceAmount(zoneId, new ResourceAmount(resourceIDCorpse, amountChildren));
        }

        /// <summary>
        /// Same clamping as TryToKillChild, with the adult count read through
        /// ModIndexAccess.res_adult.
        /// </summary>
        public int TryToKillAdult(int zoneId, int amount = 1)
        {
            int amountWanted =  zoneInventoryService.GetResourceAmount(zoneId, ModIndexAccess.res_adult);
            int amountToRemove = Mathf.Min(amount, amountWanted);    
            if (amountToRemove == 0){return 0;}
            KillAdult(zoneId, amountToRemove);
            return amountToRemove;
        }
        
        /// <summary>
        /// Each dead adult becomes one corpse resource; the adult removal is recorded as consumed.
        /// </summary>
        public void KillAdult(int zoneId, int amountAdults = 1)
        {
            zoneInventoryService.RemoveResourceAmount(zoneId, new ResourceAmount(resourceIDAdult, amountAdults), 
                IStatisticsService.StatisticsRemoveType.Consumed);
            zoneInventoryService.AddResourceAmount(zoneId, new ResourceAmount(resourceIDCorpse, amountAdults));
        }

        /// <summary>
        /// Removes no more than the stored corpses. Example: asking for 5 with 2 corpses removes 2.
        /// </summary>
        public void RemoveCorpse(int zoneId, int amount = 1)
        {
            var minCorpse = Mathf.Min(zoneInventoryService.GetResourceAmount(zoneId, resourceIDCorpse), amount);
            zoneInventoryService.RemoveResourceAmount(zoneId, new ResourceAmount(resourceIDCorpse, minCorpse), 
                IStatisticsService.StatisticsRemoveType.Consumed);
        }

        /// <summary>
        /// Fetches service data with Get(true); zoneData is filled later by
        /// InitSettlerLifeCycleTimers.
        /// </summary>
        public void OnNewSession()
        {
            serviceData = dataService.Get<SettlerServiceData>(true);
        }

        /// <summary>
        /// Fetches the stored service data with Get(false), with no null check afterwards.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<SettlerServiceData>(false);
            await Task.Yield();
        }

        public void OnQuit()
        {
        }

        public void OnExitSession()
        {
        }

        /// <summary>
        /// Returns a reference into the array, so edits land in the stored data. It throws for an
        /// out-of-range zone id, or if zoneData has not been created yet.
        /// </summary>
        public ref SettlerZoneData GetSettlerZoneData(int zoneId)
        {
            return ref serviceData.zoneData[zoneId];
        }

        /// <summary>
        /// Product of three factors: the death curve at the adult count, the radiation curve at the
        /// settlers' radiation, and a sickness factor. Returns 0 when the zone has no adults.
        /// </summary>
        public float CalculateAdultDeathRate(int zoneId)
        {
            int adultsInZone = zoneInventoryService.GetResourceAmount(zoneId, resourceIDAdult);
            if (adultsInZone == 0){return 0;}
            
            float amountFactor = settings.settlers.deathCurve.Evaluate(adultsInZone);
            
            float currentRadiation = radiationService.GetSettlerRadiation(zoneId);
            float radiationFactor = settings.settlers.radiationDeathSpeedup.Evaluate(currentRadiation);
            
            float illness = this.zoneStateService.GetZoneStateData(zoneId).GetValue(ZoneState.ZoneState.Sickness);
            // Mathf.Lerp clamps the sickness value to 0..1. Example: multiplier 3 at sickness 0.5
            // gives Lerp(1, 3, 0.5) = 2, and no sickness gives 1.
            float curveFactor = Mathf.Lerp(1, this.settings.settlers.sicknessDeathMultiplier, illness);

            return amountFactor * radiationFactor * curveFactor;
        }
        
        /// <summary>
        /// Returns 0 unless radiation is nonzero or sickness is active, and also returns 0 when
        /// there are no children. Otherwise it gives the same three-factor product as the adult
        /// rate, using the child curves.
        /// </summary>
        public float CalculateChildDeathRateOnConditions(int zoneId)
        {
            float currentRadiation = radiationService.GetSettlerRadiation(zoneId);
            var zoneState = zoneStateService.GetZoneStateData(zoneId);
            if (currentRadiation == 0 && !zoneState.IsSicknessActive())
            {
                return 0;
            }
            int childrenInZone = zoneInventoryService.GetResourceAmount(zoneId, resourceIDChild);
            if (childrenInZone == 0){return 0;}
            float amountFactor = settings.settlers.deathChildCurve.Evaluate(childrenInZone);

            
            float radiationFactor = settings.settlers.radiationChildDeathSpeedup.Evaluate(currentRadiation);
            
            float illness = this.zoneStateService.GetZoneStateData(zoneId).GetValue(ZoneState.ZoneState.Sickness);
            float curveFactor = Mathf.Lerp(1, this.settings.settlers.sicknessDeathMultiplier, illness);

            return amountFactor * radiationFactor * curveFactor;
        }
        
        /// <summary>
        /// Replaces zoneData with a new array of zoneAmount entries, dropping any earlier per-zone
        /// counts. Each zone then gets five timers in its own ECS world and two subscriptions that
        /// refresh its death timers.
        /// </summary>
        public void InitSettlerLifeCycleTimers(int zoneAmount)
        {
            serviceData.zoneData = new SettlerZoneData[zoneAmount];
            
            for (int zId = 0; zId < zoneAmount; zId++)
            {
                EZEcsWorld zoneWorld = entityManagerService.GetZoneWorld(zId);
                ref var zoneData = ref serviceData.zoneData[zId];
                
                // Every timer starts with base value 0 under parent entity 0. Only the two death
                // timers get a new base value here, from UpdateDeathTimer when a subscribed value
                // changes.
                zoneData.birthTimerEntity = this.__CreateSettlerZoneTimer(
                    zoneWorld, 0, this.settings.settlers.birthBasetime, 0, 
                    SettlerTimerEntityTags.Birth);
                
                zoneData.childToAdultTimerEntity = this.__CreateSettlerZoneTimer(
                    zoneWorld, 0, this.settings.settlers.childToAdultBasetime, 0, 
                    SettlerTimerEntityTags.ChildToAdult);
                
                zoneData.deathAdultTimerEntity = this.__CreateSettlerZoneTimer(
                    zoneWorld, 0, this.settings.settlers.deathBasetime, 0, 
                    SettlerTimerEntityTags.DeathAdult);
                
                zoneData.deathChildTimerEntity = this.__CreateSettlerZoneTimer(
                    zoneWorld, 0, this.settings.settlers.deathChildBasetime, 0, 
                    SettlerTimerEntityTags.DeathChild);
                
                zoneData.removeCorpseTimerEntity = this.__CreateSettlerZoneTimer(
                    zoneWorld, 0, this.settings.settlers.autoVanishBasetime, 0, 
                    SettlerTimerEntityTags.RemoveCorpse);

                // A copy made per iteration: a lambda capturing zId itself would share the single
                // loop variable and see its final value, zoneAmount.
                int zoneId = zId;
                zoneStateService.GetDirtyObservable(zId).SubscribeTo(this, _ => UpdateDeathTimer(zoneId));
                radiationService._GetZoneRadiationData(zId).radiation.SubscribeTo(this, _ => UpdateDeathTimer(zoneId));
                
            }
            
        }

        /// <summary>
        /// Writes the current adult and child death rates into the two death timers as their base
        /// values; a rate of 0 is written too.
        /// </summary>
        void UpdateDeathTimer(int zoneId)
        {
            var zoneState = zoneStateService.GetZoneStateData(zoneId);
            ref var zoneData = ref serviceData.zoneData[zoneId];
            

            float deathFactor = this.settlerService.CalculateAdultDeathRate(zoneId);
            timerService.SetBaseValue(zoneData.deathAdultTimerEntity, deathFactor);
            
            float deathFactorChild = this.settlerService.CalculateChildDeathRateOnConditions(zoneId);
            timerService.SetBaseValue(zoneData.deathChildTimerEntity, deathFactorChild);

        }

        public int __CreateSettlerZoneTimer(EZEcsWorld world, int parentEntity, float baseTime, float timerFactor, ulong finishTag)
        {
            // The flag value 6039, which the inline note ties to onlyreal plus time service,
            // without the destroy tag 128 that would delete the timer after its first tick.
            int timerEntity = world.NewEntity(6039ul & ~128ul); //onlyreal+timeservice
            // baseTime is passed to CreateTimer, separate from the base value set from timerFactor
            // below.
            timerService.CreateTimer(parentEntity, timerEntity, baseTime);
            timerService.SetTimerFinishFlag(timerEntity, finishTag);
            timerService.SetBaseValue(timerEntity, timerFactor);
            world.AddTag(timerEntity, TimerConfigTags.DestroyEntityOnTimerEnd);
            // Returns the new entity id, which InitSettlerLifeCycleTimers stores in
            // SettlerZoneData.
            return timerEntity;
        }
    }
}
