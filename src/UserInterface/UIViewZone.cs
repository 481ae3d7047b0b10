/*
 * Keeps a view in step with the HUD's current zone. On open it reads the current zone id, hands it
 * to the subclass through OnZoneChanged, and subscribes both to later zone changes and to changes
 * of that zone's metadata. Each zone switch drops the old pair of subscriptions before making the
 * new pair, so only the current zone's metadata is watched. Closing or resetting the view drops
 * both subscriptions.
 */
using Framework.Services;
using GentlyUI.Animation;
using GentlyUI.ModularUI;
using Service.Data;
using Service.ControlMapping;
using Service.IngameUI;
using Service.Localization;
using Service.Zone;
using UnityEngine;
using UnityEngine.UI;


namespace UserInterface {
    /// <summary>
    /// Includes everything that is needed for the zone header and zone effects.
    /// </summary>
    public abstract class UIViewZone : UIView {
        [InjectService] protected IIngameUIService ingameUIService;
        [InjectService] protected IZoneService zoneService;

        private IUnsubscribable zoneMetaChangeSubscription;
        private IUnsubscribable zoneSubscription;
        protected int currentZoneID;

        #region Base

        protected abstract void OnZoneChanged(int newZoneID);
        protected abstract void OnZoneMetaChanged(int zoneID);

        protected override void OnOpenViewStarted(object data = null) {
            base.OnOpenViewStarted(data);
            // The observable's Value gives the zone shown when opening; later switches arrive
            // through the subscription made inside OnZoneChanged_Internal.
            OnZoneChanged_Internal(ingameUIService.GetCurrentZoneForHUD().Value);
        }

        protected override void OnCloseViewStarted() {
            // The zone subscriptions are dropped before the base call, which also unsubscribes all
            // of this view's data subscriptions.
            RemoveSubscriptions();
            base.OnCloseViewStarted();
        }

        private void OnZoneChanged_Internal(int newZoneID) {
            // This runs on every zone change, so the previous zone's subscriptions are removed
            // first.
            RemoveSubscriptions();
            currentZoneID = newZoneID;
            OnZoneChanged(newZoneID);
            var zoneMetaData = zoneService.GetZoneMetaData(newZoneID);
            zoneSubscription = ingameUIService.GetCurrentZoneForHUD()
                                        .SubscribeTo(this, OnZoneChanged_Internal, false);
            // The lambda captures newZoneID, so a metadata change reports the zone this
            // subscription was made for.
            zoneMetaChangeSubscription = zoneMetaData.SubscribeTo(this, _ => OnZoneMetaChanged(newZoneID));
        }

        protected virtual void RemoveSubscriptions() {
            dataService.UnsubscribeAndSetNull(ref zoneMetaChangeSubscription);
            dataService.UnsubscribeAndSetNull(ref zoneSubscription);
        }

        #endregion

        #region Reset

        public override void ResetView() {
            base.ResetView();
            RemoveSubscriptions();
        }

        #endregion
    }
}
