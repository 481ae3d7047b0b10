/*
 * Declares a ticked service that holds notification data as one observable dictionary from int
 * keys to lists of int. Zones are added to or removed from a notification type, listed per type,
 * and set up singly through InitNotificationsForZone.
 */
using System.Collections.Generic;
using Framework.Services;
using Generator;
using Service.Data;

namespace Service.GlobalNotifications
{
    [EZService]
    public interface IGlobalNotificationService : IService
    {
        void InitGlobalNotificationsData();
        ObservableData<Dictionary<int, List<int>>> GetActiveNotifications();
        /// <summary>
        /// Add and remove both take the zone ID first and the type code second; both are ints, so
        /// swapped arguments still compile.
        /// </summary>
        void AddZoneToNotification(int zoneID, int type);
        void RemoveZoneFromNotification(int zoneID, int type);
        List<int> GetZonesForNotification(int type);
        void InitNotificationsForZone(int zoneID);
        void Tick();

        /// <summary>
        /// Integer codes nested in the interface, running from 0 to 7 with no gaps, for use as the
        /// type argument of the methods above.
        /// </summary>
        static class GlobalNotificationTypes
        {
            public const int TYPE_LOWWATER = 0;
            public const int TYPE_LOWFOOD = 1;
            public const int TYPE_DROUGHTACTIVE = 2;
            public const int TYPE_SANDED = 3;
            public const int TYPE_RAINING = 4;
            public const int TYPE_SANDSTORMACTIVE = 5;
            public const int TYPE_RADIATIONSTORMACTIVE = 6;
            public const int TYPE_VEHICLESWITHSETTLERS = 7;
        }
    }
}
