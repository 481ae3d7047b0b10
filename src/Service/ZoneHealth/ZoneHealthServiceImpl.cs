/*
 * Computes a health value between 0 and 1 for each zone and eases each zone's current health
 * toward it. On each Tick, for every zone still alive, the target is rebuilt from the stored base
 * value. A buff chosen by the zone's settler radiation strength is added, plus a settings buff for
 * each of four notifications that is active, and the sum is clamped. The current value then moves
 * toward that target at a speed taken from the settings. All three per-zone arrays live in a
 * ServiceData object from the data service and are indexed by zone ID. InitZones creates the
 * arrays when a loaded save lacks them.
 */
using System;
using System.Threading.Tasks;
using Framework.Services;
using Service.Data;
using Service.Asset;
using Service.Radiation;
using Data;
using Service.GameTime;
using Service.Zone;
using Service.ZoneNotifications;
using Service.ZoneState;
using Unity.Mathematics;
using UnityEngine;
using ZoneNotificationsData = Service.ZoneNotifications.IZoneNotificationsService.ZoneNotificationsServiceData.ZoneNotificationsData;

namespace Service.ZoneHealth
{
    public class ZoneHealthServiceImpl : IZoneHealthService
    {
        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
            // This fetches or creates the persisted data object but does not build the per-zone
            // arrays.
            serviceData = dataService.Get<ServiceData>(createIfNotPresent: true);
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<ServiceData>(createIfNotPresent: true);

            // If any of the three arrays is missing, all three are rebuilt for the current zone
            // count, so a partly filled save loses its stored values.
            if (serviceData.currentHealth == null || serviceData.targetHealth == null || serviceData.baseHealth == null)
            {
                InitZones(zoneService.GetZoneCount());
            }

            await Task.Yield();
        }

        /// <summary>
        /// Worked example for the last step: current 0.8, target 0.3, deltaTime 0.5 and
        /// healthAdaptSpeed 0.2 give a step of 0.1, so current becomes 0.7. The step is never
        /// larger than the remaining gap.
        /// </summary>
        public void Tick(float deltaTime)
        {
            var settings = assetService.GetSettings().zoneHealth;
            
            // The loop length comes from targetHealth, so baseHealth and currentHealth must hold
            // at least as many entries.
            for (int i = 0; i < serviceData.targetHealth.Length; i++)
            {
                // dont update dead colonies
                if(zoneService.GetZoneMetaData(i).IsAlive())
                {
                    // start with the base value
                    var value = serviceData.baseHealth[i];
                    // add radiation
                    var strength = radiationService.GetSettlerRadiationStrength(i);
                    value += GetHealthBuffForRadiationStrength(strength);
                    // add notifications
                    var notifications = zoneNotificationsService.GetZoneNotificationsData(i);
                    // Each active notification adds its settings buff. For example, base 0.6 with
                    // a radiation buff of -0.1 and an active low-food buff of -0.2 gives 0.3
                    // before the clamp, and a sum of 1.2 is clamped to 1.
                    TryAddZoneNotificationBuff(ref value, LOW_FOOD_NOTIFICATION, 
                        settings.lowFoodBuff, notifications);
                    TryAddZoneNotificationBuff(ref value, CORPSES_NOTIFICATION, 
                        settings.corpsesBuff, notifications);
                    TryAddZoneNotificationBuff(ref value, HOMELESS_SETTLERS_NOTIFICATION, 
                        settings.homelessSettlersBuff, notifications);
                    TryAddZoneNotificationBuff(ref value, SICKNESS_NOTIFICATION, 
                        settings.sicknessBuff, notifications);
                    // make sure we are in the expected range
                    value = math.clamp(value, 0f, 1f);
                    
                    // set it directly as target value
                    serviceData.targetHealth[i].Value = value;
                    
                    // move current towards target
                    serviceData.currentHealth[i].Value = Mathf.MoveTowards(serviceData.currentHealth[i].Value, value,
                        deltaTime * settings.healthAdaptSpeed);
                }
            }
        }

        public float GetHealthBuffForRadiationStrength(RadiationStrength strength)
        {
            var settings = assetService.GetSettings().zoneHealth;
            
            switch (strength)
            {
                case RadiationStrength.None:
                    return settings.radiationBuffs.none;
                case RadiationStrength.Low:
                    return settings.radiationBuffs.low;
                case RadiationStrength.Medium:
                    return settings.radiationBuffs.medium;
                case RadiationStrength.High:
                    return settings.radiationBuffs.high;
            }

            // Any strength value without a case here adds no buff.
            return 0;
        }

