/*
 * Gathers per-zone notifications and moving settler vehicles into one observable map from a global
 * notification type to a list of IDs. These are zone IDs for most types and ECS entity IDs for the
 * interzone vehicle type. Zone entries arrive through AddZoneToNotification and
 * RemoveZoneFromNotification, translated from zone notification types by a lookup table, and are
 * rebuilt for every zone when a save game loads. Vehicle entries follow an ECS filter whose added
 * and removed queues are drained in Tick, so InitGlobalNotificationsData has to run before the
 * first Tick. The add and remove paths mark the observable dirty so listeners can refresh.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Services;
using Leopotam.EcsLite;
using Pathfinding;
using Service.Data;
using Service.ECSFilter;
using Service.Input;
using Service.UI;
using Service.Zone;
using static Service.Zone.IZoneService;
using Service.ZoneNotifications;
using Systems;
using UnityEngine;

namespace Service.GlobalNotifications
{
    public class GlobalNotificationServiceImpl : IGlobalNotificationService
    {
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IZoneNotificationsService zoneNotificationsService;
        [InjectService]
        private IECSFilterService ecsFilterService;

        /// <summary>
        /// Keys are GlobalNotificationType values cast to int. The remove paths delete a key once
        /// its list is empty, so a present key holds at least one ID.
        /// </summary>
        private ObservableData<Dictionary<int, List<int>>> activeNotifications = new ObservableData<Dictionary<int, List<int>>>();

        private EcsFilter<FilterTransformComponent> vehiclesWithSettlersFilter;
        /// <summary>
        /// In/out tracking for the vehicle filter; it collects entities that entered or left the
        /// filter until Tick clears the queues.
        /// </summary>
        private FilterInOutData vehiclesWithSettlersFilter_InOut;

        /// <summary>
        /// Zone notification types without an entry here are dropped by both the add and the remove
        /// method.
        /// </summary>
        private Dictionary<int, int> zoneNotificationToGlobalNotificationLUT = new()
        {
            { ZoneMetaData.ZoneNotificationsData.NotificationType.None, (int)GlobalNotificationType.None },
            { ZoneMetaData.ZoneNotificationsData.NotificationType.HighStorage, (int)GlobalNotificationType.Warehouse },
            { ZoneMetaData.ZoneNotificationsData.NotificationType.ExportingFromStorage, (int)GlobalNotificationType.Export },
            { ZoneMetaData.ZoneNotificationsData.NotificationType.PlayerRestriction, (int)GlobalNotificationType.Restriction },
            { ZoneMetaData.ZoneNotificationsData.NotificationType.SpecialContract, (int)GlobalNotificationType.SpecialContractFulfillmentProgress },
            { ZoneMetaData.ZoneNotificationsData.NotificationType.TutorialObjective, (int)GlobalNotificationType.TutorialObjective },
            { ZoneMetaData.ZoneNotificationsData.NotificationType.Expedition, (int)GlobalNotificationType.Expedition },
        };

        public ObservableData<Dictionary<int, List<int>>> GetActiveNotifications()
        {
            return this.activeNotifications;
        }

        public void InitGlobalNotificationsData()
        {
            vehiclesWithSettlersFilter = this.ecsFilterService.GetInterzoneVehicleWithSettlerFilter();
            // Turns on the added and removed queues that Tick reads.
            vehiclesWithSettlersFilter_InOut = vehiclesWithSettlersFilter.EnableInOut(true);
        }

        public void OnExitSession()
        {
            // Empties the map in place; ClearAllNotifications does not call MarkDirty.
            ClearAllNotifications();
        }

        public void OnNewSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            // Zone IDs are taken as the range from 0 to the zone count minus one.
            for (int i = 0, iLen = this.zoneService.GetZoneCount(); i < iLen; i++)
            {
                InitNotificationsForZone(i);
            }

            await Task.Yield();
        }

        public void InitNotificationsForZone(int zoneID)
        {
            var notifications = this.zoneNotificationsService.GetZoneNotificationsData(zoneID);
            // Each of the seven listed types is passed on unchanged; any other value falls through
            // the switch and is skipped.
            for (var i = 0; i < notifications.activeNotifications.Count; i++)
            {
                switch (notifications.activeNotifications[i])
                {
                    case ZoneMetaData.ZoneNotificationsData.NotificationType.None:
                        AddZoneToNotification(zoneID, ZoneMetaData.ZoneNotificationsData.NotificationType.None);
                        break;

                    case ZoneMetaData.ZoneNotificationsData.NotificationType.HighStorage:
                        AddZoneToNotification(zoneID, ZoneMetaData.ZoneNotificationsData.NotificationType.HighStorage);
                        break;

                    case ZoneMetaData.ZoneNotificationsData.NotificationType.ExportingFromStorage:
                        AddZoneToNotification(zoneID, ZoneMetaData.ZoneNotificationsData.NotificationType.ExportingFromStorage);
                        break;

                    case ZoneMetaData.ZoneNotificationsData.NotificationType.PlayerRestriction:
                        AddZoneToNotification(zoneID, ZoneMetaData.ZoneNotificationsData.NotificationType.PlayerRestriction);
                        break;

                    case ZoneMetaData.ZoneNotificationsData.NotificationType.SpecialContract:
                        AddZoneToNotification(zoneID, ZoneMetaData.ZoneNotificationsData.NotificationType.SpecialContract);
                        break;

                    case ZoneMetaData.ZoneNotificationsData.NotificationType.TutorialObjective:
                        AddZoneToNotification(zoneID, ZoneMetaData.ZoneNotificationsData.NotificationType.TutorialObjective);
                        break;

                    case ZoneMetaData.ZoneNotificationsData.NotificationType.Expedition:
                        AddZoneToNotification(zoneID, ZoneMetaData.ZoneNotificationsData.NotificationType.Expedition);
                        break;
                }
            }
        }

        public void AddZoneToNotification(int zoneID, int type)
        {
            // Zones not held by the player never get a global entry; removal has no such check.
            if (!this.zoneService.GetZoneMetaData(zoneID).IsZoneOccupiedByPlayer())
            {
                return;
            }

            if (!zoneNotificationToGlobalNotificationLUT.ContainsKey(type))
            {
                return;
            }

            var globalType = zoneNotificationToGlobalNotificationLUT[type];

            // A zone appears at most once per type, but MarkDirty below still runs when the zone
            // was already listed.
            if (!this.activeNotifications.Value.ContainsKey(globalType))
            {
                this.activeNotifications.Value[globalType] = new List<int> { zoneID };
            }
            else if (!this.activeNotifications.Value[globalType].Contains(zoneID))
            {
                this.activeNotifications.Value[globalType].Add(zoneID);
            }

            this.activeNotifications.MarkDirty();
        }

        public void RemoveZoneFromNotification(int zoneID, int type)
        {
            if (!zoneNotificationToGlobalNotificationLUT.ContainsKey(type))
            {
                return;
            }

            var globalType = zoneNotificationToGlobalNotificationLUT[type];

            if (!this.activeNotifications.Value.ContainsKey(globalType))
            {
                return;
            }

            // Removing a zone that is not listed leaves the list as it was, yet the observable is
            // still marked dirty.
            this.activeNotifications.Value[globalType].Remove(zoneID);

            if (this.activeNotifications.Value[globalType].Count <= 0)
            {
                this.activeNotifications.Value.Remove(globalType);
            }

            this.activeNotifications.MarkDirty();
        }

        public List<int> GetZonesForNotification(int type)
        {
            if (!this.activeNotifications.Value.ContainsKey(type))
            {
                // Absent types get a fresh empty list. Otherwise the stored list itself is
                // returned, so changes the caller makes to it alter the shared state.
                return new List<int>();
            }

            return this.activeNotifications.Value[type];
        }

        //vehiclesWithSettlers entities

        private void AddEntityNotification(int globalType, int entity)
        {
            // There is no duplicate check here; each entity from the filter's added queue is
            // appended.
            if (!this.activeNotifications.Value.ContainsKey(globalType))
            {
                this.activeNotifications.Value.Add(globalType, new List<int>());
            }

            this.activeNotifications.Value[globalType].Add(entity);
            this.activeNotifications.MarkDirty();
        }

        private void RemoveEntityNotification(int globalType, int entity)
        {
            if (!this.activeNotifications.Value.ContainsKey(globalType))
            {
                return;
            }

            this.activeNotifications.Value[globalType].Remove(entity);

            // Drops the key once its list is empty, keeping present keys non-empty.
            if (this.activeNotifications.Value[globalType].Count <= 0)
            {
                this.activeNotifications.Value.Remove(globalType);
            }

            this.activeNotifications.MarkDirty();
        }


        //on ECS Tick
        public void Tick()
        {
            // Additions are applied before removals, so an entity that entered and left within one
            // tick ends up unlisted. Clearing each queue after draining it stops the same entities
            // from being handled again next tick.
            if(this.vehiclesWithSettlersFilter_InOut.HasEntitiesInNewQueue())
            {
                foreach (var entity in this.vehiclesWithSettlersFilter_InOut.added)
                {
                    AddEntityNotification((int)GlobalNotificationType.InterzoneVehicle, entity);
                }

                this.vehiclesWithSettlersFilter_InOut.ClearAddedQueue();
            }

            if (this.vehiclesWithSettlersFilter_InOut.HasEntitiesInRemovedQueue())
            {
                foreach (var entity in this.vehiclesWithSettlersFilter_InOut.removed)
                {
                    RemoveEntityNotification((int)GlobalNotificationType.InterzoneVehicle, entity);
                }

                this.vehiclesWithSettlersFilter_InOut.ClearRemovedQueue();
            }

        }

        private void ClearAllNotifications()
        {
            this.activeNotifications.Value.Clear();
        }

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }
    }
}
