/*
 * Places a clickable button on the large map for each zone the player occupies, at the zone's
 * centre, with the zone icon tinted in the zone colour. The caller passes the click handler itself
 * as the data. Each button calls that handler with its zone's ID.
 */
using Backtrace.Unity.Model;
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using OdinSerializer;
using Service.Asset;
using Service.EntityManager;
using Service.Zone;
using SharedData.Data.POIs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_Minimap_Zones : UIDef_Minimap_Base
    {
        [InjectService]
        private IZoneService zoneService;

        [InjectService]
        private IAssetService assetService;


        protected override string PingViewType => "LargeMap";
        protected override string PingUIElement => "minimap_ping_medium";

        public UIDef_Minimap_Zones(UIDefinitionContainer container, object data = null)
            : base(container,data)
        {
            
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Any other kind of data leaves only the base map.
            if(data is UnityEngine.Events.UnityAction<int> clickCallback)
            {
                var zoneCount = zoneService.GetZoneCount();
                // Zones are fetched by index from 0 to GetZoneCount() − 1, and unoccupied zones
                // get no button.
                for (int i = 0; i < zoneCount; i++)
                {
                    var zoneMeta = zoneService.GetZoneMetaData(i);
                    if (zoneMeta.IsZoneOccupiedByPlayer())
                    {
                        GMButton button = AddButton("minimap_buttonLarge", () => { clickCallback(zoneMeta.ZoneId); }, null, assetService.GetZoneIcon(zoneMeta.IconID));
                        button.IconVisualElement.SetDefaultColor(zoneMeta.Color);

                        var zonePos = zoneService.GetZoneCenterPosition(zoneMeta.ZoneId);
                        button.GetComponent<UIMinimapItem>().Setup(zonePos, false);
                    }
                }
            }
        }
    }
}
