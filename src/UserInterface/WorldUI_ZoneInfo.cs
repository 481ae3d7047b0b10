/*
 * Shows a world marker with zone information. Setup spawns the key indicators for the zone ID into
 * zoneKeyIndicators. It then subscribes to the zone metadata so the button label tracks the zone
 * name. Clicking the button, which OnInitialize wires once, opens the "ZoneOverview" view.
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
    public class WorldUI_ZoneInfo : WorldUI
    {
        [SerializeField]
        RectTransform zoneKeyIndicators;

        GMButton button;
        Service_Zone.ZoneMetaData zoneMeta;

        [InjectService]
        protected Service.CameraView.ICameraViewService cameraViewService;

        IUnsubscribable zoneMetaSubscription;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Binds the click once per instance rather than on each Setup.
            button = GetComponent<GMButton>();
            button.OnClick.AddListener(OpenZoneView);
        }

        public void Setup(Service_Zone.ZoneMetaData zoneMeta){
            this.zoneMeta = zoneMeta;

            UIDefinitionSpawner.SpawnDefinition<UIDef_ZoneKeyIndicators>(zoneKeyIndicators, new UIDef_ZoneKeyIndicatorsData
            {
                showIcons = true,
                zoneID = zoneMeta.ZoneId
            });

            // Drops the previous metadata subscription before the field is overwritten with the
            // new one.
            if (zoneMetaSubscription != null) { zoneMetaSubscription.Unsubscribe(); }

            // OnZoneMetaUpdate ignores the updated flag and always relabels the button with the
            // stored zone's current name.
            zoneMetaSubscription = zoneMeta.SubscribeTo(this, OnZoneMetaUpdate, true);
        }

        void OnZoneMetaUpdate(bool updated)
        {
            button.SetLabel(zoneMeta.ZoneName);
        }

        void OpenZoneView()
        {
            // The view opens without zone data, so this click shows the same overview for every
            // zone.
            uiService.OpenView(CanvasType.Ingame, "ZoneOverview");
        }
    }
}
