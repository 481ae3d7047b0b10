/*
 * Turns tagged timer entities into settler events and keeps those timers' rates current. Each
 * tick, Run handles births, child-to-adult changes, adult and child deaths, and corpse removal in
 * that order. Each timer carrying an event tag calls settlerService once and loses that tag, so
 * the event fires once. Init subscribes to changes in settler and corpse counts, category limits
 * and settler radiation, which reset every timer rate, and to health and happiness, which reset
 * only the birthrate. PreInit must run first, because Init and the rate calculations use the
 * zoneID and settings it stores. Destroy unsubscribes.
 */
using Components;
using Data;
using Leopotam.EcsLite;
using Service;
using UnityEngine;


namespace Systems
{
    public partial class SettlerLifecycleSystem : EntityManager.DefaultSystem<EZEcsWorld>
    {
        public SettlerLifecycleSystem(EZEcsWorld world) : base(world) { }

        public override void PreInit(EcsSystems systems)
        {
            zoneID = world.ZoneID;
            settings = assetService.GetSettings();
            // Each filter needs an event tag plus its companion tag and CALCULATE_TIME; only the
            // event tag is removed after handling.
            filterBirth = world.Filter<TimerComponent>().TagsSet(Tags.SETTLER_COUNT, Tags.BABY_BORN, Tags.CALCULATE_TIME).End();
            filterChildToAdult = world.Filter<TimerComponent>().TagsSet(Tags.CHILD_TO_ADULT, Tags.CHILD_ARISE, Tags.CALCULATE_TIME).End();
            filterDeath = world.Filter<TimerComponent>().TagsSet(Tags.ADULT_DIED, Tags.ADULT_DEAD, Tags.CALCULATE_TIME).End();
            filterChildDeath = world.Filter<TimerComponent>().TagsSet(Tags.CHILD_DIED, Tags.CHILD_DEAD, Tags.CALCULATE_TIME).End();
            filterCorpse = world.Filter<TimerComponent>().TagsSet(Tags.CORPSE, Tags.CORPSE_APPEARING, Tags.CALCULATE_TIME).End();
        }

        public override void Init(EcsSystems systems)
        {
            // Reads both the inventory and settler zone data by zoneID, which PreInit sets.
            zoneInventory = zoneInventoryService._GetZoneInventory(zoneID);
            settlerZoneData = settlerService.GetSettlerZoneData(zoneID);

            // None of these callbacks passes an argument, so OnResourceChange runs with force true
            // and recalculates all five timer rates each time.
            zoneInventoryService.GetObservableChildAdultCorpseChanged(zoneID).SubscribeTo(this, (b => OnResourceChange()));
            zoneInventoryService._GetZoneCategoryLimits(zoneID).SubscribeTo(this, _ => OnResourceChange());
            radiationService._GetZoneRadiationData(zoneID).settlerRadiation.SubscribeTo(this, _ => OnResourceChange());

            zoneHealthService.GetCurrentHealthObservable(zoneID).SubscribeTo(this, _ => RecalculateBirthrate());
            zoneHappinessService.GetCurrentHappinessObservable(zoneID).SubscribeTo(this, _ => RecalculateBirthrate());
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            HandleBirth();
            HandleChildToAdult();
            HandleDeath();
            HandleAutoremoveCorpse();
        }

        private void HandleBirth()
        {
            foreach (int entity in filterBirth)
            {
                settlerService.GiveBirth(zoneID, 1);
                world.RemoveTag(entity, Tags.BABY_BORN);
            }
        }

        private void HandleChildToAdult()
        {
            // Reset each tick, so it holds only the conversions made in the current tick.
            DEBUG_convertedChildrenToAdultInTick = 0;
            foreach (int entity in filterChildToAdult)
            {
                settlerService.TransformChildToAdult(zoneID, 1);
                DEBUG_convertedChildrenToAdultInTick++;
                world.RemoveTag(entity, Tags.CHILD_TO_ADULT);
            }
        }

        private void HandleDeath()
        {
            foreach (int entity in filterDeath)
            {
                settlerService.TryToKillAdult(zoneID, 1);
                world.RemoveTag(entity, Tags.ADULT_DIED);
            }
            foreach (int entity in filterChildDeath)
            {
                settlerService.TryToKillChild(zoneID, 1);
                world.RemoveTag(entity, Tags.CHILD_DIED);
            }
        }

        private void HandleAutoremoveCorpse()
        {
            foreach (int entity in filterCorpse)
            {
                settlerService.RemoveCorpse(zoneID, 1);
                world.RemoveTag(entity, Tags.CORPSE);
            }
        }

