/*
 * Shows one trade route on the large map as a button per distinct stop, plus a chain of connection
 * markers that link the stops in route order. CreateUI walks the route's waypoints and places each
 * stop once. An entity stop sits at the entity's transform position and uses the sprite of its
 * first produced resource. A zone stop sits at the zone centre and uses the zone icon and colour.
 * CreateUI then passes the full waypoint list to UpdateConnections, which keeps one marker per
 * waypoint index in connectionItems; OnDispose hands those markers back to UISpawner.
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
    public class UIDef_Minimap_TradeRoutePreview : UIDef_Minimap_Base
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
        /// One pooled marker per waypoint index, so there can be more markers than buttons when a
        /// route revisits a stop; the list is created in CreateUI and emptied in OnDispose.
        /// </summary>
        private List<UIMinimapItem> connectionItems;
        private string connectionItemPath = Path.Join("UI", "Elements", "minimap_connection");

        public UIDef_Minimap_TradeRoutePreview(UIDefinitionContainer container, object data = null)
            : base(container, data)
        {

        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Any other data leaves only what the base class draws, and connectionItems stays
            // unset.
            if (data is UIDef_Minimap_TradeRoutePreviewData previewData)
            {
                connectionItems = new List<UIMinimapItem>();
                // Zone IDs and entity IDs are tracked in separate lists, so a zone and an entity
                // that share a number still each get their own button.
                var registeredZones = new List<int>();
                var registeredEntities = new List<int>();
                for (int i = 0, n = previewData.tradeRoute.waypoints.Count; i < n; i++)
                {
                    var item = previewData.tradeRoute.waypoints[i];

                    if (item.useEntity)
                    {
                        if (registeredEntities.Contains(item.entity) == false)
                        {
                            var metaData = this.poiService.GetPOI(item.entity);
                            // The icon comes from the first resource of the POI's current
                            // production stage, so that stage needs to list at least one resource.
                            var resourceAmount = metaData.ingamePOISet.resourceProductionStages[metaData.currentProductionStageIndex].resources[0];
                            var icon = assetService.GetSprite(resourceAmount.ResourceID);
                            UIButton button = AddButton("minimap_buttonLarge", null, null, icon) as UIButton;
                            // Resource sprites keep their own colours, whereas zone icons below
                            // are tinted with the zone colour.
                            button.IconVisualElement.ResetOverrideColors();

                            var zonePos = entityManagerService.GetInterWorld().GetTransformComponent(item.entity)._position;
                            button.GetComponent<UIMinimapItem>().Setup(zonePos, false);

                            button.SetTooltipData(new TooltipData(button.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
                            {
                                locaHash = 1480728651
                            }));

                            registeredEntities.Add(item.entity);
                        }
                    }
                    else
                    {
                        if (registeredZones.Contains(item.zoneID) == false)
                        {
                            var zoneMeta = zoneService.GetZoneMetaData(item.zoneID);
                            UIButton button = AddButton("minimap_buttonLarge", null, null, assetService.GetZoneIcon(zoneMeta.IconID)) as UIButton;
                            button.IconVisualElement.SetDefaultColor(zoneMeta.Color);

                            var zonePos = zoneService.GetZoneCenterPosition(zoneMeta.ZoneId);
                            button.GetComponent<UIMinimapItem>().Setup(zonePos, false);

                            button.SetTooltipData(new TooltipData(button.transform as RectTransform, typeof(UIDef_ZoneTooltip), new UIDef_ZoneTooltipData()
                            {
                                zoneID = zoneMeta.ZoneId
                            }));

                            // Zone stops the player does not occupy are still drawn but cannot be
                            // clicked.
                            button.SetInteractable(zoneMeta.IsZoneOccupiedByPlayer(), true);

                            registeredZones.Add(item.zoneID);
                        }
                    }
                }

                // Runs after every button exists and uses the full list including repeated stops,
                // because markers follow route order rather than distinct places.
                UpdateConnections(previewData.tradeRoute.waypoints);
            }
        }

        /// <summary>
        /// For each consecutive pair it gets or spawns markers i and i+1, moves them to their
        /// waypoints and links i to i+1 while clearing i+1; the next pass relinks i+1 if another
        /// waypoint follows. After the loop, the last marker links back to marker 0 unless the
        /// route already ends where it starts. Example: stops A, B, C give links 0→1, 1→2 and a
        /// closing 2→0, while A, B, A gives only 0→1 and 1→2.
        /// </summary>
        private void UpdateConnections(List<TradeRouteWaypoint> waypoints)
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
                    // Moving the marker to first sibling draws it beneath the buttons that
                    // CreateUI added.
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
                // Clearing here stops a link left over from an earlier call from surviving on what
                // is now the last marker.
                nextConnectionItem.Connection.SetConnection(null);
            }

            // With zero or one waypoint the loop spawns nothing, so only existing markers are
            // unlinked; returning here also keeps the lookups at index 0 and Count − 1 off a route
            // too short to close.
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
                // Markers beyond the current waypoint count stay spawned but lose their link; for
                // example, 5 markers on a 3-stop route leave markers 3 and 4 unlinked.
                connectionItems[j].Connection.SetConnection(null);
            }
        }

        /// <summary>
        /// Two waypoints match only when both are the same kind and name the same entity or zone,
        /// so an entity stop never matches a zone stop.
        /// </summary>
        private bool IsSameWaypoint(TradeRouteWaypoint a, TradeRouteWaypoint b)
        {
            if (a.useEntity && b.useEntity)
                return a.entity == b.entity;

            else if (a.useEntity == false && b.useEntity == false)
                return a.zoneID == b.zoneID;

            return false;
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // Each marker goes back to the spawner pool before the list is dropped, which needs
            // CreateUI to have created the list.
            for (int i = 0, n = connectionItems.Count; i < n; i++)
            {
                UISpawner<UIMinimapItem>.ReturnUI(connectionItems[i]);
            }

            connectionItems.Clear();
            connectionItems = null;
        }
    }
}
