/*
 * Drives the inspector panel for a single unit: its header, a slot inventory, a trade route status
 * panel and footer buttons. CreateUI and PostCreateUI build the panel, subscribe to health and
 * trade-route data, and call Tick once. Each Tick rebuilds the list of nearby relevant entities
 * from the unit's proximity component. From that list it chooses which main action is shown
 * (occupy zone, expedition, loot, trade) and what the transfer and dismantle footer buttons do.
 * The button handlers act on the nearby entities and the zone cached by the last Tick.
 * OnSubscriptionsRemoved and OnDispose stop updates, unsubscribe and return the pooled trade-route
 * panel.
 */
using Components;
using Data;
using Service.Audio;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.POI;
using Service.UIHighlighting;
using System;
using System.Collections.Generic;
using System.IO;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GentlyUI;
using SharedData.Data.POIs;

namespace UserInterface
{
    public partial class UIDef_Inspector_Unit : UIDef_Inspector<EZInterWorld>, IUITickable
    {
        // ui data
        private UIHeaderInspector header;
        /// <summary>
        /// Spawned in CreateUI; UpdateTransferButton swaps its send-resource callback, so it must
        /// exist before any transfer button update.
        /// </summary>
        private UIDef_SlotBasedInventory inventoryDefinition;
        /// <summary>
        /// Pooled element taken in CreateUI and handed back to the spawner in OnDispose.
        /// </summary>
        private UITradeRouteUnitInfo tradeRouteInfo;
        /// <summary>
        /// Tag subscription for the paused state of the trade route. It is non-null only while the
        /// unit has a trade route, which lets OnTradeRouteChanged subscribe just once.
        /// </summary>
        private Service.Data.IUnsubscribable tradeRouteActiveSubscription;

        // ui functionality
        private UIFooterAttached footerContent;
        /// <summary>
        /// True until the first UpdateActionButton call, which creates the button, its icons and
        /// its tooltip data.
        /// </summary>
        private bool initializeActionButton = true;
        private UIButton actionButton;
        private Sprite occupationIcon, tradeIcon, expeditionIcon, lootIcon;
        /// <summary>
        /// The last applied states let the update methods skip reapplying callbacks, labels and
        /// icons when the state has not changed between ticks.
        /// </summary>
        private ActionButtonType currentActionButtontype = ActionButtonType.None;
        private TransferButtonType currentTransferButtonType = TransferButtonType.None;
        /// <summary>
        /// A copy refreshed on every Tick; SendResourceToZone reads its position later to find the
        /// zone.
        /// </summary>
        private Components.TransformComponent transformComponent;
        /// <summary>
        /// The zone at the unit's position as of the last Tick, or -1 before any Tick. Zone
        /// occupation and dismantling use this value.
        /// </summary>
        private int zoneAtUnitPosition = -1;

        private UIDef_ShortTooltipData lockedByTutorialTooltipData;
        private UIDef_CustomTooltipData occupationTooltipData;
        private UIDef_CustomTooltipData tradeTooltipData;
        private UIDef_CustomTooltipData expeditionTooltipData;
        private UIDef_CustomTooltipData lootTooltipData;

        // nearest entities
        private int? nextPOI;
        private int? nextPOIInventory;
        /// <summary>
        /// Meaningful only together with nextPOI; it picks the bridge variant of the expedition
        /// action.
        /// </summary>
        private bool nextPOIIsBridge;
        private int? nextTrader;
        private int? nextLandingStage;
        private int? nextVehicleWorkshop;
        private int? nextVehicle;

        // variant ui
        private readonly string tradeRouteInfoPath = Path.Join("UI", "Elements", "tradeRouteUnitInfo");

        // config
        protected override string HeaderType => "header_inspector";
        protected override string ContentType => "content";

        // constructor injection
        public UIDef_Inspector_Unit(UIDefinitionContainer container, object data = null) : base(container, data)
        {
            tradeRouteInfoPath = Path.Join("UI", "Elements", "tradeRouteUnitInfo");
        }

