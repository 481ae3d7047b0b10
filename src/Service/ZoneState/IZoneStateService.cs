/*
 * Holds each zone's weather and hazard states (drought, rain, sand, sandstorm, sickness, radiation
 * storm) and turns them into a production multiplier. ZoneStateData keeps a bitmask of active
 * states plus a list and a map of per-state value objects. The list is what the per-tick update
 * walks, and the map gives lookup by state. Activating a state builds a timer from settings or
 * overrides. The state's bit, notification and statistics entry switch on either at once or when
 * the timer's delay ends, and switch off when the timer reports itself invalid or the state is
 * turned off explicitly. dirtyObservable is marked on changes so observers can refresh.
 */
namespace Service.ZoneState;

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Data;
using Framework.Services;
using global::Generator;
using OdinSerializer;
using Service.Asset;
using Service.Radiation;
using Service.Statistics;
using Service.ZoneNotifications;
using ModSettings = global::Data.ModSettings;

/// <summary>
/// Holds the state values for each zone
/// </summary>
[EZService]
public interface IZoneStateService : IService
{
    void InitZones(int zoneAmount);

    ZoneStateData GetZoneStateData(int zoneId);
    void            Tick(float scaledDt);

    ObservableData<bool> GetDirtyObservable(int zoneId);
    
    /// <summary>
    /// Save-data container: zoneData is indexed by zone id, and zoneAmount is the count the service
    /// loops over.
    /// </summary>
    [EZServiceData]
    public class ZoneStateServiceData
    {
        public ZoneStateData[] zoneData;
        public int             zoneAmount;
    }

    public class ZoneStateData
    {
        [InjectService] private IAssetService            assetService;
        [InjectService] private IZoneNotificationsService zoneNotificationsService;
        [InjectService] private IRadiationService        radiationService;
        [InjectService] private IStatisticsService       statisticsService;

        /// <summary>
        /// Fields without OdinSerialize (settings, injected services, radiationSegmentSize) are set
        /// by ReInit rather than read from save data.
        /// </summary>
        private ModSettings settings;

        public  int ZoneID => zoneID;
        [OdinSerialize]
        private int zoneID;

        /// <summary>
        /// Width of the radiation band from the settings' high threshold up to 1; it normalises
        /// radiation above that threshold into a 0..1 lerp factor.
        /// </summary>
        private float radiationSegmentSize;

        /// <summary>
        /// activeZoneValues and zoneValueMap hold the same value objects; every add and remove
        /// below touches both, so they stay in step.
        /// </summary>
        [OdinSerialize]
        private List<ZoneValue> activeZoneValues = new List<ZoneValue>();
        
        [OdinSerialize]
        private Dictionary<uint, ZoneValue> zoneValueMap = new Dictionary<uint, ZoneValue>();
        
        /// <summary>
        /// One bit per ZoneState. Within this class, bits change only in SetActive, which is also
        /// where notifications and statistics are toggled.
        /// </summary>
        public Bitmask                   stateMask;
        /// <summary>
        /// Used purely as a change signal: MarkDirty is called on it, and its bool value is never
        /// set here.
        /// </summary>
        public ObservableData<bool>      dirtyObservable = new ObservableData<bool>();

        public ZoneStateData(int zoneID)
        {
            this.zoneID = zoneID;
            ReInit();
            radiationSegmentSize = 1f - settings.radiation.radiationFactors.high;
        }

