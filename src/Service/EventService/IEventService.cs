using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Graph.EventGraph;
using Graph.EventGraph.Consequences;
using Graph.EventGraph.Data;
using Graph.EventGraph.Goals;
using Service.Audio;
using Service.Building;
using Service.Data;
using Service.EventService.Events;
using Framework;
using Framework.Services;
using Generator;
using Newtonsoft.Json;
using Service.UI;
using Service.Zone;
using UnityEngine;
using Event = Graph.EventGraph.Event;

namespace Service.EventService
{
    [EZService]
    public interface IEventService : IService
    {
        void Tick(float deltaTime, float unscaledDeltaTime);

        #region Init
        void InitData();
        void OnPostSavegameLoaded();
        #endregion

        #region EventChain access
        List<EventChain> GetAllEventChains(TriggerTime triggerTime);
        List<EventChain> GetEventChains(EventFlag flags, TriggerTime triggerTime = TriggerTime.Game_Start);
        List<EventChain> GetEventChainsFiltered<TData>(EventFlag eventFlag, EventChainTypeFlagFilter<TData> filter, TriggerTime triggerTime = TriggerTime.Game_Start) where TData : EventFlagData;
        List<GeneralEvent> GetActiveEventsFiltered<TData>(int sector, int zone, EventFlag eventFlag, EventChainTypeFlagFilter<TData> filter) where TData : EventFlagData;
        #endregion

        #region Event chain triggers
        /// <summary>
        /// Each of these checks one chain's flag data against a single flag. They match the
        /// EventChainTypeFlagFilter shape once the flag is bound.
        /// </summary>
        public bool HelpEventChainFilter(HelpFlagData helpFlagData, HelpFlag helpFlag);
        public bool CatastropheEventChainFilter(CatastropheFlagData catastropheFlagData, CatastropheFlag catastropheFlag);
        public bool PositiveEventChainFilter(PositiveEventFlagData positiveEventFlagData, PositiveEventFlag positiveEventFlag);
        public bool AnyCatastropheEventChainFilter(CatastropheFlagData catastropheFlagData);
        public bool DemandEventChainFilter(DemandFlagData demandFlagData, DemandFlag demandFlag);
        public bool ProgressEventChainFilter(ProgressFlagData progressFlagData, ProgressFlag progressFlag);
        public bool AreEventChainFiltersFulfilled(EventChain eventChain, int sectorId, int zoneId);
        public void TriggerInitialEvents();
        bool TriggerIntermediateEventChain(int eventId);
        bool TriggerSectorEventChain(int eventId, int sectorId);
        bool TriggerZoneEventChain(int eventId, int zoneId);
        bool TriggerZoneEntityEventChain(int eventId, int zoneId, int entity);
        /// <summary>
        /// T picks the concrete event instance (general, sector, zone or zone-entity). Ids that do
        /// not apply to the chosen region default to 0.
        /// </summary>
        public void StartEventChain<T>(EventChain eventChain, int sectorId = 0, int zoneId = 0, int entity = 0) where T : GeneralEvent;
        public float GetCooldownLeft(EventChainContainer eventChainContainer, int sectorId, int zoneId);
        public float GetCooldownLeft(EventChain eventChain, int sectorId, int zoneId);
        #endregion

        #region Event Lifecycle

        /// <summary>
        /// A negative result means no stored duration, and callers then fall back to the event's
        /// base duration.
        /// </summary>
        public float GetEventDuration(EventChain eventChain, Event evnt);

        public bool SetEventDuration(EventChain eventChain, Event evnt, float duration);

        public void AcceptEvent(GeneralEvent generalEvent);

        public void DeclineEvent(GeneralEvent generalEvent);

        public void SetEventRunning(GeneralEvent generalEvent);

        public void EndEvent(GeneralEvent generalEvent);

        public void OnEventCanceled(GeneralEvent generalEvent);

        public void OnEventEnded(GeneralEvent generalEvent, bool success);

        public void OnEventChainEnded(EventChain eventChain, TriggerRegion triggerRegion, int triggerRegionId);

        #region Active Events Getters

        public ObservableList<GeneralEvent> GetActiveIntermediateEvents();

