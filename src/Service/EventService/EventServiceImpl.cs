/*
 * Runs the game's event system. It builds a pool of event chains from the asset containers and
 * starts a chain's events in intermediate areas, sectors, zones or zone entities. Each running
 * event then moves through a state sequence (Acceptance, Intro, Running, Outro, Ending, or
 * Declined), and events that need the UI go into an observable queue. Persistent state lives in
 * serviceData: active event lists per region, variables, cooldowns, goal progress and per-chain
 * duration overrides. The pool, the id lookup and the UI queue are rebuilt on each new session and
 * after a savegame load. Tick advances running events and cooldowns, while goal checks and
 * consequences are delegated to the graph logic service.
 */
using Zenbevel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;
using Data;
using UnityEngine;
using Service.Asset;
using Service.Data;
using Framework;
using Framework.Services;
using Graph.Comparer;
using Graph.EventGraph;
using Graph.EventGraph.Consequences;
using Graph.EventGraph.Data;
using Graph.EventGraph.Goals;
using Service.Building;
using Service.EntityManager;
using Service.EventService.Events;
using Service.GameTime;
using Service.GraphLogic;
using Service.Localization;
using Service.ResourceProductionInfo;
using Service.Sector;
using Service.Zone;
using Utils;

namespace Service.EventService
{
    public partial class EventServiceImpl : IEventService, IService
    {
        /// <summary>
        /// Each field marked InjectService is assigned from outside this class. Nothing here
        /// assigns them, and every method uses them without a null check.
        /// </summary>
        [InjectService]
        private IDataService dataService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IGraphLogicService graphLogicService;
        [InjectService]
        private ILocalizationService localizationService;
        [InjectService]
        private ISectorService sectorService;
        [InjectService]
        private IEntityManagerService entityManager;
        [InjectService]
        private IBuildingService buildingService;
        [InjectService]
        private IGameTimeService gameTimeService;
        [InjectService]
        private IResourceProductionInfoService resourceProductionInfoService;

        /// <summary>
        /// Persistent state shared by every method: active event lists indexed by zone and sector
        /// id, variables, cooldowns, goal state and per-chain duration overrides. It is fetched
        /// from the data service in OnNewSession or OnSaveGameLoaded, and InitData must have filled
        /// its region arrays before any zone or sector list is indexed.
        /// </summary>
        private IEventService.EventServiceData serviceData;

        /// <summary>
        /// Interval for goal evaluation in TickEvent, measured in unscaled time.
        /// ChangeEventStateRunning also passes it as the unscaled delta to force an immediate
        /// check.
        /// </summary>
        private const float GOAL_CHECK_FREQUENCY = 0.5f;//in seconds

        /// <summary>
        /// Events the UI should show. TryAddToUIQueue keeps one entry per parent chain, and
        /// observers learn of changes through MarkDirty.
        /// </summary>
        private ObservableData<List<GeneralEvent>> uiEventQueue;
        /// <summary>
        /// Chains that can currently be triggered, grouped by trigger time. After
        /// InitEventChainDictionaryForTriggerTime every TriggerTime value has a list, so indexing
        /// by any defined value does not throw. Unique General chains leave this pool while they
        /// run.
        /// </summary>
        public Dictionary<TriggerTime, List<EventChain>> eventChainPool;
        /// <summary>
        /// Id lookup of every loaded chain, including unique chains taken out of the pool. The
        /// trigger methods resolve ids here, so a chain absent from the pool can still be started
        /// by id.
        /// </summary>
        private Dictionary<int, EventChain> eventChainLut;

        /// <summary>
        /// Awaiting Task.Yield only makes the method complete asynchronously. Session containers
        /// are prepared later in OnNewSession and OnPostSavegameLoaded.
        /// </summary>
        public async Task InitializeAsync()
        {
            await Task.Yield();
            //do not need anything because the event service data is a transient data (only written into savegame by copy)
        }

        /// <summary>
        /// Fetches the session data, creates an empty UI queue and makes sure
        /// unavailableEventChains holds a list for every trigger time, then rebuilds the pool. The
        /// complete key set matters because StartEventChain and OnEventChainEnded index that
        /// dictionary directly by a chain's trigger time.
        /// </summary>
        public void OnNewSession()
        {
            serviceData = dataService.Get<IEventService.EventServiceData>();
            uiEventQueue = new ObservableData<List<GeneralEvent>>();
            InitEventChainDictionaryForTriggerTime(ref serviceData.unavailableEventChains);
            InitTransientData();
        }

        /// <summary>
        /// Creates the dictionary when it is null and adds a new T for each TriggerTime value that
        /// has no entry. Existing entries are left as they are, so loaded data survives. The ref
        /// parameter lets a null field be replaced by the new dictionary. Example: if the
        /// dictionary only held OnActivation, every other trigger time gets an empty value, and
        /// later indexing by those keys cannot raise KeyNotFoundException.
        /// </summary>
        private static void InitEventChainDictionaryForTriggerTime<T>(ref Dictionary<TriggerTime, T> eventsForTriggerTime) where T : new()
        {
            if (eventsForTriggerTime == null)
            {
                eventsForTriggerTime = new Dictionary<TriggerTime, T>();
            }

            var arr = Enum.GetValues(typeof(TriggerTime));
            for (int i = 0, count = arr.Length; i < count; i++)
            {
                var triggerTime = (TriggerTime)arr.GetValue(i);
                if (!eventsForTriggerTime.ContainsKey(triggerTime))
                {
                    eventsForTriggerTime[triggerTime] = new T();
                }
            }
        }

        /// <summary>
        /// Loads the saved event data and creates the cooldown and duration dictionaries when the
        /// save has none, so later TryGetValue calls on them never meet null. Transient structures
        /// are rebuilt afterwards in OnPostSavegameLoaded.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<IEventService.EventServiceData>(false);
            //Migration
            if(serviceData.activeEventChainCooldowns == null)
            {
                serviceData.activeEventChainCooldowns = new Dictionary<int, List<IEventService.EventServiceData.CooldownForRegion>>();
            }

            if (serviceData.eventDuration == null)
            {
                serviceData.eventDuration = new Dictionary<int, Dictionary<int, float>>();
            }

            await Task.Yield();
        }

        /// <summary>
        /// Runs after a load. It empties or creates the UI queue, completes unavailableEventChains
        /// and rebuilds the pool and lookup, then restores each saved active event. The queue must
        /// exist before restoring, because each restored event is queued again through
        /// TryAddToUIQueue.
        /// </summary>
        public void OnPostSavegameLoaded()
        {
            if (uiEventQueue != null)
            {
                uiEventQueue.Value.Clear();
            }
            else
            {
                uiEventQueue = new ObservableData<List<GeneralEvent>>();
            }
            InitEventChainDictionaryForTriggerTime(ref serviceData.unavailableEventChains);

            InitTransientData();

            RestoreEventDataAfterDeserializing(serviceData.activeIntermediateEvents.Value);

            // Each sector and each zone has its own list, indexed by id, so every list is restored
            // separately.
            for (int i = 0, count = serviceData.activeSectorEvents.Length; i < count; i++)
            {
                RestoreEventDataAfterDeserializing(serviceData.activeSectorEvents[i].Value);
            }

            for (int i = 0, count = serviceData.activeZoneEvents.Length; i < count; i++)
            {
                RestoreEventDataAfterDeserializing(serviceData.activeZoneEvents[i].Value);
            }
        }

