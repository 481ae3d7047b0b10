/*
 * Drives one warning notification button for a running event. Setup fills in the icon, timer
 * colour, tooltip, click handler and optional sound from the notification type, and stores the
 * event and its sector. Each Tick then drains the timer fill as the event runs. A click cycles
 * through the zones of the event's sector and focuses the first one the player occupies. Services
 * are injected in Initialize, which must run before Setup. Tick does nothing until Setup has
 * stored an event.
 */
using Data;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.EventService.Events;
using Service.IngameUI;
using Service.Sector;
using Service.UIData;
using static Service.UIData.UIDataServiceImpl;
using Service.Zone;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIWarningNotificationOutput : GMButton, ITooltip
    {
        //--------------
        //---SERVICES---
        //--------------
        [InjectService] private readonly IUIDataService uiDataService;
        [InjectService] private readonly IAssetService assetService;
        [InjectService] private readonly ISectorService sectorService;
        [InjectService] private readonly IIngameUIService ingameUIService;
        [InjectService] private readonly IZoneService zoneService;
        [InjectService] private readonly Service.Audio.IAudioService audioService;

        //------------
        //---FIELDS---
        //------------
        [SerializeField] private GMImageComponent timerOutput;
        [SerializeField] private GMVisualElement timerOutputVE;

        /// <summary>
        /// Built in Setup by CreateTooltipData and replaceable through SetTooltipData;
        /// GetTooltipData hands it to the ITooltip consumer.
        /// </summary>
        private TooltipData tooltipData;

        private GeneralEvent generalEvent;

        /// <summary>
        /// Position in the sector's zone list for the last click; each click starts searching one
        /// past it, so repeated clicks move on to the next occupied zone.
        /// </summary>
        private int currentZoneIndex;

        /// <summary>
        /// Holds -1 when the event carries no sector, which turns clicks into no-ops.
        /// </summary>
        private int sectorID;

        //-------------
        //---GETTERS---
        //-------------
        public GeneralEvent GeneralEvent => generalEvent;

        //-------------
        //---METHODS---
        //-------------
        public override void Initialize()
        {
            base.Initialize();

            Core.GetInstance().InjectServicesFor(this);
        }

        public void Setup(GeneralEvent generalEvent, int notificationType, bool playSound)
        {
            this.generalEvent = generalEvent;

            // Only a SectorEvent carries a sector id; any other event type gets -1.
            if (generalEvent is SectorEvent sectorEvent)
            {
                this.sectorID = sectorEvent.sectorId;
            }
            else
            {
                this.sectorID = -1;
            }

            // Reset so a reused button starts cycling from the start of the zone list again.
            this.currentZoneIndex = 0;

            EnumUIData uiData = this.uiDataService.GetUIDataForEnum<EZ2EnumPool.ZoneNotification>(notificationType);
            
            Sprite icon = this.assetService.GetSprite(uiData.iconHash);

            UINotificationData notificationData = this.uiDataService.GetUIDataForNotificationType<EZ2EnumPool.ZoneNotification>(notificationType);

            //Apply Icon
            this.SetIcon(icon);
            this.timerOutputVE.SetDefaultColor(notificationData.color);

            //Set Event callback
            this.SetClickCallback(this.OnNotificationClicked);

            //Setup TooltipData
            this.CreateTooltipData(icon , notificationType);

            if (playSound)
                this.audioService.PlaySoundUI(notificationData.soundHash);
        }

        /// <summary>
        /// Called from Setup after generalEvent and sectorID are stored, because the tooltip data
        /// copies both.
        /// </summary>
        public virtual void CreateTooltipData(Sprite icon , int notificationType)
        { 
            (int title, int description) tooltipTexts = this.UnpackLocaForNotification(notificationType);

            this.tooltipData = new TooltipData(this.RectTransform, typeof(UIDef_NotificationWarningTooltip), new UIDef_NotificationWarningTooltipData()
            {
                icon = icon,
                titleLocaHash = tooltipTexts.title,
                descriptionLocaHash = tooltipTexts.description,
                sectorID = this.sectorID,
                linkedEvent = generalEvent
            });
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            // generalEvent stays null until Setup, so a pooled button that was never set up leaves
            // its fill alone.
            if (generalEvent == null)
                return;

            // Remaining fraction of the event: timeRunning 3 of duration 12 gives 1 - 0.25 = 0.75,
            // reaching 0 when the event has run its full duration.
            this.timerOutput.fillAmount = 1f - (generalEvent.timeRunning/ generalEvent.duration);
        }

        /// <summary>
        /// While an event is set, the next Tick overwrites this value.
        /// </summary>
        public void SetTimerOutput(float normalizedTime)
        {
            this.timerOutput.fillAmount = normalizedTime;
        }

        public void SetTooltipData(TooltipData tooltipData)
        {
            this.tooltipData = tooltipData;
        }

        public TooltipData GetTooltipData()
        {
            return this.tooltipData;
        }

        /// <summary>
        /// Only two notification types have tooltip texts; every other type yields (0, 0) for title
        /// and description.
        /// </summary>
        private (int tooltipTitle , int tooltipDescription) UnpackLocaForNotification(int notificationType)
        {
            switch (notificationType)
            {
                case (int)EZ2EnumPool.ZoneNotification.ResourceStorageFull:
                    return (948151843, 281652265);

                case (int)EZ2EnumPool.ZoneNotification.HealingSpellAlert:
                    return (486641567, 2044976325);

                default:

                    return (0, 0);
            }
        }

        private void OnNotificationClicked()
        {
            if(this.sectorID < 0)
                return;

            List<int> zoneIDs = this.sectorService.GetZonesForSector(this.sectorID);

            // At most one pass over the list, starting one past the last index. With 3 zones and
            // index 0 it checks 1, 2, then 0. If no zone is occupied, the index ends where it
            // began and nothing is focused. An empty list skips the loop, so the modulo never
            // divides by zero.
            for (int i = 0, iLen = zoneIDs.Count; i < iLen; i++)
            {
                this.currentZoneIndex = (this.currentZoneIndex + 1) % zoneIDs.Count;

                int zoneID = zoneIDs[this.currentZoneIndex];

                bool isPlayerOccupiedZone = this.zoneService.GetZoneMetaData(zoneID).IsZoneOccupiedByPlayer();

                if (isPlayerOccupiedZone)
                {
                    // Returning right after focusing keeps currentZoneIndex on this zone for the
                    // next click.
                    this.ingameUIService.FocusTownCenter(zoneID);

                    return;
                }
            }
        }
    }
}