        /// <summary>
        /// Gives back an Observable list of active sector events. It can not be null
        /// </summary>
        /// <param name="sector"></param>
        /// <returns></returns>
        public ObservableList<SectorEvent> GetActiveSectorEvents(int sector);

        /// <summary>
        /// Gives back an Observable list of active zone events. It can not be null
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        public ObservableList<ZoneEvent> GetActiveZoneEvents(int zone);

        #endregion

        #endregion

        #region Variables
        /// <summary>
        /// Gives back all event chains with given trigger time
        /// </summary>
        /// <param name="triggerTime"></param>
        /// <returns></returns>
        public List<EventChain> GetIntermediateEventPool(TriggerTime triggerTime);

        /// <summary>
        /// Gives back all unpacked event chains
        /// </summary>
        /// <param name="triggerTime"></param>
        /// <returns></returns>
        public List<EventChain> GetSectorEventPool(TriggerTime triggerTime);

        /// <summary>
        /// Gives back all unpacked event chains
        /// </summary>
        /// <param name="triggerTime"></param>
        /// <returns></returns>
        public List<EventChain> GetZoneEventPool(TriggerTime triggerTime);

        /// <summary>
        /// Sets a new value for a given key
        /// </summary>
        public void SetGlobalVariable(string key, int targetValue);

        /// <summary>
        /// Gets the current value of a global key
        /// </summary>
        public int GetGlobalVariable(string key);

        /// <summary>
        /// Updates a global key in a desired way
        /// </summary>
        public void UpdateGlobalVariable(string targetVariable,
            GlobalVariableConsequence.Mode mode, int value);

        /// <summary>
        /// Gets all global variables stored
        /// </summary>
        public ObservableDictionary<string, int> GetAllGlobalVariables();

        /// <summary>
        /// Sets a new value for a given key
        /// </summary>
        public void SetIntermediateVariable(string key, int targetValue);

        /// <summary>
        /// Gets the current value of an intermediate key
        /// </summary>
        public int GetIntermediateVariable(string key);

        /// <summary>
        /// Sets a new value for a given key
        /// </summary>
        public void SetSectorVariable(int sectorId, string key, int targetValue);

        /// <summary>
        /// Gets the current value of a sector key
        /// </summary>
        public int GetSectorVariable(int sectorId, string key);

        /// <summary>
        /// Sets a new value for a given key
        /// </summary>
        public void SetZoneVariable(int zoneId, string key, int targetValue);

        /// <summary>
        /// Gets the current value of a zone key
        /// </summary>
        public int GetZoneVariable(int zoneId, string key);

        #endregion

        #region Finding and Comparing Consequences

        /// <summary>
        /// Checks every event down the event line for a specific consequence. It only searches downwards through the event chain and will ignore events on the same vertical level.
        /// </summary>
        public T GetConsequence<T>(Event eventToSearch) where T : Consequence;

        /// <summary>
        /// Checks for a specific consequence in the event list. The parent event is sent as out parameter if the consequence is found. 
        /// </summary>
        public T GetConsequence<T>(EventChain eventChain, out Event parentEvent) where T : Consequence;

        /// <summary>
        /// Checks for a specific consequence in the event list. The pathToConsequenceEvent is sent as out parameter if the consequence is found. The parent event is the last event in the list.
        /// </summary>
        public T FindConsequenceBreadthFirstSearch<T>(EventChain eventChain, out List<Event> pathToConsequenceEvent) where T : Consequence;

        #endregion

        #region Goals

        #region AmountGoal<int>

        public int GetGoalCurrentValue(AmountGoal<int> goal);

        public float GetGoalCurrentValue(AmountGoal<float> goal);

        public int[] GetGoalCurrentValue(AmountGoal<int[]> goal);
        
        public AmountType GetGoalCurrentValue<AmountType>(AmountGoal<AmountType> goal);

        public void SetGoalCurrentValue(AmountGoal<int> goal, int value);

        public void SetGoalCurrentValue(AmountGoal<float> goal, float value);

        public void SetGoalCurrentValue(AmountGoal<int[]> goal, int[] value);

        public void SetGoalCurrentValue<AmountType>(AmountGoal<AmountType> goal, AmountType value);

        public void TryRemoveGoalCurrentValue(Goal goal);
        
        #endregion