        private void TryAddZoneNotificationBuff(ref float targetValue, int notificationType, float buffValue,
            ZoneNotificationsData notificationData)
        {
            // An inactive notification leaves the running value unchanged.
            if (notificationData.IsNotificationActive(notificationType))
            {
                targetValue += buffValue;
            }
        }

        public void InitZones(int zoneCount)
        {
            var settings = assetService.GetSettings().zoneHealth;
            
            serviceData.targetHealth = new ObservableData<float>[zoneCount];
            serviceData.currentHealth = new ObservableData<float>[zoneCount];
            // Every baseHealth entry stays 0 until SetBaseHealth is called, while target and
            // current start at defaultZoneHealth.
            serviceData.baseHealth = new float[zoneCount];

            for (int i = 0; i < zoneCount; i++)
            {
                serviceData.targetHealth[i] = new ObservableData<float>(settings.defaultZoneHealth);
                serviceData.currentHealth[i] = new ObservableData<float>(settings.defaultZoneHealth);
            }
        }

        public void SetBaseHealth(int zoneID, float value)
        {
            // The base value is clamped to 0..1 before it is stored, and the next Tick builds the
            // target from it.
            value = Math.Clamp(value, 0f, 1f);
            serviceData.baseHealth[zoneID] = value;
        }

        public void ChangeCurrentHealth(int zoneID, float value)
        {
            // when target health should go down, it should go down instantly
            var ch = serviceData.currentHealth[zoneID].Value;
            // The signed delta is applied to current only and the target is left as it is, so the
            // next Tick pulls current back toward the target at the adapt speed. For example,
            // current 0.7 with -0.3 becomes 0.4.
            ch += value;
            serviceData.currentHealth[zoneID].Value = math.clamp(ch, 0f, 1f);
        }

        public float GetHealth(int zoneID)
        {
            // This returns the target value, the same value GetTargetHealth returns.
            return serviceData.targetHealth[zoneID].Value;
        }

        public ObservableData<float> GetTargetHealthObservable(int zoneID)
        {
            // The stored observable instance is handed out, so subscribers see each write that
            // Tick makes.
            return serviceData.targetHealth[zoneID];
        }

        public ObservableData<float> GetCurrentHealthObservable(int zoneID)
        {
            return serviceData.currentHealth[zoneID];
        }

        public float GetTargetHealth(int zoneID)
        {
            return serviceData.targetHealth[zoneID].Value;
        }

        public float GetCurrentHealth(int zoneID)
        {
            return serviceData.currentHealth[zoneID].Value;
        }

        public float GetBaseHealth(int zoneID)
        {
            return serviceData.baseHealth[zoneID];
        }
        
        public void TriggerSickness(int zoneID, float delay, float duration)
        {
            var data = zoneStateService.GetZoneStateData(zoneID);
            // This only forwards the delay and duration to the zone's state data. No health value
            // changes here.
            data.SetSicknessActive(true, delay, duration);
        }

        public void ResetHealth(int zoneID)
        {
            // All three values are set to 0. If the zone is still alive, the next Tick rebuilds
            // its target from base 0 plus any buffs.
            serviceData.targetHealth[zoneID].Value = 0;
            serviceData.currentHealth[zoneID].Value = 0;
            serviceData.baseHealth[zoneID] = 0;
        }

        [InjectService]
        private IDataService dataService;
        [InjectService]
        private IRadiationService radiationService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private IZoneStateService zoneStateService;
        [InjectService] 
        private IGameTimeService gameTimeService;
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IZoneNotificationsService zoneNotificationsService;

        private ServiceData serviceData;

        /// <summary>
        /// The values 1, 2 and 3 match the IDs the inventory service activates for low food,
        /// homeless settlers and corpses.
        /// </summary>
        private const int LOW_FOOD_NOTIFICATION = 1;
        private const int HOMELESS_SETTLERS_NOTIFICATION = 2;
        private const int CORPSES_NOTIFICATION = 3;
        private const int SICKNESS_NOTIFICATION = 9;
    }
}
