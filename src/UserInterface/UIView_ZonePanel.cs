/*
 * Side panel that shows zone info and free workforce for the zone tracked by the UIViewZone base.
 * On a zone change it drops this view's data subscriptions and sets up both widgets again, a meta
 * change refreshes only the zone info, and close resets both.
 */
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Data;
using Service.Zone;
using UnityEngine;
using UnityEngine.Events;
using Service.EntityManager;
using Service.Asset;

namespace UserInterface
{
    public class UIView_ZonePanel : UIViewZone
    {
        [SerializeField] private UIZoneInfo zoneInfo;
        [SerializeField] private UIFreeWorkforceOutput freeWorkforceOutput;

        public override string ViewType => "ZonePanel";

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();

            zoneInfo.ResetUI();
            freeWorkforceOutput.ResetUI(false);
        }

        protected override void OnZoneChanged(int newZoneID)
        {
            // Subscriptions from the previous zone are removed before the widgets are set up for
            // the current one.
            dataService.UnsubscribeAll(this);
            zoneInfo.Setup(currentZoneID, false);
            freeWorkforceOutput.Setup(currentZoneID);
        }

        protected override void OnZoneMetaChanged(int zoneID)
        {
            zoneInfo.Setup(currentZoneID, false);
        }

    }
}