        public override void Destroy(EcsSystems systems)
        {
            dataService.UnsubscribeAll(this);
        }


        /// <summary>
        /// Changes only the birth timer; death and corpse rates keep their values.
        /// </summary>
        private void RecalculateBirthrate()
        {
            int adultAmount = zoneInventory[ModIndexAccess.res_adult];
            float birthrate = CalculateBirthRate(adultAmount);
            timerService.SetBaseValue(settlerZoneData.birthTimerEntity, birthrate);
        }

        /// <summary>
        /// A rate is recalculated when its count differs from the last one seen or when force is
        /// set. The stored last* values are updated either way.
        /// </summary>
        private void OnResourceChange(bool force = true)
        {
            int adults = zoneInventory[ModIndexAccess.res_adult];
            if (adults != lastAdultAmount || force)
            {
                lastAdultAmount = adults;
                float birthrate = CalculateBirthRate(adults);
                timerService.SetBaseValue(settlerZoneData.birthTimerEntity, birthrate);


                // The adult death rate is recalculated together with the birthrate, when the adult
                // count changes or force is set.
                float adultDeathRate = settlerService.CalculateAdultDeathRate(world.ZoneID);
                timerService.SetBaseValue(settlerZoneData.deathAdultTimerEntity, adultDeathRate);
            }

            int children = zoneInventory[ModIndexAccess.res_child];
            if (children != lastChildAmount || force)
            {
                lastChildAmount = children;
                float childToAdultRate = CalculateChildToAdultRate(children);
                timerService.SetBaseValue(settlerZoneData.childToAdultTimerEntity, childToAdultRate);

                float childDeathRate = settlerService.CalculateChildDeathRateOnConditions(world.ZoneID);
                timerService.SetBaseValue(settlerZoneData.deathChildTimerEntity, childDeathRate);
            }

            int corpses = zoneInventory[ModIndexAccess.res_corpse];
            if (corpses != lastCorpseAmount || force)
            {
                lastCorpseAmount = corpses;
                float vanishCorpsesRate = CalculateVanishCorpseRate(corpses);
                timerService.SetBaseValue(settlerZoneData.removeCorpseTimerEntity, vanishCorpsesRate);
            }
        }

        /// <summary>
        /// Returns 0 with fewer than two adults or when settlers are at their limit. Otherwise it
        /// takes the curve value at the adult count and multiplies it by factors for radiation,
        /// health and happiness.
        /// </summary>
        private float CalculateBirthRate(int adultAmount)
        {
            if (adultAmount < 2 || IsSettlerLimitReached())
            {
                return 0;
            }
            var radStrength = radiationService.GetSettlerRadiationStrength(zoneID);
            // A radiation strength missing from the table leaves the factor at its default of
            // zero, which makes the birthrate zero.
            settings.settlers.radiationBirthrateLUT.TryGetValue(radStrength, out var radBirthrateFac);

            // At or below the threshold the multiplier applies, otherwise 1. Curve 0.2 with a
            // health multiplier of 0.5 and the other factors 1 gives 0.1.
            float healthFac = zoneHealthService.GetCurrentHealth(zoneID) <= settings.settlers.healthBirthrateThreshold ? settings.settlers.healthBirthrateMultiplier : 1;
            float happinessFac = zoneHappinessService.GetCurrentHappiness(zoneID) <= settings.settlers.happinessBirthrateThreshold ? settings.settlers.happinessBirthrateMultiplier : 1;

            return settings.settlers.birthCurve.Evaluate(adultAmount) * healthFac * radBirthrateFac * happinessFac;
        }

        private float CalculateChildToAdultRate(int childAmount)
        {
            // No children means no conversions, so the curve is not evaluated.
            if(childAmount == 0)
            {
                return 0;
            }
            return settings.settlers.childToAdultCurve.Evaluate(childAmount);
        }

        private float CalculateVanishCorpseRate(int corpseAmount)
        {
            if (corpseAmount == 0)
            {
                return 0;
            }
            return settings.settlers.autoVanishCorpseCurve.Evaluate(corpseAmount);
        }

        /// <summary>
        /// Counts children plus adults plus offset against the settler category limit. 48 + 2
        /// against a limit of 50 counts as reached, because the check uses &gt;=.
        /// </summary>
        private bool IsSettlerLimitReached(int offset = 0)
        {
            int sum = zoneInventoryService.GetResourceAmount(zoneID, ModIndexAccess.res_child)
                + zoneInventoryService.GetResourceAmount(zoneID, ModIndexAccess.res_adult) + offset;


            int limit = zoneInventoryService.GetLimitForCategory(zoneID, _ResCategoryID.resourceSettler);

            return sum >= limit;
        }
    }
}
