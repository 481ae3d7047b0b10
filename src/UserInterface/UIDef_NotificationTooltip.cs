/*
 * Shows a notification tooltip, global or zone-bound, with a colored sub-label, a description and
 * an optional list of the player's zones in a sector. ParseData picks the UI data and color by
 * notification kind. CreateTooltipContent and OnUpdateTooltip then choose one of two modes. For
 * some zone notification types, the sub-label follows a zone inventory resource through the
 * subscription held in zoneInventorySubscription. Otherwise the watch is dropped, and the
 * sub-label shows the linked event's countdown, refreshed by Tick, with affected zones listed for
 * sector events. OnDispose drops the subscription and returns pooled zone rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TMPro;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Framework.Services;

namespace UserInterface
{
    [Serializable]
    public class UIDef_NotificationTooltipData : UITooltipDataBase
    {
        public int notificationType;
        public int zoneID;
        [Tooltip("(Optional) An event this notification is linked to. Will be used to output a timer.")]
        public Service.EventService.Events.GeneralEvent linkedEvent;

        /// <summary>
        /// Global needs a negative zone ID and no linked event. For example, zoneID -1 without an
        /// event is global, but zoneID -1 with an event is looked up as a zone notification.
        /// </summary>
        public bool IsGlobalNotification => zoneID < 0 && linkedEvent == null;
    }

    public class UIDef_NotificationTooltip : UIDef_TooltipBase, IUITickable
    {
        [InjectService] protected Service.UIData.IUIDataService uiDataService;
        [InjectService] protected Service.ZoneNotifications.IZoneNotificationsService zoneNotificationsService;
        [InjectService] protected Service.ZoneInventory.IZoneInventoryService          zoneInventoryService;
        [InjectService] protected Service.Asset.IAssetService                          assetService;
        [InjectService] protected Service.IngameUI.IIngameUIService                    ingameUIservice;
        [InjectService] protected Service.Sector.ISectorService                        sectorService;
        [InjectService] protected Service.Zone.IZoneService zoneService;

        /// <summary>
        /// Replaced on every successful ParseData; all refreshes read from it.
        /// </summary>
        private UIDef_NotificationTooltipData tooltipData;
        /// <summary>
        /// UI data for the notification kind chosen in ParseData.
        /// </summary>
        private Service.UIData.EnumUIData uiData;
        private Color color;

        private UIHeader header;
        private UITextComponent subLabel;
        private UITextComponent description;

        private UITextComponent noAffectedZonesLabel;
        private FlexibleGridLayout zonesContent;
        private GMContent              zonesMainContent;
        /// <summary>
        /// Pool of zone rows: UpdateZones reuses them by index and spawns only when the pool is too
        /// short, and OnDispose returns them to the spawner.
        /// </summary>
        private List<GMSelectableStyled> zoneOutputs = new();

        // Resources metrics
        private int? resourceIDToWatch;
        /// <summary>
        /// True prints the stock as time left; false prints the amount with the resource name.
        /// </summary>
        private bool resourceWatchIsTimeLeft;
        /// <summary>
        /// Held only while a resource is watched; ResetResourceWatch and WatchResource's zone check
        /// release it.
        /// </summary>
        private Service.Data.IUnsubscribable zoneInventorySubscription;
        /// <summary>
        /// The zone the subscription belongs to, so WatchResource can tell when a different zone
        /// needs a new subscription.
        /// </summary>
        private int subscribedZoneID;

        /// <summary>
        /// Resource path used to spawn each zone row.
        /// </summary>
        string iconLabelPath = Path.Join("UI", "Elements", "iconLabel");

        public UIDef_NotificationTooltip(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_NotificationTooltipData tooltipData)
            {
                this.tooltipData = tooltipData;

                if (this.tooltipData.IsGlobalNotification)
                {
                    // The UI data and the color are read from the same enum kind, so a global and
                    // a zone notification with the same number resolve to different entries.
                    this.uiData = uiDataService.GetUIDataForEnum<EZ2EnumPool.GlobalNotification>(this.tooltipData.notificationType);
                    this.color = uiDataService.GetUIDataForNotificationType<EZ2EnumPool.GlobalNotification>(this.tooltipData.notificationType).color;
                }
                else
                {
                    this.uiData = uiDataService.GetUIDataForEnum<EZ2EnumPool.ZoneNotification>(this.tooltipData.notificationType);
                    this.color = uiDataService.GetUIDataForNotificationType<EZ2EnumPool.ZoneNotification>(this.tooltipData.notificationType).color;
                }

                return true;
            }

            // A rejected data object returns false without logging.
            return false;
        }

        protected override void CreateTooltipHeader(object data = null)
        {
            header = AddLocalizedHeader("header_tooltip", uiData.nameLocaHash);
            header.SetIcon(assetService.GetSprite(uiData.iconHash));
        }

        protected override void CreateTooltipContent(object data = null)
        {
            // "0" is a placeholder: the resource watch or the timer replaces it, or the label is
            // hidden.
            subLabel = AddText("0", TextAlignmentOptions.Center) as UITextComponent;
            subLabel.color = color;

            description = AddLocalizedText(uiData.descriptionLocaHash, TextAlignmentOptions.Left);
            
            // The first EndContent closes the grid and the second closes this vertical layout. The
            // layout holds the headline, the empty label and the grid, so the whole zone section
            // can be hidden as one object.
            zonesMainContent = AddContent("verticalLayout");
            {
                AddHeadline("tooltipHeadline", -246534296);
                noAffectedZonesLabel = AddLocalizedText(-732897747, TextAlignmentOptions.Center);
                zonesContent = AddContent_GridFixedColumns(1, 30, Vector2.one * 5);
                {
                }
                EndContent();
            }
            EndContent();

            // Default watching stuff
            if (!tooltipData.IsGlobalNotification && tooltipData.notificationType == 1)
            {
                // Food
                WatchResource(Data.ModIndexAccess.res_food, true);
            }
            else if (!tooltipData.IsGlobalNotification && tooltipData.notificationType == 0)
            {
                // Water
                WatchResource(Data.ModIndexAccess.res_water, true);
            }
            else if (!tooltipData.IsGlobalNotification && tooltipData.notificationType == 3)
            {
                // Corpses
                WatchResource(Data.ModIndexAccess.res_corpse, false);
            }
            else
            {
                // Drops any resource watch first so the sub-label is left to the event timer.
                ResetResourceWatch();

                UpdateLinkedEventContent();
            }
        }

        private void UpdateLinkedEventContent()
        {
            bool updateZones = false;
            bool timerActive = false;
            // Without a linked event, both the sub-label and the zone section end up hidden.
            if (tooltipData.linkedEvent != null)
            {
                timerActive = true;
                UpdateTimer();

                // This is an exact type comparison, so zones are listed only when the event's
                // runtime type is SectorEvent itself.
                if (tooltipData.linkedEvent.GetType() == typeof(Service.EventService.Events.SectorEvent))
                {
                    Service.EventService.Events.SectorEvent sectorEvent = (Service.EventService.Events.SectorEvent)tooltipData.linkedEvent;
                    UpdateZones(sectorEvent.sectorId);
                    updateZones = true;
                }
            }
                
            subLabel.gameObject.SetActive(timerActive);
            zonesMainContent.gameObject.SetActive(updateZones);
        }

        private void UpdateZones(int sectorID)
        {
            var zones = sectorService.GetZonesForSector(sectorID);

            int uiOutputCtr = 0;
            // Only zones occupied by the player get a row. For example, with three pooled rows and
            // one occupied zone, row 0 is reused and rows 1 and 2 are hidden by the loop at the
            // end.
            for (int i = 0, cnt = zones.Count; i < cnt; i++)
            {
                var zoneData = zoneService.GetZoneMetaData(zones[i]);

                if (!zoneData.IsZoneOccupiedByPlayer())
                {
                    continue;
                }

                // Zone is occupied by the player, show it!
                Sprite icon = assetService.GetZoneIcon(zoneData.IconID);

                GMSelectableStyled uiElement;
                if (uiOutputCtr < zoneOutputs.Count)
                {
                    uiElement = zoneOutputs[uiOutputCtr];
                    uiElement.gameObject.SetActive(true);
                }
                else
                {
                    // New rows are parented straight to the grid's transform and kept in the pool.
                    uiElement = UISpawner<GMSelectableStyled>.SpawnUI(iconLabelPath, zonesContent.transform as RectTransform);
                    zoneOutputs.Add(uiElement);
                }

                uiElement.SetLabel(zoneData.ZoneName);
                uiElement.SetIcon(icon);
                uiElement.IconVisualElement.SetDefaultColor(zoneData.Color);
                uiOutputCtr++;
            }

            // The empty label shows only when no zone qualified, which includes a sector with no
            // zones.
            noAffectedZonesLabel.gameObject.SetActive(uiOutputCtr == 0);

            for (int i = uiOutputCtr, cnt = zoneOutputs.Count; i < cnt; i++)
            {
                zoneOutputs[i].gameObject.SetActive(false);
            }
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);

            // Subscribes only if a watch was set and no subscription exists yet, so no second
            // subscription is made after WatchResource.
            if (resourceIDToWatch != null && zoneInventorySubscription == null)
            {
                zoneInventorySubscription = zoneInventoryService._GetZoneInventory(tooltipData.zoneID).SubscribeTo(this, OnInventoryUpdate, true);
                subscribedZoneID = tooltipData.zoneID;
            }
        }

        private void OnInventoryUpdate(Dictionary<int, int> inventory)
        {
            // GetRPM is read as a per-minute rate; its absolute value divided by 60 gives units
            // per second, and stock divided by that gives seconds left. For example, a rate of -30
            // gives 0.5 per second, and 100 in stock gives 200 seconds.
            if (resourceWatchIsTimeLeft)
            {
                // Output as time left (for food and water)
                float rpm = Mathf.Abs(zoneInventoryService.GetRPM(tooltipData.zoneID, resourceIDToWatch.Value) / 60.0f);
                // A zero rate shows 0 instead of dividing by zero. A resource missing from the
                // inventory counts as 0, as in the count branch.
                inventory.TryGetValue(resourceIDToWatch.Value, out int stock);
                float timeLeft = rpm > 0.0f ? (stock / rpm) : 0.0f;

                subLabel.SetText(
                    localizationService.GetLocalization(2002370283) +
                    ":\n< " +
                    ingameUIservice.FormatSecondsToMinWithSuffix(timeLeft, true));
            }
            else
            {
                // Output resource amount
                var res = assetService.GetResourceByRandomID(resourceIDToWatch.Value);

                // A resource missing from the inventory counts as 0.
                inventory.TryGetValue(resourceIDToWatch.Value, out int amount);

                // Only an amount of exactly 1 takes the singular name; 0 and every other amount
                // take the plural.
                string resourceName = amount == 1 ? localizationService.GetLocalization(res.ui.nameLocaHash) : localizationService.GetLocalization(res.ui.namePluralLocaHash);

                subLabel.SetText(ingameUIservice.FormatNumberToString(amount) + " " + resourceName);
            }
        }

        /// <summary>
        /// When the parse fails, the tooltip keeps its current content.
        /// </summary>
        public override void OnUpdateTooltip(object data)
        {
            if (ParseData(data))
            {
                header.SetLocalizedTitle(uiData.nameLocaHash);
                header.SetIcon(assetService.GetSprite(uiData.iconHash));
                description.SetTextByLocaHash(uiData.descriptionLocaHash);
                // The kind-dependent color is applied again, since the new data may switch between
                // global and zone lookups.
                subLabel.color = color;

                // Default watching stuff
                if (!tooltipData.IsGlobalNotification && tooltipData.notificationType == 1)
                {
                    // Food
                    WatchResource(Data.ModIndexAccess.res_food, true);
                }
                else if (!tooltipData.IsGlobalNotification && tooltipData.notificationType == 0)
                {
                    // Water
                    WatchResource(Data.ModIndexAccess.res_water, true);
                }
                else if (!tooltipData.IsGlobalNotification && tooltipData.notificationType == 3)
                {
                    // Corpses
                    WatchResource(Data.ModIndexAccess.res_corpse, false);
                }
                else
                {
                    ResetResourceWatch();

                    UpdateLinkedEventContent();
                }
            }
        }

        private void WatchResource(int resourceID, bool displayTimeLeft)
        {
            // Mode and resource are stored before any output, because OnInventoryUpdate reads
            // both.
            resourceIDToWatch = resourceID;
            resourceWatchIsTimeLeft = displayTimeLeft;
            subLabel.gameObject.SetActive(true);

            // An existing subscription is kept while it belongs to the current zone. Only the
            // output is refreshed, directly from the current inventory value.
            if (zoneInventorySubscription != null && subscribedZoneID != tooltipData.zoneID)
            {
                // UnsubscribeAndSetNull clears the field, so the null check below then subscribes
                // for the new zone.
                dataService.UnsubscribeAndSetNull(ref zoneInventorySubscription);
            }
            if (zoneInventorySubscription == null)
            {
                zoneInventorySubscription = zoneInventoryService._GetZoneInventory(tooltipData.zoneID).SubscribeTo(this, OnInventoryUpdate, true);
                subscribedZoneID = tooltipData.zoneID;
            }
            else
            {
                // When the subscription is kept, the output is rebuilt here from the current
                // inventory, so a change of resource or mode in the same zone shows at once.
                OnInventoryUpdate(zoneInventoryService._GetZoneInventory(tooltipData.zoneID).Value);
            }

            // A resource watch never shows the zone section.
            zonesMainContent.gameObject.SetActive(false);
        }

        private void ResetResourceWatch()
        {
            // Null marks that no resource is watched; PostCreateUI checks it before subscribing.
            resourceIDToWatch = null;
            subLabel.gameObject.SetActive(false);

            dataService.UnsubscribeAndSetNull(ref zoneInventorySubscription);
        }

        public override void OnDispose()
        {
            // Drops the inventory subscription first so no inventory callback targets the labels
            // nulled below.
            ResetResourceWatch();
            base.OnDispose();

            for (int i = 0, cnt = zoneOutputs.Count; i < cnt; i++)
            {
                UISpawner<GMSelectableStyled>.ReturnUI(zoneOutputs[i]);
            }
            zoneOutputs.Clear();

            // Tick checks subLabel for null, so nulling it here stops timer updates after
            // disposal.
            header = null;
            description = null;
            subLabel = null;
        }

        public void Tick(float unscaledDeltaTime)
        {
            // Runs on every tick while an event is linked and the tooltip is not disposed.
            if (tooltipData.linkedEvent != null && subLabel != null)
            {
                UpdateTimer();
            }
        }

        private void UpdateTimer()
        {
            // Clamped at zero: a duration of 60 with 75 already run shows 0 rather than a negative
            // time.
            float timeLeft = Mathf.Max(0.0f, tooltipData.linkedEvent.duration - tooltipData.linkedEvent.timeRunning);

            subLabel.SetText(
                localizationService.GetLocalization(-163677910) +
                ":\n" +
                ingameUIservice.FormatSecondsToTimeOutput(timeLeft));
        }
    }
}
