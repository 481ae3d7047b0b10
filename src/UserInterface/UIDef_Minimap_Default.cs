/*
 * Draws the default minimap, with markers for vehicles, landing stages, player town centres and
 * selected points of interest, all held in one dictionary keyed by entity id. Vehicles and landing
 * stages are tracked through ECS filters with in/out queues. Tick drains those queues, spawning
 * markers for added entities and returning them for removed ones. Town centres follow the
 * player-zone list and each zone's metadata, and a metadata change also recolours that zone's
 * landing stages. Points of interest are placed once at creation, and OnDispose returns every
 * marker and drops the filters so Tick does nothing afterwards.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.ECSFilter;
using Service.EntityManager;
using Service.Zone;
using Systems;
using UnityEngine;
using System.Collections.Generic;
using Service.POI;
using Service.Asset;
using UnityEngine.Events;
using System.IO;

namespace UserInterface
{
    /*
     * This class contains the minimap UI definition.
     */

    public class UIDef_Minimap_Default : UIDef_Minimap_Base, IUITickable
    {
        [InjectService] private IZoneService zoneService;
        [InjectService] private IECSFilterService ecsFilterService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IPOIService poiService;
        [InjectService] private IAssetService assetService;

        /// <summary>
        /// Shared by vehicles, landing stages, town centres and POIs; every key is an entity id, so
        /// each entity has at most one marker.
        /// </summary>
        private Dictionary<int, UIMinimapItem> items;
        private EcsFilter<FilterTransformComponent> vehiclesFilter;
        private FilterInOutData vehiclesFilter_InOut;

        /// <summary>
        /// One filter per zone; UpdateAllLandingStages indexes this array directly by zone id.
        /// </summary>
        private EcsFilter<FilterTransformComponent>[] allLandingStageFilters;
        private FilterInOutData[] landingStagesFilter_InOut;

        /// <summary>
        /// Resource path for a button that can be used to focus a point.
        /// </summary>
        private string minimapButtonPath = Path.Join("UI", "Elements", "minimap_buttonSmall");

        /// <summary>
        /// Resource path for a inter-world unit or town center that is visible on the minimap.
        /// </summary>
        private string minimapUnitPath = Path.Join("UI", "Elements", "minimap_entity");

        public UIDef_Minimap_Default(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Created before the subscriptions and filter setup below, because their handlers add
            // to it.
            items = new Dictionary<int, UIMinimapItem>();

            vehiclesFilter = ecsFilterService.GetVehiclesFilter();
            // Turning on in/out tracking provides the queues of added and removed entities that
            // Tick reads later.
            vehiclesFilter_InOut = vehiclesFilter.EnableInOut();

            // Show town centers
            zoneService.GetAllPlayerZones().SubscribeTo(this, UpdateTownCenters, true);

            // Show landing stages for vehicles
            allLandingStageFilters = ecsFilterService.GetAllLandingStages();
            // Parallel to allLandingStageFilters, with one in/out entry per filter.
            landingStagesFilter_InOut = new FilterInOutData[allLandingStageFilters.Length];

            for(int i = 0, length  = allLandingStageFilters.Length; i < length; i++)
            {
                landingStagesFilter_InOut[i] = allLandingStageFilters[i].EnableInOut();
            }

            // POI
            SetupPOIs();

        }

        public void Tick(float unscaledDeltaTime)
        {
            // Vehicles are checked only when their filter reports changes, while landing stages
            // are scanned on every tick and rely on the queue checks inside.
            if (vehiclesFilter_InOut != null && vehiclesFilter_InOut.HasChanges)
            {
                UpdateVehicles();
            }

            if (landingStagesFilter_InOut != null)
            {
                UpdateLandingStages();
            }
        }
        
        private void UpdateVehicles()
        {
            CheckInOutFilterAdded(vehiclesFilter_InOut);
            CheckInOutFilterRemoved(vehiclesFilter_InOut);
        }

        private void UpdateLandingStages()
        {
            for(int i = 0, length = landingStagesFilter_InOut.Length; i < length; i++)
            {
                FilterInOutData inOutData = landingStagesFilter_InOut[i];

                // Landing stages are coloured by their zone; vehicles use the default and get
                // their override colours reset.
                CheckInOutFilterAdded(inOutData, true);
                CheckInOutFilterRemoved(inOutData);
            }
        }

        private void CheckInOutFilterAdded(FilterInOutData filter, bool useZoneColor = false)
        {
            // Entities that already have a marker are skipped, and the queue is cleared afterwards
            // so the same additions are not handled again on the next tick.
            if (filter.HasEntitiesInNewQueue())
            {
                List<int> addedEntities = filter.added;

                for (int i = 0, length = addedEntities.Count; i < length; i++)
                {
                    int entity = addedEntities[i];

                    if (!items.ContainsKey(entity))
                    {
                        UIMinimapItem item = UISpawner<UIMinimapItem>.SpawnUI(minimapUnitPath, currentContainer);

                        // Color it in the correct zone color
                        if (item.TryGetComponent<UIButton>(out var btn))
                        {
                            if (useZoneColor)
                            {
                                // The entity's packed world identifies the zone it belongs to, and
                                // that zone's colour is applied.
                                Components.EZEcsWorld iw = (Components.EZEcsWorld)EcsWorld.GetPackedWorld(entity);

                                // Has to be set once since it cannot change afterwards anymore
                                IZoneService.ZoneMetaData zoneData = zoneService.GetZoneMetaData(iw.ZoneID);
                                btn.IconVisualElement.SetDefaultColor(zoneData.Color);
                            }
                            else
                            {
                                btn.IconVisualElement.ResetOverrideColors();
                            }
                        }

                        item.Setup(entity);
                        items.Add(entity, item);
                    }
                }

                filter.ClearAddedQueue();
            }
        }

        /// <summary>
        /// Returns the marker of each removed entity to the pool and clears the queue; removed
        /// entities without a marker are ignored.
        /// </summary>
        private void CheckInOutFilterRemoved(FilterInOutData filter)
        {
            if (filter.HasEntitiesInRemovedQueue())
            {
                List<int> removedEntities = filter.removed;

                for (int i = 0, length = removedEntities.Count; i < length; i++)
                {
                    int entity = removedEntities[i];

                    if (items.ContainsKey(entity))
                    {
                        UISpawner<UIMinimapItem>.ReturnUI(items[entity]);
                        items.Remove(entity);
                    }
                }

                filter.ClearRemovedQueue();
            }
        }

        /// <summary>
        /// Spawns a marker for any zone whose town centre has none yet, then reapplies position,
        /// click callback and colour for every zone, so calling it again refreshes all town
        /// centres.
        /// </summary>
        private void UpdateTownCenters(List<int> playerZones)
        {
            for(int i = 0, length = playerZones.Count; i < length; i++)
            {
                int zoneID = playerZones[i];
                IZoneService.ZoneMetaData zoneData = zoneService.GetZoneMetaData(zoneID);

                if (!items.TryGetValue(zoneData.TowncenterEntity, out var item))
                {
                    item = UISpawner<UIMinimapItem>.SpawnUI(minimapUnitPath, currentContainer);

                    // Register change event
                    if (!zoneData.HasSubscription(this))
                    {
                        // The HasSubscription check keeps a zone from getting a second metadata
                        // subscription. zoneID is declared inside the loop, so each handler
                        // captures its own zone.
                        zoneData.SubscribeTo(this, (_changed) =>
                        {
                            OnZoneMetaChanged(_changed, zoneID);
                        }, false);
                    }

                    items.Add(zoneData.TowncenterEntity, item);
                }
                
                item.Setup(zoneData.TowncenterPosition);

                // Update color since metadata has changed
                if (item.TryGetComponent<UIButton>(out var tbtn))
                {
                    // Set on every pass, replacing any earlier callback with one that focuses this
                    // zone's town centre.
                    tbtn.SetClickCallback(() =>
                    {
                        ingameUIService.FocusTownCenter(zoneID);
                    });

                    tbtn.IconVisualElement.SetDefaultColor(zoneData.Color);
                }
            }
        }

        /// <summary>
        /// Any metadata change reruns the town-centre pass for all player zones and recolours only
        /// the changed zone's landing stages.
        /// </summary>
        private void OnZoneMetaChanged(bool changed, int zoneID)
        {
            // Simply retrigger update
            UpdateTownCenters(zoneService.GetAllPlayerZones().Value);
            UpdateAllLandingStages(zoneID);
        }

        /*
         * Since ecsFilter_InOut only observes landing stages that currently exist,
         * we have to manually update them all, since when a zone change would take place, 
         * we would not fetch them.
         */
        private void UpdateAllLandingStages(int zoneID)
        {
            IZoneService.ZoneMetaData zoneData = zoneService.GetZoneMetaData(zoneID);

            // Only landing stages that already have a marker are recoloured.
            foreach (var lsE in allLandingStageFilters[zoneID])
            {
                if(items.TryGetValue(lsE.entity, out var cit))
                {
                    if (cit.TryGetComponent<UIButton>(out var tbtn))
                    {
                        tbtn.IconVisualElement.SetDefaultColor(zoneData.Color);
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a button marker for each bridge POI and each POI with resource production; other
        /// POIs get no marker. A POI whose metadata the POI service cannot resolve is skipped, and
        /// a POI without metadata is never treated as a bridge.
        /// </summary>
        private void SetupPOIs()
        {
            Components.EZInterWorld iw = entityManagerService.GetInterWorld();

            foreach (var pM in ecsFilterService.GetPOIs())
            {
                int entity = pM.entity;
                FilterTransformComponent tc = pM.transform;

                Components.POIComponent poiComp = iw.GetPOIComponent(entity);

                bool isBridge = false;

                if (poiComp.hasMetadata)
                {
                    ExpeditionMetaData meta = poiService.GetPOI(entity);

                    if (meta == null)
                        continue;
                    else
                        isBridge = assetService.GetRuinSet(meta.ruinSetId).IsBridge;
                }
                

                if (isBridge)
                {
                    SpawnPOIItem(entity, tc.GetTransformComponent()._position, UIData.UIIcons.GetIconSprite("bridge"));
                }
                else if (iw.HasPOIResourceProductionComponent(entity))
                {
                    SpawnPOIItem(entity, tc.GetTransformComponent()._position, UIData.UIIcons.GetIconSprite("resourcePOI"));
                }
            }
        }

        /// <summary>
        /// Uses the small button prefab, sets the given icon, and registers the marker under the
        /// POI's entity id.
        /// </summary>
        private void SpawnPOIItem(int entity, Vector3 position, Sprite icon)
        {
            UIMinimapItem item = UISpawner<UIMinimapItem>.SpawnUI(minimapButtonPath, currentContainer);
            item.SetupForPOI(entity, position);

            if (item.TryGetComponent<UIButton>(out var tbtn))
            {
                tbtn.SetIcon(icon);
            }

            items.Add(entity, item);
        }

        public override void OnDispose()
        {
            base.OnDispose();

            foreach(var kvp in items)
            {
                UISpawner<UIMinimapItem>.ReturnUI(kvp.Value);
            }
            items.Clear();
            items = null;

            // With these cleared, Tick's null checks stop any further updates after disposal.
            vehiclesFilter = null;
            vehiclesFilter_InOut = null;
            landingStagesFilter_InOut = null;
        }

        
    }
}