        public override void CreateUI(object data = null)
        {
            // The base setup runs first because entity, world and currentContainer are used right
            // after it.
            base.CreateUI(data);

            // make sure we display information for a unit
            if (!world.HasUnitComponent(entity))
            {
                Debug.LogError("Not a unit!");
            }

            tradeRouteInfo = UISpawner<UITradeRouteUnitInfo>.SpawnUI(tradeRouteInfoPath, currentContainer);

            if (world.HasWeaponComponent(entity))
            {
                WeaponComponent component = world.GetWeaponComponent(entity);
            }

            // spawn inventory
            inventoryDefinition = SpawnSubDefinition<UIDef_SlotBasedInventory>(currentContainer, new UIDef_SlotBasedInventoryData()
            {
                entity = entity,
                slotsPerRow = 5,
                showInventoryConsumption = true
            });

            // The first call creates the action button through the lazy-init path and keeps it
            // hidden, so Tick can rely on it existing.
            UpdateActionButton(ActionButtonType.OccupyZone, false);
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // The float cast keeps the ratio fractional: with 30 of 120 health, the header
            // condition is 0.25.
            dataService.SubscribeToComponent<HealthComponent>(this, entity, (_entity, _healthComponent) => {
                header.SetCondition((float)_healthComponent.currentHealth / _healthComponent.maxHealth);
            }, null, null);

            // Adding and changing the trade route both go to OnTradeRouteChanged; removal goes to
            // OnTradeRouteRemoved.
            dataService.SubscribeToComponent<TradeRouteComponent>(this, entity, OnTradeRouteChanged, OnTradeRouteChanged, OnTradeRouteRemoved);

            // The current state is applied at once, so the trade-route panel shows the right state
            // before any change notification.
            if (world.HasTradeRouteComponent(entity, out var tradeRouteComponent)) {
                OnTradeRouteChanged(entity, tradeRouteComponent);
            }
            else {
                OnTradeRouteRemoved(entity);
            }

            // An immediate tick sets the buttons from the unit's current surroundings instead of
            // waiting for the first frame tick.
            Tick(0f);
        }

        private void OnTradeRouteRemoved(int entity) {
            // The paused-tag subscription is dropped and the field is nulled, so a later trade
            // route can subscribe again.
            dataService.UnsubscribeAndSetNull(ref tradeRouteActiveSubscription);
            tradeRouteInfo.Setup(entity, UITradeRouteUnitInfo.UnitTradeRouteState.NoTradeRoute);
        }

        private void OnTradeRouteChanged(int entity, TradeRouteComponent tradeRouteComponent) {

            // Only one paused-tag subscription may exist. Later route changes return here and rely
            // on that subscription for the paused state.
            if (tradeRouteActiveSubscription != null) {
                return;
            }

            tradeRouteActiveSubscription = dataService.SubscribeToTags(this, entity, TagType.TradeRoute_paused_on, (_entity, _setTags, _unsetTags) => {
                // The callback reads the tag from the world again rather than working it out from
                // the set/unset arguments.
                OnTradeRouteActiveChanged(world.HasTagAll(_entity, TagType.TradeRoute_paused_on));
            });

            OnTradeRouteActiveChanged(world.HasTagAll(entity, TagType.TradeRoute_paused_on));
        }

        private void OnTradeRouteActiveChanged(bool tradeRoutePaused) {

            if (tradeRoutePaused) {
                tradeRouteInfo.Setup(entity, UITradeRouteUnitInfo.UnitTradeRouteState.TradeRoutePaused);
            }
            else {
                tradeRouteInfo.Setup(entity, UITradeRouteUnitInfo.UnitTradeRouteState.TradeRouteActive);
            }
        }

        /*
            ████████ ██████  ███████  █████  ████████     ███████  ██████  ███    ███  ███████ ████████ ██     ██ ██ ███    ██  ██████  
               ██    ██   ██ ██      ██   ██    ██        ██      ██    ██ ████  ████  ██         ██    ██     ██ ██ ████   ██ ██       
               ██    ██████  █████   ███████    ██        ███████ ██    ██ ██ ████ ██  █████      ██    ██  █  ██ ██ ██ ██  ██ ██   ███ 
               ██    ██   ██ ██      ██   ██    ██             ██ ██    ██ ██  ██  ██  ██         ██    ██ ███ ██ ██ ██  ██ ██ ██    ██ 
               ██    ██   ██ ███████ ██   ██    ██        ███████  ██████  ██      ██  ███████    ██     ███ ███  ██ ██   ████  ██████  
        */

