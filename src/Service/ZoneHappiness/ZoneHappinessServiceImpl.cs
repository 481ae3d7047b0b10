/*
 * Tracks three happiness values per zone. The base is set from outside, the target is derived from
 * the base each tick, and the current value drifts toward the target. Tick adds radiation and
 * notification buffs to the base, clamps the result to 0..1, and moves the current value by at
 * most deltaTime times the adapt speed. Only zones that the zone metadata reports as alive are
 * updated. InitZones must have created the arrays before Tick runs; the loaded-save path calls it
 * when any array is missing.
 */
using System;
using System.Threading.Tasks;
using Framework.Services;
using Service.Asset;
using Service.Data;
using Service.Radiation;
using Service.Zone;
using Service.ZoneNotifications;
using UnityEngine;

namespace Service.ZoneHappiness
{
    public class ZoneHappinessServiceImpl : IZoneHappinessService
    {
        [InjectService]
        private IDataService dataService;

        [InjectService]
        private IRadiationService radiationService;

        [InjectService]
        private IAssetService assetService;
        
        [InjectService]
        private IZoneService zoneService;
        
        [InjectService]
        private IZoneNotificationsService zoneNotificationsService;

        private ServiceData serviceData;
        
        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnExitSession()
        {
           
        }

        public void OnNewSession()
        {
            // Only fetches the data here; the arrays stay unset until InitZones is called.
            serviceData = dataService.Get<ServiceData>(true);
        }

        public void OnQuit()
        {
            
        }

        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<ServiceData>(true);

            // A single missing array rebuilds all three, resetting every zone to the default
            // happiness.
            if(serviceData.currentHappiness == null || serviceData.targetHappiness == null || serviceData.baseHappiness == null)
            {
                //happiness data does not exist. Whatever. Init it.
                InitZones(zoneService.GetZoneCount());
            }

            await Task.Yield();
        }

        public void Tick(float deltaTime)
        {
            Modsettings.ZoneHappiness settings = assetService.GetSettings().zoneHappiness;
            // The loop bound is the array length, not the zone service's count.
            for(int zoneID = 0; zoneID < serviceData.targetHappiness.Length; zoneID++)
            {
                // Dead and unoccupied zones are left untouched, so a zone that was reset keeps its
                // zero values.
                if(zoneService.GetZoneMetaData(zoneID).IsAlive())
                {
                    // Add nonpersistent happiness buffs
                    float target = serviceData.baseHappiness[zoneID];
                    
                    global::Data.RadiationStrength radiationStrength = radiationService.GetSettlerRadiationStrength(zoneID);
                    target += GetHappinessBuffForRadiationStrength(radiationStrength);

                    IZoneNotificationsService.ZoneNotificationsServiceData.ZoneNotificationsData notificationData = 
                        zoneNotificationsService.GetZoneNotificationsData(zoneID);

                    // Each active notification type adds its configured buff once. For example,
                    // base 0.9 plus buffs totalling 0.2 gives 1.1, which is clamped to 1.
                    TryAddZoneNotificationBuff(ref target, (int)global::Data.ZoneNotificationType.corpse, settings.corpsesBuff, notificationData);
                    TryAddZoneNotificationBuff(ref target, (int)global::Data.ZoneNotificationType.setllers, settings.homelessSettlersBuff, notificationData);
                    TryAddZoneNotificationBuff(ref target, (int)global::Data.ZoneNotificationType.lowWater, settings.lowWaterBuff, notificationData);
                    TryAddZoneNotificationBuff(ref target, (int)global::Data.ZoneNotificationType.lowFood, settings.lowFoodBuff, notificationData);
                    TryAddZoneNotificationBuff(ref target, (int)global::Data.ZoneNotificationType.sickness, settings.sicknessBuff, notificationData);

                    //has to be between 0..1
                    target = Mathf.Clamp01(target);
                    
                    //set new observable values
                    serviceData.targetHappiness[zoneID].Value = target;
                    // Moves without overshooting: current 0.4, target 0.7, speed 0.05 and
                    // deltaTime 1 give 0.45.
                    serviceData.currentHappiness[zoneID].Value = Mathf.MoveTowards(serviceData.currentHappiness[zoneID].Value, target,
                        deltaTime * settings.happinessAdaptSpeed);
                }
            }
        }
        
