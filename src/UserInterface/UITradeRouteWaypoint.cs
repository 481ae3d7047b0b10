/*
 * Displays one waypoint row in the trade route editor. The row has an icon, move up and down
 * buttons, a remove button that appears on hover, and a fixed array of UITradeRouteSlot children.
 * Setup stores the waypoint and its index, which the child slots read back through Waypoint and
 * WaypointIndex to find their data in the editor. Setup then sets up the first maxSlotsToDisplay
 * slots and hides the rest. Removing and moving are passed to the editor singleton. Tick toggles
 * the remove button each frame based on pointer hover.
 */
using Service.Asset;
using Service.Input;
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Service.Localization;
using Service.POI;
using Service.TradeRoute;
using Service.UI;
using Service.Zone;
using static Service.Zone.IZoneService;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Service.Data;

namespace UserInterface
{
    public class UITradeRouteWaypoint : UIBaseEZ2, IUITickable
    {
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private IInputService inputService;
        [InjectService]
        private IPOIService poiService;







        [SerializeField] private GMImageComponent iconOutput;
        [SerializeField] private UIButton removeButton;
        [SerializeField] private UIButton moveUpButton;
        [SerializeField] private UIButton moveDownButton;

        [SerializeField] private UITradeRouteSlot[] slots;


        private TradeRouteWaypoint waypoint;
        private int waypointIndex;
        private Coroutine waypointMovedCoroutine;

        public TradeRouteWaypoint Waypoint => waypoint;
        public int WaypointIndex => waypointIndex;

        public UITradeRouteWaypoint()
        {
            var core = Framework.Core.GetInstance();
            // Services are injected only if a core instance exists when the object is constructed.
            core?.InjectServicesFor(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            for (int i = 0, c = slots.Length; i < c; i++)
            {
                slots[i].Initialize();
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The lambdas read WaypointIndex when clicked, so they act on the index from the
            // latest Setup.
            removeButton.SetClickCallback(() => UIView_TradeRouteEditor.instance.RemoveWaypoint(WaypointIndex));
            removeButton.SetTooltipData(new TooltipData(removeButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData { locaHash = -220519871 }));

            moveUpButton.SetClickCallback(() => MoveWaypoint(-1));
            moveDownButton.SetClickCallback(() => MoveWaypoint(+1));
        }



        public void Setup(TradeRouteWaypoint waypoint, int waypointIndex, int maxSlotsToDisplay, bool updateSlotsImmediately)
        {
            this.waypoint = waypoint;
            this.waypointIndex = waypointIndex;

            // The remove button starts hidden. Tick shows it while the pointer is over this row.
            removeButton.ToggleUI(false);

            // set icon and color
            if (waypoint.useEntity)
            {
                // For an entity waypoint, the icon is the first resource of the POI's current
                // production stage, in the default icon color. A zone waypoint uses the zone's own
                // icon and color.
                ExpeditionMetaData pOIMetaData = poiService.GetPOI(waypoint.entity);
                var resource = pOIMetaData.ingamePOISet.resourceProductionStages[pOIMetaData.currentProductionStageIndex].resources[0];
                Sprite icon = assetService.GetSprite(resource.ResourceID);

                iconOutput.sprite = icon;
                iconOutput.color = UIManager.UISettings.GetColor("icon-default");
            }
            else
            {
                ZoneMetaData zoneMetaData = zoneService.GetZoneMetaData(waypoint.zoneID);
                iconOutput.sprite = assetService.GetZoneIcon(zoneMetaData.IconID);
                iconOutput.color = zoneMetaData.Color;
            }


            // The slots are set up after waypoint and waypointIndex are stored, because each slot
            // reads them back through this row.
            UpdateSlots(maxSlotsToDisplay, updateSlotsImmediately);

            // buttons
            moveUpButton.SetInteractable(waypointIndex > 0);
            // Up is disabled on the first waypoint and down on the last. For example, with 3
            // waypoints, index 2 disables down.
            moveDownButton.SetInteractable(waypointIndex < UIView_TradeRouteEditor.instance.TempTradeRouteData.waypoints.Count - 1);
        }

        /// <summary>
        /// For example, with 8 slots and maxSlotsToDisplay = 3, slots 0 to 2 are set up and slots 3
        /// to 7 are hidden.
        /// </summary>
        private void UpdateSlots(int maxSlotsToDisplay, bool updateSlotsImmediately)
        {
            for (int i = 0, max = slots.Length; i < max; i++)
            {
                if (i < maxSlotsToDisplay)
                {
                    slots[i].Setup(i, this, updateSlotsImmediately);
                }
                else
                {
                    // hide slots
                    slots[i].HideSlot(updateSlotsImmediately);
                }
            }
        }

        public UITradeRouteSlot GetSlotAtIndex(int slotIndex) => slots[slotIndex];

        private void MoveWaypoint(int direction)
        {
            // Passes the target index, so direction -1 on index 2 asks the editor to move this row
            // to index 1.
            UIView_TradeRouteEditor.instance.MoveWaypoint(this, WaypointIndex + direction);
        }


        public void Tick(float unscaledDeltaTime)
        {
            bool isHovered = RectTransformUtility.RectangleContainsScreenPoint(RectTransform, inputService.GetCurrentInputState().pointerPosition, UIManager.UICamera);

            if (isHovered)
            {
                removeButton.ToggleUI(true);
            }
            else
            {
                removeButton.ToggleUI(false);
            }
        }
    }
}
