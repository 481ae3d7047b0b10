/*
 * Shows a world marker for a zone entity event; clicking it opens the "Events" view with the
 * stored event. Setup stores the event after running the base setup and routes the click callback
 * to the same method that OnInitialize wired to the button.
 */
using Service.Asset;
using Service.Zone;
using GentlyUI.UIElements;
using GentlyUI;
using UnityEngine.Events;
using GentlyUI.ModularUI;
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;
using UnityEngine.Rendering;
using UserInterface;

using UIManager = GentlyUI.UIManager;
using Service.Data;
using UnityEngine.Pool;




using Service.Building;
using Service.EntityManager;
using Service.UIData;
using Service_Zone = Service.Zone.IZoneService;
using SharedData;
using SharedData.Data;
using Utils;




namespace UserInterface
{
    public class WorldUI_ZoneEvent : WorldUI
    {
        GMButton button;
        Service.EventService.Events.ZoneEntityEvent zoneEntityEvent;
        
        [InjectService]
        protected Service.EventService.IEventService eventService;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Wires the button once per instance. Because TriggerZoneEvent reads the field at
            // click time, it always opens the event from the latest Setup.
            button = GetComponent<GMButton>();
            button.OnClick.AddListener(TriggerZoneEvent);
        }

        public virtual void Setup(Service.EventService.Events.ZoneEntityEvent zoneEntityEvent, int entity, Vector3 worldPosition, Sprite icon, Bounds bounds = default){
            Setup(entity, worldPosition, icon, bounds);

            this.zoneEntityEvent = zoneEntityEvent;
            // Sets the base click callback to the same method, so both click routes lead to the
            // same view.
            SetClickCallback(TriggerZoneEvent);
        }

        void TriggerZoneEvent()
        {
            // The event object itself is the view data, and true is passed as the final argument.
            uiService.OpenView(CanvasType.Ingame, "Events", zoneEntityEvent, true);
        }
    }
}