        /// <summary>
        /// Builds a fresh EventChain for every chain container the asset service provides. Each
        /// chain is filed in the pool under its trigger time and in the lookup under its id, and
        /// chains listed as unavailable are then removed. The pool receives every chain, but the
        /// lookup keeps only the first chain per id, because TryAdd ignores a duplicate key.
        /// </summary>
        private void InitTransientData()
        {
            var allEventChainContainers = assetService.GetAllEventContainers();

            //init non-serialized data of all event chains, and load all unique chains into the event pool whose trigger times match
            eventChainPool = new Dictionary<TriggerTime, List<EventChain>>();
            eventChainLut = new Dictionary<int, EventChain>();
            InitEventChainDictionaryForTriggerTime(ref eventChainPool);

            for (int i = 0, count = allEventChainContainers.Count; i < count; i++)
            {
                var eventChainContainers = allEventChainContainers[i].eventChains;
                for (int j = 0, count2 = eventChainContainers.Count; j < count2; j++)
                {
                    var eventChainContainer = eventChainContainers[j];
                    // Chains built here are all in the General category. StartEventChain and
                    // OnEventChainEnded check this category before moving unique chains out of and
                    // back into the pool.
                    var eventChain = new EventChain(eventChainContainer, EventCategory.General);
                    eventChain.InitNonSerializedData();

                    eventChainPool[eventChainContainer.triggerTime].Add(eventChain);
                    eventChainLut.TryAdd(eventChain.eventChainData.id, eventChain);
                }
            }

            //remove unavailable (unique) event chains from the pool
            foreach (var kvp in serviceData.unavailableEventChains)
            {
                // Saved ids that match no loaded chain are dropped from the unavailable list
                // first, so the list only names chains that exist in the lookup.
                var possiblyObsoleteEventChains = kvp.Value;
                for (int i = possiblyObsoleteEventChains.Count - 1; i >= 0; i--)
                {
                    if (!eventChainLut.ContainsKey(possiblyObsoleteEventChains[i]))
                    {
                        possiblyObsoleteEventChains.RemoveAt(i);
                    }
                }
                // Any pool chain whose id is still listed as unavailable is removed. The loop
                // walks backwards so RemoveAt does not skip elements.
                var eventChains = eventChainPool[kvp.Key];
                for (int i = eventChains.Count - 1; i >= 0; i--)
                {
                    if (possiblyObsoleteEventChains.Contains(eventChains[i].eventChainData.id))
                    {
                        eventChains.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// NOTE: making this function (explicitly) generic seems to save A LOT of time when processing all the events (tick, goal checks, etc).
        /// It seems silly, since it's a simple code deduplication, but believe me, this thing is blazing fast, so don't make up stupid reasons to refactor it! (see the constant and tiny jumps in the profiler) :)
        /// </summary>
        private void RestoreEventDataAfterDeserializing<T>(List<T> events) where T : GeneralEvent
        {
            // Each deserialized event is re-linked to its chain. It is killed if its chain data is
            // missing, if its stored chain index yields no event, or if its localization index
            // lies outside the event's packs. Otherwise its current event and pack are rebuilt
            // from the stored indices and it is queued for the UI. Example: with 2 packs, a stored
            // index of 2 or -1 kills the event, while 0 or 1 restores it.
            for (int i = 0, count = events.Count; i < count; i++)
            {
                var event_ = events[i];
                if (event_.parentChain.eventChainData == null)
                {
                    // After KillEvent removes the event from its region list, i and count step
                    // back so the loop stays aligned with the shortened list.
                    KillEvent(event_);
                    i--;
                    count--;
                    continue;
                }
                //generate this data artificially
                event_.parentChain.InitNonSerializedData();

                event_.currentEvent = event_.parentChain.GetEvent(event_.currentEventChainIndex);
                if (event_.currentEvent == null || event_.currentEvent.locaPacks.Count <= event_.localizationPackIndex || event_.localizationPackIndex < 0)
                {
                    KillEvent(event_);
                    i--;
                    count--;
                    continue;
                }
                // The pack is resolved from the stored index, the same index ChooseRandomLocaPack
                // produced when the event started.
                event_.currenLocalizationPack = event_.currentEvent.locaPacks[event_.localizationPackIndex];

                AreEventGoalsFulfilled(event_);

                TryAddToUIQueue(event_);
            }
        }

        /// <summary>
        /// Only events in a state before Ending are queued. If an entry from the same parent chain
        /// is already queued, the new event takes its slot, so a chain keeps its display position
        /// as it moves from event to event; otherwise the event is appended. Both paths call
        /// MarkDirty. Example: with queue [A1, B1], chain A's next event A2 turns it into [A2, B1].
        /// </summary>
        private void TryAddToUIQueue(GeneralEvent generalEvent)
        {
            // The check relies on EventState's numeric order: Ending and every later value are
            // excluded.
            if (generalEvent.eventState < EventState.Ending)
            {
                // The local list is read once from the observable; the field itself is still used
                // for MarkDirty.
                var uiEventQueue = this.uiEventQueue.Value;
                for (int i = 0, count = uiEventQueue.Count; i < count; i++)
                {
                    var candidate = uiEventQueue[i];
                    if (generalEvent.parentChain == candidate.parentChain)
                    {
                        uiEventQueue.RemoveAt(i);
                        uiEventQueue.Insert(i, generalEvent);
                        this.uiEventQueue.MarkDirty();
                        return;
                    }
                }
                
                uiEventQueue.Add(generalEvent);
                this.uiEventQueue.MarkDirty();
            }
        }

        /// <summary>
        /// Only events in Running are advanced. Acceptance, Intro and Outro wait for outside
        /// transitions such as AcceptEvent, SetEventRunning or EndEvent. A true result from
        /// TickEvent means the event went through OnEventEnded or OnEventCanceled during the call.
        /// </summary>
        private void TickAllEvents<T>(List<T> events, float deltaTime, float unscaledDeltaTime) where T : GeneralEvent
        {
            for (int i = 0, count = events.Count; i < count; i++)
            {
                var event_ = events[i];
                if (event_.eventState == EventState.Running && TickEvent(event_, deltaTime, unscaledDeltaTime))
                {
                    //an event must be removed, so we have to do count - 1 and i - 1
                    i--;
                    count--;
                }
            }
        }

        /// <summary>
        /// Advances zone events, then sector events, then intermediate events, and finally counts
        /// down chain cooldowns with the scaled delta. A delta of zero leaves cooldowns unchanged
        /// because of ReduceCooldown's early return.
        /// </summary>
        public void Tick(float deltaTime, float unscaledDeltaTime)
        {
            for (int i = 0, count = serviceData.activeZoneEvents.Length; i < count; i++)
            {
                TickAllEvents(serviceData.activeZoneEvents[i].Value, deltaTime, unscaledDeltaTime);
            }

            for (int i = 0, count = serviceData.activeSectorEvents.Length; i < count; i++)
            {
                TickAllEvents(serviceData.activeSectorEvents[i].Value, deltaTime, unscaledDeltaTime);
            }

            TickAllEvents(serviceData.activeIntermediateEvents.Value, deltaTime, unscaledDeltaTime);

            ReduceCooldown(deltaTime);
        }

        /// <summary>
        /// Adds scaled time to the event's running time and unscaled time to its goal-check timer.
        /// At each GOAL_CHECK_FREQUENCY interval it evaluates the current event's goals with the
        /// predicate for the event's region. If every goal holds, the event ends as solved; if not,
        /// it may be cancelled because its region is gone. Returns true whenever the event was
        /// ended or cancelled in this call.
        /// </summary>
        private bool TickEvent(GeneralEvent eventToTick, float deltaTime, float unscaledDeltaTime)
        {
            eventToTick.timeRunning += deltaTime;
            eventToTick.timeSinceLastGoalCheck += unscaledDeltaTime;

            if (eventToTick.timeSinceLastGoalCheck >= GOAL_CHECK_FREQUENCY)
            {
                // Subtracting the interval instead of resetting keeps the cadence steady. Example:
                // with the timer at 0.62 the check runs and 0.12 carries over into the next
                // interval.
                eventToTick.timeSinceLastGoalCheck -= GOAL_CHECK_FREQUENCY;

                Func<Goal, bool> predicate;
                // ZoneEvent also matches ZoneEntityEvent, which StartEvent stores as a ZoneEvent.
                // Entity events therefore use the zone predicate with their own sector and zone
                // ids.
                switch (eventToTick)
                {
                    case ZoneEvent zoneEvent:
                        predicate = (Goal item) => graphLogicService.IsZoneGoalFulfilled(item, eventToTick, zoneEvent.sectorId, zoneEvent.zoneId);
                        break;
                    case SectorEvent sectorEvent:
                        predicate = (Goal item) => graphLogicService.IsSectorGoalFulfilled(item, eventToTick, sectorEvent.sectorId);
                        break;
                    default:
                        predicate = (Goal item) => graphLogicService.IsIntermediateGoalFulfilled(item, eventToTick);
                        break;
                }

                bool allGoalsMet = true;
                // Every goal is evaluated even after one fails, so each goal's check runs at every
                // interval; the flag only records whether any failed. An event with no goals
                // counts as solved at its first check.
                for (int i = 0, count = eventToTick.currentEvent.goals.Count; i < count; i++)
                {
                    var goal = eventToTick.currentEvent.goals[i];
                    if (!predicate(goal))
                    {
                        allGoalsMet = false;
                    }
                }

                if (allGoalsMet)
                {
                    //all goals have been met, we can end this event as successful
                    OnEventEnded(eventToTick, true);
                    return true;
                }

                // Early cancellation is skipped when the chain has any CatastropheFlagData without
                // IgnoreEarlyEventCancel. Chains with no catastrophe data, or whose catastrophe
                // data all carry that flag, remain open to early cancellation.
                bool earlyEventCancelFlagExists = false;
                var eventFlagDatas = eventToTick.parentChain.eventChainData.eventFlagData;
                for (int i = 0, count = eventFlagDatas.Count; i < count; i++)
                {
                    var catastropheFlag = eventFlagDatas[i] as CatastropheFlagData;
                    earlyEventCancelFlagExists |= catastropheFlag != null && !catastropheFlag.catastropheFlags.HasFlag(CatastropheFlag.IgnoreEarlyEventCancel);
                }

                //check on zone event if the zone still exists
                if (!earlyEventCancelFlagExists)
                {
                    // A zone event, including an entity event, is cancelled when its zone's
                    // metadata reports dead. A sector event is cancelled when its sector has no
                    // occupied player zones. Initial consequences are reverted through the graph
                    // logic service before OnEventCanceled marks the event Cancelled. Intermediate
                    // events match neither case.
                    switch (eventToTick)
                    {
                        case ZoneEvent zoneEvent when zoneService.GetZoneMetaData(zoneEvent.zoneId).IsDead():
                            graphLogicService.CancelInitialEventConsequences(zoneEvent);
                            OnEventCanceled(zoneEvent);
                            return true;
                        case SectorEvent sectorEvent when sectorService.GetOccupiedPlayerZonesForSector(sectorEvent.sectorId).Count == 0:
                            graphLogicService.CancelInitialEventConsequences(sectorEvent);
                            OnEventCanceled(sectorEvent);
                            return true;
                    }
                }
            }

            // A negative duration means no time limit. Otherwise reaching the duration ends the
            // event unsolved: with duration 30 and timeRunning 30.1, OnEventEnded(false) runs.
            // This check runs on every tick, after the goal check, so goals met in the same tick
            // take precedence.
            if (eventToTick.duration >= 0 && eventToTick.timeRunning >= eventToTick.duration)
            {
                OnEventEnded(eventToTick, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Allocates the persistent containers once per game. A non-null activeSectorEvents means
        /// the data was already created or loaded, so the method returns without changing it. Zone
        /// and sector arrays get one list and one variable dictionary per id from 0 to count minus
        /// 1, matching how the rest of the class indexes them. Example: 12 zones give
        /// activeZoneEvents[0] through activeZoneEvents[11].
        /// </summary>
        public void InitData()
        {
            if (serviceData.activeSectorEvents != null)
            {
                //already initialized
                return;
            }
            var zoneCount = zoneService.GetZoneCount();
            serviceData.activeZoneEvents = new ObservableList<ZoneEvent>[zoneCount];
            serviceData.zoneVariables = new Dictionary<string, int>[zoneCount];

            for (int i = 0; i < zoneCount; i++)
            {
                serviceData.activeZoneEvents[i] = new ObservableList<ZoneEvent>();
                serviceData.zoneVariables[i] = new Dictionary<string, int>();
            }

            var sectorCount = sectorService.SectorCount();
            serviceData.activeSectorEvents = new ObservableList<SectorEvent>[sectorCount];
            serviceData.sectorVariables = new Dictionary<string, int>[sectorCount];

            for (int i = 0; i < sectorCount; i++)
            {
                serviceData.activeSectorEvents[i] = new ObservableList<SectorEvent>();
                serviceData.sectorVariables[i] = new Dictionary<string, int>();
            }

            serviceData.activeIntermediateEvents = new ObservableList<GeneralEvent>();

            serviceData.intermediateVariables = new Dictionary<string, int>();
            serviceData.globalVariables = new ObservableDictionary<string, int>();

            serviceData.activeEventChainCooldowns = new Dictionary<int, List<IEventService.EventServiceData.CooldownForRegion>>();
            serviceData.eventDuration = new Dictionary<int, Dictionary<int, float>>();
        }

        /// <summary>
        /// Returns the live pool list, not a copy. A caller that modifies it changes which chains
        /// can trigger.
        /// </summary>
        public List<EventChain> GetAllEventChains(TriggerTime triggerTime)
        {
            return eventChainPool[triggerTime];
        }

        /// <summary>
        /// Copies the pool list so filtering leaves the pool intact, then keeps chains whose flags
        /// contain every bit of flags. With flags equal to zero, HasFlag holds for every chain and
        /// the copy is returned whole.
        /// </summary>
        public List<EventChain> GetEventChains(EventFlag flags, TriggerTime triggerTime = TriggerTime.OnActivation)
        {
            var possibleEventChains = new List<EventChain>(eventChainPool[triggerTime]);

            FilterFlags(flags, ref possibleEventChains);

            return possibleEventChains;
        }

        /// <summary>
        /// Copies the pool for the trigger time and narrows the copy through FilterEventItems,
        /// using each chain's flags and flag data with the given filter.
        /// </summary>
        public List<EventChain> GetEventChainsFiltered<TData>(EventFlag eventFlags, IEventService.EventChainTypeFlagFilter<TData> filter, TriggerTime triggerTime = TriggerTime.OnActivation) where TData : EventFlagData
        {
            var possibleEventChains = new List<EventChain>(eventChainPool[triggerTime]);

            FilterEventChains(eventFlags, filter, possibleEventChains);

            return possibleEventChains;
        }

        /// <summary>
        /// Gathers the intermediate events plus the events of one sector and one zone into a new
        /// list, then filters it the same way as chains, reading flags from each event's parent
        /// chain. sector and zone are array indices, so they must lie within the counts used in
        /// InitData.
        /// </summary>
        public List<GeneralEvent> GetActiveEventsFiltered<TData>(int sector, int zone, EventFlag eventFlag, IEventService.EventChainTypeFlagFilter<TData> filter) where TData : EventFlagData
        {
            //intermediate events
            var possibleEvents = new List<GeneralEvent>(serviceData.activeIntermediateEvents.Value);

            //sector event
            possibleEvents.AddRange(serviceData.activeSectorEvents[sector].Value);

            //zone event
            possibleEvents.AddRange(serviceData.activeZoneEvents[zone].Value);

            FilterEvents(eventFlag, filter, possibleEvents);

            return possibleEvents;
        }

        /// <summary>
        /// This filter and the similar ones below pass when the data shares at least one bit with
        /// the requested flags. Example: data bits 0110 and request 0010 give 0010, which is above
        /// zero, so the chain passes.
        /// </summary>
        public bool HelpEventChainFilter(HelpFlagData helpFlagData, HelpFlag helpFlag)
        {
           return (helpFlagData.helpFlag & helpFlag) > 0;
        }

        public bool CatastropheEventChainFilter(CatastropheFlagData catastropheFlagData, CatastropheFlag catastropheFlag)
        {
            return (catastropheFlagData.catastropheFlags & catastropheFlag) > 0;
        }

        public bool PositiveEventChainFilter(PositiveEventFlagData positiveEventFlagData, PositiveEventFlag positiveEventFlag)
        {
            return (positiveEventFlagData.positiveEventFlags & positiveEventFlag) > 0;
        }

        /// <summary>
        /// Passes any data that has at least one catastrophe flag set.
        /// </summary>
        public bool AnyCatastropheEventChainFilter(CatastropheFlagData catastropheFlagData)
        {
            return catastropheFlagData.catastropheFlags > 0;
        }

        public bool DemandEventChainFilter(DemandFlagData demandFlagData, DemandFlag demandFlag)
        {
            return (demandFlagData.demandFlags & demandFlag) > 0;
        }

        public bool ProgressEventChainFilter(ProgressFlagData progressFlagData, ProgressFlag progressFlag)
        {
            return (progressFlagData.progressFlags & progressFlag) > 0;
        }

        /// <summary>
        /// Evaluates the chain's filter goals for its first event's region, with a null event
        /// because none exists yet. The switch matches exact values, so a first event whose
        /// triggerRegion combines several flags, or is None, yields false.
        /// </summary>
        public bool AreEventChainFiltersFulfilled(EventChain eventChain, int sectorId, int zoneId)
        {
            switch (eventChain.eventChainData.firstEvent.triggerRegion)
            {
                case TriggerRegion.IntermediateAreas:
                    {
                        return AreIntermediateAreaGoalsFulfilled(eventChain.eventChainData.filter, null);                        
                    }
                case TriggerRegion.Sectors:
                    {
                        return AreSectorGoalsFulfilled(eventChain.eventChainData.filter, null, sectorId);
                    }
                case TriggerRegion.Zones:
                case TriggerRegion.ZoneEntities:
                    {
                        return AreZoneGoalsFulfilled(eventChain.eventChainData.filter, null, sectorId, zoneId);
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns a copy of the pool holding only SectorExclusive chains whose flag data entries
        /// are all DemandFlagData containing every requested demand bit. A single entry of another
        /// type removes the chain, while a SectorExclusive chain with no flag data entries stays.
        /// After each RemoveAt, i and size step back so the shifted element is checked.
        /// </summary>
        public List<EventChain> GetSectorDemandEventChains(DemandFlag demandFlags, TriggerTime triggerTime = TriggerTime.OnActivation)
        {
            var possibleEventChains = new List<EventChain>(eventChainPool[triggerTime]);

            for (int i = 0, size = possibleEventChains.Count; i < size; i++)
            {
                var eventChain = possibleEventChains[i];
                if (!eventChain.eventChainData.flags.HasFlag(EventFlag.SectorExclusive))
                {
                    possibleEventChains.RemoveAt(i);
                    --i;
                    --size;
                    continue;
                }

                var eventFlagDatas = eventChain.eventChainData.eventFlagData;
                // The break stops checking the removed chain's remaining entries. The outer loop
                // then resumes at the element that moved into slot i.
                for (int j = 0, size2 = eventFlagDatas.Count; j < size2; j++)
                {
                    var demandFlagData = eventFlagDatas[j] as DemandFlagData;
                    if (demandFlagData == null || !demandFlagData.demandFlags.HasFlag(demandFlags))
                    {
                        possibleEventChains.RemoveAt(i);
                        --i;
                        --size;
                        break;
                    }
                }
            }
            return possibleEventChains;
        }

        /// <summary>
        /// Same selection as GetSectorDemandEventChains, but every flag data entry must be
        /// ProgressFlagData containing all requested progress bits, and the chain must be
        /// SectorExclusive.
        /// </summary>
        public List<EventChain> GetProgressEventChains(ProgressFlag progressFlags, TriggerTime triggerTime = TriggerTime.OnActivation)
        {
           var possibleEventChains = new List<EventChain>(eventChainPool[triggerTime]);

            for (int i = 0, size = possibleEventChains.Count; i < size; i++)
            {
                var eventChain = possibleEventChains[i];
                if (!eventChain.eventChainData.flags.HasFlag(EventFlag.SectorExclusive))
                {
                    possibleEventChains.RemoveAt(i);
                    --i;
                    --size;
                    continue;
                }

                var demandFlags = eventChain.eventChainData.eventFlagData;
                for (int j = 0, size2 = demandFlags.Count; j < size2; j++)
                {
                    var demandFlagData = demandFlags[j] as ProgressFlagData;
                    if (demandFlagData == null || !demandFlagData.progressFlags.HasFlag(progressFlags))
                    {
                        possibleEventChains.RemoveAt(i);
                        --i;
                        --size;
                        break;
                    }
                }
            }
            return possibleEventChains;
        }

        /// <summary>
        /// Tries every chain listed as a session-start event in the asset settings as an
        /// intermediate chain. An id that is unknown or whose filter goals fail is simply not
        /// started, and the loop continues.
        /// </summary>
        public void TriggerInitialEvents()
        {
            var sessionStartChains = assetService.GetSettings().eventContainerSettings.sessionStartEvents;

            for (int i = 0, count = sessionStartChains.Count; i < count; i++)
            {
                TriggerIntermediateEventChain(sessionStartChains[i]);
            }
        }


        /// <summary>
        /// Resolves the id through the lookup, checks the chain's filter goals as intermediate-area
        /// goals and starts the chain when they hold. Returns false for an unknown id or an unmet
        /// filter.
        /// </summary>
        public bool TriggerIntermediateEventChain(int eventId)
        {
            if (GetEventChain<GeneralEvent>(eventId, out var eventChain))
            {
                StartEventChain<GeneralEvent>(eventChain);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works like the intermediate trigger, but filter goals are checked for the given sector,
        /// and the first event goes into that sector's list.
        /// </summary>
        public bool TriggerSectorEventChain(int eventId, int sectorId)
        {
            if (GetEventChain<SectorEvent>(eventId, out var eventChain, sectorId))
            {
                StartEventChain<SectorEvent>(eventChain, sectorId);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The sector comes from the zone's metadata, so both ids reach the filter check and the
        /// new ZoneEvent.
        /// </summary>
        public bool TriggerZoneEventChain(int eventId, int zoneId)
        {
             var sectorId = zoneService.GetZoneMetaData(zoneId).SectorId;
            if (GetEventChain<ZoneEvent>(eventId, out var eventChain, sectorId, zoneId))
            {
                StartEventChain<ZoneEvent>(eventChain, sectorId, zoneId);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Filter goals are checked as zone goals, as in TriggerZoneEventChain; the entity is only
        /// passed on to the new ZoneEntityEvent.
        /// </summary>
        public bool TriggerZoneEntityEventChain(int eventId, int zoneId, int entity)
        {
            var sectorId = zoneService.GetZoneMetaData(zoneId).SectorId;
            if (GetEventChain<ZoneEntityEvent>(eventId, out var eventChain, sectorId, zoneId))
            {
                StartEventChain<ZoneEntityEvent>(eventChain, sectorId, zoneId, entity);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A unique General chain is moved from the pool to the unavailable list before its first
        /// event starts, so it cannot be picked again while it runs; OnEventChainEnded may put it
        /// back. The sector, zone and entity defaults of 0 apply to intermediate and sector events,
        /// which do not use them all.
        /// </summary>
        public void StartEventChain<T>(EventChain eventChain, int sectorId = 0, int zoneId = 0, int entity = 0) where T : GeneralEvent
        {
            if(eventChain.eventChainData.unique && eventChain.category == EventCategory.General)
            {
                eventChainPool[eventChain.eventChainData.triggerTime].Remove(eventChain);
                serviceData.unavailableEventChains[eventChain.eventChainData.triggerTime].Add(eventChain.eventChainData.id);
            }

            StartEvent<T>(eventChain.eventChainData.firstEvent, eventChain, sectorId, zoneId, entity);
        }

        /// <summary>
        /// Finds the remaining cooldown of a chain for a place by scanning its entries in list
        /// order; the first match wins. A Global entry matches any place. A Zone or Sector entry
        /// matches when its ID equals zoneId or sectorId and the chain's first event can trigger in
        /// that region type. An IntermediateArea entry matches by region type alone. Returns 0 when
        /// nothing matches. Example: entries [Sector 3: 5, Zone 7: 2] with sectorId 3 and a
        /// sector-capable chain return 5.
        /// </summary>
        public float GetCooldownLeft(EventChainContainer eventChainContainer, int sectorId, int zoneId)
        {
            serviceData.activeEventChainCooldowns.TryGetValue(eventChainContainer.id, out var cooldowns);
            if(cooldowns != null)
            {
                for (int i = 0, count1 = cooldowns.Count; i < count1; i++)
                {
                    var cooldownRegion = cooldowns[i].Region;
                    if (cooldownRegion == IEventService.EventServiceData.CooldownForRegion.CooldownRegion.Global)
                    {
                        return cooldowns[i].cooldown;
                    }

                    int cooldownID = cooldowns[i].ID;
                    var triggerRegion = eventChainContainer.firstEvent.triggerRegion;
                    bool isCorrectZone = cooldownRegion == IEventService.EventServiceData.CooldownForRegion.CooldownRegion.Zone && cooldownID == zoneId  && triggerRegion.HasFlag(TriggerRegion.Zones);
                    bool isCorrectSector = cooldownRegion == IEventService.EventServiceData.CooldownForRegion.CooldownRegion.Sector && cooldownID == sectorId && triggerRegion.HasFlag(TriggerRegion.Sectors);
                    bool isCorrectArea = cooldownRegion == IEventService.EventServiceData.CooldownForRegion.CooldownRegion.IntermediateArea && triggerRegion.HasFlag(TriggerRegion.IntermediateAreas);

                    if (isCorrectZone || isCorrectSector || isCorrectArea)
                    {
                        return cooldowns[i].cooldown;
                    }
                }
            }

            return 0.0f;
        }

        public float GetCooldownLeft(EventChain eventChain, int sectorId, int zoneId)
        {
            return GetCooldownLeft(eventChain.eventChainData, sectorId, zoneId);
        }

        /// <summary>
        /// Looks up a duration override stored under the chain id and the event's index in the
        /// chain. A return value of -1 means there is no override.
        /// </summary>
        public float GetEventDuration(EventChain eventChain, Event evnt)
        {
            var container = eventChain.eventChainData;
            if (serviceData.eventDuration.TryGetValue(container.id, out var singleChainOnlyDurations))
            {
                var index = eventChain.GetEventIndex(evnt);
                if (index >= 0 && singleChainOnlyDurations.TryGetValue(index, out var modifiedDuration))
                {
                    return modifiedDuration;
                }
            }

            return -1.0f;
        }

        /// <summary>
        /// Stores a duration override keyed by chain id and event index, creating the per-chain
        /// dictionary when needed. Returns false, storing no duration, when the event has no index
        /// in the chain.
        /// </summary>
        public bool SetEventDuration(EventChain eventChain, Event evnt, float duration)
        {
            var container = eventChain.eventChainData;

            if (!serviceData.eventDuration.TryGetValue(container.id, out var singleChainOnlyDurations))
            {
                singleChainOnlyDurations = new Dictionary<int, float>();
                serviceData.eventDuration[container.id] = singleChainOnlyDurations;
            }

            var index = eventChain.GetEventIndex(evnt);
            if (index < 0)
            {
                return false;
            }
            singleChainOnlyDurations[index] = duration;

            return true;
        }

        /// <summary>
        /// Drops the override for the finished event, so a later event at the same index starts
        /// without it. The chain's dictionary stays in place even when it becomes empty.
        /// </summary>
        private void RemoveEventDuration(EventChain parentChain, Event currentEvent)
        {
                        
            if (!serviceData.eventDuration.TryGetValue(parentChain.eventChainData.id, out var singleChainOnlyDurations))
            {
                return;
            }

            var evntId = parentChain.GetEventIndex(currentEvent);
            singleChainOnlyDurations.Remove(evntId);
        }

        /// <summary>
        /// Each goal's implementation is told about the acceptance before the state moves to Intro,
        /// where the initial consequences run.
        /// </summary>
        public void AcceptEvent(GeneralEvent generalEvent)
        {
            var goals = generalEvent.currentEvent.goals;
            for (int i = 0, count = goals.Count; i < count; i++)
            {
                var goal = goals[i];
                graphLogicService.GetGoalImpl(goal).OnEventAccepted(goal, generalEvent);
            }

            ChangeEventState(ref generalEvent, EventState.Intro);
        }

        /// <summary>
        /// Declined runs the decline consequences, removes the event from its region list and ends
        /// the chain.
        /// </summary>
        public void DeclineEvent(GeneralEvent generalEvent)
        {
            ChangeEventState(ref generalEvent, EventState.Declined);
        }

        /// <summary>
        /// Entering Running also performs an immediate goal check through ChangeEventStateRunning.
        /// </summary>
        public void SetEventRunning(GeneralEvent generalEvent)
        {
            ChangeEventState(ref generalEvent, EventState.Running);
        }

        /// <summary>
        /// Ending clears goal data, removes the event and either starts the follow-up event or ends
        /// the chain.
        /// </summary>
        public void EndEvent(GeneralEvent generalEvent)
        {
            ChangeEventState(ref generalEvent, EventState.Ending);
        }

        /// <summary>
        /// Cancelled is set before the end path, so Outro runs the fail consequences and Ending
        /// follows nextFailEvent.
        /// </summary>
        public void OnEventCanceled(GeneralEvent generalEvent)
        {
            generalEvent.eventCompletion = GeneralEvent.EventCompletion.Cancelled;
            OnEventEnded(generalEvent, false);
        }

        /// <summary>
        /// Logs the outcome with the localized title when a pack exists, removes resource tracking
        /// requests tied to the event, marks it Solved on success and enters Outro. On failure
        /// eventCompletion keeps its existing value, which is Cancelled when the call came from
        /// OnEventCanceled.
        /// </summary>
        public void OnEventEnded(GeneralEvent generalEvent, bool success)
        {
            var solveMessage = generalEvent.currenLocalizationPack != null ? localizationService.GetLocalization(generalEvent.currenLocalizationPack.title) : "";
            if (success)
            {
                solveMessage += " success";
            }
            else
            {
                solveMessage += $" failed (completion: {generalEvent.eventCompletion}, duration: {generalEvent.duration}/time running: {generalEvent.timeRunning})";
            }

            Framework.Logger.Log("Event " + solveMessage);

            resourceProductionInfoService.DeleteAllTrackingRequests(generalEvent);

            //NOTE there is another path where a event could be cancelled but due to descision to keep the stats consistent this is done at this high level
            if (success)
            {
                generalEvent.eventCompletion = GeneralEvent.EventCompletion.Solved;
            }

            ChangeEventState(ref generalEvent, EventState.Outro);
        }

        /// <summary>
        /// parent chain has reached end, perform clean up (remove ui event info)
        /// </summary>
        public void OnEventChainEnded(EventChain eventChain, TriggerRegion triggerRegion, int triggerRegionId)
        {
            // Every queued event of this chain is removed, walking backwards so removals do not
            // skip entries. MarkDirty runs even when nothing was removed.
            var eventQueue = uiEventQueue.Value;
            for (int i = eventQueue.Count - 1; i >= 0; i--)
            {
                var queuedEvent = eventQueue[i];
                if (queuedEvent.parentChain == eventChain)
                {
                    eventQueue.Remove(queuedEvent);
                }
            }
            uiEventQueue.MarkDirty();

            // Only unique, non-oneShot General chains with readdAfterComplete set go back into the
            // pool; every other chain stops here. Re-adding to the pool and removing the id from
            // the unavailable list happen together, so the two collections stay consistent.
            if (eventChain.eventChainData.oneShot || !eventChain.eventChainData.unique || eventChain.category != EventCategory.General || !eventChain.readdAfterComplete)
                return;

            eventChainPool[eventChain.eventChainData.triggerTime].Add(eventChain);
            serviceData.unavailableEventChains[eventChain.eventChainData.triggerTime].Remove(eventChain.eventChainData.id);

            // A positive cooldown is recorded for the region where the chain ended, except for the
            // (None, -1) pair that ContinueEventChainInIntermediateArea passes. Example: a chain
            // with cooldown 60 that ended in zone 4 adds an entry built from (Zones, 4, 60), which
            // ReduceCooldown then counts down.
            if (eventChain.eventChainData.cooldown > 0.0f)
            {
                if (triggerRegion == TriggerRegion.None && triggerRegionId == -1)
                {
                    return;
                }

                serviceData.activeEventChainCooldowns.TryGetValue(eventChain.eventChainData.id, out var cooldowns);
                if (cooldowns == null)
                {
                    cooldowns = new List<IEventService.EventServiceData.CooldownForRegion>();
                    serviceData.activeEventChainCooldowns[eventChain.eventChainData.id] = cooldowns;
                }
                cooldowns.Add(new IEventService.EventServiceData.CooldownForRegion(triggerRegion, triggerRegionId, eventChain.eventChainData.cooldown));
            }
        }


        /// <summary>
        /// Live observable lists are returned, so callers see later additions and removals. The
        /// sector and zone getters index the arrays created in InitData.
        /// </summary>
        public ObservableList<GeneralEvent> GetActiveIntermediateEvents()
        {
            return serviceData.activeIntermediateEvents;
        }

        public ObservableList<SectorEvent> GetActiveSectorEvents(int sector)
        {
            return serviceData.activeSectorEvents[sector];
        }

        public ObservableList<ZoneEvent> GetActiveZoneEvents(int zone)
        {
            return serviceData.activeZoneEvents[zone];
        }

        /// <summary>
        /// Collects pool chains whose first event can trigger in intermediate areas. Because
        /// HasFlag is used, a chain allowing several regions appears in each matching pool.
        /// </summary>
        public List<EventChain> GetIntermediateEventPool(TriggerTime triggerTime)
        {
            var tmpList = new List<EventChain>();
            var preUnlockedEvents = eventChainPool[triggerTime];
            for (int i = 0, c = preUnlockedEvents.Count; i < c; i++)
            {
                if (preUnlockedEvents[i].eventChainData.firstEvent.triggerRegion.HasFlag(TriggerRegion.IntermediateAreas))
                {
                    tmpList.Add(preUnlockedEvents[i]);
                }
            }
            return tmpList;
        }

        /// <summary>
        /// Collects pool chains whose first event allows sectors, using the same flag test as the
        /// other pool getters.
        /// </summary>
        public List<EventChain> GetSectorEventPool(TriggerTime triggerTime)
        {
            var tmpList = new List<EventChain>();
            var preUnlockedEvents = eventChainPool[triggerTime];
            for (int i = 0, c = preUnlockedEvents.Count; i < c; i++)
            {
                if (preUnlockedEvents[i].eventChainData.firstEvent.triggerRegion.HasFlag(TriggerRegion.Sectors))
                {
                    tmpList.Add(preUnlockedEvents[i]);
                }
            }
            return tmpList;
        }

        /// <summary>
        /// Zone pools include chains allowing either zones or zone entities.
        /// </summary>
        public List<EventChain> GetZoneEventPool(TriggerTime triggerTime)
        {
            var tmpList = new List<EventChain>();
            var preUnlockedEvents = eventChainPool[triggerTime];
            for (int i = 0, c = preUnlockedEvents.Count; i < c; i++)
            {
                var registration = preUnlockedEvents[i].eventChainData.firstEvent.triggerRegion;
                if (registration.HasFlag(TriggerRegion.Zones) || registration.HasFlag(TriggerRegion.ZoneEntities))
                {
                    tmpList.Add(preUnlockedEvents[i]);
                }
            }
            return tmpList;
        }

        /// <summary>
        /// Writes through the observable dictionary's indexer, which adds the key when it is
        /// missing.
        /// </summary>
        public void SetGlobalVariable(string key, int targetValue)
        {
            serviceData.globalVariables[key] = targetValue;
        }

        /// <summary>
        /// Reads the underlying dictionary. A missing key yields 0, because TryGetValue leaves the
        /// out value at its default.
        /// </summary>
        public int GetGlobalVariable(string key)
        {
            serviceData.globalVariables.ValueRef.TryGetValue(key, out var value);
            return value;
        }

        /// <summary>
        /// Set replaces the value and Increment adds to it; any other mode writes the current value
        /// back unchanged. Missing variables start from 0. Example: current value 3 with Increment
        /// and value -1 stores 2.
        /// </summary>
        public void UpdateGlobalVariable(string targetVariable, GlobalVariableConsequence.Mode mode, int value)
        {
            int currentValue = GetGlobalVariable(targetVariable);
            switch (mode)
            {
                case GlobalVariableConsequence.Mode.Set:
                    currentValue = value;
                    break;
                case GlobalVariableConsequence.Mode.Increment:
                    currentValue += value;
                    break;
            }

            Debug.Log($"Updating global variable '{targetVariable}' to {currentValue}");

            SetGlobalVariable(targetVariable, currentValue);
        }

        public ObservableDictionary<string, int> GetAllGlobalVariables()
        {
            return serviceData.globalVariables;
        }

        /// <summary>
        /// Intermediate variables live in one dictionary shared by all intermediate events. A key
        /// is added on first write, and a missing key reads as 0.
        /// </summary>
        public void SetIntermediateVariable(string key, int targetValue)
        {
            serviceData.intermediateVariables[key] = targetValue;
        }

        public int GetIntermediateVariable(string key)
        {
            serviceData.intermediateVariables.TryGetValue(key, out int value);
            return value;
        }

        /// <summary>
        /// sectorId indexes the per-sector array from InitData, so it must be below the sector
        /// count. A key is added on first write.
        /// </summary>
        public void SetSectorVariable(int sectorId, string key, int targetValue)
        {
            serviceData.sectorVariables[sectorId][key] = targetValue;
        }

        public int GetSectorVariable(int sectorId, string key)
        {
            serviceData.sectorVariables[sectorId].TryGetValue(key, out int value);
            return value;
        }

        /// <summary>
        /// zoneId indexes the per-zone array from InitData, and a missing key reads as 0.
        /// </summary>
        public void SetZoneVariable(int zoneId, string key, int targetValue)
        {
            serviceData.zoneVariables[zoneId][key] = targetValue;
        }

        public int GetZoneVariable(int zoneId, string key)
        {
            serviceData.zoneVariables[zoneId].TryGetValue(key, out int value);
            return value;
        }

        /// <summary>
        /// Searches the initial consequences first, then the success consequences; fail and decline
        /// consequences are not searched here. Returns null when neither list holds a T.
        /// </summary>
        public T GetConsequence<T>(Event eventToSearch) where T : Consequence
        {
            if (GetConsequence<T>(eventToSearch.initialConsequences, out var initialConsequence))
            {
                return initialConsequence;
            }

            if (GetConsequence<T>(eventToSearch.consequences, out var endConsequence))
            {
                return endConsequence;
            }
            return null;
        }

        /// <summary>
        /// Walks the success path (nextEvent) and the fail path (nextFailEvent) from the first
        /// event in lockstep, one step on each per round. It returns the first event whose initial
        /// or success consequences hold a T. Both paths start at the first event, so it is checked
        /// twice in round one. Example: with success path E0,E1,E2 and fail path E0,F1, the checks
        /// run E0,E0,E1,F1,E2.
        /// </summary>
        public T GetConsequence<T>(EventChain eventChain, out Event parentEvent) where T : Consequence
        {
            var successEvent = eventChain.eventChainData.firstEvent;
            var failEvent = successEvent;
            while (successEvent != null || failEvent != null)
            {
                if (successEvent != null)
                {
                    var currentEvent = successEvent;
                    var consequence = GetConsequence<T>(currentEvent);
                    if (consequence != null)
                    {
                        parentEvent = currentEvent;
                        return consequence;
                    }
                    successEvent = currentEvent.nextEvent;
                }

                if (failEvent != null)
                {
                    var currentEvent = failEvent;
                    var consequence = GetConsequence<T>(currentEvent);
                    if (consequence != null)
                    {
                        parentEvent = currentEvent;
                        return consequence;
                    }
                    failEvent = currentEvent.nextFailEvent;
                }
            }

            parentEvent = null;
            return null;
        }

        /// <summary>
        /// Breadth-first search over the chain's event graph from the first event, following both
        /// nextEvent and nextFailEvent. Each queue entry carries the list of events leading to it,
        /// copied per branch so sibling paths stay independent. At each event the initial, success,
        /// fail and decline consequences are checked in that order. A match returns a path that
        /// starts at the first event and ends at the matching event.
        /// </summary>
        public T FindConsequenceBreadthFirstSearch<T>(EventChain eventChain, out List<Event> pathToConsequenceEvent) where T : Consequence
        {
            //BFS search
            var eventsToSearch = new List<KeyValuePair<Event, List<Event>>>();
            eventsToSearch.Add(new KeyValuePair<Event, List<Event>>(eventChain.eventChainData.firstEvent, new List<Event>()));
            eventsToSearch[0].Value.Add(eventsToSearch[0].Key);

            while (eventsToSearch.Count > 0)
            {
                var currentEvent = eventsToSearch[0].Key;
                var eventPath = eventsToSearch[0].Value;                
                // Removing index 0 makes the list act as a FIFO queue, which gives the
                // breadth-first order.
                eventsToSearch.RemoveAt(0);

                if (GetConsequence<T>(currentEvent.initialConsequences, out var consequence))
                {
                    pathToConsequenceEvent = eventPath;
                    return consequence;
                }

                if (GetConsequence(currentEvent.consequences, out consequence))
                {
                    pathToConsequenceEvent = eventPath;
                    return consequence;
                }

                if (GetConsequence(currentEvent.failConsequences, out consequence))
                {
                    pathToConsequenceEvent = eventPath;
                    return consequence;
                }

                if (GetConsequence(currentEvent.declineConsequences, out consequence))
                {
                    pathToConsequenceEvent = eventPath;
                    return consequence;
                }

                if (currentEvent.nextEvent != null)
                {
                    var tempList = new List<Event>(eventPath);
                    tempList.Add(currentEvent.nextEvent);
                    eventsToSearch.Add(new KeyValuePair<Event, List<Event>>(currentEvent.nextEvent, tempList));
                }
                if (currentEvent.nextFailEvent != null)
                {
                    var tempList = new List<Event>(eventPath);
                    tempList.Add(currentEvent.nextFailEvent);
                    eventsToSearch.Add(new KeyValuePair<Event, List<Event>>(currentEvent.nextFailEvent, tempList));
                }
            }
            pathToConsequenceEvent = null;
            return null;
        }

        /// <summary>
        /// Returns the stored progress for the goal, or the goal's default when nothing is stored
        /// yet. The float and int array overloads work the same way.
        /// </summary>
        public int GetGoalCurrentValue(AmountGoal<int> goal)
        {
            if (serviceData.currentValuesAmountGoalInt.TryGetValue(goal, out var value))
            {
                return value;
            }

            return goal.DefaultValue;
        }

        public float GetGoalCurrentValue(AmountGoal<float> goal)
        {
            if (serviceData.currentValuesAmountGoalFloat.TryGetValue(goal, out var value))
            {
                return value;
            }

            return goal.DefaultValue;
        }

        public int[] GetGoalCurrentValue(AmountGoal<int[]> goal)
        {
            if (serviceData.currentValuesAmountGoalIntArray.TryGetValue(goal, out var value))
            {
                return value;
            }

            return goal.DefaultValue;
        }

        /// <summary>
        /// The generic form selects the storage for the goal's amount type. A type other than int,
        /// float or int[] makes SelectCurrentValueDictionary throw ArgumentOutOfRangeException.
        /// </summary>
        public AmountType GetGoalCurrentValue<AmountType>(AmountGoal<AmountType> goal)
        {
            var dict = SelectCurrentValueDictionary(goal);

            if (dict.TryGetValue(goal, out var value))
            {
                return value;
            }

            return goal.DefaultValue;
        }

        /// <summary>
        /// Progress is keyed by the goal object itself, so every event sharing that goal object
        /// shares one stored value.
        /// </summary>
        public void SetGoalCurrentValue(AmountGoal<int> goal, int value)
        {
            serviceData.currentValuesAmountGoalInt[goal] = value;
        }

        public void SetGoalCurrentValue(AmountGoal<float> goal, float value)
        {
            serviceData.currentValuesAmountGoalFloat[goal] = value;
        }

        public void SetGoalCurrentValue(AmountGoal<int[]> goal, int[] value)
        {
            serviceData.currentValuesAmountGoalIntArray[goal] = value;
        }

        public void SetGoalCurrentValue<AmountType>(AmountGoal<AmountType> goal, AmountType value)
        {
            var dict = SelectCurrentValueDictionary(goal);
            dict[goal] = value;
        }

        /// <summary>
        /// Clears stored progress for int, float and int[] amount goals; other goal types are left
        /// alone. Ending calls this for each goal of the finished event.
        /// </summary>
        public void TryRemoveGoalCurrentValue(Goal goal)
        {
            switch (goal)
            {
                case AmountGoal<int> intGoal:
                    serviceData.currentValuesAmountGoalInt.Remove(intGoal);
                    break;
                case AmountGoal<float> floatGoal:
                    serviceData.currentValuesAmountGoalFloat.Remove(floatGoal);
                    break;
                case AmountGoal<int[]> intArrayGoal:
                    serviceData.currentValuesAmountGoalIntArray.Remove(intArrayGoal);
                    break;
            }
        }

        /// <summary>
        /// The pattern picks the dictionary for the goal's runtime type, and the as-cast retypes
        /// it. The cast yields the dictionary only when AmountType is exactly the matching int,
        /// float or int[].
        /// </summary>
        private Dictionary<AmountGoal<AmountType>, AmountType> SelectCurrentValueDictionary<AmountType>(AmountGoal<AmountType> goal)
        {
            return goal switch
            {
                AmountGoal<int> => serviceData.currentValuesAmountGoalInt as Dictionary<AmountGoal<AmountType>, AmountType>,
                AmountGoal<float> => serviceData.currentValuesAmountGoalFloat as Dictionary<AmountGoal<AmountType>, AmountType>,
                AmountGoal<int[]> => serviceData.currentValuesAmountGoalIntArray as Dictionary<AmountGoal<AmountType>, AmountType>,
                _ => throw new ArgumentOutOfRangeException(nameof(goal))
            };
        }

        /// <summary>
        /// Creates a separate chain object from the lookup entry through InstanceHelper, prepares
        /// its non-serialized data and sets readdAfterComplete, which OnEventChainEnded checks
        /// before returning a chain to the pool. Returns null for an unknown id.
        /// </summary>
        public EventChain GetNewZoneEventChainInstance(int eventChainId, bool readdAfterComplete = false)
        {
            if(eventChainLut.TryGetValue(eventChainId, out var chain))
            {
                var eventChain = InstanceHelper.GetNewInstance(chain);
                eventChain.InitNonSerializedData();
                eventChain.readdAfterComplete = readdAfterComplete;
                return eventChain;
            }

            return null;
        }

        /// <summary>
        /// Tries OnZoneDiscovery chains in random order on a copy of the pool, starting the first
        /// one whose filter goals hold for the zone. At most one chain starts per call, and each
        /// failed candidate is removed from the copy so it is tried only once.
        /// </summary>
        public void OnZoneDiscovered(int zoneId)
        {
            if(!eventChainPool.ContainsKey(TriggerTime.OnZoneDiscovery))
            {
                return;
            }
            var possibleEventChains = new List<EventChain>(eventChainPool[TriggerTime.OnZoneDiscovery]);
           
            while(possibleEventChains.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so the index always
                // falls inside the list.
                int randEventIndex = UnityEngine.Random.Range(0, possibleEventChains.Count);
                if(TriggerZoneEventChain(possibleEventChains[randEventIndex].eventChainData.id, zoneId))
                {
                    return;
                }
                possibleEventChains.RemoveAt(randEventIndex);
            }
        }

        /// <summary>
        /// Same random single pick as OnZoneDiscovered, drawn from the OnZoneOccupied chains.
        /// </summary>
        public void OnZoneOccupied(int zoneId)
        {
            if (!eventChainPool.ContainsKey(TriggerTime.OnZoneOccupied))
            {
                return;
            }

            var possibleEventChains = new List<EventChain>(eventChainPool[TriggerTime.OnZoneOccupied]);

            while (possibleEventChains.Count > 0)
            {
                int randEventIndex = UnityEngine.Random.Range(0, possibleEventChains.Count);
                if (TriggerZoneEventChain(possibleEventChains[randEventIndex].eventChainData.id, zoneId))
                {
                    return;
                }
                possibleEventChains.RemoveAt(randEventIndex);
            }
        }

        /// <summary>
        /// Only bridges trigger chains. A bridge maps to OnBridgeDiscovered; any other ruin returns
        /// after the key check without starting anything. Candidates are tried in random order as
        /// intermediate chains until one starts.
        /// </summary>
        public void OnRuineDiscovered(bool isBridge)
        {
            TriggerTime triggerTime = isBridge ? TriggerTime.OnBridgeDiscovered : TriggerTime.OnActivation;
            if(!eventChainPool.ContainsKey(triggerTime))
            {
                return;
            }

            if(!isBridge)
            {
                return;
            }

            var possibleEventChains = new List<EventChain>(eventChainPool[triggerTime]);

            while (possibleEventChains.Count > 0)
            {
                int randEventIndex = UnityEngine.Random.Range(0, possibleEventChains.Count);
                if (TriggerIntermediateEventChain(possibleEventChains[randEventIndex].eventChainData.id))
                {
                    return;
                }
                possibleEventChains.RemoveAt(randEventIndex);
            }
        }

        /// <summary>
        /// Chooses the event type by the first region flag found, in the order Zones, Sectors,
        /// IntermediateAreas, then starts the chain if its filter goals hold there. A chain
        /// allowing only ZoneEntities, or no region, matches no branch and returns false.
        /// </summary>
        public bool TryTriggerEventChain(EventChain eventChain, int sector, int zone)
        {
            if (eventChain.eventChainData.firstEvent.triggerRegion.HasFlag(TriggerRegion.Zones))
            {
                return TriggerEventChainFiltered<ZoneEvent>(eventChain, sector, zone);
            }

            if (eventChain.eventChainData.firstEvent.triggerRegion.HasFlag(TriggerRegion.Sectors))
            {
                return TriggerEventChainFiltered<SectorEvent>(eventChain, sector, zone);
            }

            return eventChain.eventChainData.firstEvent.triggerRegion.HasFlag(TriggerRegion.IntermediateAreas) && TriggerEventChainFiltered<GeneralEvent>(eventChain, sector, zone);
        }

        /// <summary>
        /// Starts a chain by id, returning early for unknown ids. Intermediate chains start
        /// directly. For other regions a random player zone is picked, or a random zone of sector 0
        /// when the player owns none, and the sector or entity is derived from that zone. Region
        /// values without a case do nothing.
        /// </summary>
        public void TriggerEventChain(int eventChain, TriggerRegion triggerRegion)
        {
            if(!eventChainLut.ContainsKey(eventChain))
            {
                return;
            }

            if(triggerRegion == TriggerRegion.IntermediateAreas)
            {
                TriggerIntermediateEventChain(eventChain);
                return;
            }

            var playerZones = zoneService.GetAllPlayerZones().Value;
            int randomZone;
            if (playerZones.Count > 0)
            {
                randomZone = playerZones[UnityEngine.Random.Range(0, playerZones.Count)];
            }
            else
            {
                //default starting sector
                var zonesForSector0 = sectorService.GetZonesForSector(0);
                randomZone = zonesForSector0[UnityEngine.Random.Range(0, zonesForSector0.Count)];
            }

            switch (triggerRegion)
            {
                case TriggerRegion.Sectors:
                    int sectorId = zoneService.GetZoneMetaData(randomZone).SectorId;
                    TriggerSectorEventChain(eventChain, sectorId);
                    break;
                case TriggerRegion.Zones:
                    TriggerZoneEventChain(eventChain, randomZone);
                    break;
                case TriggerRegion.ZoneEntities:
                    // The entity is the first building in the chosen zone's world, so that zone
                    // must contain at least one building.
                    int entityId = buildingService.GetBuildingsInWorld(entityManager.GetZoneWorld(randomZone))[0];
                    TriggerZoneEntityEventChain(eventChain, randomZone, entityId);
                    break;
            }
        }

        /// <summary>
        /// Starts the chain only when its filter goals hold for T's region.
        /// </summary>
        private bool TriggerEventChainFiltered<T>(EventChain eventChain, int sector, int zone) where T : GeneralEvent
        {
            if (AreGoalsFulfilled<T>(eventChain.eventChainData.filter, sector, zone))
            {
                StartEventChain<T>(eventChain, sector, zone);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes, in place, every chain whose flags lack any bit of flags. After each removal i
        /// and size step back so the shifted element is checked.
        /// </summary>
        private void FilterFlags(EventFlag flags, ref List<EventChain> possibleEventChains)
        {
            for (int i = 0, size = possibleEventChains.Count; i < size; i++)
            {
                if (!possibleEventChains[i].eventChainData.flags.HasFlag(flags))
                {
                    possibleEventChains.RemoveAt(i);
                    --i;
                    --size;
                }
            }
        }

        /// <summary>
        /// FilterEventItems receives accessors for the flags and the flag data, so the same
        /// filtering serves both chains and active events.
        /// </summary>
        private void FilterEventChains<TData>(EventFlag eventFlags, IEventService.EventChainTypeFlagFilter<TData> filter, List<EventChain> possibleEventChains) where TData : EventFlagData
        {
            FilterEventItems(eventFlags, filter, possibleEventChains, item => item.eventChainData.flags, item => item.eventChainData.eventFlagData);
        }

        private void FilterEvents<TData>(EventFlag eventFlag, IEventService.EventChainTypeFlagFilter<TData> filter, List<GeneralEvent> possibleEvents) where TData : EventFlagData
        {
            FilterEventItems(eventFlag, filter, possibleEvents, item => item.parentChain.eventChainData.flags, item => item.parentChain.eventChainData.eventFlagData);
        }

        /// <summary>
        /// Looks the id up in the full lookup rather than the pool, so unique chains that are
        /// already running are found too. Returns true only when the chain exists and its filter
        /// goals hold for T's region; eventChain is set even when the filter fails.
        /// </summary>
        private bool GetEventChain<T>(int eventId, out EventChain eventChain, int sectorId = 0, int zoneId = 0) where T : GeneralEvent
        {
            if (eventChainLut.TryGetValue(eventId, out eventChain))
            {
                if(AreGoalsFulfilled<T>(eventChain.eventChainData.filter, sectorId, zoneId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Central state transition: sets the state, refreshes the UI queue, marks the event's list
        /// dirty, then runs the handler for the new state. Handlers trigger further transitions, so
        /// one call can pass through several states. Example: an event without a pack goes from
        /// Acceptance through Intro to Running within one StartEvent call, and on to Outro and
        /// Ending if its goals already hold.
        /// </summary>
        private void ChangeEventState(ref GeneralEvent eventToChange, EventState newState)
        {
            eventToChange.eventState = newState;

            TryAddToUIQueue(eventToChange);

            // ZoneEvent also matches ZoneEntityEvent, so entity events mark their zone's list
            // dirty.
            switch (eventToChange)
            {
                case ZoneEvent zoneEvent:
                    serviceData.activeZoneEvents[zoneEvent.zoneId].MarkDirty();
                    break;
                case SectorEvent sectorEvent:
                    serviceData.activeSectorEvents[sectorEvent.sectorId].MarkDirty();
                    break;
                default:
                    serviceData.activeIntermediateEvents.MarkDirty();
                    break;
            }

            switch (newState)
            {
                case EventState.Acceptance:
                    ChangeEventStateAcceptance(eventToChange);
                    break;
                case EventState.Declined:
                    ChangeEventStateDeclined(eventToChange);
                    break;
                case EventState.Intro:
                    ChangeEventStateIntro(eventToChange);
                    break;
                case EventState.Running:
                    ChangeEventStateRunning(eventToChange);
                    break;
                case EventState.Outro:
                    ChangeEventStateOutro(eventToChange);
                    break;
                case EventState.Ending:
                    ChangeEventStateEnding(eventToChange);
                    break;
            }
        }

        /// <summary>
        /// With no pack, or an acceptance value of zero, there is no choice to show, so the event
        /// is accepted at once.
        /// </summary>
        private void ChangeEventStateAcceptance(GeneralEvent eventToChange)
        {
            if (eventToChange.currenLocalizationPack == null || eventToChange.currenLocalizationPack.acceptance == 0)
            {
                AcceptEvent(eventToChange);
            }
        }

        /// <summary>
        /// Runs the decline consequences, removes the event from its region list and ends the chain
        /// for that region. The intermediate case keeps id 0 as the region id.
        /// </summary>
        private void ChangeEventStateDeclined(GeneralEvent eventToChange)
        {
            ExecuteConsequences(eventToChange, eventToChange.currentEvent.declineConsequences);

            TriggerRegion triggerRegion = TriggerRegion.None;
            int triggerRegionId = 0;
            switch (eventToChange)
            {
                // ZoneEntityEvent is tested before ZoneEvent because it would otherwise match the
                // ZoneEvent case.
                case ZoneEntityEvent zoneEntityEvent:
                {
                    serviceData.activeZoneEvents[zoneEntityEvent.zoneId].Value.Remove(zoneEntityEvent);
                    triggerRegion = TriggerRegion.ZoneEntities;
                    triggerRegionId = zoneEntityEvent.zoneId;
                    break;
                }     
                case ZoneEvent zoneEvent:
                {
                    serviceData.activeZoneEvents[zoneEvent.zoneId].Value.Remove(zoneEvent);
                    triggerRegion = TriggerRegion.Zones;
                    triggerRegionId = zoneEvent.zoneId;
                    break;
                }           
                case SectorEvent sectorEvent:
                {
                    serviceData.activeSectorEvents[sectorEvent.sectorId].Value.Remove(sectorEvent);
                    triggerRegion = TriggerRegion.Sectors;
                    triggerRegionId = sectorEvent.sectorId;
                    break;
                }                
                default:
                {
                    serviceData.activeIntermediateEvents.Value.Remove(eventToChange);
                    triggerRegion = TriggerRegion.IntermediateAreas;
                    break;
                }                 
            }

            OnEventChainEnded(eventToChange.parentChain, triggerRegion, triggerRegionId);
        }

        /// <summary>
        /// Initial consequences run on entering Intro. With no pack, or an intro value of zero,
        /// there is nothing to show, so Running starts at once.
        /// </summary>
        private void ChangeEventStateIntro(GeneralEvent eventToChange)
        {
            ExecuteConsequences(eventToChange, eventToChange.currentEvent.initialConsequences);

            if (eventToChange.currenLocalizationPack == null || eventToChange.currenLocalizationPack.intro == 0)
            {
                SetEventRunning(eventToChange);
            }
        }

        /// <summary>
        /// Passing GOAL_CHECK_FREQUENCY as the unscaled delta lifts the goal timer to at least the
        /// interval, so goals are checked at once rather than half a second later.
        /// </summary>
        private void ChangeEventStateRunning(GeneralEvent eventToChange)
        {
            //if the introduction to an event chain doesn't have a text box but has a duration, the event would not be initialized and would never sever if the corresponding asynch method in the event UI system is not also skipped due to a nullptr of the localization pack
            TickEvent(eventToChange, gameTimeService.GetDeltaTime(), GOAL_CHECK_FREQUENCY);
        }

        /// <summary>
        /// Selects consequences by completion: fail consequences for Cancelled, success
        /// consequences for Solved, none for any other completion.
        /// </summary>
        private void ChangeEventStateOutro(GeneralEvent eventToChange)
        {
            var currentEvent = eventToChange.currentEvent;

            List<Consequence> consequencesToExecute = null;

            switch (eventToChange.eventCompletion)
            {
                case GeneralEvent.EventCompletion.Cancelled:
                    consequencesToExecute = currentEvent.failConsequences; //must have failEvent, otherwise why would it be canceled?
                    break;
                case GeneralEvent.EventCompletion.Solved:
                    consequencesToExecute = currentEvent.consequences;
                    break;
            }

            if (consequencesToExecute != null)
            {
                ExecuteConsequences(eventToChange, consequencesToExecute);
            }

            // The event moves straight to Ending when it was cancelled, or when the solved or
            // failed text for its outcome is missing (no pack, or a value of zero). Otherwise it
            // waits in Outro until EndEvent is called.
            if (eventToChange.IsCancelled || (eventToChange.IsSolved && (eventToChange.currenLocalizationPack == null || eventToChange.currenLocalizationPack.solved == 0)) || (eventToChange.IsNotCompleted && (eventToChange.currenLocalizationPack == null || eventToChange.currenLocalizationPack.failed == 0)))
            {
                EndEvent(eventToChange);
            }
        }

        /// <summary>
        /// Chooses the follow-up event by completion: nextFailEvent for Cancelled, nextEvent for
        /// Solved, none otherwise. It then clears goal progress and the duration override of the
        /// finished event and removes the event from its region list, remembering its region,
        /// sector, zone and entity. With no follow-up the chain ends; otherwise the next event
        /// starts in a region chosen below.
        /// </summary>
        private void ChangeEventStateEnding(GeneralEvent eventToChange)
        {
            var currentEvent = eventToChange.currentEvent;

            Event nextEvent = null;

            switch (eventToChange.eventCompletion)
            {
                case GeneralEvent.EventCompletion.Cancelled:
                    nextEvent = currentEvent.nextFailEvent;
                    break;
                case GeneralEvent.EventCompletion.Solved:
                    nextEvent = currentEvent.nextEvent;
                    break;
            }

            // Goal progress is cleared before the next event starts, because progress is keyed by
            // goal object.
            var goals = currentEvent.goals;
            for (int i = 0, count = goals.Count; i < count; i++)
            {
                TryRemoveGoalCurrentValue(goals[i]);
            }

            RemoveEventDuration(eventToChange.parentChain, currentEvent);

            var triggerRegion = TriggerRegion.None;
            int entity = 0;
            int zone = 0;
            int sectorId = 0;
            int lastRemovedRegion = 0;

            // The case order matters: ZoneEntityEvent would also match ZoneEvent.
            // lastRemovedRegion holds the zone or sector id that OnEventChainEnded uses for
            // cooldowns.
            switch (eventToChange)
            {
                case ZoneEntityEvent zoneEntityEvent:
                {
                    serviceData.activeZoneEvents[zoneEntityEvent.zoneId].Value.Remove(zoneEntityEvent);
                    triggerRegion = TriggerRegion.ZoneEntities;
                    entity = zoneEntityEvent.entity;
                    zone = zoneEntityEvent.zoneId;
                    sectorId = zoneEntityEvent.sectorId;
                    lastRemovedRegion = zone;
                    break;
                }
                
                case ZoneEvent zoneEvent:
                {
                    serviceData.activeZoneEvents[zoneEvent.zoneId].Value.Remove(zoneEvent);
                    triggerRegion = TriggerRegion.Zones;
                    zone = zoneEvent.zoneId;
                    sectorId = zoneEvent.sectorId;
                    lastRemovedRegion = zone;
                    break;
                }
                
                case SectorEvent sectorEvent:
                {
                    serviceData.activeSectorEvents[sectorEvent.sectorId].Value.Remove(sectorEvent);
                    triggerRegion = TriggerRegion.Sectors;
                    sectorId = sectorEvent.sectorId;
                    lastRemovedRegion = sectorId;
                    break;
                }
                
                default:
                {
                    serviceData.activeIntermediateEvents.Value.Remove(eventToChange);
                    triggerRegion = TriggerRegion.IntermediateAreas;
                    break;
                }
            }

            // Without a follow-up event the chain ends here, which cleans the UI queue and may
            // return the chain to the pool with a cooldown.
            if (nextEvent == null)
            {
                OnEventChainEnded(eventToChange.parentChain, triggerRegion, lastRemovedRegion);
                return;
            }

            // When the next event accepts the current region type, it starts in the very same
            // intermediate area, sector, zone or entity.
            if (nextEvent.triggerRegion.HasFlag(triggerRegion))
            {
                switch (triggerRegion)
                {
                    case TriggerRegion.IntermediateAreas:
                        StartEvent<GeneralEvent>(nextEvent, eventToChange.parentChain);
                        break;
                    case TriggerRegion.Sectors:
                        StartEvent<SectorEvent>(nextEvent, eventToChange.parentChain, sectorId);
                        break;
                    case TriggerRegion.Zones:
                        StartEvent<ZoneEvent>(nextEvent, eventToChange.parentChain, sectorId, zone);
                        break;
                    case TriggerRegion.ZoneEntities:
                        StartEvent<ZoneEntityEvent>(nextEvent, eventToChange.parentChain, sectorId, zone, entity);
                        break;
                }
                return;
            }

            // Enum.GetValues returns values in ascending order, so the last flag found is the
            // highest one set. None passes HasFlag for any value, so a next event with no region
            // flags resolves to None and continues in the intermediate area.
            var triggerRegionTo = TriggerRegion.None;
            foreach (TriggerRegion value in Enum.GetValues(typeof(TriggerRegion))) 
            {
                if (nextEvent.triggerRegion.HasFlag(value)) 
                {
                    triggerRegionTo = value;
                }
            }

            switch (triggerRegionTo)
            {
                case TriggerRegion.IntermediateAreas:
                    StartEvent<GeneralEvent>(nextEvent, eventToChange.parentChain);
                    break;
                case TriggerRegion.Sectors:
                {
                    // Comparisons such as triggerRegion >= TriggerRegion.Sectors use the enum's
                    // numeric order. When the finished event's region value is at least Sectors,
                    // its sectorId is reused.
                    if (triggerRegion >= TriggerRegion.Sectors)
                    {
                        StartEvent<SectorEvent>(nextEvent, eventToChange.parentChain, sectorId);
                        break;
                    }
                    // Otherwise a player sector is chosen from GetSectorsOccupiedByPlayer, falling
                    // back to the intermediate area when there is none.
                    var occupiedZones = sectorService.GetSectorsOccupiedByPlayer(true, true);
                    if (occupiedZones.Count <= 0)
                    {
                        ContinueEventChainInIntermediateArea(eventToChange);
                        break;
                    }

                    // The sector with strictly the most fulfilled goals of the next event wins.
                    // The start value is random, so if all counts are zero a random sector is
                    // used. Example: counts [1,3,3] pick the first sector with 3.
                    int cnt = 0;
                    int selectedValue = occupiedZones[UnityEngine.Random.Range(0, occupiedZones.Count)];
                    for (int i = 0, count = occupiedZones.Count; i < count; i++)
                    {
                        int candidate = occupiedZones[i];
                        var candidateProgress  = GetGoalsFulfilledCount(TriggerRegion.Sectors, nextEvent.goals, null, candidate);
                        if (cnt < candidateProgress)
                        {
                            cnt = candidateProgress;
                            selectedValue = candidate;
                        }
                    }                    

                    StartEvent<SectorEvent>(nextEvent, eventToChange.parentChain, selectedValue);
                    break;
                }
                case TriggerRegion.Zones:
                {
                    if (triggerRegion >= TriggerRegion.Zones)
                    {
                        StartEvent<ZoneEvent>(nextEvent, eventToChange.parentChain, sectorId, zone);
                        break;
                    }
                    // From a sector, candidates are that sector's occupied player zones; from an
                    // intermediate area, they are all occupied player zones.
                    var playerZones = triggerRegion >= TriggerRegion.Sectors ? sectorService.GetOccupiedPlayerZonesForSector(sectorId) : zoneService.GetOccupiedPlayerZones();
                    if (playerZones.Count <= 0)
                    {
                        ContinueEventChainInIntermediateArea(eventToChange);
                        break;
                    }
                    GetZoneWithMostFulfilledGoals(playerZones, nextEvent, eventToChange, out var zoneWithMostGoals, out var correspondingSector);

                    StartEvent<ZoneEvent>(nextEvent, eventToChange.parentChain, correspondingSector, zoneWithMostGoals);
                    break;
                }
                case TriggerRegion.ZoneEntities:
                {
                    if (triggerRegion >= TriggerRegion.ZoneEntities)
                    {
                        StartEvent<SectorEvent>(nextEvent, eventToChange.parentChain, sectorId, zone, entity);
                        break;
                    }
                    // Zone-level origins keep their zone and sector; sector or intermediate
                    // origins choose a zone as in the Zones case.
                    var correspondingSector = sectorId;
                    var zoneWithMostGoals = zone;
                    if (triggerRegion < TriggerRegion.Zones)
                    {

                        var playerZones = triggerRegion == TriggerRegion.Sectors ? sectorService.GetOccupiedPlayerZonesForSector(correspondingSector) : zoneService.GetOccupiedPlayerZones();
                        if (playerZones.Count <= 0)
                        {
                            ContinueEventChainInIntermediateArea(eventToChange);
                            break;
                        }
                        GetZoneWithMostFulfilledGoals( playerZones, nextEvent, eventToChange, out zoneWithMostGoals, out correspondingSector);
                    }

                    // The first building of the chosen zone's world becomes the entity, so that
                    // zone must contain at least one building.
                    var buildings = buildingService.GetBuildingsInWorld(entityManager.GetZoneWorld(zoneWithMostGoals));
                    var entityToStartEventOn = buildings[0]; //take first building entity
                    StartEvent<ZoneEntityEvent>(nextEvent, eventToChange.parentChain, correspondingSector, zoneWithMostGoals, entityToStartEventOn);
                    break;
                }
                default:
                    ContinueEventChainInIntermediateArea(eventToChange);
                    break;
            }
        }

        /// <summary>
        /// Ends the current chain with no region, which skips cooldown recording, then starts the
        /// follow-up as an intermediate event of the same chain when the completion and links allow
        /// it.
        /// </summary>
        private void ContinueEventChainInIntermediateArea(GeneralEvent eventToChange)
        {
            OnEventChainEnded(eventToChange.parentChain, TriggerRegion.None, -1);
            if (eventToChange.IsSolved && eventToChange.currentEvent.nextEvent != null)
            {
                StartEvent<GeneralEvent>(eventToChange.currentEvent.nextEvent, eventToChange.parentChain);
            }
            else if(!eventToChange.IsNotCompleted && eventToChange.currentEvent.nextFailEvent != null)
            {
                StartEvent<GeneralEvent>(eventToChange.currentEvent.nextFailEvent, eventToChange.parentChain);
            }
        }

        /// <summary>
        /// Picks the zone where the most goals of nextEvent are fulfilled, checking them as zone
        /// goals with each zone's own sector. The random first pick is replaced only by a strictly
        /// higher count, so ties keep the earlier zone and all-zero counts keep the random one.
        /// Example: counts [0,2,2] select the second zone.
        /// </summary>
        private void GetZoneWithMostFulfilledGoals(List<int> playerZones, Event nextEvent, GeneralEvent generalEvent, out int zoneWithMostGoals, out int correspondingSector)
        {
            int cnt = 0;
            //pick a random zone in case the count is equal for some reason
            zoneWithMostGoals = playerZones[UnityEngine.Random.Range(0, playerZones.Count)];
            correspondingSector = zoneService.GetZoneMetaData(zoneWithMostGoals).SectorId;
            for (int i = 0, count = playerZones.Count; i < count; i++)
            {
                int candidateZone = playerZones[i];
                var candidateSector = zoneService.GetZoneMetaData(candidateZone).SectorId;
                var candidateGoalsSuccess = GetGoalsFulfilledCount(TriggerRegion.Zones, nextEvent.goals, generalEvent, candidateSector, candidateZone);
                if (cnt < candidateGoalsSuccess)
                {
                    cnt = candidateGoalsSuccess;
                    zoneWithMostGoals = candidateZone;
                    correspondingSector = candidateSector;
                }
            }
        }

        /// <summary>
        /// Creates the runtime event for T, storing a random localization pack and the event's
        /// index in the chain. The event is added to its zone list, its sector list or the
        /// intermediate list, that list is marked dirty, and the event enters Acceptance. zoneId
        /// and sectorId index the region arrays, so they must be valid for zone and sector types.
        /// </summary>
        private void StartEvent<T>(Event eventToStart, EventChain eventChain, int sectorId = 0, int zoneId = 0, int entity = 0) where T : GeneralEvent
        {
            var localizationPack = ChooseRandomLocaPack(eventToStart.locaPacks, out var locaIndex);

            var generalEventType = typeof(T);
            var eventIndex = eventChain.GetEventIndex(eventToStart);

            GeneralEvent generalEvent;
            // ZoneEntityEvent is stored in the zone list as a ZoneEvent, which is why zone
            // handling elsewhere covers entity events too.
            if (generalEventType == typeof(ZoneEvent) || generalEventType == typeof(ZoneEntityEvent))
            {
                var list = serviceData.activeZoneEvents[zoneId];
                ZoneEvent newEvent;
                if (generalEventType == typeof(ZoneEvent))
                {
                    newEvent = new ZoneEvent(this, zoneId, sectorId, eventToStart, eventIndex, eventChain, localizationPack, locaIndex);
                }
                else
                {
                    newEvent = new ZoneEntityEvent(this, entity, zoneId, sectorId, eventToStart, eventIndex, eventChain, localizationPack, locaIndex);
                }
                list.Value.Add(newEvent);
                list.MarkDirty();
                generalEvent = newEvent;
            }
            else if (generalEventType == typeof(SectorEvent))
            {
                var list = serviceData.activeSectorEvents[sectorId];
                var newSectorEvent = new SectorEvent(this, sectorId, eventToStart, eventIndex, eventChain, localizationPack, locaIndex);
                list.Value.Add(newSectorEvent);
                list.MarkDirty();
                generalEvent = newSectorEvent;
            }
            else
            {
                generalEvent = new GeneralEvent(this, eventToStart, eventIndex, eventChain, localizationPack, locaIndex);
                var list = serviceData.activeIntermediateEvents;
                list.Value.Add(generalEvent);
                list.MarkDirty();
            }

            ChangeEventState(ref generalEvent, EventState.Acceptance);
        }

        /// <summary>
        /// Removes an event through the observable list's own Remove; the ZoneEvent case also
        /// covers ZoneEntityEvent. It is used for events that cannot be restored after loading.
        /// </summary>
        private void KillEvent(GeneralEvent generalEvent)
        {
            switch (generalEvent)
            {
                case ZoneEvent zoneEvent:
                    serviceData.activeZoneEvents[zoneEvent.zoneId].Remove(zoneEvent);
                    break;
                case SectorEvent sectorEvent:
                    serviceData.activeSectorEvents[sectorEvent.sectorId].Remove(sectorEvent);
                    break;
                default:
                    serviceData.activeIntermediateEvents.Remove(generalEvent);
                    break;
            }
        }

        /// <summary>
        /// Random.Range(0, Count) yields 0 to Count minus 1. Without packs the index is -1 and the
        /// pack is null, which the state handlers treat as having no texts to show.
        /// </summary>
        private LocalizationPack ChooseRandomLocaPack(List<LocalizationPack> locaPacks, out int locaIndex)
        {
            if (locaPacks.Count > 0)
            {
                locaIndex = UnityEngine.Random.Range(0, locaPacks.Count);
                return locaPacks[locaIndex];
            }

            locaIndex = -1;
            return null;
        }

        /// <summary>
        /// Builds a multi-line log of the starting event's goals and its four consequence lists.
        /// regionId is the entity id for entity events, the zone or sector id for those events, and
        /// -1 for intermediate events.
        /// </summary>
        private void LogEventStart(GeneralEvent generalEvent)
        {
            var eventToStart = generalEvent.currentEvent;
            string posString;
            int regionId = -1;

            switch (generalEvent)
            {
                case ZoneEntityEvent zoneEntityEvent:
                    posString = $"zone {zoneEntityEvent.zoneId} / entity {zoneEntityEvent.entity}";
                    regionId = zoneEntityEvent.entity;
                    break;
                case ZoneEvent zoneEvent:
                    posString = $"zone {zoneEvent.zoneId}";
                    regionId = zoneEvent.zoneId;
                    break;
                case SectorEvent sectorEvent:
                    posString = $"sector {sectorEvent.sectorId}";
                    regionId = sectorEvent.sectorId;
                    break;
                default:
                    posString = "intermediate area";
                    break;
            }
            string message = $"Starting event ({posString}): \n";
            message += "Goals are: \n";
            for (int i = 0, count = eventToStart.goals.Count; i < count; i++)
            {
                var goal = eventToStart.goals[i];
                message += "    • " + GetGoalDebugString(goal, regionId) + "\n";
            }

            message += "Initial Consequences are: \n";
            for (int i = 0, count = eventToStart.initialConsequences.Count; i < count; i++)
            {
                var consequence = eventToStart.initialConsequences[i];
                message += "    • " + GetConsequenceDebugString(consequence, regionId) + "\n";
            }

            message += "Consequences are: \n";
            for (int i = 0, count = eventToStart.consequences.Count; i < count; i++)
            {
                var consequence = eventToStart.consequences[i];
                message += "    • " + GetConsequenceDebugString(consequence, regionId) + "\n";
            }

            message += "Fail Consequences are: \n";
            for (int i = 0, count = eventToStart.failConsequences.Count; i < count; i++)
            {
                var consequence = eventToStart.failConsequences[i];
                message += "    • " + GetConsequenceDebugString(consequence, regionId) + "\n";
            }

            message += "Decline Consequences are: \n";
            for (int i = 0, count = eventToStart.declineConsequences.Count; i < count; i++)
            {
                var consequence = eventToStart.declineConsequences[i];
                message += "    • " + GetConsequenceDebugString(consequence, regionId) + "\n";
            }
            Framework.Logger.Log(message);
        }

        /// <summary>
        /// Formats one consequence for logs, with localized names for resources and technologies.
        /// The zoneId parameter receives whatever region id the caller passes, and unhandled types
        /// print their type name.
        /// </summary>
        private string GetConsequenceDebugString(Consequence consequence, int zoneId)
        {
            var typeName = consequence.GetType().Name + " -";
            switch (consequence)
            {
                case AbsoluteHealthConsequence absoluteHealthConsequence:
                    return $"{typeName} target: {absoluteHealthConsequence.targetValue}";
                case DroughtConsequence droughtConsequence:
                    return $"{(droughtConsequence.setDroughtActive ? "Activating" : "Deactivating")} drought on zone {zoneId}";
                case GlobalVariableConsequence globalVariableConsequence:
                    return $"{typeName} {globalVariableConsequence.targetVariable}: {globalVariableConsequence.value}";
                case HappinessConsequence happinessConsequence:
                    return $"{typeName} change happiness by: {happinessConsequence.influenceValue}";
                case OpenUIViewConsequence openUIViewConsequence:
                    return $"{typeName} open view: {openUIViewConsequence.targetView} ({openUIViewConsequence.canvasType})";
                case RadiationConsequence radiationConsequence:
                    return $"{typeName} {(radiationConsequence.applyInstantly ? $"{radiationConsequence.influenceValue}" : "controlled by director")}";
                case RainConsequence rainConsequence:
                    return $"{typeName} {(rainConsequence.setRainActive ? "Activating" : "Deactivating")} rain on zone {zoneId}";
                case ResourceConsequence resourceConsequence:
                    var output = "";
                    for (int i = 0, count = resourceConsequence.resourceReward.Count; i < count; i++)
                    {
                        var reward = resourceConsequence.resourceReward[i];
                        string itemName = localizationService.GetLocalization(assetService.GetResourceByRandomID(reward.ResourceID).ui.nameLocaHash);
                        output += $"{reward.Amount}x{itemName} ";
                    }

                    return output;
                case SandedConsequence sandedConsequence:
                    return $"{(sandedConsequence.setSandedActive ? "Activating" : "Deactivating")} sanded on zone {zoneId}";
                case SandstormConsequence sandstormConsequence:
                    return $"{(sandstormConsequence.setSandstormActive ? "Activating" : "Deactivating")} sandstorm on zone {zoneId}";
                case SicknessConsequence sicknessConsequence:
                    return $"{typeName} {(sicknessConsequence.setSicknessActive ? "Activating" : "Deactivating")} sickness on zone {zoneId}";
                case TechnologyConsequence technologyConsequence:
                    return $"{typeName} unlocking {localizationService.GetLocalization(assetService.GetTechnology(technologyConsequence.technology).ui.nameLocaHash)}";
                case TriggerEventChainConsequence triggerEventChainConsequence:
                    return $"{typeName} {triggerEventChainConsequence.eventChainToTrigger} in region {triggerEventChainConsequence.triggerRegion}";
                case TutorialInfoConsequence tutorialInfoConsequence:
                    return $"{typeName} {tutorialInfoConsequence.identifier}";
                case UISoundConsequence uiSoundConsequence:
                    return $"{typeName} playing UI sound {uiSoundConsequence.sound}";
                case UnlockAchievementConsequence unlockAchievementConsequence:
                    return $"{typeName} {unlockAchievementConsequence.achievementId} (method: {unlockAchievementConsequence.unlockMethod}, progres: {unlockAchievementConsequence.progress})";
                case VariableConsequence variableConsequence:
                    return $"{variableConsequence.targetVariable} {(variableConsequence.increase ? "+" : "-")} {variableConsequence.targetValue}";
            }

            return $"<unknown> ({consequence.GetType().Name})";
        }

        /// <summary>
        /// Formats a goal as a comparison text for logs. HiddenGoal and NegateGoal recurse into
        /// their wrapped goal, so nested goals print in full.
        /// </summary>
        private string GetGoalDebugString(Goal goal, int regionId)
        {
            // Maps each comparison type to its operator text; values without a case print as three
            // question marks.
            static string GetCompareSymbol(ComparisonType comparisonType)
            {
                switch (comparisonType)
                {
                    case ComparisonType.Equal:
                        return "==";
                    case ComparisonType.NotEqual:
                        return "!=";
                    case ComparisonType.Greater:
                        return ">";
                    case ComparisonType.Less:
                        return "<";
                    case ComparisonType.GreaterEqual:
                        return ">=";
                    case ComparisonType.LessEqual:
                        return "<=";
                    default:
                        return "???";
                }
            }

            switch (goal)
            {
                case BuildingAmountGoal buildingAmountGoal:
                {
                    var buildings = "";
                    for (int i = 0, count = buildingAmountGoal.buildingTypes.Length; i < count; i++)
                    {
                        assetService.GetEntityDefinition(buildingAmountGoal.buildingTypes[i]).GetComponent<Components.EntityInfoComponent>(out var component);
                        buildings += localizationService.GetLocalization(component.nameLocaHash) + " ";
                    }

                    return $"{GetCompareSymbol(buildingAmountGoal.comparisonType)} {buildingAmountGoal.amount} x {{ {buildings}}}";
                }
                case BuildingAmountNearBuildingGoal buildingAmountNearBuildingGoal:
                {
                    var surroundingBuildings = "";
                    for (int i = 0, count = buildingAmountNearBuildingGoal.surroundingBuildingTypes.Length; i < count; i++)
                    {
                        assetService.GetEntityDefinition(buildingAmountNearBuildingGoal.surroundingBuildingTypes[i]).GetComponent<Components.EntityInfoComponent>(out var component);
                        surroundingBuildings += localizationService.GetLocalization(component.nameLocaHash) + " ";
                    }

                    assetService.GetEntityDefinition(buildingAmountNearBuildingGoal.referenceBuildingType).GetComponent<Components.EntityInfoComponent>(out var componentReference);
                    var buildingName = localizationService.GetLocalization(componentReference.nameLocaHash);
                    return $"{GetCompareSymbol(buildingAmountNearBuildingGoal.comparisonType)} {buildingAmountNearBuildingGoal.Target} x {surroundingBuildings} near {buildingName}";
                }
                case BuildingsWithStreetConnectionGoal buildingsWithStreetConnectionGoal:
                    return $"buildings with streets: {GetCompareSymbol(buildingsWithStreetConnectionGoal.comparisonType)} {buildingsWithStreetConnectionGoal.Target}";
                case ControlledZonesWithResourceSlotsGoal controlledZonesWithResourceSlotsGoal:
                    return $"{GetCompareSymbol(controlledZonesWithResourceSlotsGoal.comparisonType)} {controlledZonesWithResourceSlotsGoal.Target} zones with '{localizationService.GetLocalization(assetService.GetResourceByRandomID(controlledZonesWithResourceSlotsGoal.resourceId).ui.nameLocaHash)}'";
                case EstablishedTradeRoutesAmountGoal establishedTradeRoutesAmountGoal:
                    return $"{GetCompareSymbol(establishedTradeRoutesAmountGoal.comparisonType)}{establishedTradeRoutesAmountGoal.Target} trade routes";
                case GlobalVariableGoal globalVariableGoal:
                    return $"global variable '{globalVariableGoal.targetVariable}' {GetCompareSymbol(globalVariableGoal.comparisonType)} {globalVariableGoal.Target}";
                case HappinessGoal happinessGoal:
                    return $"happiness {GetCompareSymbol(happinessGoal.comparisonType)} {happinessGoal.Target}";
                case HappinessTrendGoal happinessTrendGoal:
                    return $"happiness trend {GetCompareSymbol(happinessTrendGoal.comparisonType)} {happinessTrendGoal.Target}";
                case HealthGoal healthGoal:
                    return $"health {GetCompareSymbol(healthGoal.comparisonType)} {healthGoal.Target}";
                case HealthTrendGoal healthTrendGoal:
                    return $"health trend {GetCompareSymbol(healthTrendGoal.comparisonType)} {healthTrendGoal.Target}";
                case HiddenGoal hiddenGoal:
                    return GetGoalDebugString(hiddenGoal.goal, regionId);
                case HomelessGoal homelessGoal:
                    return $"homeless {GetCompareSymbol(homelessGoal.comparisonType)} {homelessGoal.Target}";
                case ImpossibleGoal impossibleGoal:
                    return $"Impossible";
                case IsDroughtActiveGoal isDroughtActiveGoal:
                    return $"Is drought active";
                case IsPlayerZoneGoal isPlayerZoneGoal:
                    // checkCurrentZone chooses between the region id passed in and the goal's
                    // fixed zone id.
                    return $"Is {(isPlayerZoneGoal.checkCurrentZone ? regionId : isPlayerZoneGoal.targetZoneId)} player zone?";
                case IsTutorialActiveGoal isTutorialActiveGoal:
                    return $"Is tutorial active";
                case NegateGoal negateGoal:
                    return $"Not {GetGoalDebugString(negateGoal.goal, regionId)} ";
                case OccupiedZonesGoal occupiedZonesGoal:
                    return $"Occupied zones {GetCompareSymbol(occupiedZonesGoal.comparisonType)} {occupiedZonesGoal.targetAmount}";
                case ProductionCellCountGoal productionCellCountGoal:
                {
                    var restrictions = "";
                    for (int i = 0, count = productionCellCountGoal.targetResources.Count; i < count; i++)
                    {
                        restrictions += localizationService.GetLocalization(assetService.GetResourceByRandomID(productionCellCountGoal.targetResources[i]).ui.nameLocaHash) + " ";
                    }

                    return $"{GetCompareSymbol(productionCellCountGoal.comparisonType)} {productionCellCountGoal.Target} production cells for resources {{{restrictions}}}";
                }
                case ProfessionAmountGoal professionAmountGoal:
                    return $"{GetCompareSymbol(professionAmountGoal.comparisonType)} {professionAmountGoal.Target} '{localizationService.GetLocalization(assetService.GetProfessionByRandomID(professionAmountGoal.profession).ui.namePluralLocaHash)}'";
                case RadiationGoal radiationGoal:
                    return $"radiation {GetCompareSymbol(radiationGoal.comparisonType)} {radiationGoal.Target}";
                case RadiationTrendGoal radiationTrendGoal:
                    return $"radiation trend {GetCompareSymbol(radiationTrendGoal.comparisonType)} {radiationTrendGoal.Target}";
                case RelativeResourceGoal relativeResourceGoal:
                    return $"produce {GetCompareSymbol(relativeResourceGoal.comparisonType)} {relativeResourceGoal.resource.Amount} of {localizationService.GetLocalization(assetService.GetResourceByRandomID(relativeResourceGoal.resource.ResourceID).ui.nameLocaHash)}";
                case ResourceGoal resourceGoal:
                    var resourceName = localizationService.GetLocalization(assetService.GetResourceByRandomID(resourceGoal.resource.ResourceID).ui.nameLocaHash);
                    return $"{GetCompareSymbol(resourceGoal.comparisonType)}{resourceGoal.resource.Amount} x {resourceName} ";
                case ResourcesInSlotInventoryGoal resourcesInSlotInventoryGoal:
                {
                    var description = "";
                    var slotResources = resourcesInSlotInventoryGoal.resources;
                    for (int i = 0, count = slotResources.Length; i < count; i++)
                    {
                        description += $"{localizationService.GetLocalization(assetService.GetResourceByRandomID(slotResources[i].ResourceID).ui.nameLocaHash)}:{slotResources[i].Amount} ";
                    }

                    return $"{GetCompareSymbol(resourcesInSlotInventoryGoal.comparisonType)} {description}";
                }
                case ResourcesPerMinuteGoal resourcesPerMinuteGoal:
                    return $"{GetCompareSymbol(resourcesPerMinuteGoal.comparisonType)} {resourcesPerMinuteGoal.Target} RPM of {localizationService.GetLocalization(assetService.GetResourceByRandomID(resourcesPerMinuteGoal.resource.ResourceID).ui.nameLocaHash)}";
                case RoadCellsAmountGoal roadCellsAmountGoal:
                    return $"{GetCompareSymbol(roadCellsAmountGoal.comparisonType)} {roadCellsAmountGoal.Target} road cells";
                case SettlementRadiationGoal settlementRadiationGoal:
                    return $"{GetCompareSymbol(settlementRadiationGoal.comparisonType)} {settlementRadiationGoal.Target} settlement radiation";
                case SettlerRadiationGoal settlerRadiationGoal:
                    return $"{GetCompareSymbol(settlerRadiationGoal.comparisonType)} {settlerRadiationGoal.Target} settler radiation";
                case TechnologyGoal technologyGoal:
                    return $"Technology {localizationService.GetLocalization(assetService.GetTechnology(technologyGoal.technology).ui.nameLocaHash)}: {(technologyGoal.isLocked ? "locked" : "unlocked")}";
                case TechPointAmountGoal techPointAmountGoal:
                    return $"{GetCompareSymbol(techPointAmountGoal.comparisonType)} {techPointAmountGoal.Target} technology points";
                case VariableGoal variableGoal:
                    return $"{variableGoal.targetVariable} {GetCompareSymbol(variableGoal.comparisonType)}{variableGoal.targetValue}";
                case YearGoal yearGoal:
                    return $"Game year {GetCompareSymbol(yearGoal.comparisonType)}{(yearGoal.checkAsFloat ? yearGoal.targetYear : (int)yearGoal.targetYear)}";
                case TechBranchLevelGoal techBranchLevelGoal:
                    return $"Zone {regionId} {GetCompareSymbol(techBranchLevelGoal.comparisonType)}{techBranchLevelGoal.targetLevel} in {Enum.GetName(typeof(Components.ZoneSpecializationComponent.Specialization), techBranchLevelGoal.techBranch)}";

            }

            return $"<unknown> ({goal.GetType().Name})";
        }

        /// <summary>
        /// Checks filter goals before an event exists, so null is passed as the event. T selects
        /// the region type, and ZoneEntityEvent is checked as a zone.
        /// </summary>
        private bool AreGoalsFulfilled<T>(List<Goal> goals, int sectorId = 0, int zoneId = 0) where T : GeneralEvent
        {
            //For sector event, check goals that apply to player sectors; for zone event, check goals that apply to player zones
            var generalEventType = typeof(T);
            if (generalEventType == typeof(ZoneEntityEvent) || generalEventType == typeof(ZoneEvent))
            {
                return AreZoneGoalsFulfilled(goals, null, sectorId, zoneId);
            }

            if (generalEventType == typeof(SectorEvent))
            {
                return AreSectorGoalsFulfilled(goals, null, sectorId);
            }

            return AreIntermediateAreaGoalsFulfilled(goals, null);
        }

        /// <summary>
        /// Stops at the first unmet goal; an empty goal list counts as fulfilled. The sector and
        /// zone variants below behave the same way.
        /// </summary>
        private bool AreIntermediateAreaGoalsFulfilled(List<Goal> goals, GeneralEvent generalEvent)
        {
            for (int i = 0, c = goals.Count; i < c; i++)
            {
                if (!graphLogicService.IsIntermediateGoalFulfilled(goals[i], generalEvent))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each goal is checked against the given sector alone.
        /// </summary>
        private bool AreSectorGoalsFulfilled(List<Goal> goals, GeneralEvent generalEvent, int sectorId)
        {
            for (int i = 0, c = goals.Count; i < c; i++)
            {
                if (!graphLogicService.IsSectorGoalFulfilled(goals[i], generalEvent, sectorId))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Zone goals receive both the sector and the zone id.
        /// </summary>
        private bool AreZoneGoalsFulfilled(List<Goal> goals, GeneralEvent generalEvent, int sectorId, int zoneId)
        {
            for (int i = 0, c = goals.Count; i < c; i++)
            {
                if (!graphLogicService.IsZoneGoalFulfilled(goals[i], generalEvent, sectorId, zoneId))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Evaluates an existing event's current goals for its own region; ZoneEvent also matches
        /// ZoneEntityEvent.
        /// </summary>
        private bool AreEventGoalsFulfilled(GeneralEvent generalEvent)
        {
            return generalEvent switch
            {
                ZoneEvent zoneEvent => AreZoneGoalsFulfilled(generalEvent.currentEvent.goals, generalEvent, zoneEvent.sectorId, zoneEvent.zoneId),
                SectorEvent sectorEvent => AreSectorGoalsFulfilled(generalEvent.currentEvent.goals, generalEvent, sectorEvent.sectorId),
                _ => AreIntermediateAreaGoalsFulfilled(generalEvent.currentEvent.goals, generalEvent)
            };
        }

        /// <summary>
        /// Counts fulfilled goals instead of stopping at the first failure, which ranks candidate
        /// sectors and zones. None returns 0, and any region other than zones, entities or sectors
        /// is checked as intermediate. Example: 3 goals with 2 met return 2.
        /// </summary>
        private int GetGoalsFulfilledCount(TriggerRegion triggerRegion, List<Goal> goals, GeneralEvent generalEvent, int sector = 0, int zone = 0)
        {
            if (triggerRegion == TriggerRegion.None)
                return 0;

            Func<Goal, bool> predicate = triggerRegion switch
            {
                TriggerRegion.Zones or TriggerRegion.ZoneEntities => (Goal goal) => graphLogicService.IsZoneGoalFulfilled(goal, generalEvent, sector, zone),
                TriggerRegion.Sectors => (Goal goal) => graphLogicService.IsSectorGoalFulfilled(goal, generalEvent, sector),
                _ => (Goal goal) => graphLogicService.IsIntermediateGoalFulfilled(goal, generalEvent)
            };

            int cnt = 0;
            for (int i = 0, c = goals.Count; i < c; i++)
            {
                if (predicate(goals[i]))
                {
                    cnt++;
                }
            }

            return cnt;
        }

        /// <summary>
        /// Switches on the runtime type so that the matching overload below runs. C# picks
        /// overloads by static type, so passing T directly would always reach the GeneralEvent
        /// overload. ZoneEntityEvent goes to the ZoneEvent overload.
        /// </summary>
        private void ExecuteConsequences<T>(T parentEvent, List<Consequence> consequences) where T : GeneralEvent
        {
            switch (parentEvent)
            {
                case ZoneEntityEvent zoneEntityEvent:
                    ExecuteConsequences(consequences, zoneEntityEvent);
                    break;
                case ZoneEvent zoneEvent:
                    ExecuteConsequences(consequences, zoneEvent);
                    break;
                case SectorEvent sectorEvent:
                    ExecuteConsequences(consequences, sectorEvent);
                    break;
                default:
                    ExecuteConsequences(consequences, parentEvent);
                    break;
            }
        }

        private void ExecuteConsequences(List<Consequence> consequences, GeneralEvent parentEvent)
        {
            for (int i = 0, c = consequences.Count; i < c; i++)
            {
                graphLogicService.ExecuteEventConsequence(consequences[i], parentEvent);
            }
        }

        private void ExecuteConsequences(List<Consequence> consequences, SectorEvent parentEvent)
        {
            for (int i = 0, c = consequences.Count; i < c; i++)
            {
                graphLogicService.ExecuteEventConsequence(consequences[i], parentEvent);
            }
        }

        private void ExecuteConsequences(List<Consequence> consequences, ZoneEvent parentEvent)
        {
            for (int i = 0, c = consequences.Count; i < c; i++)
            {
                graphLogicService.ExecuteEventConsequence(consequences[i], parentEvent);
            }
        }

        /// <summary>
        /// Subtracts deltaTime from every cooldown entry and removes entries that reach zero or
        /// less. Chain ids left without entries are removed only after the enumeration ends, since
        /// a Dictionary cannot be changed while it is enumerated. Example: entries 0.3 and 2.0 with
        /// deltaTime 0.5 leave one entry at 1.5.
        /// </summary>
        private void ReduceCooldown(float deltaTime)
        {
            var count = serviceData.activeEventChainCooldowns.Count;
            if (count == 0 || deltaTime == 0.0f)
            {
                return;
            }

            //remove keys of coolowns that end in this tick
            var obsoleteKeys = new int[count]; 
            // obsoleteKeys has one slot per chain id. An id is recorded at most once, because its
            // list reaches zero entries only once in this pass.
            int closeReferenceCounter = 0;

            foreach (var cooldowns in serviceData.activeEventChainCooldowns)
            {
                // Walking backwards lets RemoveAt run without skipping entries. The decremented
                // entry is written back into the list.
                for(int i = cooldowns.Value.Count - 1; i >= 0; i--)
                {
                    var cooldown = cooldowns.Value[i];
                    cooldown.cooldown -= deltaTime;
                    if (cooldown.cooldown <= 0.0f)
                    {
                        cooldowns.Value.RemoveAt(i);
                        if(cooldowns.Value.Count == 0)
                        {
                            obsoleteKeys[closeReferenceCounter++] = cooldowns.Key;
                        }
                    }
                    else
                    {
                        cooldowns.Value[i] = cooldown;
                    }
                }
            }

            // Keys are removed here, after the foreach, because changing the dictionary while
            // enumerating it throws.
            for(int i = 0; i < closeReferenceCounter; i++)
            {
                serviceData.activeEventChainCooldowns.Remove(obsoleteKeys[i]);
            }
        }

        /// <summary>
        /// Returns the observable queue itself, so the UI observes it directly.
        /// </summary>
        public ObservableData<List<GeneralEvent>> GetUIEventQueueObservable()
        {
            return uiEventQueue;
        }

        /// <summary>
        /// Returns the first queued event other than ignoreEvent that still needs the UI: any state
        /// before Running, or Outro. Running events are skipped. Returns false and null when no
        /// event qualifies.
        /// </summary>
        public bool GetNextEventToDisplayFromUIQueue(out GeneralEvent nextEvent, GeneralEvent ignoreEvent = null)
        {
            int count = uiEventQueue.Value.Count;
            nextEvent = null;

            for (var i = 0; i < count; i++)
            {
                var candidate = uiEventQueue.Value[i];
                if (candidate != ignoreEvent)
                {
                    if (candidate.eventState < EventState.Running || candidate.eventState == EventState.Outro)
                    {
                        nextEvent = candidate;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Quitting and exiting a session do no work in this class.
        /// </summary>
        public void OnQuit()
        {
        }

        public void OnExitSession()
        {
        }

        /// <summary>
        /// A goal with no stored state counts as unfulfilled.
        /// </summary>
        public bool IsGoalFulfilled<T>(T goal) where T : Goal
        {
            return serviceData.goalState.TryGetValue(goal, out var state) && state.fulfilled;
        }

        /// <summary>
        /// Updates the stored state, or creates one with only fulfilled set. Goals are keyed by
        /// object, so every event sharing the goal shares this state.
        /// </summary>
        public void SetGoalFulfilled<T>(T goal, bool isFulfilled) where T : Goal
        {
            if (serviceData.goalState.TryGetValue(goal, out var state))
            {
                state.fulfilled = isFulfilled;
            }
            else
            {
                state = new IEventService.EventServiceData.GoalState {fulfilled = isFulfilled};
                serviceData.goalState[goal] = state;
            }
        }

        /// <summary>
        /// A goal with no stored state counts as not initialized.
        /// </summary>
        public bool IsGoalInitialized( Goal goal)
        {
            return serviceData.goalState.TryGetValue(goal, out var state) && state.initialized;
        }

        /// <summary>
        /// Updates the stored state, or creates one with only initialized set.
        /// </summary>
        public void SetGoalInitialized(Goal goal, bool isInitialized = true)
        {
            if (serviceData.goalState.TryGetValue(goal, out var state))
            {
                state.initialized = isInitialized;
            }
            else
            {
                state = new IEventService.EventServiceData.GoalState {initialized = isInitialized};
                serviceData.goalState[goal] = state;
            }
        }
    }
}
