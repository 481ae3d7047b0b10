/*
 * Builds a debug panel that starts event chains by hand, in two sections. In the first section, a
 * category dropdown and a sub-flag dropdown select matching event chains, and two buttons start a
 * random one: either on the zone under the pointer or as an intermediate chain. In the second
 * section, a pooled scroll view lists every intermediate-time chain, and each row starts its chain
 * on the region picked by the mode dropdown. The eventMode dropdown is shared state: the row
 * buttons and TriggerEvent both read it at click time. The eventTypeFlag options are rebuilt
 * whenever the category changes, so its index only has meaning for the current category.
 */
using System;
using System.Collections.Generic;
using Framework;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Graph.EventGraph.Consequences;
using Graph.EventGraph.Data;
using Service.Asset;
using Service.Building;
using Service.EntityManager;
using Service.EventService;
using Service.EventService.Events;
using Service.Zone;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Logger = Framework.Logger;

namespace UserInterface.DebugUI {
    public class UIDef_DebugMenu_Events : UIDebugMenu {
        
        [InjectService] private IZoneService zoneService;
        [InjectService] private IEventService eventService;
        [InjectService] private IAssetService assetService;
        [InjectService] private BuildingServiceImpl buildingService;
        [InjectService] private EntityManagerServiceImpl entityManager;

        /// <summary>
        /// The index of this dropdown is turned into a TriggerRegion flag for the list rows, and
        /// TriggerEvent switches on it directly.
        /// </summary>
        private GMDropdown eventMode;
        /// <summary>
        /// Indices 0 to 3 follow the options added in CreateUI: Help, Catastrophe, Demand,
        /// Progress.
        /// </summary>
        private GMDropdown eventChainFlag;
        /// <summary>
        /// Its options are replaced by OnEventTypeFlagDropdownChange, so index 0 means Food under
        /// Help but Drought under Catastrophe.
        /// </summary>
        private GMDropdown eventTypeFlag;
        private GMPooledScrollView scrollView;
        private GMButton buttonPrefab;

        /// <summary>
        /// Filled once in CreateUI; the scroll view's item count is set from its Count, and each
        /// dataIndex indexes straight into it.
        /// </summary>
        private List<EventChain> availableEvents;
        private List<EventChain> availableIntermediateEvents;

        /// <summary>
        /// Loaded on first access and cached, so every row of the scroll view is created from the
        /// same prefab instance.
        /// </summary>
        private GMButton ButtonPrefab {
            get {
                if(buttonPrefab == null)
                    buttonPrefab = UIPrefabLoader.LoadUIElement("button_label").GetComponent<GMButton>();

                return buttonPrefab;
            }
        }

        public UIDef_DebugMenu_Events(UIDefinitionContainer container, object data = null) : base(container, data) {
        }

        public override void CreateUI(object data = null) {
            base.CreateUI(data);
            
            AddText("EventChains by flag", TextAlignmentOptions.Center);
            
            List<GMDropdown.DropdownOptionData> eventChainFlagOptions = new List<GMDropdown.DropdownOptionData>();
            eventChainFlagOptions.Add(new GMDropdown.DropdownOptionData("Help"));
            eventChainFlagOptions.Add(new GMDropdown.DropdownOptionData("Catastrophe"));
            eventChainFlagOptions.Add(new GMDropdown.DropdownOptionData("Demand"));
            eventChainFlagOptions.Add(new GMDropdown.DropdownOptionData("Progress"));
            
            eventChainFlag = AddDropdown(0, OnEventTypeFlagDropdownChange, eventChainFlagOptions);

            // Starts with a single placeholder option that the call below replaces at once; its
            // change callback does nothing because the value is only read when a trigger button is
            // pressed.
            eventTypeFlag = AddDropdown(0,  _ => {}, new List<GMDropdown.DropdownOptionData>{
                new GMDropdown.DropdownOptionData("None")
            });

            // This must run after eventTypeFlag is assigned, because it writes that field's
            // options; it fills the sub-flags for the initial Help selection.
            OnEventTypeFlagDropdownChange(0);
            
            AddCheatButton(TriggerEvent, "Trigger random event by flag");
            AddCheatButton(TriggerIntermediateEvent, "Trigger random intermediate event by flag");
            
            AddText("Sector, Zone and Zone Entity events", TextAlignmentOptions.Center);
            
            List<GMDropdown.DropdownOptionData> options = new List<GMDropdown.DropdownOptionData>();
            options.Add(new GMDropdown.DropdownOptionData("Intermediate Mode"));
            options.Add(new GMDropdown.DropdownOptionData("Sector Mode"));
            options.Add(new GMDropdown.DropdownOptionData("Zone Mode"));
            options.Add(new GMDropdown.DropdownOptionData("Zone Entity Mode"));
            
            // Changing the mode only refreshes the rows already shown, which updates whether each
            // button is enabled.
            eventMode = AddDropdown(0, _ => OnEventModeChanged(), options);

            // Copied into a new list, so later changes to the service's collection do not shift
            // the indices the scroll view uses.
            availableEvents = new List<EventChain>(eventService.GetAllEventChains(TriggerTime.Intermediate));
            
            // The pooled view reuses button instances and calls OnUpdateZoneItem to bind each one
            // to an index in availableEvents.
            scrollView = AddPooledScrollView<GMButton>(ButtonPrefab, availableEvents.Count, OnUpdateZoneItem, 1, 50);
        }

