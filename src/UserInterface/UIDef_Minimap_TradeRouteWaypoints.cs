/*
 * Draws every player zone and every resource POI on the large map as a button that can add that
 * place as a waypoint in the trade route editor. It also draws the route being edited as a chain
 * of linked connection markers. CreateUI builds the buttons once, and its data decides whether
 * clicks are wired and whether the buttons are interactable. The editor then calls
 * UpdateConnections with its current waypoint list to redraw the markers. Markers are reused by
 * index across calls and returned to UISpawner in OnDispose.
 */
using Backtrace.Unity.Model;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using OdinSerializer;
using Service.Asset;
using Service.Data;
using Service.ECSFilter;
using Service.EntityManager;
using Service.POI;
using Service.TradeRoute;
using Service.Zone;
using SharedData.Data.POIs;
using System.Collections.Generic;
using System.IO;
using Systems;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_Minimap_TradeRouteWaypoints : UIDef_Minimap_Base
    {
        [InjectService]
        private IZoneService zoneService;

        [InjectService]
        private IAssetService assetService;

        [InjectService]
        private IECSFilterService ecsFilterService;

        [InjectService]
        private IEntityManagerService entityManagerService;

        [InjectService]
        private IPOIService poiService;

        protected override string PingViewType => "LargeMap";
        protected override string PingUIElement => "minimap_ping_medium";

        /// <summary>
        /// Markers kept across UpdateConnections calls and indexed by waypoint position; the list
        /// is created only when CreateUI receives waypoint data, and UpdateConnections relies on
        /// it.
        /// </summary>
        private List<UIMinimapItem> connectionItems;
        private string connectionItemPath = Path.Join("UI", "Elements", "minimap_connection");

        public UIDef_Minimap_TradeRouteWaypoints(UIDefinitionContainer container, object data = null)
            : base(container, data)
        {

        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_Minimap_TradeRouteWaypointsData waypointData)
            {
                //zones
                connectionItems = new List<UIMinimapItem>();

                // Only zones in the player-zone collection get a button, read through the
                // collection's Value.
                var zones = zoneService.GetAllPlayerZones().Value;
                for (int i = 0, n = zones.Count; i < n; ++i)
                {
                    var zoneMeta = zoneService.GetZoneMetaData(zones[i]);
                    // zoneMeta is declared inside the loop, so each lambda captures its own zone
                    // rather than the last one.
                    UIButton button = AddButton("minimap_buttonLarge", () => { this.AddZoneWaypoint(zoneMeta.ZoneId); }, null, assetService.GetZoneIcon(zoneMeta.IconID)) as UIButton;
                    // The click action is attached first and then removed when addCallback is
                    // false, which leaves a button that only shows the zone.
                    if (!waypointData.addCallback)
                        button.RemoveCurrentClickCallback();

                    button.SetInteractable(waypointData.interactable, false);
                    button.IconVisualElement.SetDefaultColor(zoneMeta.Color);

                    var zonePos = zoneService.GetZoneCenterPosition(zoneMeta.ZoneId);
                    button.GetComponent<UIMinimapItem>().Setup(zonePos, false);

                    button.SetTooltipData(new TooltipData(button.transform as RectTransform, typeof(UIDef_ZoneTooltip), new UIDef_ZoneTooltipData()
                    {
                        zoneID = zoneMeta.ZoneId
                    }));
                }

                //resources
                foreach (var (poiEntity, filterPoiComp) in ecsFilterService.GetResourcePOIs())
                {
                    // Each resource POI from the ECS filter gets a button whose icon is the first
                    // resource of its current production stage, so that stage needs at least one
                    // resource.
                    var metaData = this.poiService.GetPOI(poiEntity);
                    var resourceAmount = metaData.ingamePOISet.resourceProductionStages[metaData.currentProductionStageIndex].resources[0];
                    var icon = assetService.GetSprite(resourceAmount.ResourceID);
                    // The foreach variable is a fresh variable on each iteration, so each click
                    // adds its own button's entity.
                    UIButton button = AddButton("minimap_buttonLarge", () => { this.AddEntityWaypoint(poiEntity); }, null, icon) as UIButton;

                    if (!waypointData.addCallback)
                        button.RemoveCurrentClickCallback();

                    button.SetInteractable(waypointData.interactable, false);
                    button.IconVisualElement.ResetOverrideColors();

                    // The position is read from the filter's transform component here, while
                    // UpdateConnections reads entity positions through the inter-world.
                    var zonePos = filterPoiComp.GetTransformComponent()._position;
                    button.GetComponent<UIMinimapItem>().Setup(zonePos, false);

                    button.SetTooltipData(new TooltipData(button.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
                    {
                        locaHash = 1480728651
                    }));
                }
            }
        }

        /// <summary>
        /// Call only after CreateUI has run with waypoint data. For each consecutive pair it gets
        /// or spawns markers i and i+1, places them at the waypoints (entity transform or zone
        /// centre) and links i to i+1 while clearing i+1, which the next pass may relink. Example:
        /// stops A, B, C give links 0→1, 1→2 and a closing 2→0; stops A, B, A give only 0→1 and 1→2
        /// because the route already ends at its start.
        /// </summary>
        public void UpdateConnections(List<TradeRouteWaypoint> waypoints)
        {
            // Update connections between waypoints
            for (int i = 0, n = waypoints.Count - 1; i < n; ++i)
            {
                var currentIndex = i;
                var nextIndex = i + 1;
                var current = waypoints[currentIndex];
                var next = waypoints[nextIndex];

                // Update or create current connection item
                UIMinimapItem currentConnectionItem;

                if (currentIndex < connectionItems.Count)
                {
                    // Use existing connection item
                    currentConnectionItem = connectionItems[currentIndex];
                }
                else
                {
                    // Spawn new connection item
                    currentConnectionItem = UISpawner<UIMinimapItem>.SpawnUI(connectionItemPath, currentContainer);
                    // First-sibling placement draws the markers beneath the zone and POI buttons.
                    currentConnectionItem.transform.SetAsFirstSibling();
                    connectionItems.Add(currentConnectionItem);
                }

                var currentCenter = current.useEntity
                    ? entityManagerService.GetInterWorld().GetTransformComponent(current.entity)._position
                    : zoneService.GetZoneCenterPosition(current.zoneID);
                currentConnectionItem.Setup(currentCenter, false);

                // Update or create next connection item
                UIMinimapItem nextConnectionItem;

                if (nextIndex < connectionItems.Count)
                {
                    // Use existing connection item
                    nextConnectionItem = connectionItems[nextIndex];
                }
                else
                {
                    // Spawn new connection item
                    nextConnectionItem = UISpawner<UIMinimapItem>.SpawnUI(connectionItemPath, currentContainer);
                    nextConnectionItem.transform.SetAsFirstSibling();
                    connectionItems.Add(nextConnectionItem);
                }

                var nextCenter = next.useEntity
                    ? entityManagerService.GetInterWorld().GetTransformComponent(next.entity)._position
                    : zoneService.GetZoneCenterPosition(next.zoneID);
                nextConnectionItem.Setup(nextCenter, false);

                // Set up connection
                currentConnectionItem.Connection.SetConnection(nextConnectionItem.transform as RectTransform);
                // Clearing here means a marker that was linked in an earlier call does not keep
                // that link once it becomes the last one.
                nextConnectionItem.Connection.SetConnection(null);
            }

            // An empty or one-stop list unlinks every marker kept from earlier calls, then stops
            // before the closing-link lookups that need at least two waypoints.
            if (waypoints.Count < 2)
            {
                // Turn off all connection markers
                for (int j = 0, m = connectionItems.Count; j < m; j++)
                {
                    connectionItems[j].Connection.SetConnection(null);
                }
                return;
            }

            // Connect last waypoint to first waypoint if it's not a recurrence
            if (IsSameWaypoint(waypoints[0], waypoints[waypoints.Count - 1]) == false)
                connectionItems[waypoints.Count - 1].Connection.SetConnection(connectionItems[0].transform as RectTransform); 

            // Turn off any additional connection markers
            for (int j = connectionItems.Count - 1; j >= waypoints.Count; j--)
            {
                // When the route shrinks, say from 5 waypoints to 3, markers 3 and 4 stay spawned
                // but are unlinked.
                connectionItems[j].Connection.SetConnection(null);
            }
        }

        /// <summary>
        /// Matches only waypoints of the same kind with an equal entity or zone ID; mixed kinds
        /// never match.
        /// </summary>
        private bool IsSameWaypoint(TradeRouteWaypoint a, TradeRouteWaypoint b)
        {
            if (a.useEntity && b.useEntity)
                return a.entity == b.entity;

            else if (a.useEntity == false && b.useEntity == false)
                return a.zoneID == b.zoneID;

            return false;
        }

        private void AddZoneWaypoint(int zoneID)
        {
            // Forwards to the editor's static instance, which must exist at the moment the button
            // is clicked.
            UIView_TradeRouteEditor.instance.AddZoneWaypoint(zoneID);
        }

        private void AddEntityWaypoint(int entity)
        {
            UIView_TradeRouteEditor.instance.AddEntityWaypoint(entity);
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // Returns all markers to the pool in one call before the field is dropped.
            UISpawner<UIMinimapItem>.ReturnCollection(ref connectionItems, false);
            connectionItems = null;
        }
    }
}