        /// <summary>
        /// Any strength outside the four mapped values gives 0.
        /// </summary>
        public float GetHappinessBuffForRadiationStrength(global::Data.RadiationStrength strength)
        {
            Modsettings.ZoneHappiness settings = assetService.GetSettings().zoneHappiness;
            switch(strength)
            {
                case global::Data.RadiationStrength.None:
                    return settings.radiationBuffs.none;
                case global::Data.RadiationStrength.Low:
                    return settings.radiationBuffs.low;
                case global::Data.RadiationStrength.Medium:
                    return settings.radiationBuffs.medium;
                case global::Data.RadiationStrength.High:
                    return settings.radiationBuffs.high;
            }

            return 0.0f;
        }
        
        private void TryAddZoneNotificationBuff(ref float targetValue, int notificationType, 
            float buffValue, IZoneNotificationsService.ZoneNotificationsServiceData.ZoneNotificationsData notificationData)
        {
            bool value = notificationData.IsNotificationActive(notificationType);
            if(value)
            {
                targetValue += buffValue;
            }
        }

        public void InitZones(int zoneCount)
        {
            Modsettings.ZoneHappiness settings = assetService.GetSettings().zoneHappiness;
            
            serviceData.targetHappiness = new ObservableData<float>[zoneCount];
            serviceData.currentHappiness = new ObservableData<float>[zoneCount];
            // Base starts at 0 while target and current start at the default. Unless
            // SetBaseHappiness runs first, the first Tick pulls the target down to the buffs
            // alone.
            serviceData.baseHappiness = new float[zoneCount];
            
            for(int i = 0; i < zoneCount; i++)
            {
                serviceData.targetHappiness[i] = new ObservableData<float>(settings.defaultZoneHappiness);
                serviceData.currentHappiness[i] = new ObservableData<float>(settings.defaultZoneHappiness);
            }
        }

        public void SetBaseHappiness(int zoneID, float value)
        {
            value = Math.Clamp(value, 0.0f, 1.0f);
            serviceData.baseHappiness[zoneID] = value;
        }

        /// <summary>
        /// Applies an immediate clamped change to the current value only. Later ticks move it back
        /// toward the target.
        /// </summary>
        public void ChangeCurrentHappiness(int zoneID, float value)
        {
            float current = serviceData.currentHappiness[zoneID].Value;
            current += value;
            serviceData.currentHappiness[zoneID].Value = Mathf.Clamp01(current);
        }

        public float GetTargetHappiness(int zoneID)
        {
            return serviceData.targetHappiness[zoneID].Value;
        }

        public float GetCurrentHappiness(int zoneID)
        {
            return serviceData.currentHappiness[zoneID].Value;
        }
        
        public float GetBaseHappiness(int zoneID)
        {
            return serviceData.baseHappiness[zoneID];
        }

        /// <summary>
        /// Called by ZoneMetaData.SetIsDead when an occupied zone dies. Tick then skips the zone
        /// because it is no longer alive, so all three values stay at 0.
        /// </summary>
        public void ResetHappiness(int zoneID)
        {
            serviceData.targetHappiness[zoneID].Value = 0.0f;
            serviceData.currentHappiness[zoneID].Value = 0.0f;
            serviceData.baseHappiness[zoneID] = 0.0f;
        }

        public ObservableData<float> GetTargetHappinessObservable(int zoneID)
        {
            return serviceData.targetHappiness[zoneID];
        }

        public ObservableData<float> GetCurrentHappinessObservable(int zoneID)
        {
            return serviceData.currentHappiness[zoneID];
        }
    }
}