        #region tradeSomethingComponent

        protected override UIHeaderInspectorZone SetupHeader() {
            // The typed header is kept so the health subscription can update its condition bar.
            header = base.SetupHeader() as UIHeaderInspector;
            SetupHeaderInfo();
            return header;
        }

        private void SetupHeaderInfo() {
            var info = world.GetEntityInfoComponent(entity);
            var name = localizationService.GetLocalization(info.nameLocaHash);

            header.SetupUI(-1, entity, name, localizationService.GetLocalization(-509678221), 100, null);
        }
        #endregion

        #region footer

        /// <summary>
        /// The footer content stays open while its buttons are configured, and EndContent closes it
        /// afterwards.
        /// </summary>
        protected override void SetupFooter() {
            footerContent = AddContent("footer_attached") as UIFooterAttached;
            SetupFooterContent();
            EndContent();
        }

        protected override void SetupFooterContent()
        {
            base.SetupFooterContent();
            // Left / model button
            footerContent.LeftButton.SetIcon(UIIcons.GetIconSprite("doubleArrow"));

            // Right button
            footerContent.RightButton.SetIcon(UIIcons.GetIconSprite("dismantleVehicle"));
            // The right footer button always dismantles; UpdateDismantleButton only toggles
            // whether it can be pressed and its tooltip.
            footerContent.RightButton.SetClickCallback(DismantleVehicle);

            UpdateDismantleButton(false);
            // forceApply makes sure the left button and its tooltip are set up regardless of the
            // stored transfer state.
            UpdateTransferButton(TransferButtonType.NotInteractable, true);
        }

        #endregion

        /*
            ████████ ██  ██████  ██   ██ 
               ██    ██ ██       ██  ██  
               ██    ██ ██       █████   
               ██    ██ ██       ██  ██  
               ██    ██  ██████  ██   ██
        */

        public void Tick(float unscaledDeltaTime) {
            // Ticks can still arrive after dispose, after entity destruction or while closing; the
            // panel is not touched then.
            if (IsDisposed || entityDestroyed || isClosing) {
                return;
            }

            transformComponent = world.GetTransformComponent(entity);

            UpdateRelevantEntitiesInProximity();

            int potentialZone = zoneService.GetZoneAtPosition(transformComponent._position);
            zoneAtUnitPosition = potentialZone;

            // The action button follows a priority order: zone occupation when the unit can settle
            // here, then an unfinished POI, then a trader, then a POI with resources, else hidden.
            if (ingameUIService.CanSettle(zoneAtUnitPosition, transformComponent._position)) {
                bool interactable = ingameUIService.CanZoneOccupationBeStarted(out _);
                UpdateActionButton(ActionButtonType.OccupyZone, true, interactable);
            }
            else {

                // A POI counts only while its state is below COMPLETED; finished POIs fall through
                // to the trader check.
                if (nextPOI != null && world.HasPOIComponent(nextPOI.Value, out POIComponent poiComponent) && poiComponent.poiState < POIState.COMPLETED) {
                    // expedition
                    if (poiComponent.hasMetadata) {
                        if (nextPOIIsBridge) {
                            UpdateActionButton(ActionButtonType.StartBridgeExpedition, true, true);
                        }
                        else {
                            UpdateActionButton(ActionButtonType.StartExpedition, true, true);
                        }
                    }
                    // loot
                    else {
                        UpdateActionButton(ActionButtonType.LootRuin, true);
                    }
                }
                // trade
                else if (nextTrader != null) {
                    UpdateActionButton(ActionButtonType.Trade, true, true);
                }
                else if (nextPOIInventory != null) {
                    UpdateActionButton(ActionButtonType.LootRuin, true, true);
                }
                else {
                    UpdateActionButton(ActionButtonType.None, false, false);
                }
            }

            // The transfer button has its own order: landing stage, then POI inventory, then
            // trader (shown disabled), then another vehicle, else disabled.
            if (nextLandingStage != null) {
                UpdateTransferButton(TransferButtonType.ToZone);
            }
            else if (nextPOIInventory != null) {
                // A POI without metadata is treated as a ruin to take resources from; otherwise
                // resources go to the POI.
                if (world.HasPOIComponent(nextPOI.Value, out POIComponent poi) && !poi.hasMetadata) {
                    UpdateTransferButton(TransferButtonType.FromRuin);
                }
                else {
                    UpdateTransferButton(TransferButtonType.ToPOI);
                }
            }
            // disable taken from the trader button for now.
            else if (nextTrader != null) {
                UpdateTransferButton(TransferButtonType.NotInteractable);
            }
            else if (nextVehicle != null) {
                UpdateTransferButton(TransferButtonType.ToVehicle);
            }
            else {
                UpdateTransferButton(TransferButtonType.NotInteractable);
            }

            // Dismantling needs a workshop nearby and is not offered for the pathfinder unit
            // definition.
            if (nextVehicleWorkshop != null && entityDefinition.ID != ModIndexAccess.unit_pathfinder) {
                UpdateDismantleButton(true);
            }
            else {
                UpdateDismantleButton(false);
            }
        }

