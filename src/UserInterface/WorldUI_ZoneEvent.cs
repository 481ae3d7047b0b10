using Services.Events;
using Service.Asset;
using Service.Zone;
using GentlyUI.UIElements;
using Services.CameraView;
using GentlyUI;
using UnityEngine.Events;
using GentlyUI.ModularUI;
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using Service.GraphicsSettings;
using Services.CameraView.Scriptables;
using Service.Settings.Display;
using Service.UserInput;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UserInterface;

using UIManager = GentlyUI.UIManager;
using Service.Data;
using UnityEngine.Pool;

using CameraView = Services.CameraView.CameraView;

using Zone.Data.Weather;

using Renderer.Rendering;
using Renderer.Rendering.Global;
using Renderer.Rendering.Postprocessing;
using Renderer.Rendering.Weather;

using Service.Building;
using Service.Debug;
using Service.EntityManager;
using Service.Inventory;
using Service.Meteorology;
using Service.QuestNotes;
using Service.RuleSet;
using Service.UIData;
using Service.UserCommand;
using Service_Zone = Service.Zone.IZoneService;
using Services.Events.Builder;
using SharedData;
using SharedData.Data;
using Utils;
using Utils.Data;

using Utils.Pooling;

using Zone.Data.Events;

using ComponentPerformanceData = Zone.Data.ComponentPerformances.ComponentPerformanceData;

namespace UserInterface
{
    /// <summary>
    /// Marker that opens the Events view for its zone event.
    /// </summary>
    public class WorldUI_ZoneEvent : WorldUI
    {
        GMButton button;
        Service.EventService.Events.ZoneEntityEvent zoneEntityEvent;
        
        [InjectService]
        protected Service.EventService.IEventService eventService;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            button = GetComponent<GMButton>();
            // The listener is added once at initialisation. Setup also registers the same handler
            // as the click callback.
            button.OnClick.AddListener(TriggerZoneEvent);
        }

        public virtual void Setup(Service.EventService.Events.ZoneEntityEvent zoneEntityEvent, int entity, Vector3 worldPosition, Sprite icon, Bounds bounds){
            Setup(entity, worldPosition, icon, bounds);

            // Stored so a click opens the event given by the latest Setup.
            this.zoneEntityEvent = zoneEntityEvent;
            SetClickCallback(TriggerZoneEvent);
        }

        void TriggerZoneEvent()
        {
            uiService.OpenView(CanvasType.Ingame, "Events", zoneEntityEvent, true);
        }
    }
}
