/*
 * Builds the larger POI map view on top of the base ping handling. CreateUI does this only when it
 * is given a UnityAction<int>. It adds a clickable, sector-coloured button for each discovered POI
 * with metadata, and hovering a button reports to the POI overview. It then spawns markers for the
 * vehicles currently in the vehicle filter and adds a zone-coloured button for each player town
 * centre. Positions are set only once, so the view shows the state at creation, and OnDispose
 * returns the vehicle markers to the pool.
 */
using SharedData.Data.POIs;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Data;
using Service.ECSFilter;
using Service.EntityManager;
using Service.POI;
using Service.UIData;
using Service.Zone;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Systems;

namespace UserInterface
{
    public partial class UIDef_Minimap_POIs : UIDef_Minimap_Base
    {
        [InjectService] private IECSFilterService ecsFilterService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IUIDataService uiDataService;
        [InjectService] private IZoneService zoneService;
        [InjectService] private IAssetService assetService;

        private EcsFilter<FilterTransformComponent> vehiclesFilter;
        /// <summary>
        /// Holds only the pooled vehicle markers; buttons created through AddButton are not added
        /// here.
        /// </summary>
        private List<UIMinimapItem> items;

        /// <summary>
        /// Resource path for a inter-world unit or town center that is visible on the minimap.
        /// </summary>
        private string minimapUnitPath = Path.Join("UI", "Elements", "minimap_entity");

        public UIDef_Minimap_POIs(UIDefinitionContainer container, object data = null) : base(container, data) { }

        /// <summary>
        /// These overrides make the base class load the large-map pings and the medium ping prefab.
        /// </summary>
        protected override string PingViewType => "LargeMap";
        protected override string PingUIElement => "minimap_ping_medium";

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UnityAction<int> cb)
            {
                items = new List<UIMinimapItem>();

                // Create all POIs
                EcsFilter<FilterTransformComponent> pois = ecsFilterService.GetPOIs();
                interWorld = entityManagerService.GetInterWorld();

                foreach (var pM in pois)
                {
                    int entity = pM.entity;
                    FilterTransformComponent tc = pM.transform;

                    // Only show discovered/scouted/destroyed POIs, skip the rest.
                    Components.POIComponent poiComp = interWorld.GetPOIComponent(entity);
                    
                    // Undiscovered POIs and POIs without metadata are skipped; every other state
                    // is shown.
                    if (poiComp.poiState == POIState.UNDISCOVERED || !poiComp.hasMetadata)
                        continue;

                    Sprite icon = uiDataService.GetPOIIcon(entity, true);

                    // entity is declared inside the loop, so each button passes its own POI entity
                    // to the caller's callback.
                    GMButton btn = AddButton("minimap_button", () =>
                    {
                        cb.Invoke(entity);
                    }, icon: icon);

                    // Add a sectorID color which makes this feel more real and in context
                    btn.IconVisualElement.SetDefaultColor(uiDataService.GetColorForSector(poiComp.sectorID));

                    // Highlight POI that is being hovered
                    UIMinimapItem item = btn.GetComponent<UIMinimapItem>();
                    item.Setup(tc.GetTransformComponent()._position);
                    // Hovering highlights the POI in UIDef_POIOverview, and leaving removes the
                    // highlight again.
                    item.SetHoverCallbacks(() =>
                    {
                        UIDef_POIOverview.SetPOIHighlighted(entity);
                    }, () =>
                    {
                        UIDef_POIOverview.RemovePOIHighlight(entity);
                    });
                }

                // Player troops
                vehiclesFilter = ecsFilterService.GetVehiclesFilter();

                // The filter is read only once here, so vehicles that appear later get no marker
                // in this view.
                foreach (var vM in vehiclesFilter)
                {
                    UIMinimapItem item = UISpawner<UIMinimapItem>.SpawnUI(minimapUnitPath, currentContainer);
                    item.Setup(vM.entity);
                    items.Add(item);
                }

                // Player Town Centers

                {
                    List<int> playerZones = zoneService.GetAllPlayerZones().Value;

                    for (int i = 0, length = playerZones.Count; i < length; i++)
                    {
                        IZoneService.ZoneMetaData zoneData = zoneService.GetZoneMetaData(playerZones[i]);

                        GMButton btn = AddButton("minimap_buttonLarge", icon: assetService.GetZoneIcon(zoneData.IconID));

                        // Add a color to the icon which makes this feel more real and in context
                        btn.IconVisualElement.SetDefaultColor(zoneData.Color);

                        UIMinimapItem item = btn.GetComponent<UIMinimapItem>();
                        // Town centre buttons sit at the zone's centre position and are given no
                        // click callback.
                        item.Setup(zoneService.GetZoneCenterPosition(zoneData.ZoneId));
                    }
                }
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();
            // Only the vehicle markers collected in items are handed back here.
            UISpawner<UIMinimapItem>.ReturnCollection(ref items);
        }
    }
}