        private void UpdateRelevantEntitiesInProximity() {
            // Everything is reset first, so entities that left proximity since the last tick are
            // no longer offered.
            nextPOI = null;
            nextPOIInventory = null;
            nextTrader = null;
            nextLandingStage = null;
            nextVehicleWorkshop = null;
            nextVehicle = null;

            if (world.HasUnitProximityComponent(entity, out UnitProximityComponent unitProximityComponent)) {

                EZInterWorld interWorld = default;
                EZEcsWorld ecsWorld = default;
                List<int> list = unitProximityComponent.entitiesInProximity;
                // The loop runs backwards, so when several entities of one kind are nearby, the
                // one with the lowest index wins. For traders at indices 2 and 0, index 2 is set
                // first and index 0 then overwrites it.
                for (int i = list.Count - 1; i >= 0; i--) {
                    int entity2 = list[i];

                    // Dead entities can still be in the list and are skipped.
                    if (!EcsWorld.IsPackedEntityAlive(entity2))
                        continue;

                    // An entity's meaning depends on its world. Inter-world entities can be
                    // trading posts, POIs or other units; ECS-world entities are buildings.
                    if (EcsWorld.IsEntityInWorldType<EZInterWorld>(entity2, ref interWorld)) {
                        if (interWorld.HasTradingPostComponent(entity2)) {
                            nextTrader = entity2;
                        }
                        else if (interWorld.HasPOIComponent(entity2, out POIComponent poiComponent)) {
                            nextPOI = entity2;

                            nextPOIIsBridge = ingameUIService.IsBridgePOI(entity2, poiComponent);

                            // A POI sets nextPOIInventory only if its inventory still holds
                            // resources.
                            if (interWorld.HasPOIInventoryComponent(entity2, out POIInventoryComponent inventoryComponent) && inventoryComponent.HasResources()) {
                                nextPOIInventory = entity2;
                            }
                        }
                        else if (EcsEntityType.IsUnit(interWorld, entity2)) {
                            nextVehicle = entity2;
                        }
                    }
                    else if (EcsWorld.IsEntityInWorldType<EZEcsWorld>(entity2, ref ecsWorld)) {
                        // Any ECS-world entity other than a landing stage counts as a vehicle
                        // workshop.
                        if (ecsWorld.GetEntityDefinitionComponent(entity2).entityDefinitionID == ModIndexAccess.building_landingStage) {
                            nextLandingStage = entity2;
                        }
                        else {
                            nextVehicleWorkshop = entity2;
                        }
                    }
                }
            }

        }

        #region dismantle

        private void UpdateDismantleButton(bool interactable) {

            if (interactable) {
                // The title hash is the same in both states; only the description changes between
                // enabled and disabled.
                SetCustomTooltip(footerContent.RightButton, -1278814423, 998091427);
                footerContent.RightButton.SetInteractable(true, true);
            }
            else {
                SetCustomTooltip(footerContent.RightButton, -1278814423, -380988908);
                footerContent.RightButton.SetInteractable(false, true);
            }
        }
        #endregion

        #region actionButton