        #region Set and get general Goal states
        public bool IsGoalFulfilled<T>(T data) where T : Goal;

        public void SetGoalFulfilled<T>(T data, bool isFulfilled) where T : Goal;

        public bool IsGoalInitialized(Goal goal);
        
        public void SetGoalInitialized(Goal goal, bool isInitialized = true);
        
        #endregion
        #endregion

        #region Activator Access

        /// <summary>
        /// Gives a new event chain for a game object with a zone activator
        /// </summary>
        /// <param name="eventChainId">The event chain data</param>
        /// <param name="readdAfterComplete">Marks whether the event chain should be readded to the zone activator after completion</param>
        /// <returns> Returns an old event chain, if the zone was already explored, or a new event chain, if the zone was never explored. If the zone is already explored, but the event for it was never generated, a new event chain is generated as event instance. </returns>
        public EventChain GetNewZoneEventChainInstance(int eventChainId, bool readdAfterComplete = false);

        public void OnZoneDiscovered(int zoneId);

        public void OnZoneOccupied(int zoneId);

        public void OnRuineDiscovered(bool isBridge);

        #endregion

        #region Utility

        /// <summary>
        /// Tries to trigger an event chain for a given area
        /// </summary>
        /// <param name="eventChain">The event chain, that has to be triggered</param>
        /// <param name="sector">The sector in which is triggered</param>
        /// <param name="zone">The zone in which is triggered</param>
        /// <returns>Whether the event chain was triggered or not</returns>
        public bool TryTriggerEventChain(EventChain eventChain, int sector, int zone);

        public void TriggerEventChain(int eventChain, TriggerRegion triggerRegion);

        #endregion

        #region Event UI Queue

        public ObservableData<List<GeneralEvent>> GetUIEventQueueObservable();

        public bool GetNextEventToDisplayFromUIQueue(out GeneralEvent nextEvent, GeneralEvent ignoreEvent = null);

        #endregion

        #region Serializable data
        
        [EZServiceData]
        public class EventServiceData
        {

            /// <summary>
            /// One list per zone, indexed by zone id. Each list may hold several running events.
            /// </summary>
            public ObservableList<ZoneEvent>[] activeZoneEvents; // the event currently running on the zone
            public ObservableList<SectorEvent>[] activeSectorEvents; // the event currently running on the sector
            public ObservableList<GeneralEvent> activeIntermediateEvents; // the events running on the map
            
            /// <summary>
            /// One cooldown per chain and region, stored as a packed byte plus the remaining time.
            /// This keeps the saved cooldown lists small.
            /// </summary>
            public struct CooldownForRegion
            {
                public byte regionBits;

                public float cooldown;

                public CooldownForRegion(TriggerRegion eventTriggerRegion, int zoneOrSectorId, float cooldown)
                {
                    // Global with id 0 is the fallback for any trigger region the switch does not
                    // name.
                    CooldownRegion cooldownRegion = CooldownRegion.Global;
                    int id = 0;
                    
                    switch (eventTriggerRegion)
                    {
                        // Intermediate area cooldowns keep id 0, so one cooldown covers the whole
                        // area.
                        case TriggerRegion.IntermediateAreas:
                            cooldownRegion = CooldownRegion.IntermediateArea;
                            break;
                        case TriggerRegion.Sectors:
                            cooldownRegion = CooldownRegion.Sector;
                            id = zoneOrSectorId;
                            break;
                        case TriggerRegion.Zones:
                        // Zone and zone-entity triggers share the zone cooldown slot, so an entity
                        // event and a zone event of the same chain in the same zone share one
                        // cooldown.
                        case TriggerRegion.ZoneEntities:
                            cooldownRegion = CooldownRegion.Zone;
                            id = zoneOrSectorId;
                            break;
                    }
                    
                    // Packs the region into the top three bits and the id into the low five bits
                    // of one byte. Only ids 0 to 31 survive the mask, so a larger sector or zone
                    // id wraps onto a smaller one. For example, Zone (1) with id 6 gives (1 << 5)
                    // | 6 = 38.
                    regionBits = (byte)((((int)cooldownRegion & 0b111) << 5) | (id & 0b11111));
                    this.cooldown = cooldown;
                }