        private void OnEventModeChanged() {
            // A mode change can fire before CreateUI has created the scroll view, so a null view
            // means there is nothing to refresh yet.
            if(scrollView == null)
                return;
            
            scrollView.UpdateAllDisplayedItems();
        }

        /// <summary>
        /// Binds a pooled button to one chain. The label is the localized title of the first loca
        /// pack of the chain's first event. The button is enabled only when that event's
        /// triggerRegion flags contain the current mode's flag; for example, mode index 1 gives
        /// flag 2, so a chain whose region lacks bit 2 shows disabled.
        /// </summary>
        private void OnUpdateZoneItem(UIBehaviour item, int dataIndex) {
            GMButton button = (GMButton)item;
            EventChain availableEvent = availableEvents[dataIndex];
            string eventName = localizationService.GetLocalization(availableEvent.eventChainData.firstEvent.locaPacks[0].title);
            TriggerRegion region = GetTriggerRegionFromEventMode();
            
            button.SetLabel("Trigger '" + eventName +  "'");
            button.Interactable = availableEvent.eventChainData.firstEvent.triggerRegion.HasFlag(region);
            button.SetClickCallback(() => {

                // The mode is read again at click time, because the dropdown may have changed
                // after this row was bound.
                TriggerRegion eventMode = GetTriggerRegionFromEventMode();
                
                if(!availableEvent.eventChainData.firstEvent.triggerRegion.HasFlag(eventMode)) {
                    Logger.Warning($"Selected event '{eventName}' is not suitable for {eventMode}!");
                    return;
                }

                int zoneId = zoneService.GetZoneAtPointer();
                
                // Only Zones and higher regions need a valid player zone; this comparison relies
                // on ZoneEntities having a larger value than Zones.
                if(eventMode >= TriggerRegion.Zones && !IsCurrentZoneValid(zoneId)) {
                    return;
                }
                
                // Sector and building ids are fetched for every mode, even modes that do not pass
                // them; the building is the first entry the building service returns for the
                // zone's world.
                int sectorId = zoneService.GetZoneMetaData(zoneId).SectorId;
                int buildingId = buildingService.GetBuildingsInWorld(entityManager.GetZoneWorld(zoneId))[0];
                
                // Each wider mode passes one more target id, from none for GeneralEvent up to
                // sector, zone and building for ZoneEntityEvent.
                switch(eventMode) {
                    case TriggerRegion.IntermediateAreas:
                        eventService.StartEventChain<GeneralEvent>(availableEvent);
                        break;
                    case TriggerRegion.Sectors:
                        eventService.StartEventChain<SectorEvent>(availableEvent, sectorId);
                        break;
                    case TriggerRegion.Zones:
                        eventService.StartEventChain<ZoneEvent>(availableEvent, sectorId, zoneId);
                        break;
                    case TriggerRegion.ZoneEntities:
                        eventService.StartEventChain<ZoneEntityEvent>(availableEvent, sectorId, zoneId, buildingId);
                        break;
                }
            });
        }

        /// <summary>
        /// Dropdown index n becomes flag 1 &lt;&lt; n; for example, index 2 (Zone Mode) gives 4,
        /// which must be the value of TriggerRegion.Zones for HasFlag to match.
        /// </summary>
        private TriggerRegion GetTriggerRegionFromEventMode() => (TriggerRegion)(1 << eventMode.Value);
        
        /// <summary>
        /// Binds a row to availableIntermediateEvents by index and starts the chain as a
        /// GeneralEvent with no target ids; unlike OnUpdateZoneItem, it applies no region check.
        /// </summary>
        private void OnUpdateIntermediateItem(UIBehaviour item, int dataIndex) {
            GMButton button = (GMButton)item;
            EventChain availableEvent = availableIntermediateEvents[dataIndex];
            button.SetLabel("Trigger '" + localizationService.GetLocalization(availableEvent.eventChainData.firstEvent.locaPacks[0].title) +  "'");
            button.SetClickCallback(() => {
                eventService.StartEventChain<GeneralEvent>(availableEvent);
            });
        }