        private void UpdateActionButton(ActionButtonType type, bool isActive = true, bool interactable = true) {

            IUIHighlightingService.UIHighlightType? highlightType = null;

            // The first call creates the button, its icons and the reusable tooltip data. Every
            // later call only reconfigures them.
            if (initializeActionButton) {
                initializeActionButton = false;

                occupationIcon = UIIcons.GetIconSprite("zoneView");
                tradeIcon = UIIcons.GetIconSprite("doubleArrow");
                expeditionIcon = UIIcons.GetIconSprite("expedition");
                lootIcon = UIIcons.GetIconSprite("loadVehicle");

                actionButton = AddLocalizedButton();

                var settings = assetService.GetSettings();

                // The occupation tooltip spawns a construction-cost sub-view. It shows the zone
                // claim costs from settings for this unit, with no construction time.
                var occupationCosts = new Dictionary<Type, object>() {
                    {
                        typeof(UIDef_ConstructionCosts), new UIDef_ConstructionCostsData() {
                            constructionCosts = settings.resources.claimZoneCosts,
                            constructionTime = 0,
                            columnCount = 3,
                            unitEntity = entity
                        }
                    }
                };

                occupationTooltipData = new UIDef_CustomTooltipData() {
                    titleIcon = occupationIcon, 
                    titleLocaHash = -170833744, 
                    entries = new List<UITooltipEntryData>() {
                        new UITooltipEntryDataLocalized() { text = -1708324213 }
                    },
                    subDefinitionsToSpawn = occupationCosts
                };

                tradeTooltipData = new UIDef_CustomTooltipData() {
                    titleIcon = tradeIcon, 
                    titleLocaHash = 720953605, 
                    entries = new List<UITooltipEntryData>() { 
                        new UITooltipEntryDataLocalized() { text = -1941208834 }
                    } 
                };

                expeditionTooltipData = new UIDef_CustomTooltipData() {
                    titleIcon = expeditionIcon, 
                    titleLocaHash = 1273235776, 
                    entries = new List<UITooltipEntryData>() { 
                        new UITooltipEntryDataLocalized() { text = 90938367 }
                    } 
                };

                lootTooltipData = new UIDef_CustomTooltipData() {
                    titleIcon = lootIcon, 
                    titleLocaHash = -1507097292, 
                    entries = new List<UITooltipEntryData>() { 
                        new UITooltipEntryDataLocalized() { text = -124678017 }
                    } 
                };

                lockedByTutorialTooltipData = new UIDef_ShortTooltipData() { 
                    locaHash = 385123759,
                    useMaxSize = true
                };
            }

            switch (type)
            {
                case ActionButtonType.OccupyZone:
                    // The callback, label and icon are set only when the type changes. The tooltip
                    // is chosen again on every call, because the tutorial lock can change while
                    // the type stays the same.
                    if (currentActionButtontype != type)
                    {
                        actionButton.SetClickCallback(StartZoneOccupationMode);
                        actionButton.LabelOutput.SetTextByLocaHash(-170833744);
                        actionButton.SetIcon(occupationIcon);
                    }

                    if (ingameUIService.IsZoneOccupationLockedByTutorial()) {
                        actionButton.SetTooltipData(new TooltipData(actionButton.transform as RectTransform, typeof(UIDef_ShortTooltip), lockedByTutorialTooltipData));
                    }
                    else {
                        actionButton.SetTooltipData(new TooltipData(actionButton.transform as RectTransform, typeof(UIDef_CustomTooltip), occupationTooltipData));
                    }

                    highlightType = IUIHighlightingService.UIHighlightType.OccupyZone;
                    break;
                case ActionButtonType.Trade:
                    if (currentActionButtontype != type)
                    {
                        actionButton.SetClickCallback(StartTrade);
                        actionButton.LabelOutput.SetTextByLocaHash(720953605);
                        actionButton.SetIcon(tradeIcon);
                        actionButton.SetTooltipData(new TooltipData(actionButton.transform as RectTransform, typeof(UIDef_CustomTooltip), tradeTooltipData));
                    }
                    break;
                case ActionButtonType.StartExpedition:
                    if (currentActionButtontype != type)
                    {
                        actionButton.SetClickCallback(StartExpedition);
                        actionButton.LabelOutput.SetTextByLocaHash(1273235776);
                        actionButton.SetIcon(expeditionIcon);
                    }

                    // A tutorial lock overrides the caller: the button is made non-interactable
                    // and shows the short locked tooltip.
                    if (ingameUIService.IsLockedByTutorial("LockExpeditions")) {
                        interactable = false;
                        actionButton.SetTooltipData(new TooltipData(actionButton.transform as RectTransform, typeof(UIDef_ShortTooltip), lockedByTutorialTooltipData));
                    }
                    else {
                        actionButton.SetTooltipData(new TooltipData(actionButton.transform as RectTransform, typeof(UIDef_CustomTooltip), expeditionTooltipData));
                    }
                    break;
                case ActionButtonType.StartBridgeExpedition:
                    if (currentActionButtontype != type) {
                        actionButton.SetClickCallback(StartExpedition);
                        actionButton.LabelOutput.SetTextByLocaHash(1273235776);
                        actionButton.SetIcon(expeditionIcon);
                    }

                    if (ingameUIService.IsLockedByTutorial("LockBridges")) {
                        interactable = false;
                        actionButton.SetTooltipData(new TooltipData(actionButton.transform as RectTransform, typeof(UIDef_ShortTooltip), lockedByTutorialTooltipData));
                    }
                    else {
                        actionButton.SetTooltipData(new TooltipData(actionButton.transform as RectTransform, typeof(UIDef_CustomTooltip), expeditionTooltipData));
                    }
                    break;
                case ActionButtonType.LootRuin:
                    if (currentActionButtontype != type)
                    {
                        actionButton.SetClickCallback(TransferResources_InventoryToPOI);
                        actionButton.LabelOutput.SetTextByLocaHash(-1507097292);
                        actionButton.SetIcon(lootIcon);
                        actionButton.SetTooltipData(new TooltipData(actionButton.transform as RectTransform, typeof(UIDef_CustomTooltip), lootTooltipData));
                    }
                    break;
            }

            // Both checks run before SetInteractable below, so a change in interactability is
            // still seen. Only zone occupation sets a highlight type, and only an interactable
            // button keeps its highlight.
            if (currentActionButtontype != type || actionButton.Interactable != interactable) {
                // update highlight
                if (highlightType.HasValue && interactable) {
                    uiHighlightingService.RegisterSpecificUIHighlight(actionButton, highlightType.Value);
                }
                else {
                    uiHighlightingService.UnregisterSpecificUIHighlight(actionButton);
                }
            }

            // None has no case in the switch; the button keeps its old setup and is simply hidden
            // through isActive.
            actionButton.SetInteractable(interactable, false);
            actionButton.gameObject.SetActive(isActive);
            currentActionButtontype = type;
        }

