/*
 * Keeps, for each zone, which notification types are active, and mirrors every change into the
 * global notification service. InitZoneNotificationsData has to run before anything else: it
 * builds the per-zone ECS filters, creates empty notification data for a new game, and subscribes
 * to each zone's available professionals to raise the no-builders flag. Tick then scans those
 * filters to switch the empty-work-area and no-builders notifications, while
 * InitNotificationsForZone derives the state-driven notifications from the zone state service. For
 * a loaded save the data comes from OnSaveGameLoaded, and saves in a format older than 41 get
 * their state-driven notifications rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Newtonsoft.Json;
using Service.Data;
using Service.EntityManager;
using Service.GlobalNotifications;
using Service.Serializer;
using Service.Zone;
using Service.ZoneProfession;
using Service.ZoneState;


namespace Service.ZoneNotifications
{
    public class ZoneNotificationsServiceImpl : global::Service.ZoneNotifications.IZoneNotificationsService
    {
        [InjectService] private IDataService dataService;
        [InjectService] private IGlobalNotificationService globalNotificationService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IZoneService zoneService;
        [InjectService] private IZoneStateService zoneStateService;
        [InjectService] private global::Service.ECSFilter.IECSFilterService ecsFilterService;
        [InjectService] private global::Service.ZoneProfession.IZoneProfessionService zoneProfessionService;


        /// <summary>
        /// Set by InitZoneNotificationsData for a new game or by OnSaveGameLoaded for a loaded one;
        /// every zone lookup indexes data.zones.
        /// </summary>
        private IZoneNotificationsService.ZoneNotificationsServiceData data;
        /// <summary>
        /// Loop bound for Tick and the length of the filter arrays.
        /// </summary>
        private int zoneCount;

        private EcsFilter<NoFilterData>[] workAreaFilters;
        private EcsFilter<Systems.FilterTransformComponent>[] corpsesFilters;
        private EcsFilter<NoFilterData>[] constructionSiteFilters;

        /// <summary>
        /// Raised by the professional subscriptions; Tick evaluates the no-builders notification
        /// only while it is set.
        /// </summary>
        private bool updateNoBuilders;

        /// <summary>
        /// Only yields; the real setup waits for InitZoneNotificationsData, which needs the zone
        /// count.
        /// </summary>
        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void InitZoneNotificationsData(int zoneCount, bool isSavegameLoaded)
        {
            // Clears subscriptions owned by this service before the loop below registers one per
            // zone again.
            dataService.UnsubscribeAll(this);
            this.zoneCount = zoneCount;
            // For a loaded save, data is left as it is, so zones keep the notifications they were
            // saved with.
            if (!isSavegameLoaded)
            {
                data = dataService.Get<IZoneNotificationsService.ZoneNotificationsServiceData>(true);
                data.zones = new IZoneNotificationsService.ZoneNotificationsServiceData.ZoneNotificationsData[zoneCount];
            }

            workAreaFilters = new EcsFilter<NoFilterData>[this.zoneCount];
            constructionSiteFilters = new EcsFilter<NoFilterData>[this.zoneCount];
            corpsesFilters = new EcsFilter<global::Systems.FilterTransformComponent>[this.zoneCount];

            for (int i = 0; i < zoneCount; i++)
            {
                if (!isSavegameLoaded)
                {
                    data.zones[i] = new IZoneNotificationsService.ZoneNotificationsServiceData.ZoneNotificationsData();
                }

                var zoneWorld = entityManagerService.GetZoneWorld(i);
                var vegetationWorld = entityManagerService.GetVegetationWorld(i);

                // work area that is empty
                var workAreaFilter = zoneWorld.Filter<ConsumeEntityComponent>()
                    .TagsSet(34896609313ul)
                    .TagsNotSet(EntityTagBits.MARKED_FOR_DESTRUCTION)
                    .End(512);
                // The filter keeps ConsumeEntityComponent entities not marked for destruction;
                // which of them count as empty is decided in Tick.
                workAreaFilters[i] = workAreaFilter;

                // construction site
                var constructionSiteFilter = zoneWorld.Filter<BuildingCategoryComponent>()
                    .TagsSet(268435457ul)
                    .TagsNotSet(2251799813685377ul)
                    .End(512);
                // Tick reads only this filter's entity count, as the number of construction sites.
                constructionSiteFilters[i] = constructionSiteFilter;

                // Corpses are queried in the zone's vegetation world, not its zone world, and the
                // filter yields FilterTransformComponent values.
                var corpsesFilter = vegetationWorld.Filter<TransformComponent>()
                    .TagsSet(68719476739ul)
                    .TagsNotSet(EntityTagBits.MARKED_FOR_DESTRUCTION)
                    .End<global::Systems.FilterTransformComponent>(512);

                corpsesFilters[i] = corpsesFilter;

                // Any change in the zone's available professionals marks the no-builders check as
                // needing to run.
                zoneProfessionService.GetAllAvailableProfessionals(i).SubscribeTo(this, (_professionals) =>
                {
                    updateNoBuilders = true;
                }, true);
            }
        }

        /// <summary>
        /// Does nothing if the type is already active, so the global service hears of each
        /// activation once; otherwise the zone entry is marked dirty for its observers.
        /// </summary>
        public void ActivateNotificationForZone(int zoneID, int intType)
        {
            var zoneNotificationData = data.zones[zoneID];
            if (!zoneNotificationData.IsNotificationActive(intType))
            {
                zoneNotificationData.activeNotifications.Add(intType);
                zoneNotificationData.MarkDirty();
                globalNotificationService.AddZoneToNotification(zoneID, intType);
            }
        }

        /// <summary>
        /// Mirror of the activate method: a type not in the list is ignored, which lets
        /// ClearNotificationsForZone deactivate every type without checking.
        /// </summary>
        public void DeactivateNotificationForZone(int zoneID, int intType)
        {
            var zoneNotificationData = data.zones[zoneID];
            if (zoneNotificationData.IsNotificationActive(intType))
            {
                zoneNotificationData.activeNotifications.Remove(intType);
                zoneNotificationData.MarkDirty();
                globalNotificationService.RemoveZoneFromNotification(zoneID, intType);
            }
        }

        /// <summary>
        /// zoneID must be below the zone count given at init, or the array access throws.
        /// </summary>
        public IZoneNotificationsService.ZoneNotificationsServiceData.ZoneNotificationsData GetZoneNotificationsData(int zoneID)
        {
            return data.zones[zoneID];
        }

        public EcsFilter<NoFilterData> GetEmptyWorkAreaQueryForZone(int zoneID)
        {
            return workAreaFilters[zoneID];
        }

        public EcsFilter<global::Systems.FilterTransformComponent> GetCorpsesQueryForZone(int zoneID)
        {
            return corpsesFilters[zoneID];
        }

        /// <summary>
        /// Runs for every zone on every call; only the empty-work-area and no-builders types are
        /// handled here.
        /// </summary>
        public void Tick()
        {
            for (int i = 0; i < zoneCount; i++)
            {
                var zoneNotificationData = GetZoneNotificationsData(i);
                var emptyWorkArea = workAreaFilters[i];
                var zoneWorld = entityManagerService.GetZoneWorld(i);

                // check empty work areas
                int amountOfEmptyWorkAreas = 0;
                var emptyWorkareaNotificationActive = zoneNotificationData.IsNotificationActive(IZoneNotificationsService.ZoneNotificationTypes.TYPE_EMPTYWORKAREAS);
                foreach (var (entity, _) in emptyWorkArea)
                {
                    // An entity whose workers target is 0 is never counted, whatever its outputs.
                    if (zoneWorld.HasWorkersComponent(entity, out WorkersComponent worker))
                    {
                        if (worker.targetAmount == 0)
                        {
                            continue;
                        }
                    }

                    if (zoneWorld.HasConsumeEntityComponent(entity, out ConsumeEntityComponent consumeEntityComponent))
                    {
                        // Counted only when the first output resource has an amount above 0, which
                        // needs at least one output entry; an entity without the component is
                        // counted outright. Example: a target of 2 with output 5 counts, and a
                        // target of 2 with output 0 does not.
                        if (consumeEntityComponent.outputResources[0].Amount > 0)
                        {
                            amountOfEmptyWorkAreas++;
                        }
                    }
                    else
                    {
                        amountOfEmptyWorkAreas++;
                    }
                }

                // State changes only on a transition, so a count that stays above 0 does not call
                // the activate method again on each tick.
                if (!emptyWorkareaNotificationActive && amountOfEmptyWorkAreas > 0)
                {
                    ActivateNotificationForZone(i, IZoneNotificationsService.ZoneNotificationTypes.TYPE_EMPTYWORKAREAS);
                }
                else if (emptyWorkareaNotificationActive && amountOfEmptyWorkAreas == 0)
                {
                    DeactivateNotificationForZone(i, IZoneNotificationsService.ZoneNotificationTypes.TYPE_EMPTYWORKAREAS);
                }

                // check empty construction sites
                var constructionSites = constructionSiteFilters[i];
                var numberOfConstructionSiteNotificationActive = constructionSites.GetEntitiesCount();
                var noBuildersNotificationActive = zoneNotificationData.IsNotificationActive(IZoneNotificationsService.ZoneNotificationTypes.TYPE_NOBUILDERS);
                bool updateNoBuilders = this.updateNoBuilders;
                if (updateNoBuilders)
                {
                    var builders = zoneProfessionService.GetProfessionCount(i, _ProfessionID.builder);
                    // Example: 0 builders with 3 construction sites activates it; once a builder
                    // appears or the site count reaches 0, it is deactivated.
                    if (builders == 0 && !noBuildersNotificationActive && numberOfConstructionSiteNotificationActive > 0)
                    {
                        ActivateNotificationForZone(i, IZoneNotificationsService.ZoneNotificationTypes.TYPE_NOBUILDERS);
                    }
                    else if ((builders > 0 || numberOfConstructionSiteNotificationActive == 0) && noBuildersNotificationActive)
                    {
                        DeactivateNotificationForZone(i, IZoneNotificationsService.ZoneNotificationTypes.TYPE_NOBUILDERS);
                    }
                }
            }
        }

        /// <summary>
        /// Covers only the six zone-state types; with allowDeactivation false it can add
        /// notifications but never clear ones whose state has ended.
        /// </summary>
        public void InitNotificationsForZone(int zoneID, bool allowDeactivation = false)
        {
            var zoneStateData = zoneStateService.GetZoneStateData(zoneID);

            CheckNotificationForZone(zoneID, IZoneNotificationsService.ZoneNotificationTypes.TYPE_DROUGHTACTIVE, zoneStateData.InDrought(), allowDeactivation);
            CheckNotificationForZone(zoneID, IZoneNotificationsService.ZoneNotificationTypes.TYPE_SANDSTORMACTIVE, zoneStateData.InSandstorm(), allowDeactivation);
            CheckNotificationForZone(zoneID, IZoneNotificationsService.ZoneNotificationTypes.TYPE_SANDED, zoneStateData.IsSanded(), allowDeactivation);
            CheckNotificationForZone(zoneID, IZoneNotificationsService.ZoneNotificationTypes.TYPE_RAINING, zoneStateData.IsRaining(), allowDeactivation);
            CheckNotificationForZone(zoneID, IZoneNotificationsService.ZoneNotificationTypes.TYPE_RADIATIONSTORMACTIVE, zoneStateData.IsRadiationStormActive(), allowDeactivation);
            CheckNotificationForZone(zoneID, IZoneNotificationsService.ZoneNotificationTypes.TYPE_SICKNESSACTIVE, zoneStateData.IsSicknessActive(), allowDeactivation);
        }

        private void CheckNotificationForZone(int zoneID, int notificationType, bool isActive, bool allowDeactivation)
        {
            if (isActive)
            {
                ActivateNotificationForZone(zoneID, notificationType);
            }
            else
            {
                if (allowDeactivation)
                {
                    DeactivateNotificationForZone(zoneID, notificationType);
                }
            }
        }

        /// <summary>
        /// Deactivates each value of the ZoneNotification enum cast to int; values that are not
        /// active are no-ops.
        /// </summary>
        public void ClearNotificationsForZone(int zoneID)
        {
            var array = Enum.GetValues(typeof(EZ2EnumPool.ZoneNotification));

            for (int i = 0; i < array.Length; i++)
            {
                DeactivateNotificationForZone(zoneID, (int)array.GetValue(i));
            }
        }

        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
        }

        public void OnQuit()
        {
        }

        /// <summary>
        /// Loaded data replaces whatever InitZoneNotificationsData left; the Tick-driven types are
        /// not rebuilt here.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            data = dataService.Get<IZoneNotificationsService.ZoneNotificationsServiceData>(false);

            // Saves written before format 41 rebuild the state-driven notifications with
            // deactivation allowed, using the zone service's count rather than the zoneCount
            // field.
            if (FileFormat.LOADED_FILEFORMAT < 41)
            {
                var zoneCount = zoneService.GetZoneCount();
                for (int i = 0; i < zoneCount; i++)
                {
                    InitNotificationsForZone(i, true);
                }
            }

           
            await Task.Yield();
        }
    }
}
