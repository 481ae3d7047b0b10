/*
 * Places and maintains world-space UI elements for the Infos view: a marker for each point of
 * interest, for each resource slot of the current zone, and for each unit with a proximity
 * component, plus a zone occupation button shown while a landing stage preview entity is set. On
 * open it fetches the worlds and filters, spawns the POI markers and drains the proximity filter's
 * in/out queues. Each Tick then rechecks the tutorial lock, refreshes the occupation button and
 * drains those queues again. Zone and zone meta changes rebuild the resource slot markers, but
 * only once fog of war is removed. Elements come from UISpawner pools, are kept one per entity in
 * entity-keyed collections, and go back to the pools on close or reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Components;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Data;
using Service.ECSFilter;
using Service.EntityManager;
using Service.Input;
using Service.IngameUI;
using Service.ZoneOccupation;
using Systems;
using static UserInterface.UIData;
using UnityEngine;
using Uween;
using Debug = UnityEngine.Debug;

namespace UserInterface
{
    public partial class UIWorldView_Infos : UIViewZone, IUITickable
    {
        /// <summary>
        /// Parent for every spawned POI, resource slot and unit element.
        /// </summary>
        [SerializeField] private RectTransform worldInfoContainer;
        /// <summary>
        /// One button reused for every preview entity; it is positioned and wired in
        /// UpdateLandingStagePreviewUI.
        /// </summary>
        [SerializeField] private WorldUI       zoneOccupationButton;
        
        
        [InjectService]
        private IECSFilterService  ecsFilterService;

        [InjectService]
        private IEntityManagerService  entityManagerService;
        
        [InjectService]
        private IZoneOccupationService  zoneOccupationService;
        
        [InjectService]
        private IAssetService  assetService;

        private string worldPOIUIPath = Path.Join("UI", "Elements", "worldInfo_poi");
        /// <summary>
        /// One marker per POI entity, filled only by SetupPOIs on open and emptied by ResetPOIs.
        /// </summary>
        private Dictionary<int, WorldUI_POI> pois = new Dictionary<int, WorldUI_POI>();

        private string worldResourceSlotUIPath = Path.Join("UI", "Elements", "worldInfo_resourceSlot");
        /// <summary>
        /// Reused by position: InitializeResourceSlots pairs index i with the i-th entity the
        /// zone's slot filter yields.
        /// </summary>
        private List<WorldUI_ResourceSlot> resourceSlots = new List<WorldUI_ResourceSlot>();

        private string proximityUnitUIPath = Path.Join("UI", "Elements", "worldInfo_unit");
        private Dictionary<int, WorldUI_Unit> proximityUnits = new Dictionary<int, WorldUI_Unit>();
        /// <summary>
        /// Entities whose hide animation is still running. The hide callback returns the element
        /// only if the entity is still here, so AddProximityUnit can cancel a pending return by
        /// removing the entity.
        /// </summary>
        private HashSet<int> proximityUnitsHiding = new HashSet<int>();

        private EcsFilter<FilterTransformComponent> zoneResourceSlotsFilter;
        private EcsFilter<FilterTransformComponent> poisFilter;
        private EcsFilter<FilterTransformComponent> unitProximityFilter;
        private FilterInOutData unitProximityFilter_InOut;

        private bool zoneOccupationLockedByTutorial;
        /// <summary>
        /// Set when the tutorial lock flips, and consumed by UpdateLandingStagePreviewUI to
        /// re-setup the button even if the preview entity is unchanged.
        /// </summary>
        private bool updateOccupationButton;
        /// <summary>
        /// Built once and then reused; only its sub-definitions are replaced on each call.
        /// </summary>
        private UIDef_CustomTooltipData occupationTooltipData;

        private int lastLandingstagePreviewEntity;
        /// <summary>
        /// Starts at -1 and is written after UpdateInfo, so while UpdateInfo runs it still holds
        /// the previous zone id.
        /// </summary>
        private int lastZoneID = -1;
        
        public override string ViewType => "Infos";
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
            zoneOccupationButton.Initialize();
            // The button stays hidden until a landing stage preview entity appears.
            zoneOccupationButton.AllowToShow(false, false);
        }

        private void InitializeOccupationButtonTooltip(int unitEntity)
        {
            // While the tutorial lock holds, a short tooltip replaces the cost tooltip and no cost
            // data is built.
            if (zoneOccupationLockedByTutorial)
            {
                zoneOccupationButton.SetTooltip(typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
                {
                    locaHash = 385123759,
                    useMaxSize = true,
                });
                return;
            }
            
            ModSettings settings = assetService.GetSettings();
            // Rebuilt on every call because unitEntity can change between ticks; it shows the
            // zone-claim costs from settings with no construction time in three columns.
            Dictionary<Type, object> subDefinitions = new Dictionary<Type, object>
            {
                {
                    typeof(UIDef_ConstructionCosts), new UIDef_ConstructionCostsData()
                    {
                        constructionCosts = settings.resources.claimZoneCosts,
                        constructionTime = 0,
                        columnCount = 3,
                        unitEntity = unitEntity,
                    }
                }
            };

            // ??= creates the tooltip only the first time; later calls only swap
            // subDefinitionsToSpawn below.
            occupationTooltipData ??= new UIDef_CustomTooltipData()
            {
                titleIcon = UIIcons.GetIconSprite("zoneView"),
                titleLocaHash = -170833744,
                entries = new List<UITooltipEntryData>()
                {
                    new UITooltipEntryDataLocalized()
                    {
                        text = -1708324213,
                        icon = null,
                        addBorderBelow = false
                    }
                },
            };
            occupationTooltipData.subDefinitionsToSpawn = subDefinitions;
            
            // Runs every Tick while a preview entity exists, because UpdateLandingStagePreviewUI
            // calls this each time.
            zoneOccupationButton.SetTooltip(typeof(UIDef_CustomTooltip), occupationTooltipData);
        }

        private void CheckZoneOccupationLockedByTutorial()
        {
            bool _lockedByTutorial = ingameUIService.IsZoneOccupationLockedByTutorial();
            // Only a change in lock state raises the flag, so the button is not set up again on
            // every Tick.
            if (zoneOccupationLockedByTutorial != _lockedByTutorial)
            {
                zoneOccupationLockedByTutorial = _lockedByTutorial;
                updateOccupationButton = true;
            }
        }
        
        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            // The worlds are fetched before the filters and SetupPOIs because AddPOI reads
            // interWorld.
            miscWorld = entityManagerService.GetMiscWorld();
            interWorld = entityManagerService.GetInterWorld();
            
            poisFilter = ecsFilterService.GetPOIs();
            // Proximity units are entities with a proximity and a transform component, minus those
            // with MARKED_FOR_DESTRUCTION. In/out tracking lets each tick handle only the entities that
            // entered or left the filter.
            unitProximityFilter = interWorld
                .Filter<UnitProximityComponent>()
                .Inc<TransformComponent>()
                .TagsNotSet(EntityTagBits.MARKED_FOR_DESTRUCTION)
                .End<FilterTransformComponent>(512);
            // The returned data holds the added and removed queues that UpdateRelevantUnits
            // drains.
            unitProximityFilter_InOut = unitProximityFilter.EnableInOut(true);
            SetupPOIs();
            // Drains anything already queued so unit markers appear without waiting for the first
            // Tick.
            UpdateRelevantUnits();
        }

        public void Tick(float unscaledDeltaTime)
        {
            // Runs first so that a lock change raises updateOccupationButton in time for this same
            // Tick's button update.
            CheckZoneOccupationLockedByTutorial();
            UpdateLandingStagePreviewUI();
            UpdateRelevantUnits();
        }

        private void UpdateRelevantUnits()
        {
            // Null before open and after close, which stops Tick from touching the filter then.
            if (unitProximityFilter_InOut == null) return;
            if (unitProximityFilter_InOut.HasEntitiesInNewQueue())
            {
                foreach (int _entity in unitProximityFilter_InOut.added)
                {
                    AddProximityUnit(_entity);
                }
                // The queue is cleared only after the whole batch is handled, so those entities
                // are not processed again next Tick.
                unitProximityFilter_InOut.ClearAddedQueue();
            }
            
            // Additions are handled before removals within one Tick.
            if (unitProximityFilter_InOut.HasEntitiesInRemovedQueue())
            {
                foreach (int _entity in unitProximityFilter_InOut.removed)
                {
                    RemoveProximityUnit(_entity);
                }
                unitProximityFilter_InOut.ClearRemovedQueue();
            }
        }

        private void AddProximityUnit(int entity)
        {
            // Removing the entity first cancels the pool return of a hide animation that is still
            // running, so the existing element is reused below and set up again.
            proximityUnitsHiding.Remove(entity);
            if (!proximityUnits.TryGetValue(entity, out WorldUI_Unit worldUI))
            {
                worldUI = UISpawner<WorldUI_Unit>.SpawnUI(proximityUnitUIPath, worldInfoContainer);
                proximityUnits.Add(entity, worldUI);
                // A newly spawned element starts hidden.
                worldUI.AllowToShow(false, false);
            }
            
            TransformComponent transformComponent = MWAGlobal.GetTransformComponent(entity);
            // Uses the transform position at the moment the unit enters the filter and a unit-cube
            // bound.
            worldUI.Setup(entity, transformComponent._position, new Bounds(Vector3.zero, Vector3.one));
        }

        private void RemoveProximityUnit(int entity, bool instant = false)
        {
            if (proximityUnits.TryGetValue(entity, out WorldUI_Unit worldUI))
            {
                // The instant path returns the element to the pool right away and skips the hiding
                // set.
                if (instant)
                {
                    UISpawner<WorldUI_Unit>.ReturnUI(worldUI);
                    proximityUnits.Remove(entity);
                    return;
                }
                
                // The entry stays in proximityUnits during the animation, which lets a re-add find
                // and reuse it.
                proximityUnitsHiding.Add(entity);
                worldUI.HideAnimated(false, () => 
                {
                    // Both checks must pass before the element is returned: the entity is still
                    // marked as hiding, and the dictionary still maps it to this exact element.
                    // After ResetAllProximityUnits the second check fails, so the callback does
                    // nothing.
                    if (!proximityUnitsHiding.Remove(entity)) return;
                    if (!proximityUnits.TryGetValue(entity, out WorldUI_Unit current) || current != worldUI) return;
                    UISpawner<WorldUI_Unit>.ReturnUI(worldUI);
                    proximityUnits.Remove(entity);
                });
            }
        }

        private void UpdateLandingStagePreviewUI()
        {
            // default means no preview entity; in that case the else branch hides the button.
            if (IngameUIServiceImpl.landingStagePreviewEntity != default)
            {
                // The flag is also raised when the preview entity changes. For example, a switch
                // from entity 12 to entity 15 sets it; on the next Tick with entity 15 it stays
                // false.
                if (!updateOccupationButton)
                    updateOccupationButton = IngameUIServiceImpl.landingStagePreviewEntity != lastLandingstagePreviewEntity;

                if (updateOccupationButton)
                {
                    zoneOccupationButton.AllowToShow(true, true);
                    // The preview entity's transform is read from the misc world, while the unit's
                    // position below is read from the inter world.
                    TransformComponent transform = miscWorld.GetTransformComponent(IngameUIServiceImpl.landingStagePreviewEntity);
                    zoneOccupationButton.Setup(IngameUIServiceImpl.landingStagePreviewEntity,
                        transform._position,
                        UIIcons.GetIconSprite("build"),
                        new Bounds(Vector3.zero, Vector3.one), true);

                    lastLandingstagePreviewEntity = IngameUIServiceImpl.landingStagePreviewEntity;
                    updateOccupationButton = false;
                }

                bool canStartZoneOccupation = false;
                int unitToStartFrom;
                
                // When occupation cannot start, the first selected interzone unit is used instead,
                // so the zone id and tooltip still refer to a unit and the button is shown but not
                // interactable.
                if (ingameUIService.CanZoneOccupationBeStarted(out unitToStartFrom))
                {
                    canStartZoneOccupation = true;
                }
                else
                {
                    unitToStartFrom = ecsFilterService.GetInterzoneSelectedUnitsFilter().GetRawEntities()[0];
                }
                
                zoneOccupationButton.SetInteractable(canStartZoneOccupation, true);

                // Recomputed on every Tick; the click callback is replaced too, so a click uses
                // the zone and unit from the latest Tick.
                int zoneID = zoneService.GetZoneAtPosition(interWorld.GetTransformComponent(unitToStartFrom)._position);
                zoneOccupationButton.SetClickCallback(() =>
                {
                    zoneOccupationService.StartZoneOccupationMode(zoneID, unitToStartFrom);
                });

                InitializeOccupationButtonTooltip(unitToStartFrom);
            }
            else
            {
                zoneOccupationButton.AllowToShow(false, true);
                // Reset so that the next preview entity, whichever it is, differs from this value
                // and forces a full button setup.
                lastLandingstagePreviewEntity = default;
            }
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            // Nulling the filters makes Tick's UpdateRelevantUnits return early; the pooled
            // elements are returned afterwards.
            poisFilter = null;
            zoneResourceSlotsFilter = null;
            unitProximityFilter = null;
            unitProximityFilter_InOut = null;
            ResetAllResourceSlots();
            ResetPOIs();
            ResetAllProximityUnits();
        }

        protected override void OnZoneChanged(int newZoneID)
        {
            // The zone world is refreshed before UpdateInfo, and lastZoneID is updated after it so
            // that InitializeResourceSlots sees the zone id from before this change.
            currentZoneWorld = entityManagerService.GetZoneWorld(newZoneID);
            UpdateInfo();
            lastZoneID = newZoneID;
        }

        protected override void OnZoneMetaChanged(int zoneID)
        {
            UpdateInfo();
        }

        private void UpdateInfo()
        {
            Service.Zone.IZoneService.ZoneMetaData zoneMetaData = zoneService.GetZoneMetaData(currentZoneID);
            // Slot markers exist only once fog of war is removed. Otherwise the filter is dropped
            // and the slots returned, which also forces a rebuild on the next call.
            if (zoneMetaData.IsFogOfWarRemoved())
            {
                InitializeResourceSlots();
            }
            else
            {
                zoneResourceSlotsFilter = null;
                ResetAllResourceSlots();
            }
        }

        private void InitializeResourceSlots()
        {
            // Skips the rebuild when a filter already exists and the zone id matches lastZoneID,
            // such as a meta change on an already revealed zone.
            if (zoneResourceSlotsFilter != null && currentZoneID == lastZoneID) return;
            
            zoneResourceSlotsFilter = ecsFilterService.GetResourceSlotsForZone(currentZoneID);
            // Replaces currentZoneWorld with the filter's own world, which SetupResourceSlotUI
            // reads components from.
            currentZoneWorld = zoneResourceSlotsFilter.GetWorld() as EZEcsWorld;
            
            int counter = 0;
            int cachedCount = resourceSlots.Count;
            // Reuses cached elements by index and spawns only the extra ones needed.
            foreach ((int _slotEntity, _) in zoneResourceSlotsFilter)
            {
                WorldUI_ResourceSlot worldUI;
                if (counter < cachedCount)
                {
                    worldUI = resourceSlots[counter];
                }
                else
                {
                    worldUI = UISpawner<WorldUI_ResourceSlot>.SpawnUI(worldResourceSlotUIPath, worldInfoContainer);
                    resourceSlots.Add(worldUI);
                }

                SetupResourceSlotUI(_slotEntity, worldUI);
                counter++;
            }

            // Returns the surplus from the end. For example, with 5 cached elements and 3 slots,
            // indices 4 and 3 are returned, leaving 3.
            for (int i = cachedCount - 1; i >= counter; --i)
            {
                UISpawner<WorldUI_ResourceSlot>.ReturnUI(resourceSlots[i]);
                resourceSlots.RemoveAt(i);
            }
        }

        private void SetupResourceSlotUI(int entity, WorldUI_ResourceSlot worldUI)
        {
            int resource = currentZoneWorld.GetResourceSlotComponent(entity).resource;
            Vector3 slotPosition = currentZoneWorld.GetTransformComponent(entity)._position;
            worldUI.Setup(entity, resource, slotPosition, new Bounds(Vector3.zero, Vector3.one));
        }

        private void SetupPOIs()
        {
            // POIs are collected only here, on open; AddPOI is not called elsewhere.
            foreach ((int _entity, _) in poisFilter)
            {
                AddPOI(_entity);
            }
        }

        private void AddPOI(int entity)
        {
            TransformComponent transformComponent = interWorld.GetTransformComponent(entity);
            // The key check keeps one marker per POI even if the filter yields an entity again.
            if (!pois.ContainsKey(entity))
            {
                WorldUI_POI worldUI = UISpawner<WorldUI_POI>.SpawnUI(worldPOIUIPath, worldInfoContainer);
                worldUI.Setup(entity, transformComponent._position, new Bounds(Vector3.zero, Vector3.one));
                pois.Add(entity, worldUI);
            }
        }

        private void ResetPOIs()
        {
            foreach (var keyValuePair in pois)
            {
                UISpawner<WorldUI_POI>.ReturnUI(keyValuePair.Value);
            }
            pois.Clear();
        }

        private void ResetAllResourceSlots()
        {
            UISpawner<WorldUI_ResourceSlot>.ReturnCollection(ref resourceSlots, false);
            // Clears the list after the elements are returned so that InitializeResourceSlots
            // starts with an empty cache.
            resourceSlots.Clear();
        }

        private void ResetAllProximityUnits()
        {
            foreach (var keyValuePair in proximityUnits)
            {
                UISpawner<WorldUI_Unit>.ReturnUI(keyValuePair.Value);
            }
            proximityUnits.Clear();
        }

        public override void ResetView()
        {
            // Returns every pooled element and hides the button without going through the close
            // path.
            base.ResetView();
            ResetAllResourceSlots();
            ResetPOIs();
            ResetAllProximityUnits();
            zoneOccupationButton.AllowToShow(false, false);
            zoneOccupationButton.ResetPooledUI();
        }
    }
}