        #endregion actionButton

        #region transfer

        private void UpdateTransferButton(TransferButtonType buttonType, bool forceApply = false)
        {
            // Without forceApply, calling again with the current state does nothing, which keeps
            // per-tick calls cheap.
            if (currentTransferButtonType != buttonType || forceApply)
            {
                currentTransferButtonType = buttonType;

                switch (buttonType)
                {
                    case TransferButtonType.ToZone:
                        footerContent.LeftButton.SetClickCallback(TransferResources_InventoryToZone);
                        footerContent.LeftButton.SetInteractable(true, false);
                        // Only the zone state gives the inventory a send-resource callback. The
                        // vehicle, POI and ruin states clear it.
                        inventoryDefinition.SetOnSendResourceCallback(SendResourceToZone);
                        SetCustomTooltip(footerContent.LeftButton, -1377760979, 476523812);
                        break;
                    case TransferButtonType.ToVehicle:
                        footerContent.LeftButton.SetClickCallback(TransferResources_InventoryToInventory);
                        footerContent.LeftButton.SetInteractable(true, false);
                        inventoryDefinition.SetOnSendResourceCallback(null);
                        SetCustomTooltip(footerContent.LeftButton, 1030944183, -216043848);
                        break;
                    case TransferButtonType.ToPOI:
                        footerContent.LeftButton.SetClickCallback(TransferResources_InventoryToPOI);
                        footerContent.LeftButton.SetInteractable(true, false);
                        inventoryDefinition.SetOnSendResourceCallback(null);
                        SetCustomTooltip(footerContent.LeftButton, 424048913, -1749460516);
                        break;
                    case TransferButtonType.FromRuin:
                        footerContent.LeftButton.SetClickCallback(TransferResources_InventoryToPOI);
                        footerContent.LeftButton.SetInteractable(true, false);
                        inventoryDefinition.SetOnSendResourceCallback(null);
                        SetCustomTooltip(footerContent.LeftButton, -1507097292, -124678017);
                        break;
                    case TransferButtonType.NotInteractable:
                        footerContent.LeftButton.SetInteractable(false, false);
                        SetCustomTooltip(footerContent.LeftButton, 2121780572, -662687609);
                        break;
                }
            }
        }

