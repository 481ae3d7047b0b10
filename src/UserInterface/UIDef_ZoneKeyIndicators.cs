/*
 * Shows three counters for one zone: active events in the zone's sector, warnings taken from the
 * zone state bitmask, and active zone notifications. CreateUI reads the zone data, resolves the
 * sector, optionally loads icons, and adds three value outputs with tooltips. PostCreateUI
 * subscribes to the three sources, and each subscription calls StartUpdateUI. UpdateUI then
 * re-reads all three values at once. The outputs and zoneKeyIndicatorsData are assigned only when
 * data is a UIDef_ZoneKeyIndicatorsData, and PostCreateUI and UpdateUI dereference them.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using UnityEngine;
using UnityEngine.UI;

using Service.Asset;
using Service.Zone;
using Service.ZoneState;
using Service.EventService;
using Service.ZoneNotifications;
using Service.UIData;
using Graph.EventGraph.Goals;

namespace UserInterface
{
    public class UIDef_ZoneKeyIndicators : UIDefinitionEZ2
    {
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private IZoneStateService zoneStateService;
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IZoneNotificationsService zoneNotificationsService;

        private UIValueOutput eventsValueOutput;
        private UIValueOutput notificationsValueOutput;
        private UIValueOutput warningsValueOutput;

        private UIDef_ZoneKeyIndicatorsData zoneKeyIndicatorsData;

        /// <summary>
        /// These icons stay null unless showIcons is set, in which case the value outputs have no
        /// icon. The tooltip icons are loaded either way.
        /// </summary>
        private Sprite eventsIcon;
        private Sprite notificationsIcon;
        private Sprite warninigsIcon;
        /// <summary>
        /// Events are queried per sector, so the zone's sector ID is resolved once in CreateUI.
        /// </summary>
        private int sectorID;

        public UIDef_ZoneKeyIndicators(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            // With any other data type nothing is built, and zoneKeyIndicatorsData stays null for
            // PostCreateUI.
            if (data is UIDef_ZoneKeyIndicatorsData)
            {
                var realData = (UIDef_ZoneKeyIndicatorsData)data;
                zoneKeyIndicatorsData = realData;
                sectorID = zoneService.GetZoneMetaData(realData.zoneID).SectorId;
                if (realData.showIcons)
                {
                    eventsIcon = UIData.UIIcons.GetIconSprite("events");
                    notificationsIcon = UIData.UIIcons.GetIconSprite("notifications");
                    warninigsIcon = UIData.UIIcons.GetIconSprite("warnings");
                }

                // Each label starts at "0" until the first UpdateUI writes the real count.
                eventsValueOutput = AddValueOutput("0", eventsIcon, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData
                {
                    title = 677988785,
                    description = 1042026453,
                    icon = UIData.UIIcons.GetIconSprite("events")
                }, 0, TextAnchor.MiddleCenter);

                notificationsValueOutput = AddValueOutput("0", notificationsIcon, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData
                {
                    title = 341431124,
                    description = 469303834,
                    icon = UIData.UIIcons.GetIconSprite("notifications")
                }, 0, TextAnchor.MiddleCenter);

                warningsValueOutput = AddValueOutput("0", warninigsIcon, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData
                {
                    title = -67719063,
                    description = 1246833899,
                    icon = UIData.UIIcons.GetIconSprite("warnings")
                }, 0, TextAnchor.MiddleCenter);
            }
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);

            //EVENTS
            eventService.GetActiveSectorEvents(sectorID).SubscribeTo(this, (_zoneEvents) =>
            {
                // Every source only requests an update. UpdateUI refreshes all three counters, so
                // a change in one source also refreshes the other two.
                StartUpdateUI();
            }, true);

            //ZONE STATE
            zoneStateService.GetZoneStateData(zoneKeyIndicatorsData.zoneID).dirtyObservable.SubscribeTo(this, (_changed) =>
            {
                // The zone state's dirty observable is the trigger; the bitmask itself is read in
                // UpdateUI.
                StartUpdateUI();
            }, true);

            //NOTIFICATIONS
            zoneNotificationsService.GetZoneNotificationsData(zoneKeyIndicatorsData.zoneID).SubscribeTo(this, (_changed) =>
            {
                StartUpdateUI();
            }, true);
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();

            //EVENTS
            eventsValueOutput.SetLabel(eventService.GetActiveSectorEvents(sectorID).Value.Count.ToString());

            //ZONE STATE
            int warningsAmount = UIHelpers.CountBits(zoneStateService.GetZoneStateData(zoneKeyIndicatorsData.zoneID).stateMask.currentBitmask);
            // The warning count comes from the bits set in the zone state's current bitmask, as
            // UIHelpers.CountBits reports them.
            warningsValueOutput.SetLabel(warningsAmount.ToString());
            // The warning highlight is on for any non-zero warning count and off at zero.
            warningsValueOutput.ToggleWarning(warningsAmount > 0, false);

            //NOTIFICATIONS
            int notificationsAmount = zoneNotificationsService.GetZoneNotificationsData(zoneKeyIndicatorsData.zoneID).activeNotifications.Count;
            // Counts the zone's currently active notifications.
            notificationsValueOutput.SetLabel(notificationsAmount.ToString());
            // Same rule as for warnings: any active notification turns the highlight on.
            notificationsValueOutput.ToggleWarning(notificationsAmount > 0, false);

        }
    }
}