        /// <summary>
        /// A negative id means the pointer is not over any zone. Any other id must be in the
        /// player's zones. Each failing case logs a warning and returns false, so callers just
        /// return.
        /// </summary>
        private bool IsCurrentZoneValid(int zoneId) {
            if(zoneId < 0) {
                Logger.Warning($"Pointer is not above a zone!");
                return false;
            }

            if(!zoneService.GetAllPlayerZones().Value.Contains(zoneId)) {
                Logger.Warning($"Current zone is no player zone. No zone events possible!");
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Rebuilds the sub-flag options for the chosen category. The option order must match the
        /// index switches in TriggerEvent: Food and Water sit at 0 and 1 for both Help and Demand.
        /// An index outside 0 to 3 leaves the list empty.
        /// </summary>
        private void OnEventTypeFlagDropdownChange(int index) {
            List<GMDropdown.DropdownOptionData> options = new List<GMDropdown.DropdownOptionData>();
            switch(index) {
                case 0: // help
                    options.Add(new GMDropdown.DropdownOptionData("Food"));
                    options.Add(new GMDropdown.DropdownOptionData("Water"));
                    break;
                case 1: // catastrophe
                    options.Add(new GMDropdown.DropdownOptionData("Drought"));
                    options.Add(new GMDropdown.DropdownOptionData("Rain"));
                    options.Add(new GMDropdown.DropdownOptionData("Sanded"));
                    options.Add(new GMDropdown.DropdownOptionData("Sandstorm"));
                    break;
                case 2: // demand
                    options.Add(new GMDropdown.DropdownOptionData("Food"));
                    options.Add(new GMDropdown.DropdownOptionData("Water"));
                    break;
                case 3: //progress
                    options.Add(new GMDropdown.DropdownOptionData("Research"));
                    options.Add(new GMDropdown.DropdownOptionData("Housing"));
                    break;
            }
            
            eventTypeFlag.SetOptions(options);
        }

        /// <summary>
        /// Starts a random chain that matches the chosen category and sub-flag, targeted at the
        /// zone under the pointer. The zone check comes first, so nothing happens unless the
        /// pointer is over a player zone. The chosen eventMode then decides which event type is
        /// started.
        /// </summary>
        private void TriggerEvent() {
            int zoneId = zoneService.GetZoneAtPointer();
            if(!IsCurrentZoneValid(zoneId)) {
                return;
            }

            EventFlag eventChainFlag;
            
            // Turns the category dropdown index into an EventFlag, in the same order as the
            // options built in CreateUI.
            switch(this.eventChainFlag.Value) {
                case 0: eventChainFlag = EventFlag.Help; break;
                case 1: eventChainFlag = EventFlag.Catastrophe; break;
                case 2: eventChainFlag = EventFlag.Demand; break;
                case 3: eventChainFlag = EventFlag.Progress; break;
                default: throw new ArgumentOutOfRangeException();
            }

            int sectorId = zoneService.GetZoneMetaData(zoneId).SectorId;
            int buildingId = buildingService.GetBuildingsInWorld(entityManager.GetZoneWorld(zoneId))[0];
            List<EventChain> listContainingAvailableEvents = null;
            
            switch(eventChainFlag) {
                case EventFlag.Help:
                    
                    HelpFlag helpFlag;

                    switch(eventTypeFlag.Value) {
                        case 0: helpFlag = HelpFlag.Food; break;
                        case 1: helpFlag = HelpFlag.Water; break;
                        default: throw new ArgumentOutOfRangeException();
                    }
                    
                    // Each category passes GetEventChainsFiltered a lambda typed to that
                    // category's flag data class, which captures the sub-flag chosen above.
                    listContainingAvailableEvents = eventService.GetEventChainsFiltered(EventFlag.Help, (HelpFlagData eventFlagData) => eventService.HelpEventChainFilter(eventFlagData, helpFlag));
                    break;
                case EventFlag.Catastrophe:
                    
                    CatastropheFlag catastropheFlag;

                    switch(eventTypeFlag.Value) {
                        case 0: catastropheFlag = CatastropheFlag.Drought; break;
                        case 2: catastropheFlag = CatastropheFlag.Sanded; break;
                        case 3: catastropheFlag = CatastropheFlag.Sandstorm; break;
                        default: throw new ArgumentOutOfRangeException();
                    }
                    
                    listContainingAvailableEvents = eventService.GetEventChainsFiltered(EventFlag.Catastrophe, (CatastropheFlagData eventFlagData) => eventService.CatastropheEventChainFilter(eventFlagData, catastropheFlag));
                    break;
                case EventFlag.Demand:
                    
                    DemandFlag demandFlag;

                    switch(eventTypeFlag.Value) {
                        case 0: demandFlag = DemandFlag.Food; break;
                        case 1: demandFlag = DemandFlag.Water; break;
                        default: throw new ArgumentOutOfRangeException();
                    }
                    
                    listContainingAvailableEvents = eventService.GetEventChainsFiltered(EventFlag.Demand, (DemandFlagData eventFlagData) => eventService.DemandEventChainFilter(eventFlagData, demandFlag));
                    break;
                case EventFlag.Progress:
                    
                    ProgressFlag progressFlag;

                    switch(eventTypeFlag.Value) {
                        case 0: progressFlag = ProgressFlag.Research; break;
                        case 1: progressFlag = ProgressFlag.Housing; break;
                        default: throw new ArgumentOutOfRangeException();
                    }
                    
                    listContainingAvailableEvents = eventService.GetEventChainsFiltered(EventFlag.Progress, (ProgressFlagData eventFlagData) => eventService.ProgressEventChainFilter(eventFlagData, progressFlag));
                    break;
                case EventFlag.PositiveEvent:

                    PositiveEventFlag positiveEventFlag;

                    switch(eventTypeFlag.Value) {
                        case 0: positiveEventFlag = PositiveEventFlag.Happy; break;
                        default: throw new ArgumentOutOfRangeException();
                    }

                    listContainingAvailableEvents = eventService.GetEventChainsFiltered(EventFlag.PositiveEvent, (PositiveEventFlagData eventFlagData) => eventService.PositiveEventChainFilter(eventFlagData, positiveEventFlag));
                    break;
            }

            // The list stays null when the category matched no case, so the method returns without
            // logging.
            if(listContainingAvailableEvents == null)
                return;
            
            if(listContainingAvailableEvents.Count <= 0) {
                Logger.Warning($"No sector events for flag {Enum.GetName(eventChainFlag.GetType(), eventChainFlag)} available!");
                return;
            }
            
            // Unity's integer Random.Range excludes its upper bound, so a Count of 3 picks index
            // 0, 1 or 2.
            EventChain eventChain = listContainingAvailableEvents[UnityEngine.Random.Range(0, listContainingAvailableEvents.Count)];
            
            // Indices here are the eventMode dropdown positions: 1 starts a SectorEvent, 2 a
            // ZoneEvent and 3 a ZoneEntityEvent, and index 0 (Intermediate Mode) starts nothing.
            switch(eventMode.Value) {
                case 1:
                    
                    eventService.StartEventChain<SectorEvent>(eventChain, sectorId);
                    
                    break;
                case 2:
                    
                    eventService.StartEventChain<ZoneEvent>(eventChain, sectorId, zoneId);
                    
                    break;
                case 3:
                    
                    eventService.StartEventChain<ZoneEntityEvent>(eventChain, sectorId, zoneId, buildingId);
                    break;
            }
        }

        /// <summary>
        /// Picks a random intermediate-time chain for the chosen category and triggers it by id.
        /// There is no zone check, and the sub-flag dropdown is ignored. Any index other than 1 to
        /// 3 falls back to Help.
        /// </summary>
        private void TriggerIntermediateEvent() {
            EventFlag eventChainFlag;
            switch(this.eventChainFlag.Value) {
                case 1: eventChainFlag = EventFlag.Catastrophe; break;
                case 2: eventChainFlag = EventFlag.Demand; break;
                case 3: eventChainFlag = EventFlag.Progress; break;
                default: eventChainFlag = EventFlag.Help; break;
            }

            // Unlike TriggerEvent, this asks for chains by flag and trigger time, with no sub-flag
            // filter.
            List<EventChain> intermediateEvents = eventService.GetEventChains(eventChainFlag, TriggerTime.Intermediate);

            if(intermediateEvents.Count <= 0) {
                Logger.Warning($"No intermediate events for flag { Enum.GetName(eventChainFlag.GetType(), eventChainFlag)} available!");
                return;
            }
            
            EventChain eventChain = intermediateEvents[UnityEngine.Random.Range(0, intermediateEvents.Count)];
            eventService.TriggerIntermediateEventChain(eventChain.eventChainData.id);
        }

        /// <summary>
        /// Ignores the new value and only refreshes the displayed rows, just as a mode change does.
        /// </summary>
        private void OnEventTypeChanged(int val) {
            OnEventModeChanged();
        }
    }
}