        private void SendResourceToZone(UIResourceDrag.ResourceDragDataBase data) {
            // With control held, the dragged slot's full amount moves straight into the zone at
            // the unit's last-ticked position; otherwise the transfer view opens.
            if (inputService.GetCurrentInputState().control.held) {
                UIResourceDrag.ResourceDragData_FromSlot resourceData = (UIResourceDrag.ResourceDragData_FromSlot)data;
                inventoryTransferService.SlotToZone(resourceData.fromEntity, resourceData.fromSlot, zoneService.GetZoneAtPosition(transformComponent._position), resourceData.resourceAmount.Amount);
            }
            else {
                TransferResources_InventoryToZone();
            }
        }

        // inventory <-> inventory transfer
        private void TransferResources_InventoryToInventory()
        {
            // Opens the slot-to-slot transfer view between this unit and the nearby vehicle found
            // in the last tick.
            uiService.OpenView(CanvasType.Ingame, "TransferResources", new UIView_TransferResources_SlotInventoryData()
            {
                vehicleEntity = entity,
                otherEntity = nextVehicle.Value
            });
        }

        private void TransferResources_InventoryToZone()
        {
            if (nextLandingStage != null)
            {
                // The zone ID comes from the world that holds the landing stage entity, not from
                // the unit's position.
                EZEcsWorld ecsWorld = (EZEcsWorld)EcsWorld.GetPackedWorld(nextLandingStage.Value);
                uiService.OpenView(CanvasType.Ingame, "TransferResources", new UIView_TransferResources_ZoneData() {
                    vehicleEntity = entity,
                    zoneID = ecsWorld.ZoneID
                });
            }
        }

        private void TransferResources_InventoryToPOI() {

            // Without a POI with resources, the click does nothing; the same handler serves both
            // looting and transfers to a POI.
            if (nextPOIInventory != null) {

                uiService.OpenView(CanvasType.Ingame, "TransferResources", new UIView_TransferResources_POIData() {
                    vehicleEntity = entity,
                    poiEntity = nextPOIInventory.Value
                });
            }
        }

        #endregion transfer

        #region starter functions
        private void StartTrade() {

            // The trading post found in the last tick supplies the trader ID the trade is started
            // with.
            var tradingPost = world.GetTradingPostComponent(nextTrader.Value);

            tradeService.StartTrading(entity, tradingPost.traderID);
        }

        private void StartExpedition()
        {
            // The expedition metadata is looked up through the POI found in the last tick, and the
            // zone check is not forced.
            ExpeditionMetaData metaData = poiService.GetPOI(nextPOI.Value);
            // custom routine for direct expedition      
            bool forceZoneCheck = false;
            expeditionService.InitExpedition(entity, metaData, forceZoneCheck);
        }

        private void DismantleVehicle() {
            if (nextVehicleWorkshop != null)
            {
                // The unit is dismantled in the zone cached by the last Tick, and only while a
                // workshop is still recorded as nearby.
                unitService.DismantleUnit(entity, zoneAtUnitPosition);
            }
        }

        private void StartZoneOccupationMode()
        {
            zoneOccupationService.StartZoneOccupationMode(zoneAtUnitPosition, entity);
        }
        #endregion

        protected override void OnSubscriptionsRemoved() {
            base.OnSubscriptionsRemoved();

            // Setting isClosing stops any further Tick from touching the panel while it closes.
            isClosing = true;
            ingameUIService.DestroyLandingStagePreview();
        }

        public override void OnDispose()
        {
            // The tag subscription is removed before the base dispose. The pooled panel is then
            // returned and references are cleared so they cannot be used afterwards.
            dataService.UnsubscribeAndSetNull(ref tradeRouteActiveSubscription);
            base.OnDispose();
            UISpawner<UITradeRouteUnitInfo>.ReturnUI(tradeRouteInfo);
            tradeRouteInfo = null;
            inventoryDefinition = null;
        }
    }
}