                /// <summary>
                /// The order is part of the packed byte format in save data. Reordering or
                /// inserting members changes how saved cooldowns are read.
                /// </summary>
                public enum CooldownRegion
                {
                    Global, Zone, Sector, IntermediateArea
                }

                /// <summary>
                /// Reads back the low five bits. It matches the stored id only when that id was
                /// below 32.
                /// </summary>
                public int ID => regionBits & 0b11111;

                /// <summary>
                /// Reads back the top three bits. The cast relies on every enum value fitting in
                /// three bits.
                /// </summary>
                public CooldownRegion Region => (CooldownRegion)(regionBits >> 5);
            }

            /// <summary>
            /// Keyed by trigger time. A chain id listed here has hit its maximum number of
            /// occurrences and is not triggered again.
            /// </summary>
            public Dictionary<TriggerTime, List<int>> unavailableEventChains; // list of event chain ids, events chains, that reached their max occurances during the gameplay
            public Dictionary<int, List<CooldownForRegion>> activeEventChainCooldowns; // Dictionary of <EventChainID, Cooldowns>
            /// <summary>
            /// Outer key is the event chain, inner key is the event index within the chain. Stored
            /// durations override an event's base duration.
            /// </summary>
            public Dictionary<int, Dictionary<int, float>> eventDuration; // the duration of the event in the event index
            
            /// <summary>
            /// Arrays are indexed by zone or sector id. Each entry holds that region's own variable
            /// set.
            /// </summary>
            public Dictionary<string, int>[] zoneVariables;
            public Dictionary<string, int>[] sectorVariables;
            public Dictionary<string, int> intermediateVariables;
            public ObservableDictionary<string, int> globalVariables;
            
            #region Region for storing temporary cache
            
            
            #region Goal related temporary storage
            
            /// <summary>
            /// Current goal amounts are kept only while the game runs and are rebuilt after
            /// loading. The goal object itself is the key, so values are per goal instance.
            /// </summary>
            [NonSerialized]
            public Dictionary<AmountGoal<int>, int> currentValuesAmountGoalInt = new Dictionary<AmountGoal<int>, int>();

            [NonSerialized]
            public Dictionary<AmountGoal<float>, float> currentValuesAmountGoalFloat = new Dictionary<AmountGoal<float>, float>();

            [NonSerialized]
            public Dictionary<AmountGoal<int[]>, int[]> currentValuesAmountGoalIntArray = new Dictionary<AmountGoal<int[]>, int[]>();
            
            public class GoalState
            {
                public bool initialized;
                public bool fulfilled; // Whether the target amount of the goal is reached
            }
            
            /// <summary>
            /// Goal state is kept only at runtime. A goal with no entry here has not been
            /// initialized or fulfilled in this session.
            /// </summary>
            [NonSerialized]
            public Dictionary<Goal, GoalState> goalState = new Dictionary<Goal, GoalState>();
            
            #endregion
            
            /// <summary>
            /// The goal caches are not serialized, so their field initializers may not run when the
            /// object is restored. They are recreated here so goal lookups after loading never meet
            /// a null dictionary.
            /// </summary>
            [OnDeserializing]
            public void OnDeserializing()
            {
                currentValuesAmountGoalInt = new Dictionary<AmountGoal<int>, int>();
                currentValuesAmountGoalFloat = new Dictionary<AmountGoal<float>, float>();
                currentValuesAmountGoalIntArray = new Dictionary<AmountGoal<int[]>, int[]>();
                goalState = new Dictionary<Goal, GoalState>();

                // Saves without global variables would leave this null. It is checked here and
                // again after deserialization, because the serializer can overwrite the field with
                // null between the two callbacks.
                if (globalVariables == null)
                {
                    globalVariables = new ObservableDictionary<string, int>();
                }
            }

            [OnDeserialized]
            public void OnDeserialized()
            {
                if (globalVariables == null)
                {
                    globalVariables = new ObservableDictionary<string, int>();
                }
            }
            
            #endregion
        }

        #endregion
        
        #region Event Chain Type Filter

        /// <summary>
        /// Returns true when the flag data of a chain matches what the caller is looking for. It is
        /// used to narrow the chain queries by event type.
        /// </summary>
        public delegate bool EventChainTypeFlagFilter<T>(T eventFlagData) where T : EventFlagData;

        #endregion

    }
}
