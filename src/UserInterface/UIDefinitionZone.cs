using Framework.Services;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Carries the zone a zone panel should show; a negative zoneID means follow the zone currently
    /// selected in the HUD.
    /// </summary>
    public class UIDefinitionZoneData
    {
        public int zoneID = -1;
    }

    /// <summary>
    /// Base for panels bound to one zone that rebuilds its UI whenever that zone changes.
    /// </summary>
    public abstract class UIDefinitionZone : UIDefinitionEZ2
    {
        #region Properties
        public int CurrentZoneID { get => currentZoneID; }
        #endregion Properties


        #region Fields
        [InjectService] protected Service.IngameUI.IIngameUIService ingameUIService = null;
        [InjectService] protected Service.Zone.IZoneService zoneService = null;

        private int currentZoneID = 0;
        private Service.Data.IUnsubscribable zoneSubscription = null;
        private Service.Data.IUnsubscribable zoneMetaChangeSubscription = null;
        #endregion Fields


        #region Methods
        public UIDefinitionZone(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) : base(container, data) { }

        /// <summary>
        /// Is called once when a zone ID of this panel changes. Either set by lua and set via external data or when zone id is changing from HUD (e.g. by selecting other entities on selection handling).
        /// </summary>
        protected abstract void OnZoneChanged();

        public override void PostCreateUI(object data = null)
        {
            if (data is UIDefinitionZoneData zoneData)
            {
                // Negative IDs are treated like missing data: the panel tracks the HUD zone
                // instead of a fixed one.
                if (zoneData.zoneID < 0)
                {
                    OnZoneIDChanged(ingameUIService.GetCurrentZoneForHUD().Value, true);
                }
                else
                {
                    OnZoneIDChanged(zoneData.zoneID, false);
                }
            }
            else
            {
                //Default behaviour (usually triggered by lua element wrapper), when zone ID switchs via HUD context (e.g. by changeing selection from entity to another zone in the game world).
                OnZoneIDChanged(ingameUIService.GetCurrentZoneForHUD().Value, true);
            }


            base.PostCreateUI(data);
        }

        /// <summary>
        /// Cancel the pending update and drop both old subscriptions before switching, so callbacks
        /// for the previous zone cannot fire into the new state.
        /// </summary>
        private void OnZoneIDChanged(int zoneID, bool useZoneIDfromHUD)
        {
            CancelUIUpdate();

            dataService.UnsubscribeAndSetNull(ref zoneSubscription);
            dataService.UnsubscribeAndSetNull(ref zoneMetaChangeSubscription);

            currentZoneID = zoneID;
            OnZoneChanged();

            if (useZoneIDfromHUD)
            {
                // Passing false is assumed to skip an immediate callback; the new value re-enters
                // this method, which re-subscribes each time.
                zoneSubscription = ingameUIService.GetCurrentZoneForHUD().SubscribeTo(this, (a) => OnZoneIDChanged(a, true), false);

                //Subscribe to meta changes for fog of war removal as resources might be showable then.
                Service.Zone.IZoneService.ZoneMetaData metaData = zoneService.GetZoneMetaData(zoneID);
                // Once fog of war is removed there is nothing left to wait for, so no meta
                // subscription is kept.
                if (!metaData.IsFogOfWarRemoved())
                {
                    // Uses the HUD zone at callback time rather than the captured zoneID, in case
                    // the selection moved meanwhile.
                    zoneMetaChangeSubscription = metaData.SubscribeTo(this, (_changed) => OnZoneIDChanged(ingameUIService.GetCurrentZoneForHUD().Value, useZoneIDfromHUD), false);
                }
            }

            StartUpdateUI();
        }

        public override void OnDispose()
        {
            base.OnDispose();

            zoneSubscription = null;
            zoneMetaChangeSubscription = null;
        }
        #endregion Methods
    }


}