        /// <summary>
        /// Must run after construction and after deserialisation, because it injects the services
        /// and fetches the settings that the state methods below use.
        /// </summary>
        public void ReInit()
        {
            Framework.Core.GetInstance().InjectServicesFor(this);
            settings = assetService.GetSettings();
            radiationSegmentSize = 1f - settings.radiation.radiationFactors.high;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool InDrought()
        {
            return stateMask.HasBitsAll((uint)ZoneState.Drought);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool InSandstorm()
        {
            return stateMask.HasBitsAll((uint)ZoneState.Sandstorm);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsSanded()
        {
            return stateMask.HasBitsAll((uint)ZoneState.Sanded);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsRaining()
        {
            return stateMask.HasBitsAll((uint)ZoneState.Raining);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsSicknessActive()
        {
            return stateMask.HasBitsAll((uint)ZoneState.Sickness);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsRadiationStormActive()
        {
            return stateMask.HasBitsAll((uint)ZoneState.RadiationStorm);
        }

        /// <summary>
        /// Finds the interpolated value between a and b at the percentage t.
        /// t at 0 = a, t at 1 = b
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static float Lerp(float a, float b, float t)
        {
            // Clamps t, so for example Lerp(1, 0.5, 1.4) gives 0.5 and Lerp(1, 0.5, 0.4) gives
            // 0.8.
            if (t < 0f)
                return a;

            if (t > 1.0f)
                return b;
            
            return a + (t * (b - a));
        }
        
        /// <summary>
        /// Estimates the amount of influence the current active zone states have on the production speed of the zone.
        /// Multiplies all influences.
        /// </summary>
        public float CalculateZoneStateProductionInfluence(Components.ZoneStateInfluenceComponent zoneInfluence)
        {
            // Inactive states yield a GetValue of 0, so each influence starts at the neutral 1 and
            // moves toward the configured factor as the state's value rises. For example, a
            // drought factor of 0.6 at value 0.5 gives 0.8.
            float droughtInfluence        = Lerp(1f, zoneInfluence.productionDroughtInfluence,    GetValue(ZoneState.Drought));
            
            float rainingInfluence = 0f;
            // For a rain factor below 1 the direction flips: no rain gives the factor itself and
            // full rain gives 1. For example, factor 0.5 yields 0.5, 0.75 and 1 at values 0, 0.5
            // and 1. A factor of 1 or more grows with rain instead.
            if (zoneInfluence.productionRainInfluence < 1f)
                rainingInfluence = Lerp(zoneInfluence.productionRainInfluence, 1f, GetValue(ZoneState.Raining));
            else
                rainingInfluence = Lerp(1f, zoneInfluence.productionRainInfluence, GetValue(ZoneState.Raining));


            float sandedInfluence         = Lerp(1f, zoneInfluence.productionSandedInfluence,     GetValue(ZoneState.Sanded));
            float sandstormInfluence      = Lerp(1f, zoneInfluence.productionSandstormInfluence,  GetValue(ZoneState.Sandstorm));
            float sicknessInfluence       = Lerp(1f, zoneInfluence.productionSicknessInfluence,   GetValue(ZoneState.Sickness));
            
            float radiationInfluence      = 1f;
            float rads            = radiationService.GetRadiation(zoneID);
            // Radiation only counts above the settings' high threshold. For example, with high at
            // 0.6 the segment is 0.4, so a radiation of 0.8 gives t 0.5 and, with a factor of 0.2,
            // an influence of 0.6.
            float radiationAboveLow       = rads - settings.radiation.radiationFactors.high;
        
            if(radiationAboveLow > 0f)
            {
                float t               = radiationAboveLow / radiationSegmentSize;
                radiationInfluence          = Lerp(1f, zoneInfluence.productionRadiationInfluence, t);
            }
        
            // Factors multiply, so for example 0.8 from drought and 0.6 from radiation give 0.48.
            return droughtInfluence *
                   rainingInfluence *
                   sandedInfluence *
                   sandstormInfluence *
                   sicknessInfluence *
                   radiationInfluence;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsActive(ZoneState state)
        {
            // Because HasBitsAll is used, a combined flag value counts as active only when every
            // one of its bits is set.
            return stateMask.HasBitsAll((uint)state);
        }

        public float GetValue(ZoneState state)
        {
            if (!IsActive(state))
                return 0f;

            uint key = (uint)state;
            
            // Reached only when the bit is set, and the dictionary indexer throws if the map has
            // no entry for that state.
            return zoneValueMap[key].GetValue();
        }

        /// <summary>
        /// Sets the active boolean of the state, triggers all subscribed entities with the event ZoneStateActivated or ZoneStateDeactivated.
        /// </summary>
        private void SetActive(ZoneState state, bool active)
        {
            // Deactivation hooks run before the bit is cleared.
            if(!active)
                OnStateDeactivated(state);
            
            dirtyObservable.MarkDirty();
            
            if(active)
            {
                stateMask.SetBits((uint)state);

                int notificationType = IZoneNotificationsService.ZoneNotificationTypes.GetNotificationTypeForState(state);
                // A notification type of -1 means the state has no notification, so none is
                // toggled.
                if (notificationType > -1)
                    zoneNotificationsService.ActivateNotificationForZone(zoneID, notificationType);
                
                // Statistics record the start and end of each state against the zone's current
                // day.
                statisticsService.StartZoneStateForCurrentDailyDayOfZone(zoneID, state);
            }
            else
            {
                stateMask.UnsetBits((uint)state);
            
                int notificationType = IZoneNotificationsService.ZoneNotificationTypes.GetNotificationTypeForState(state);
                
                if (notificationType > -1)
                    zoneNotificationsService.DeactivateNotificationForZone(zoneID, notificationType);
                
                statisticsService.EndZoneStateForCurrentDailyDayOfZone(zoneID, state);
            }
        }

        /// <summary>
        /// Called when a state has ended, SHOULD ONLY BE CALLED BY SetActive
        /// </summary>
        private void OnStateDeactivated(ZoneState state)
        {
            // HasFlag also matches combined values that include the radiation storm bit; the storm
            // effect is reset to 0 when it ends.
            if(state.HasFlag(ZoneState.RadiationStorm))
                radiationService.SetRadiationStormEffect(zoneID, 0);
        }

        #region Event Shortcuts
        
        /// <summary>
        /// Overwrites delay and duration with each given value that is != -1.
        /// Else uses the given values in the settings
        /// </summary>
        public SetActiveResult SetRainingActive(bool active, float delay = -1f, float duration = -1f, float overrideFadeInTime = -1f, float overrideFadeOutTime = -1f)
        {
            SetActiveResult result = SetActiveDefault(active, ZoneState.Raining, 
                settings.zoneStates.raining, 
                delay, duration, 
                overrideFadeInTime, overrideFadeOutTime);
            
            return result;
        }

        /// <summary>
        /// Overwrites delay and duration with each given value that is != -1.
        /// Else uses the given values in the settings
        /// </summary>
        public SetActiveResult SetSandstormActive(bool active, float delay = -1f, float duration = -1f)
        {
            // Passes -1 for both fade overrides, so a sandstorm always uses the fade times from
            // settings; the same holds for sanded and sickness below.
            SetActiveResult result = SetActiveDefault(active, ZoneState.Sandstorm, 
                settings.zoneStates.sandstorm, 
                delay, duration, 
                -1f, -1f);
            
            return result;
        }

        /// <summary>
        /// Overwrites delay and duration with each given value that is != -1.
        /// Else uses the given values in the settings
        /// </summary>
        public SetActiveResult SetSandedActive(bool active, float delay = -1f, float duration = -1f)
        {
            SetActiveResult  result = SetActiveDefault(active, ZoneState.Sanded, 
                settings.zoneStates.sanded, 
                delay, duration, 
                -1f, -1f);
            
            return result;
        }

        
        /// <summary>
        /// Overwrites delay and duration with each given value that is != -1.
        /// Else uses the given values in the settings
        /// </summary>
        public SetActiveResult SetDroughtActive(bool active, float delay = -1f, float duration = -1f, float overrideFadeInTime = -1f, float overrideFadeOutTime = -1f)
        {
            SetActiveResult result  = SetActiveDefault(active, ZoneState.Drought, 
                settings.zoneStates.drought, 
                delay, duration, 
                overrideFadeInTime, overrideFadeOutTime);
            return result;
        }


        /// <summary>
        /// Overwrites delay and duration with each given value that is != -1.
        /// Else uses the given values in the settings
        /// </summary>
        public SetActiveResult SetSicknessActive(bool active, float delay = -1f, float duration = -1f)
        {
            SetActiveResult result  = SetActiveDefault(active, ZoneState.Sickness, 
                settings.zoneStates.sickness, 
                delay, duration, 
                -1f, -1f);
            
            return result;
        }

        /// <summary>
        /// Overwrites the duration if it is != -1, the delay is always 0.
        /// Else uses the given values in the settings
        /// </summary>
        public SetActiveResult SetRadiationActive(bool active, float duration, float overrideFadeInTime = -1f, float overrideFadeOutTime = -1f)
        {
            // The delay is fixed at 0, and passing -1 as the duration still falls back to the keep
            // time from settings.
            SetActiveResult result  = SetActiveDefault(active, ZoneState.RadiationStorm, 
                settings.zoneStates.radiation,
                0f, duration, overrideFadeInTime, overrideFadeOutTime);
            
            return result;
        }

        #endregion

        /// <summary>
        /// Updates the zone states durations, triggered by the ZoneStateService
        /// </summary>
        public void _Update(float scaledDt)
        {
            // Walks backwards so that RemoveAt on the current index does not skip the next entry.
            for (int i = activeZoneValues.Count - 1; i >= 0; i--)
            {
                ZoneValue activeZoneValue = activeZoneValues[i];
                
                (bool valid, bool dirty, bool hasTurnedActive) result = activeZoneValue.Update(scaledDt);

                if (result.dirty)
                    dirtyObservable.MarkDirty();
                
                // A timer that started in its delay phase sets the state's bit only when its
                // update reports that it has turned active.
                if (result.hasTurnedActive)
                    SetActive(activeZoneValue.ZoneState, true);

                if (result.valid)
                    continue;

                // A value that reports itself invalid is dropped from both the list and the map.
                // SetActive(false) then clears its bit and ends its notification and statistics.
                activeZoneValues.RemoveAt(i);
                
                uint key = (uint)activeZoneValue.ZoneState;
                zoneValueMap.Remove(key);
                
                SetActive(activeZoneValue.ZoneState, false);
            }
        }

        private void RemoveActiveZoneValue(ZoneState state)
        {
            // count is cached, so the loop must break right after RemoveAt. A state with no entry
            // is left untouched and triggers no deactivation side effects.
            int count = activeZoneValues.Count;
            for (int i = 0; i < count; i++)
            {
                if (activeZoneValues[i].ZoneState == state)
                {
                    activeZoneValues.RemoveAt(i);
                    
                    uint key = (uint)state;
                    zoneValueMap.Remove(key);
                    SetActive(state, false);

                    break;
                }
            }
        }

        private SetActiveResult SetActiveDefault(bool active, ZoneState state, ZoneStateValueTimer data, 
            float overrideDelay = -1f, float overrideDuration = -1f, 
            float overrideFadeInTime = -1f, float overrideFadeOutTime = -1f)
        {
            if (active)
            {
                // Each -1 override falls back to settings. A duration override covers the whole
                // span, so the keep time is the duration minus the settings' fade-in and fade-out,
                // not the override fades. For example, a duration of 100 with fades of 10 and 20
                // gives a keep time of 70.
                ZoneStateValueTimer zoneValue = new ZoneStateValueTimer(state,
                    overrideDelay != -1f ? overrideDelay : data.delay,
                    overrideFadeInTime != -1f ? overrideFadeInTime : data.fadeInTime,
                    overrideDuration != -1f ? overrideDuration - data.fadeInTime - data.fadeOutTime : data.keepTime,
                    overrideFadeOutTime != -1f ? overrideFadeOutTime : data.fadeOutTime);

                // Activating a state that already has an entry appends a second list entry, while
                // the map points only at the new one.
                activeZoneValues.Add(zoneValue);
                
                uint key = (uint)state;
                zoneValueMap[key] = zoneValue;

                // If the new timer is not in its WaitingForDelay state, the state is switched on
                // now; otherwise _Update switches it on once the timer reports it has turned
                // active.
                if (zoneValue.State != ZoneStateValueTimer.ZoneValueState.WaitingForDelay)
                    SetActive(state, true);

                // Returns the timings read back from the new timer; turning a state off returns
                // all zeros.
                return new SetActiveResult(zoneValue.delay, zoneValue.fadeInTime, zoneValue.keepTime, zoneValue.fadeOutTime);
            }

            RemoveActiveZoneValue(state);

            return new SetActiveResult(0,0,0,0);
        }
        
        private void SetActiveDefault(bool active, ZoneState state, float initialValue)
        {
            if (active)
            {
                // Re-activating an already active state only overwrites its value and signals
                // observers, without adding an entry or sending notifications again.
                if (IsActive(state))
                {
                    uint key = (uint)state;
                    zoneValueMap[key].SetValue(initialValue);
                    dirtyObservable.MarkDirty();
                    return; 
                }
                
                ZoneValue newValue = new ZoneValue(state, initialValue);
                activeZoneValues.Add(newValue);
                
                uint id = (uint)state;
                zoneValueMap[id] = newValue;
                
                SetActive(state, true);
            }
            else
            {
                RemoveActiveZoneValue(state);
            }
        }

        public ZoneValue __GetZoneValueData(ZoneState state)
        {
            uint stateID = (uint)state;
            
            // Returns null when the state has no value entry, since ZoneValue is a class.
            zoneValueMap.TryGetValue(stateID, out ZoneValue value);

            return value;
        }

        public void _ForceUpdate()
        {
            // Signals observers without changing any state.
            dirtyObservable.MarkDirty();
        }
    }
}
