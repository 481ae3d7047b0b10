/*
 * Declares a service that tracks which notification types are active in each zone, together with
 * its saved data and the int ids of those types. Each zone's entry is an ObservableData<bool>
 * carrying a list of active type ids, so a change can be flagged on the entry itself. Besides
 * switching types on and off, the service exposes a Tick and per-zone ECS filters for conditions
 * that are found from entities, such as empty work areas and corpses.
 */
using System;
using System.Collections.Generic;
using Data;
using Framework.Services;
using Generator;
using Leopotam.EcsLite;
using Newtonsoft.Json;
using Service.Statistics;

namespace Service.ZoneNotifications
{
    [EZService]
    public interface IZoneNotificationsService : IService
    {
        void InitZoneNotificationsData(int zoneAmount, bool isSavegame);
        
        ZoneNotificationsServiceData.ZoneNotificationsData GetZoneNotificationsData(int zoneID);

        void ActivateNotificationForZone(int zoneID, int intType);
        void DeactivateNotificationForZone(int zoneID, int intType);
        void InitNotificationsForZone(int zoneID, bool allowDeactivation = false);
        void ClearNotificationsForZone(int zoneID);

        void Tick();

        EcsFilter<NoFilterData> GetEmptyWorkAreaQueryForZone(int zoneID);
        EcsFilter<global::Systems.FilterTransformComponent> GetCorpsesQueryForZone(int zoneID);

        [EZServiceData]
        public class ZoneNotificationsServiceData
        {
            /// <summary>
            /// One entry per zone, indexed by zone id.
            /// </summary>
            public ZoneNotificationsData[] zones;

            public class ZoneNotificationsData : Service.Data.ObservableData<bool>
            {
                /// <summary>
                /// Holds each type at most once as long as it is changed only through the service,
                /// whose activate method checks IsNotificationActive first.
                /// </summary>
                public List<int> activeNotifications;

                public ZoneNotificationsData()
                {
                    activeNotifications = new List<int>();
                }

                public bool IsNotificationActive(int notificationType)
                {
                    return activeNotifications.Contains(notificationType);
                }
            }
        }


        /// <summary>
        /// Type ids are int constants so they can be stored in activeNotifications and passed
        /// through the int-typed service methods.
        /// </summary>
        public static class ZoneNotificationTypes
        {
            public const int TYPE_LOWWATER = 0;
            public const int TYPE_LOWFOOD = 1;
            public const int TYPE_HOMELESSSETTLERS = 2;
            public const int TYPE_CORPSES = 3;
            public const int TYPE_DROUGHTACTIVE = 4;
            public const int TYPE_SANDED = 5;
            public const int TYPE_RAINING = 6;
            public const int TYPE_EMPTYWORKAREAS = 7;
            public const int TYPE_SANDSTORMACTIVE = 8;
            public const int TYPE_SICKNESSACTIVE = 9;
            public const int TYPE_RADIATIONSTORMACTIVE = 10;
            public const int TYPE_NOBUILDERS = 11;

            /// <summary>
            /// Only six zone states map to a type; every other state returns -1, which matches no
            /// constant above, so callers must check for it before activating.
            /// </summary>
            public static int GetNotificationTypeForState(Service.ZoneState.ZoneState state)
            {
                switch (state)
                {
                    case Service.ZoneState.ZoneState.Sandstorm:
                        return TYPE_SANDSTORMACTIVE;
                    case Service.ZoneState.ZoneState.Sanded:
                        return TYPE_SANDED;
                    case Service.ZoneState.ZoneState.Drought:
                        return TYPE_DROUGHTACTIVE;
                    case Service.ZoneState.ZoneState.Raining:
                        return TYPE_RAINING;
                    case Service.ZoneState.ZoneState.Sickness:
                        return TYPE_SICKNESSACTIVE;
                    case Service.ZoneState.ZoneState.RadiationStorm:
                        return TYPE_RADIATIONSTORMACTIVE;
                    default:
                        return -1;
                }
            }

        }
    }
}
