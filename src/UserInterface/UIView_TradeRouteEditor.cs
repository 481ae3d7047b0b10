/*
 * Edits a working copy of a trade route. Opening the view deep-copies the passed route, or builds
 * an empty one. Waypoint, slot and vehicle edits change only that copy until Accept saves it
 * through the trade route service and then starts, updates, pauses or stops unit routes. Waypoints
 * are shown in a pooled scroll view whose items are filled from the copy. After edits the view
 * recomputes how many slot columns to show, recolours slot connections between neighbouring
 * waypoints and can redraw the minimap. The static fields share editor state with other code, and
 * hasChanges decides whether closing asks for confirmation.
 */
using System.Collections.Generic;
using Components;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.Localization;
using Service.TradeRoute;
using Service.Unit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIView_TradeRouteEditor : UIView
    {
        /// <summary>
        /// Upper bound on resource slots per waypoint. New waypoints get arrays of this length,
        /// connection colouring loops over this many slot indices, and the displayed column count
        /// is capped at it.
        /// </summary>
        public const int MAX_SLOTS = 8;

        /// <summary>
        /// Loads the waypoint item prefab on first access and caches it in waypointPrefab, so later
        /// opens reuse it.
        /// </summary>
        private UITradeRouteWaypoint WaypointPrefab {
            get {
                if (this.waypointPrefab == null) {
                    this.waypointPrefab =
                        UIPrefabLoader.LoadUIElement("tradeRouteWaypoint")
                            .GetComponent<UITradeRouteWaypoint>();
                }

                return this.waypointPrefab;
            }
        }

        /// <summary>
        /// Same lazy load and cache for the vehicle item prefab.
        /// </summary>
        private UIVehicleOutput VehiclePrefab {
            get {
                if (this.vehiclePrefab == null) {
                    this.vehiclePrefab = UIPrefabLoader.LoadUIElement("vehicleOutput").GetComponent<UIVehicleOutput>();
                }

                return this.vehiclePrefab;
            }
        }

        public override string ViewType => "TradeRouteEditor";

        /// <summary>
        /// Exposes the working copy, not the route held by the service; nothing written here is
        /// stored until Accept saves it.
        /// </summary>
        public TradeRouteData TempTradeRouteData => this.tempTradeRouteData;

        [SerializeField] private GMInputField tradeRouteName;
        [Space]
        [SerializeField] private GMPooledScrollView waypointScrollView;
        [SerializeField] private GMPooledScrollView vehicleScrollView;
        [Space]
        [SerializeField] private UIMinimap map;
        [SerializeField] [Space] private UIButton selectVehiclesButton;
        [SerializeField] private UIButton acceptButton;
        [SerializeField] private UIButton cancelButton;
        [SerializeField] private UIToggle destroyResources;
	 
        [Space]
        [SerializeField] private GameObject waypointInfo;
        [SerializeField] private GameObject unitInfo;
        /// <summary>
        /// One header per slot column. OnInitializeView numbers them, and UpdateSlotInfo sets their
        /// interactability, warnings and tooltips from vehicle capacity.
        /// </summary>
        [SerializeField] private UIValueOutput[] slotInfos;
        
        [InjectService] private ILocalizationService localizationService;
        [InjectService] private ITradeRouteService tradeRouteService;
        [InjectService] private IUnitService unitService;
        [InjectService] private IEntityManagerService entityManagerService;
        
        private UITradeRouteWaypoint waypointPrefab;
        private UIVehicleOutput vehiclePrefab;

        /// <summary>
        /// Number of slot columns the waypoint items are set up with, computed by
        /// UpdateCurrentMaxSlotsToDisplay. Being public and static, it is shared by every instance
        /// and readable from outside.
        /// </summary>
        public static int currentMaxSlotsToDisplay = 0;
        /// <summary>
        /// Largest used slot count across waypoints, before the extra empty column is added;
        /// UpdateSlotInfo uses it as the upper end of its warning range.
        /// </summary>
        public static int currentMaxSlotsLoaded = 0;
        
        /// <summary>
        /// Set to true by UpdateCurrentMaxSlotsToDisplay and passed negated as Setup's last
        /// argument. UpdateSlot refreshes all items while it is still true and clears it
        /// afterwards; opening and OnWaypointsChanged clear it before items are set up.
        /// </summary>
        private bool maxSlotsToDisplayChanged = false;

        private TradeRouteData tempTradeRouteData = null;
        /// <summary>
        /// Cleared on open and set by vehicle, waypoint, slot and move edits. Close reads it to
        /// decide whether to show the unsaved-changes dialog.
        /// </summary>
        public static bool hasChanges = false;

        /// <summary>
        /// Palette for connection highlights, built in OnInitializeView. It holds a single colour,
        /// so every connected resource is drawn in that one colour.
        /// </summary>
        private Color[] colors;

        /// <summary>
        /// Vehicles taken off the route during this session. Accept stops their route only if they
        /// still point at the saved route. The list is created on open and nulled when closing
        /// finishes.
        /// </summary>
        private List<int> removedUnits;

        /// <summary>
        /// Set in OnInitialize to the most recently initialized editor, so other code can reach it
        /// without holding a reference.
        /// </summary>
        public static UIView_TradeRouteEditor instance;

        /// <summary>
        /// Spawned on each open with callback and interaction enabled. It is used to redraw route
        /// lines when waypoints change.
        /// </summary>
        private UIDef_Minimap_TradeRouteWaypoints minimapDefinition;

        protected override void OnInitializeView()
        {
            base.OnInitializeView();

            this.colors = new[] {
                UIManager.UISettings.GetColor("primary-color")
            };
            
            // Labels each header by its 1-based sibling position: sibling index 0 shows "1", index
            // 7 shows "8".
            for (int i = 0, count = this.slotInfos.Length; i < count; i++) {
                var slotInfo = this.slotInfos[i];

                slotInfo.SetLabel((slotInfo.transform.GetSiblingIndex() + 1).ToString());
            }
        }

        protected override void OnInitialize()
        {
            // The static instance is assigned before any other setup.
            instance = this;
            
            this.vehicleScrollView.ItemContainer.columns = 5;
            this.vehicleScrollView.ItemContainer.cellHeight = 150;
            
            base.OnInitialize();

            // Cancel goes through Close, which can ask for confirmation instead of leaving at
            // once.
            this.acceptButton.OnClick.AddListener(this.Accept);
            this.cancelButton.OnClick.AddListener(this.Close);
            this.selectVehiclesButton.OnClick.AddListener(this.SelectVehicles);
            
            this.selectVehiclesButton.SetTooltipData(
                new TooltipData(this.selectVehiclesButton.transform as RectTransform, typeof(UIDef_ShortTooltip),
                    new UIDef_ShortTooltipData() {locaHash = -1885572614}));
            
            this.destroyResources.SetLabel(this.localizationService.GetLocalization(248544153));
            this.destroyResources.SetTooltipData(
                new TooltipData(this.destroyResources.transform as RectTransform, typeof(UIDef_ShortTooltip),
                    new UIDef_ShortTooltipData() {locaHash = -1846553217, useMaxSize = true}));
            
        }

        /// <summary>
        /// Runs as a language-changed listener, registered in OnOpenViewStarted and removed in
        /// OnCloseViewStarted.
        /// </summary>
        private void UpdateTranslations() {
            this.acceptButton.SetLabel(this.localizationService.GetLocalization(1581484115));
            this.cancelButton.SetLabel(this.localizationService.GetLocalization(-2059050219));
            
        }

        protected override void OnOpenViewStarted(object data = null) {
            base.OnOpenViewStarted(data);

            this.localizationService.AddLanguageChangedListener(this.UpdateTranslations);

            // The flag is static, so it is reset here; otherwise a previous session's edits would
            // still trigger the confirmation dialog.
            UIView_TradeRouteEditor.hasChanges = false;
            
            this.tempTradeRouteData = null;
            this.removedUnits = new List<int>();
            // Without data a new route is built with a localized default name and empty lists. _id
            // is not assigned, so it keeps its default until the service saves the route.
            if (data == null) {
                this.tempTradeRouteData = new TradeRouteData()
                {
                    name = this.localizationService.GetLocalization(1756234976),
                    waypoints = new List<TradeRouteWaypoint>(),
                    vehicles = new List<int>()
                };
            } else if (data is TradeRouteData orgData) {
                // Copies the vehicle list and builds each waypoint with new resource arrays, so
                // writes from UpdateSlot and ClearAllSlots land in the copy and never in the
                // original route's arrays.
                this.tempTradeRouteData = new TradeRouteData() {
                    name = orgData.name,
                    vehicles = new List<int>(orgData.vehicles),
                    _id = orgData._id,
                };

                this.tempTradeRouteData.waypoints = new List<TradeRouteWaypoint>(orgData.waypoints.Count);
                for (int i = 0, count = orgData.waypoints.Count; i < count; i++) {
                    var waypoint = orgData.waypoints[i];

                    var newWaypoint = new TradeRouteWaypoint
                    {
                        zoneID = waypoint.zoneID,
                        inputResources = new ResourceAmount[waypoint.inputResources.Length],
                        outputResources = new ResourceAmount[waypoint.outputResources.Length],
                        useEntity = waypoint.useEntity,
                        entity = waypoint.entity,
                    };
                    
                    for (int k = 0, count2 = waypoint.inputResources.Length; k < count2; k++)
                    {
                        newWaypoint.inputResources[k] = waypoint.inputResources[k];
                    }

                    for (int k = 0, count2 = waypoint.outputResources.Length; k < count2; k++)
                    {
                        newWaypoint.outputResources[k] = waypoint.outputResources[k];
                    }

                    this.tempTradeRouteData.waypoints.Add(newWaypoint);
                }

                this.tempTradeRouteData.destroyBlockingResources = orgData.destroyBlockingResources;
            }
            
            // Must run after the copy exists and before the scroll views are set up, because items
            // take currentMaxSlotsToDisplay in Setup.
            this.UpdateCurrentMaxSlotsToDisplay();

            // Cleared before the scroll views fill their items, so the first setups receive true
            // as their last argument.
            maxSlotsToDisplayChanged = false;

            // Sets the text without firing listeners. The submit listener is added only
            // afterwards, so the name in the copy changes only when the user submits.
            this.tradeRouteName.SetTextWithoutNotify(this.tempTradeRouteData.name);
            this.tradeRouteName.onSubmit.AddListener(this.OnNameChanged);

            this.minimapDefinition = this.map.SpawnDefinition<UIDef_Minimap_TradeRouteWaypoints>(
                new UIDef_Minimap_TradeRouteWaypointsData()
                {
                    addCallback = true,
                    interactable = true
                });
            
            // Item counts come from the copy, and the callbacks index into it by dataIndex, so the
            // copy's lists must not shrink without UpdateItemCount being called.
            this.waypointScrollView.Initialize<UITradeRouteWaypoint>(this.WaypointPrefab, this.tempTradeRouteData.waypoints.Count,
                this.OnUpdateWaypointItem);
            
            this.vehicleScrollView.Initialize<UIVehicleOutput>(this.VehiclePrefab, this.tempTradeRouteData.vehicles.Count,
                this.OnUpdateVehicleItem);
           
            // Runs once both scroll views have items, colouring every visible slot and drawing the
            // route on the minimap.
            this.UpdateConnectionOfAllSlots(true);

            // Recycled items get recoloured whenever the waypoint viewport scrolls.
            this.waypointScrollView.OnViewportUpdate.AddListener(this.OnWaypointViewportUpdate);
            
            // The empty-state placeholders show only when the list is empty; ToggleUnitInfo also
            // hides the vehicle list in that case.
            this.waypointInfo.SetActive(this.tempTradeRouteData.waypoints.Count == 0);
            this.ToggleUnitInfo(this.tempTradeRouteData.vehicles.Count == 0);
            this.destroyResources.SetIsOnWithoutNotify(this.tempTradeRouteData.destroyBlockingResources);
        }

        /// <summary>
        /// Recolours slots only. The minimap is untouched because scrolling changes no waypoint
        /// data.
        /// </summary>
        private void OnWaypointViewportUpdate()
        {
            this.UpdateConnectionOfAllSlots();
        }

        /// <summary>
        /// Takes the largest GetMaxSlotsToDisplay across waypoints and stores it as
        /// currentMaxSlotsLoaded, then shows one more column capped at MAX_SLOTS. With a maximum of
        /// 3 it loads 3 and displays 4. With 8 it shows 8. With no waypoints, or none used, it
        /// loads 0 and displays 1. It then flags the change and refreshes the headers.
        /// </summary>
        private void UpdateCurrentMaxSlotsToDisplay()
        {
            currentMaxSlotsToDisplay = 0;
            for (int i = 0, count = this.tempTradeRouteData.waypoints.Count; i < count; i++) {
                var maxSlots = this.tempTradeRouteData.waypoints[i].GetMaxSlotsToDisplay();

                currentMaxSlotsToDisplay = Mathf.Max(currentMaxSlotsToDisplay, maxSlots);
            }

            currentMaxSlotsLoaded = currentMaxSlotsToDisplay;
            
            if (currentMaxSlotsToDisplay == 0) {
                currentMaxSlotsToDisplay = 1;
            } else {
                currentMaxSlotsToDisplay = Mathf.Min(UIView_TradeRouteEditor.MAX_SLOTS, currentMaxSlotsToDisplay + 1);
            }

            this.maxSlotsToDisplayChanged = true;
            this.UpdateSlotInfo();
        }
        
        /// <summary>
        /// Called only on submit. It does not set hasChanges.
        /// </summary>
        private void OnNameChanged(string newName)
        {
            this.tempTradeRouteData.name = newName;
        }
        
        /// <summary>
        /// Saves the copy and works from the returned route, whose _id identifies it from here on.
        /// Vehicles already on this route get their waypoints updated; all others start it. If the
        /// saved route is invalid, every assigned vehicle is paused right after. Removed vehicles
        /// are stopped only when their component still names this route, so a vehicle that now runs
        /// another route keeps it. Finally the overview opens with this route selected.
        /// </summary>
        private void Accept() {
            this.tempTradeRouteData.destroyBlockingResources = this.destroyResources.IsOn;
            var savedTradeRoute = this.tradeRouteService.SaveTradeRoute(this.tempTradeRouteData);
            var valid = this.tradeRouteService.IsTradeRouteValid(savedTradeRoute);

            var interWorld = this.entityManagerService.GetInterWorld();
            for (int i = 0, count = savedTradeRoute.vehicles.Count; i < count; i++)
            {
                var unitEntity = savedTradeRoute.vehicles[i];
                if (interWorld.HasTradeRouteComponent(unitEntity, out var tradeRouteComponent) && tradeRouteComponent.tradeRouteID == savedTradeRoute._id) {
                    this.unitService.UpdateUnitWaypoint(unitEntity, savedTradeRoute, true);
                } else {
                    this.unitService.StartTradeRoute(unitEntity, savedTradeRoute._id);
                }
                
                if (!valid) {
                    this.unitService.PauseTradeRoute(unitEntity);
                }
            }

            for (int i = 0, count = this.removedUnits.Count; i < count; i++)
            {
                var removedUnit = this.removedUnits[i];
                if (interWorld.HasTradeRouteComponent(removedUnit, out var removedRouteComponent) && removedRouteComponent.tradeRouteID == savedTradeRoute._id) {
                    this.unitService.StopTradeRoute(removedUnit);
                }
            }

            this.CloseAndSelect(savedTradeRoute._id);
        }

        private void Close() {
            // Also prompts when only the destroy-resources toggle differs from the copy's value,
            // since the toggle is copied into the route only in Accept.
            if (UIView_TradeRouteEditor.hasChanges || this.tempTradeRouteData.destroyBlockingResources != this.destroyResources.IsOn) {
                // The dialog's continue callback opens the overview; closing the dialog any other
                // way leaves the editor as it is.
                this.uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData()
                {
                    uiDefinition = typeof(UIDef_TradeRouteHasChanges),
                    data = new UIDef_TradeRouteHasChangesData()
                    {
                        continueCallback = this.OpenTradeRouteOverview
                    }
                });
                
                return;
            }
            
            this.OpenTradeRouteOverview();
        }

        private void OpenTradeRouteOverview() {
            this.uiService.OpenView(CanvasType.Ingame, "TradeRouteOverview");
        }

        /// <summary>
        /// Passes the route id as view data; UIView_TradeRouteOverview reads an int from its data
        /// to preselect that route.
        /// </summary>
        private void CloseAndSelect(int tradeRouteToSelectInOverview) {
            this.uiService.OpenView(CanvasType.Ingame, "TradeRouteOverview", tradeRouteToSelectInOverview);
        }

        /// <summary>
        /// Pooled-item callback: dataIndex indexes the copy's waypoints and gets the current column
        /// count and the negated change flag.
        /// </summary>
        private void OnUpdateWaypointItem(UIBehaviour item, int dataIndex)
        {
            var output = (UITradeRouteWaypoint)item;
            
            var tradeRouteWaypoint = this.TempTradeRouteData.waypoints[dataIndex];
            output.Setup(tradeRouteWaypoint, dataIndex, UIView_TradeRouteEditor.currentMaxSlotsToDisplay, !this.maxSlotsToDisplayChanged);
        }

        private void OnUpdateVehicleItem(UIBehaviour item, int dataIndex)
        {
            var output = (UIVehicleOutput)item;

            var entity = this.tempTradeRouteData.vehicles[dataIndex];
            // Resolves the entity's world from the entity value itself, then reads its definition
            // and slot inventory for display.
            var interWorld = EcsWorld.GetPackedWorld(entity) as EZInterWorld;
            var entityDefinitionComponent = interWorld.GetEntityDefinitionComponent(entity);
            var slotBasedInventoryComponent = interWorld.GetSlotBasedInventoryComponent(entity);

            // The remove callback captures the entity, not dataIndex, so it still removes the
            // right vehicle after the list has shifted.
            output.Setup(entityDefinitionComponent.entityDefinitionID, entity, slotBasedInventoryComponent, () => {
                this.RemoveVehicle(entity);
            });
        }

        private void SelectVehicles()
        {
            // Opens a selection window anchored to the button and passes the copy's vehicle list
            // as the initial selection. The result comes back through OnVehiclesSelected.
            this.uiService.OpenView(CanvasType.Ingame, "DynamicWindow", new UIView_DynamicWindowData(this.selectVehiclesButton.transform as RectTransform, typeof(UIDef_VehicleSelection), new UIDef_VehicleSelectionData()
            {
                initialSelectedVehicles = this.TempTradeRouteData.vehicles,
                onSelect = this.OnVehiclesSelected,
            }, new Vector2(450, 0), true));
        }

        /// <summary>
        /// Reconciles the copy with the selection. The backward pass drops unselected vehicles
        /// without skipping entries and records them as removed. The forward pass appends new ones
        /// in selection order and takes them out of removedUnits, so a vehicle re-added before
        /// Accept is not stopped. hasChanges is set even when the selection is unchanged.
        /// </summary>
        private void OnVehiclesSelected(List<int> vehicleSelection)
        {
            for (int i = this.TempTradeRouteData.vehicles.Count - 1; i >= 0; i--)
            {
                var vehicle = this.TempTradeRouteData.vehicles[i];
                if (!vehicleSelection.Contains(vehicle)) {
                    this.TempTradeRouteData.vehicles.Remove(vehicle);
                    if (!this.removedUnits.Contains(vehicle))
                    {
                        this.removedUnits.Add(vehicle);
                    }
                }
            }

            for (int i = 0, count = vehicleSelection.Count; i < count; i++)
            {
                var vehicle = vehicleSelection[i];
                if (!this.TempTradeRouteData.vehicles.Contains(vehicle)) {
                    this.TempTradeRouteData.vehicles.Add(vehicle);
                    if (this.removedUnits.Contains(vehicle))
                    {
                        this.removedUnits.Remove(vehicle);
                    }
                }
            }

            this.vehicleScrollView.UpdateItemCount(this.TempTradeRouteData.vehicles.Count);
            this.ToggleUnitInfo(this.TempTradeRouteData.vehicles.Count == 0);
            UIView_TradeRouteEditor.hasChanges = true;
            
            this.UpdateSlotInfo();
        }

        /// <summary>
        /// Invoked from a vehicle item's remove callback. The Contains check keeps removedUnits
        /// free of duplicates.
        /// </summary>
        private void RemoveVehicle(int vehicleEntity) {
            this.TempTradeRouteData.vehicles.Remove(vehicleEntity);
            if (!this.removedUnits.Contains(vehicleEntity))
            {
                this.removedUnits.Add(vehicleEntity);
            }
            
            this.vehicleScrollView.UpdateItemCount(this.TempTradeRouteData.vehicles.Count);
            this.ToggleUnitInfo(this.tempTradeRouteData.vehicles.Count == 0);
            UIView_TradeRouteEditor.hasChanges = true;
            
            this.UpdateSlotInfo();
        }

        /// <summary>
        /// Exactly one of the placeholder and the vehicle list is visible.
        /// </summary>
        private void ToggleUnitInfo(bool show) {
            this.unitInfo.SetActive(show);
            this.vehicleScrollView.gameObject.SetActive(!show);
        }

        /// <summary>
        /// Removes the listeners added in OnOpenViewStarted, so reopening the view does not
        /// register them twice. It also clears the minimap definition.
        /// </summary>
        protected override void OnCloseViewStarted() {
            base.OnCloseViewStarted();

            this.localizationService.RemoveLanguageChangedListener(this.UpdateTranslations);
            
            this.waypointScrollView.OnViewportUpdate.RemoveListener(this.OnWaypointViewportUpdate);
            this.tradeRouteName.onSubmit.RemoveListener(this.OnNameChanged);

            this.map.ResetDefinition();
        }

        protected override void OnCloseViewFinished() {
            base.OnCloseViewFinished();

            // The list is nulled after clearing and recreated on the next open.
            this.removedUnits.Clear();
            this.removedUnits = null;
        }

        /// <summary>
        /// Walks around the circular waypoint list from the neighbour of startWaypointIndex in
        /// direction. The first waypoint with this slot filled (input checked before output) fixes
        /// resourceID. From then on inputs add to the total and outputs subtract. The walk stops,
        /// marking the result intelligent, at the first input or output whose ResourceID differs.
        /// Going backward, the input is checked before the output; going forward, the output comes
        /// first. If the walk reaches the start again, the start's own input (backward) or output
        /// (forward) is counted when its ID matches. With resource 7 at input 4/output 0 and then
        /// input 3/output 1, the total is 4 + 3 - 1 = 6. resourceID stays 0 when nothing is filled,
        /// and the total can be negative.
        /// </summary>
        public ResourceAmount GetIntelligentSuggestionForEmptySlot(int slotIndex, int startWaypointIndex, int direction)
        {
            int resourceID = 0;
            int runningTotal = 0;
            
            int currentWaypoint = UIHelpers.Modulo(startWaypointIndex + direction, this.tempTradeRouteData.waypoints.Count);
            bool intelligent = false;
            // With a single waypoint the first step already lands on the start, so the loop body
            // never runs.
            while (currentWaypoint != startWaypointIndex) {
                var waypoint  = this.TempTradeRouteData.waypoints[currentWaypoint];
                
                if (resourceID == 0)
                {
                    if (waypoint.inputResources[slotIndex].Amount > 0)
                    {
                        resourceID = waypoint.inputResources[slotIndex].ResourceID;
                    } else if (waypoint.outputResources[slotIndex].Amount > 0)
                    {
                        resourceID = waypoint.outputResources[slotIndex].ResourceID;
                    }
                }

                if (resourceID != 0)
                {
                    if (direction < 0)
                    {
                        if (waypoint.inputResources[slotIndex].ResourceID != resourceID)
                        {
                            intelligent = true;
                            break;
                        }
                        
                        runningTotal += waypoint.inputResources[slotIndex].Amount;

                        if (waypoint.outputResources[slotIndex].ResourceID != resourceID)
                        {
                            intelligent = true;
                            break;
                        }
                
                        runningTotal -= waypoint.outputResources[slotIndex].Amount;
                    }
                    else
                    {
                        if (waypoint.outputResources[slotIndex].ResourceID != resourceID)
                        {
                            intelligent = true;
                            break;
                        }
                        
                        runningTotal -= waypoint.outputResources[slotIndex].Amount;

                        if (waypoint.inputResources[slotIndex].ResourceID != resourceID)
                        {
                            intelligent = true;
                            break;
                        }
                        
                        runningTotal += waypoint.inputResources[slotIndex].Amount;
                    }
                }
                
                currentWaypoint = UIHelpers.Modulo(currentWaypoint + direction, this.tempTradeRouteData.waypoints.Count);
            }
            
            if (!intelligent) {
                var waypoint  = this.TempTradeRouteData.waypoints[startWaypointIndex];
                var currentInput = waypoint.inputResources[slotIndex];
                var currentOutput  = waypoint.outputResources[slotIndex];

                if (direction < 0 && currentInput.ResourceID == resourceID)
                {
                    runningTotal += currentInput.Amount;
                }

                if (direction > 0 && currentOutput.ResourceID == resourceID)
                {
                    runningTotal -= currentOutput.Amount;
                }
            }

            return new ResourceAmount(resourceID, runningTotal);
        }

		/// <summary>
		/// Writes the new amount into the copy, recolours the slots, recomputes the column count
		/// and refreshes every displayed item, because a change in column count affects all of
		/// them. The change flag is cleared only after that refresh.
		/// </summary>
		public void UpdateSlot(bool changeInput, int waypointIndex, int slotIndex, ResourceAmount resourceAmount)
		{
			if (changeInput)
			{
				this.TempTradeRouteData.waypoints[waypointIndex].inputResources[slotIndex] = resourceAmount;
			}
			else
			{
				this.TempTradeRouteData.waypoints[waypointIndex].outputResources[slotIndex] = resourceAmount;
			}

			this.UpdateConnectionOfAllSlots();
			
			// We need to update the visual of the other slots aswell, so update all
			this.UpdateCurrentMaxSlotsToDisplay();
			this.waypointScrollView.UpdateAllDisplayedItems();
			
			this.maxSlotsToDisplayChanged = false;
			UIView_TradeRouteEditor.hasChanges = true;
		}

		public void ClearAllSlots()
		{
			// Uses the input array's length for both arrays, clearing every slot of every
			// waypoint. It refreshes the displayed items only; the column count, connection
			// colours, minimap and hasChanges are left as they are.
			for (int i = 0, count = this.TempTradeRouteData.waypoints.Count; i < count; i++)
			{
				var waypoint = this.TempTradeRouteData.waypoints[i];
				for (int j = 0, jCount = waypoint.inputResources.Length; j < jCount; j++)
				{
					waypoint.inputResources[j].Clear();
					waypoint.outputResources[j].Clear();
				}

				this.TempTradeRouteData.waypoints[i] = waypoint;
			}
			
			this.waypointScrollView.UpdateAllDisplayedItems();
		}

		public void AddZoneWaypoint(int zoneID)
		{
			// Ignored while the editor is closed. Otherwise the waypoint would be added to a copy
			// that may not exist or may belong to a finished session.
			if (!this.IsOpen)
			{
				return;
			}
			
			// Empty arrays of MAX_SLOTS entries match what the slot code indexes. zoneID
			// identifies the stop because useEntity is false.
			this.tempTradeRouteData.waypoints.Add(new TradeRouteWaypoint()
			{
				zoneID = zoneID,
				useEntity = false,
				inputResources = new ResourceAmount[UIView_TradeRouteEditor.MAX_SLOTS],
				outputResources = new ResourceAmount[UIView_TradeRouteEditor.MAX_SLOTS]
			});
			this.OnWaypointsChanged();
		}

		public void AddEntityWaypoint(int entity)
		{
			if (!this.IsOpen)
			{
				return;
			}
			
			// Same as a zone waypoint, but the stop is an entity, with useEntity set to true.
			this.tempTradeRouteData.waypoints.Add(new TradeRouteWaypoint()
			{
				entity = entity,
				useEntity = true,
				inputResources = new ResourceAmount[UIView_TradeRouteEditor.MAX_SLOTS],
				outputResources = new ResourceAmount[UIView_TradeRouteEditor.MAX_SLOTS]
			});
			this.OnWaypointsChanged();
		}

		public void RemoveWaypoint(int waypointIndex)
		{
			// Has no open check; waypointIndex must be a valid index into the copy.
			this.tempTradeRouteData.waypoints.RemoveAt(waypointIndex);
			this.OnWaypointsChanged();
		}

		/// <summary>
		/// Shared follow-up for adding and removing waypoints. It updates the placeholder and
		/// column count, clears the flag before UpdateItemCount so resized items get true, then
		/// recolours the slots, redraws the minimap and marks the route changed.
		/// </summary>
		private void OnWaypointsChanged()
		{
			var waypointCount = this.TempTradeRouteData.waypoints.Count;
			
			this.waypointInfo.SetActive(waypointCount == 0);
			this.UpdateCurrentMaxSlotsToDisplay();
			this.maxSlotsToDisplayChanged = false;
			
			this.waypointScrollView.UpdateItemCount(waypointCount);
			this.UpdateConnectionOfAllSlots(true);
			UIView_TradeRouteEditor.hasChanges = true;
		}

		public void MoveWaypoint(UITradeRouteWaypoint waypointOutput, int newWaypointIndex, bool snapScrollViewToNewPosition = false)
		{
			// Removes and reinserts the waypoint, appending when the target is past the shortened
			// end. Moving index 1 of 4 to 3 leaves 3 entries, and 3 >= 3 appends it at index 3.
			// Moving index 3 to 1 inserts it at 1.
			var waypoint = this.TempTradeRouteData.waypoints[waypointOutput.WaypointIndex];
			this.TempTradeRouteData.waypoints.RemoveAt(waypointOutput.WaypointIndex);
			if (newWaypointIndex >= this.TempTradeRouteData.waypoints.Count) {
				this.TempTradeRouteData.waypoints.Add(waypoint);
			} else {
				this.TempTradeRouteData.waypoints.Insert(newWaypointIndex, waypoint);
			}
			
			this.waypointScrollView.UpdateAllDisplayedItems();
			this.UpdateConnectionOfAllSlots(true);
			if (snapScrollViewToNewPosition)
			{
				this.waypointScrollView.SnapToElement(newWaypointIndex);
			}
			UIView_TradeRouteEditor.hasChanges = true;
		}

		/// <summary>
		/// This method is a bit expensive and should not be called too often.
		/// </summary>
		private void UpdateConnectionOfAllSlots(bool updateMapConnections = false)
		{
			for (int i = 0; i < MAX_SLOTS; i++) {
				this.UpdateConnectionOfAllSlotsOfIndex(i);
			}
			
			if (updateMapConnections) {
				this.minimapDefinition.UpdateConnections(this.tempTradeRouteData.waypoints);
			}
		}
		
		/// <summary>
		/// Each slot index gets its own colour dictionary, so one resource keeps a single colour
		/// within a column. Columns at or beyond currentMaxSlotsToDisplay are skipped.
		/// </summary>
		private void UpdateConnectionOfAllSlotsOfIndex(int slotIndex)
		{
			var allItems = this.waypointScrollView.GetAllItems(true);
			
			Dictionary<int, Color> colorUsageDictionary = new Dictionary<int, Color>();
			int colorIterator = 0;
			
			if (slotIndex >= currentMaxSlotsToDisplay)
			{
				return;
			}

			for (int i = 0, count = allItems.Count; i < count; i++)
			{
				int currentWaypointIndex = i;

				// Stops once there are more pooled items than waypoints. Neighbour lookups use the
				// item's own WaypointIndex.
				if (currentWaypointIndex >= this.TempTradeRouteData.waypoints.Count)
				{
					break;
				}
				
				var output = (UITradeRouteWaypoint)allItems[currentWaypointIndex];

				var slot = output.GetSlotAtIndex(slotIndex);
				
				this.FindResourceIDOfNextFilledResourceSlot(slotIndex, output.WaypointIndex, -1, out var lastResource, out var wasLastInput);
				this.FindResourceIDOfNextFilledResourceSlot(slotIndex, output.WaypointIndex, 1, out var nextResource, out var wasNextInput);
				
				var input = slot.Input;
				var outputRes = slot.Output;

				Color inColor = Color.clear;
				Color outColor = Color.clear;
				
				// The outgoing side lights up when this slot's output carries the same resource as
				// the previous filled neighbour. It also lights up when the output is empty and
				// lies between a previous input and a next output of one resource.
				if (this.IsDirectConnection(outputRes, lastResource) || this.IsIndirectConnection(outputRes, lastResource, nextResource, wasLastInput, wasNextInput)) {
					if (!colorUsageDictionary.ContainsKey(lastResource.ResourceID))
					{
						colorIterator = UIHelpers.Modulo(colorIterator + 1, this.colors.Length);
						colorUsageDictionary.Add(lastResource.ResourceID, this.colors[colorIterator]);
					}
					outColor = colorUsageDictionary[lastResource.ResourceID];
				}
				// The incoming side lights up when this slot's input matches the next filled
				// neighbour, or in the same indirect case, and takes the next resource's colour.
				if (this.IsDirectConnection(input, nextResource) || this.IsIndirectConnection(outputRes, lastResource, nextResource, wasLastInput, wasNextInput)) {
					if (!colorUsageDictionary.ContainsKey(nextResource.ResourceID))
					{
						colorIterator = UIHelpers.Modulo(colorIterator + 1, this.colors.Length);
						colorUsageDictionary.Add(nextResource.ResourceID, this.colors[colorIterator]);
					}
					inColor = colorUsageDictionary[nextResource.ResourceID];
				}

				slot.SetConnectionColors(outColor, inColor);
			}
		}

		/// <summary>
		/// True only when both amounts are positive and the IDs match. (3,5) and (3,2) connect;
		/// (3,0) and (3,2) do not.
		/// </summary>
		private bool IsDirectConnection(ResourceAmount current, ResourceAmount other)
		{
			return current.Amount > 0 && other.Amount > 0 && current.ResourceID == other.ResourceID;
		}

		/// <summary>
		/// True when the current amount is zero and the previous and next neighbours hold the same
		/// positive resource. The previous must be an input and the next an output.
		/// </summary>
		private bool IsIndirectConnection(ResourceAmount current, ResourceAmount last, ResourceAmount next, bool lastWasInput, bool nextWasInput)
		{
			return current.Amount == 0 && last.ResourceID == next.ResourceID && last.Amount > 0 && next.Amount > 0 && lastWasInput && !nextWasInput;
		}

		/// <summary>
		/// Walks around from the neighbour of startWaypointIndex and returns the first non-zero
		/// amount. Going forward, outputs are checked before inputs; going backward, inputs come
		/// first. If nothing is found, or there is only one waypoint, it returns (-1, 0) with
		/// wasInput false, and the zero amount makes both connection checks fail.
		/// </summary>
		private void FindResourceIDOfNextFilledResourceSlot(int slotIndex, int startWaypointIndex, int direction, out ResourceAmount resourceAmount, out bool wasInput)
		{
			int currentWaypoint = UIHelpers.Modulo(startWaypointIndex + direction, this.tempTradeRouteData.waypoints.Count);
			
			resourceAmount = new ResourceAmount(-1, 0);
			wasInput = false;
			while (currentWaypoint != startWaypointIndex) {
				var input = this.TempTradeRouteData.waypoints[currentWaypoint].inputResources[slotIndex];
				var output = this.TempTradeRouteData.waypoints[currentWaypoint].outputResources[slotIndex];

				if (direction > 0)
				{
					if (output.Amount > 0)
					{
						resourceAmount = output;
						wasInput = false;
						return;
					}
					else if (input.Amount > 0)
					{
						resourceAmount = input;
						wasInput = true;
						return;
					}
				}
				else
				{
					if (input.Amount > 0)
					{
						resourceAmount = input;
						wasInput = true;
						return;
					}
					else if (output.Amount > 0)
					{
						resourceAmount = output;
						wasInput = false;
						return;
					}
				}
				
				
				currentWaypoint = UIHelpers.Modulo(currentWaypoint + direction, this.tempTradeRouteData.waypoints.Count);
			}
		}

		/// <summary>
		/// Finds the largest and smallest slot count among the route's vehicles; the smallest is 0
		/// when there are none. Headers below the largest capacity are interactable. Headers from
		/// the smallest capacity up to currentMaxSlotsLoaded show a warning. With vehicles of 3 and
		/// 5 slots and 6 loaded, headers 0 to 4 are interactable and headers 3 to 5 are warned.
		/// </summary>
		private void UpdateSlotInfo()
		{
			int maxSlots = 0;
			int minMaxSlots = UIView_TradeRouteEditor.MAX_SLOTS;
			var interWorld = this.entityManagerService.GetInterWorld();

			int vehicleCount = this.TempTradeRouteData.vehicles.Count;
			if (vehicleCount > 0)
			{
				for (int i = 0; i < vehicleCount; i++) {
					var inventoryComponent = interWorld.GetSlotBasedInventoryComponent(this.TempTradeRouteData.vehicles[i]);
					maxSlots = Mathf.Max(maxSlots, inventoryComponent.slotCount);
					minMaxSlots = Mathf.Min(minMaxSlots, inventoryComponent.slotCount);
				}
			}
			else
			{
				minMaxSlots = 0;
			}
			

			for (int i = 0, count = this.slotInfos.Length; i < count; i++) {
				var slot = this.slotInfos[i];

				if (i < maxSlots)
				{
					slot.SetInteractable(true);
					slot.ToggleWarning(false);
				}
				else
				{
					slot.SetInteractable(false);
				}

				// This block sets the warning state after the interactability branch, so its
				// result is the one that stays.
				if (i >= minMaxSlots && i < UIView_TradeRouteEditor.currentMaxSlotsLoaded)
				{
					slot.ToggleWarning(true);
					slot.SetTooltipData(
						new TooltipData(slot.transform as RectTransform, typeof(UIDef_ShortTooltip),
							new UIDef_ShortTooltipData()
								{locaHash = -1167570394, useMaxSize = true}));
				}
				else
				{
					slot.ToggleWarning(false);
					slot.SetTooltipData(
						new TooltipData(slot.transform as RectTransform, typeof(UIDef_ShortTooltip),
							new UIDef_ShortTooltipData()
								{locaHash = 2035648836}));
				}
			}
		}
    }
}
