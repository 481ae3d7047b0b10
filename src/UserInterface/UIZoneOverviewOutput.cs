/*
 * A pooled list entry that shows a UIZoneInfo for one zone and rebuilds it each time that zone's
 * metadata reports an update. Setup replaces any earlier metadata subscription, and ResetPooledUI
 * releases it and resets the inner zone info.
 */
using Framework.Services;
using GentlyUI;
using Service.Data;
using Service.Zone;
using UnityEngine;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class UIZoneOverviewOutput : UIBaseEZ2, IPooledUIResetter
    {
        [SerializeField]
        private UIZoneInfo zoneInfo;

        [InjectService]
        private IDataService dataService;

        private IZoneService.ZoneMetaData zoneMeta;

        private IUnsubscribable zoneMetaSubscription;

        public override void Initialize()
        {
            base.Initialize();
            // The inner zone info is initialized here because it is driven only through this
            // entry.
            zoneInfo.Initialize();
        }

        public void Setup(IZoneService.ZoneMetaData zoneMeta)
        {
            this.zoneMeta = zoneMeta;
            // The old subscription is dropped first, so a reused entry does not keep updating for
            // its previous zone.
            dataService.UnsubscribeAndSetNull(ref zoneMetaSubscription);
            zoneMetaSubscription = zoneMeta.SubscribeTo(this, OnZoneMetaUpdate);
        }

        /// <summary>
        /// The bool argument is ignored. Every update reruns the whole zone info setup, with
        /// click-to-focus turned on.
        /// </summary>
        private void OnZoneMetaUpdate(bool updated) { zoneInfo.Setup(zoneMeta.ZoneId, true); }

        public void ResetPooledUI()
        {
            dataService.UnsubscribeAndSetNull(ref zoneMetaSubscription);
            zoneInfo.ResetUI();
        }

        public void CreatePooledUICache()
        { }
    }
}
