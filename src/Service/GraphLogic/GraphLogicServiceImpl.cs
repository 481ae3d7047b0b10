/*
 * Dispatches game graph data objects to logic handlers by their exact runtime type: POI events,
 * POI requirements, interaction points, event-graph goals and consequences. InitializeAsync fills
 * one lookup dictionary per category, and every later call goes through those dictionaries, so it
 * must run before anything else. POI events run as a chain. Start checks requirements and runs the
 * handler's Start, then End runs the handler's End and starts the event's nextEvent with the same
 * fluff object. Goal checks compare the fulfilled flag kept by the event service with a fresh
 * result, store the new flag, and fire completion callbacks on a change. Goal handlers keep
 * per-session cached data, which is refreshed when a save is loaded or InitData is called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework;
using Framework.Services;
using Graph.EventGraph.Consequences;
using Graph.EventGraph.Goals;
using Graph.POIGraph;
using Graph.POIGraph.Events;
using Graph.POIGraph.Events.FlowControl;
using Graph.POIGraph.Requirements;
using Service.Asset;
using Service.EventService;
using Service.EventService.Events;
using Service.Expedition;
using Service.GraphLogic.EventGraph.Consequences;
using Service.GraphLogic.EventGraph.Goals;
using Service.GraphLogic.POIGraph.Events;
using Service.GraphLogic.POIGraph.Events.FlowControl;
using Service.GraphLogic.POIGraph.InteractionPoints;
using Service.GraphLogic.POIGraph.Requirements;
using Service.GraphLogic.RequirementImpl;
using Service.POI;
using UnityEngine;
using ExplorerOnObjectRequirement = Graph.POIGraph.Requirements.ExplorerOnObjectRequirement;

namespace Service.GraphLogic
{
    /// <summary>
    /// Each handler instance here is shared by every graph node of its type, so any state a handler
    /// holds is shared across all nodes and all expeditions.
    /// </summary>
    public class GraphLogicServiceImpl : IGraphLogicService
    {
        [InjectService]
        private IAssetService assetService;

        /// <summary>
        /// Used only to record an event's requirements as acquired resources of the expedition
        /// after that event's handler has started.
        /// </summary>
        [InjectService]
        private IExpeditionService expeditionService;

        /// <summary>
        /// Holds each goal's stored fulfilled and initialized flags, which the goal checks read and
        /// write.
        /// </summary>
        [InjectService]
        private IEventService eventService;

        /// <summary>
        /// Keys are exact runtime types looked up with GetType, so a subclass without its own entry
        /// is not found and falls to the error path.
        /// </summary>
        private Dictionary<Type, POIEventImpl>             poiEventLogicMapping;
        /// <summary>
        /// Fully qualified because the imported Service.GraphLogic.RequirementImpl namespace would
        /// otherwise clash with this class name.
        /// </summary>
        private Dictionary<Type, POIGraph.Requirements.RequirementImpl> poiRequirementLogicMapping;
        /// <summary>
        /// Has a single entry for the base InteractionPoint type, so derived interaction point
        /// types would not resolve.
        /// </summary>
        private Dictionary<Type, InteractionPointImpl>     poiInteractionPointLogicMapping;
        /// <summary>
        /// Besides lookups, this map is iterated to refresh every goal handler's cached session
        /// data.
        /// </summary>
        private Dictionary<Type, GoalImpl>                 eventGoalMapping;
        /// <summary>
        /// Shared by all three ExecuteEventConsequence overloads and by
        /// CancelInitialEventConsequences.
        /// </summary>
        private Dictionary<Type, ConsequenceImpl>          eventConsequenceMapping;

        /// <summary>
        /// Builds all five maps; until this completes the fields are null and every dispatch method
        /// would throw.
        /// </summary>
        public async Task InitializeAsync()
        {
            // ConditionalEvent comes from the FlowControl namespace; flow-control events skip the
            // requirement gate in ExecutePOIGraphLogicStart. A new event type needs an entry here,
            // or Start and End only log an error for it.
            poiEventLogicMapping = new Dictionary<Type, POIEventImpl>
            {
                { typeof(Graph.POIGraph.Events.AddObjectEvent),              new AddObjectEventImpl() },
                { typeof(Graph.POIGraph.Events.RemoveObjectEvent),           new RemoveObjectEventImpl() },
                { typeof(Graph.POIGraph.Events.MoveObjectEvent),             new MoveObjectEventImpl() },
                { typeof(Graph.POIGraph.Events.ResourceRewardEvent),         new ResourceRewardEventImpl() },
                { typeof(Graph.POIGraph.Events.ResourceCostEvent),           new ResourceCostEventImpl() },
                { typeof(Graph.POIGraph.Events.SetLocalVariableEvent),       new SetLocalVariableEventImpl() },
                { typeof(Graph.POIGraph.Events.MoveExplorerEvent),           new MoveExplorerEventImpl() },
                { typeof(Graph.POIGraph.Events.EnableNodeLinkEvent),         new EnableNodeLinkEventImpl() },
                { typeof(Graph.POIGraph.Events.DisableNodeLinkEvent),        new DisableNodeLinkEventImpl() },
                { typeof(Graph.POIGraph.Events.MoveObjectActiveEvent),       new MoveObjectActiveEventImpl() },
                { typeof(Graph.POIGraph.Events.PlaySoundEvent),              new PlaySoundEventImpl() },
                { typeof(Graph.POIGraph.Events.StopSoundEvent),              new StopSoundEventImpl() },
                { typeof(Graph.POIGraph.Events.ChangeDialogTextEvent),       new ChangeDialogTextEventImpl() },
                { typeof(Graph.POIGraph.Events.RandomEvent),                 new RandomEventImpl() },
                { typeof(Graph.POIGraph.Events.AddTradingPostEvent),         new AddTradingPostEventImpl() },
                { typeof(Graph.POIGraph.Events.SetItemStateEvent),           new SetItemStateEventImpl() },
                { typeof(Graph.POIGraph.Events.PlayAnimationEvent),          new PlayAnimationEventImpl() },
                { typeof(ConditionalEvent),                                  new ConditionalEventImpl() },
                { typeof(Graph.POIGraph.Events.AddResourceProductionEvent),  new AddResourceProductionEventImpl() },
                { typeof(Graph.POIGraph.Events.ConnectTerrainEvent),         new ConnectTerrainEventImpl() },
                { typeof(Graph.POIGraph.Events.MoveCameraEvent),             new MoveCameraEventImpl() },
                { typeof(Graph.POIGraph.Events.AdvanceProgressEvent),        new AdvanceProgressEventImpl() },
                { typeof(Graph.POIGraph.Events.TriggerEventChainEvent),      new TriggerEventChainEventImpl() },
                { typeof(Graph.POIGraph.Events.SetGlobalVariableEvent),      new SetGlobalVariableEventImpl() },
                { typeof(Graph.POIGraph.Events.TechnologyRewardEvent),       new TechnologyRewardEventImpl() },
                { typeof(Graph.POIGraph.Events.TechnologyPointRewardEvent),  new TechnologyPointRewardEventImpl() },
                { typeof(Graph.POIGraph.Events.RandomTechnologyRewardEvent), new RandomTechnologyRewardEventImpl() },
                { typeof(Graph.POIGraph.Events.AchievementRewardEvent),      new AchievementRewardEventImpl() },
                { typeof(Graph.POIGraph.Events.SetEffectSceneEvent),         new SetEffectSceneEventImpl() },
                { typeof(Graph.POIGraph.Events.ShowFloatingUIEvent),         new ShowFloatingUIEventImpl() },
                { typeof(Graph.POIGraph.Events.ShowDialogEvent),             new ShowDialogEventImpl() },
                { typeof(Graph.POIGraph.Events.SpawnVehicleEvent),             new SpawnVehicleEventImpl() },
                { typeof(Graph.POIGraph.Events.SetCameraPositionEvent),             new SetCameraPositionEventImpl() },
                { typeof(Graph.POIGraph.Events.StopActiveMovementEvent),             new StopActiveMovementEventImpl() },
                { typeof(Graph.POIGraph.Events.RemoveFogOfWarEvent),             new RemoveFogOfWarEventImpl() },
            };

            // An unregistered requirement type makes FulfilledPOIRequirement return false, which
            // blocks any unforced event that lists it.
            poiRequirementLogicMapping = new Dictionary<Type, POIGraph.Requirements.RequirementImpl>
            {
                { typeof(Graph.POIGraph.Requirements.LocalVariableRequirement),                  new LocalVariableRequirementImpl() },
                { typeof(Graph.POIGraph.Requirements.ResourceRequirement),                   new ResourceRequirementImpl() },
                { typeof(Graph.POIGraph.Requirements.ExplorerOnObjectRequirement),           new ExplorerOnObjectRequirementImpl() },
                { typeof(Graph.POIGraph.Requirements.AndRequirement),                        new AndRequirementImpl() },
                { typeof(Graph.POIGraph.Requirements.OrRequirement),                         new OrRequirementImpl() },
                { typeof(Graph.POIGraph.Requirements.HasTechnologyRequirement),              new HasTechnologyRequirementImpl() },
                { typeof(Graph.POIGraph.Requirements.CanUnlockRandomTechnologyRequirement),  new CanUnlockRandomTechnologyRequirementImpl() },
                { typeof(Graph.POIGraph.Requirements.CanUnlockTechnologyRequirement),  new CanUnlockTechnologyRequirementImpl() },
                { typeof(Graph.POIGraph.Requirements.GlobalVariableRequirement), new GlobalVariableRequirementImpl() },
            };

            poiInteractionPointLogicMapping = new Dictionary<Type, InteractionPointImpl>
            {
                { typeof(InteractionPoint),                                      new InteractionPointImpl() },
            };
            
            // Every handler listed here receives InitializeCachedDataForSession on save load and
            // on InitData.
            eventGoalMapping = new Dictionary<Type, GoalImpl>
            {
                { typeof(Graph.EventGraph.Goals.ResourceGoal),                   new ResourceGoalImpl() },
                { typeof(Graph.EventGraph.Goals.RelativeResourceGoal),           new RelativeResourceGoalImpl() },
                { typeof(Graph.EventGraph.Goals.BuildingAmountGoal),             new BuildingAmountGoalImpl() },
                { typeof(Graph.EventGraph.Goals.VariableGoal),                   new VariableGoalImpl() },
                { typeof(Graph.EventGraph.Goals.GlobalVariableGoal),             new GlobalVariableGoalImpl() },
                { typeof(Graph.EventGraph.Goals.OccupiedZonesGoal),              new OccupiedZonesGoalImpl() },
                { typeof(Graph.EventGraph.Goals.ImpossibleGoal),                 new ImpossibleGoalImpl() },
                { typeof(Graph.EventGraph.Goals.YearGoal),                       new YearGoalImpl() },
                { typeof(Graph.EventGraph.Goals.IsPlayerZoneGoal),               new IsPlayerZoneGoalImpl() },
                { typeof(Graph.EventGraph.Goals.NegateGoal),                     new NegateGoalImpl() },
                { typeof(Graph.EventGraph.Goals.TechBranchLevelGoal),            new TechBranchLevelGoalImpl() },
                { typeof(Graph.EventGraph.Goals.TechnologyGoal),            new TechnologyGoalImpl() },
                { typeof(Graph.EventGraph.Goals.TechPointAmountGoal),            new TechPointAmountGoalImpl() },
                { typeof(Graph.EventGraph.Goals.IsTutorialActiveGoal),           new IsTutorialActiveGoalImpl() },
                { typeof(Graph.EventGraph.Goals.IsDroughtActiveGoal),            new IsDroughtActiveGoalImpl() },
                { typeof(Graph.EventGraph.Goals.BuildingsWithStreetConnectionGoal),            new BuildingsWithStreetConnectionGoalImpl() },
                { typeof(Graph.EventGraph.Goals.ProductionCellCountGoal),        new ProductionCellCountGoalImpl() },
                { typeof(Graph.EventGraph.Goals.HappinessGoal),                  new HappinessGoalImpl() },
                { typeof(Graph.EventGraph.Goals.HappinessTrendGoal),             new HappinessTrendGoalImpl() },
                { typeof(Graph.EventGraph.Goals.SettlementRadiationGoal),        new SettlementRadiationGoalImpl() },
                { typeof(Graph.EventGraph.Goals.SettlerRadiationGoal),           new SettlerRadiationGoalImpl() },
                { typeof(Graph.EventGraph.Goals.HealthGoal),                     new HealthGoalImpl() },
                { typeof(Graph.EventGraph.Goals.HealthTrendGoal),                new HealthTrendGoalImpl() },
                { typeof(Graph.EventGraph.Goals.ResourcesPerMinuteGoal),         new ResourcesPerMinuteGoalImpl() },
                { typeof(Graph.EventGraph.Goals.HomelessGoal),                   new HomelessGoalImpl() },
                { typeof(Graph.EventGraph.Goals.RadiationGoal),                  new RadiationGoalImpl() },
                { typeof(Graph.EventGraph.Goals.RadiationTrendGoal),             new RadiationTrendGoalImpl() },
                { typeof(Graph.EventGraph.Goals.ControlledZonesWithResourceSlotsGoal),     new ControlledZonesWithResourceSlotsGoalImpl() },
                { typeof(Graph.EventGraph.Goals.RoadCellsAmountGoal),            new RoadCellsAmountGoalImpl() },
                { typeof(Graph.EventGraph.Goals.ProfessionAmountGoal),           new ProfessionAmountGoalImpl() },
                { typeof(Graph.EventGraph.Goals.ResourcesInSlotInventoryGoal),   new ResourcesInSlotInventoryGoalImpl() },
                { typeof(Graph.EventGraph.Goals.EstablishedTradeRoutesAmountGoal),   new EstablishedTradeRoutesAmountGoalImpl() },
                { typeof(Graph.EventGraph.Goals.HiddenGoal),   new HiddenGoalImpl() },
                { typeof(Graph.EventGraph.Goals.BuildingAmountNearBuildingGoal),   new BuildingAmountNearBuildingGoalImpl() },
                { typeof(Graph.EventGraph.Goals.ResourcesProducedGoal),   new ResourcesProducedGoalImpl() },
                { typeof(Graph.EventGraph.Goals.RadiationProtectionLevelGoal),   new RadiationProtectionLevelGoalImpl() },
                { typeof(Graph.EventGraph.Goals.GetSpecificZoneGoal),   new GetSpecificZoneGoalImpl() },
            };

            // Consequence types left out here are logged on execute but skipped silently on
            // cancel.
            eventConsequenceMapping = new Dictionary<Type, ConsequenceImpl>
            {
                { typeof(Graph.EventGraph.Consequences.ResourceConsequence),               new ResourceConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.VariableConsequence),               new VariableConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.GlobalVariableConsequence),               new GlobalVariableConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.DroughtConsequence),                new DroughtConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.RainConsequence),                   new RainConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.SandedConsequence),                 new SandedConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.SandstormConsequence),              new SandstormConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.TriggerEventChainConsequence),      new TriggerEventChainConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.UISoundConsequence),                new UISoundConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.HappinessConsequence),             new HappinessConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.SicknessConsequence),               new SicknessConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.RadiationConsequence),              new RadiationConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.GlobalRadiationFactorConsequence),  new GlobalRadiationFactorConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.AbsoluteHealthConsequence),         new AbsoluteHealthConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.TechnologyConsequence),             new TechnologyConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.UnlockAchievementConsequence),             new UnlockAchievementConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.OpenUIViewConsequence),             new OpenUIViewConsequenceImpl() },
                { typeof(Graph.EventGraph.Consequences.TutorialInfoConsequence),             new TutorialInfoConsequenceImpl() },
            };
            // Yields once so the method returns to its caller before it finishes. The maps are
            // already built at that point.
            await Task.Yield();
        }

        /// <summary>
        /// The handler maps outlive sessions, and goal caches are refreshed in OnSaveGameLoaded, so
        /// the session and quit hooks have nothing to do.
        /// </summary>
        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {

        }

        public void OnQuit()
        {
        }

        /// <summary>
        /// Refreshes goal handler caches for the loaded save before yielding once.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            InitializeGoalImplMapping();
            await Task.Yield();
        }

        /// <summary>
        /// Calls the refresh on every registered goal handler. It needs eventGoalMapping from
        /// InitializeAsync, because iterating a null dictionary throws.
        /// </summary>
        private void InitializeGoalImplMapping()
        {
            foreach (var goalImplPair in eventGoalMapping)
            {
                goalImplPair.Value.InitializeCachedDataForSession();
            }
        }



        /// <summary>
        /// Runs one POI event and, through End, the rest of its nextEvent chain. The returned
        /// object is the fluffData passed in, which defaults to null. Each chain link adds Start
        /// and End frames to the stack. Example: A.nextEvent is B and B's requirement fails. Then A
        /// starts, A ends, and B's Start returns early, so B's End and anything after B never run.
        /// </summary>
        public POIEventFluffData ExecutePOIGraphLogicStart<T>(T data, ActiveExpedition activeExpedition, int explorerEntity, POIEventFluffData fluffData = null, bool forceExecution = false) where T : POIEvent
        {
            // The requirement gate applies only to unforced, non-flow-control events. A failed
            // check stops the chain here without calling End.
            if (!forceExecution && data is not FlowControlEvent && !POIEventRequirementsFulfilled(data, activeExpedition))
            {
                return fluffData;
            }

            var type = data.GetType();
            if (poiEventLogicMapping.TryGetValue(type, out var impl))
            {
                impl.Start(data, activeExpedition, explorerEntity, forceExecution);
                // Requirements count as acquired only when a handler exists. Forced events are
                // recorded too.
                expeditionService.AddRequirementsToAcquiredResources(data.requirements, activeExpedition.expeditionMetaData);
            }
            else
            {
                // An unknown type still continues to End, which logs a second time and follows
                // nextEvent.
                Debug.LogError($"{type} not implemented!");
            }

            // Start always runs End right away. End is public too, so callers can also invoke it
            // on its own.
            return ExecutePOIGraphLogicEnd(data, activeExpedition, explorerEntity, fluffData, forceExecution);
        }

        /// <summary>
        /// Does not check requirements for data itself; only the next event's Start checks its own.
        /// </summary>
        public POIEventFluffData ExecutePOIGraphLogicEnd<T>(T data, ActiveExpedition activeExpedition, int explorerEntity, POIEventFluffData fluffData = null, bool forceExecution = false) where T : POIEvent
        {
            var type = data.GetType();
            if (poiEventLogicMapping.TryGetValue(type, out var impl))
            {
                impl.End(data, activeExpedition, explorerEntity, fluffData, forceExecution);
            }
            else
            {
                Debug.LogError($"{type} not implemented!");
            }
            if (data.nextEvent != null)
            {
                // The return value is ignored because the same fluffData reference travels down
                // the whole chain, so any change made to it is already visible to the caller.
                ExecutePOIGraphLogicStart(data.nextEvent, activeExpedition, explorerEntity, fluffData, forceExecution);
            }
            return fluffData;
        }

        /// <summary>
        /// Returns false at the first failing requirement and skips the rest. An empty list counts
        /// as fulfilled.
        /// </summary>
        private bool POIEventRequirementsFulfilled(POIEvent poiEvent, ActiveExpedition activeExpedition)
        {
            for (var i = 0; i < poiEvent.requirements.Count; i++)
            {
                if (!FulfilledPOIRequirement(poiEvent.requirements[i], activeExpedition))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A missing handler is treated as not fulfilled rather than as passing, so an unknown
        /// requirement never lets an event through.
        /// </summary>
        public bool FulfilledPOIRequirement<T>(T data, ActiveExpedition activeExpedition) where T : Requirement
        {
            var type = data.GetType();
            if (poiRequirementLogicMapping.TryGetValue(type, out var impl))
            {
                return impl.Fulfilled(data, activeExpedition);
            }
            Debug.LogError($"{type} not implemented!");
            return false;
        }
        
        /// <summary>
        /// Returns false when no handler matches the point's type. A null point throws inside
        /// GetInteractionPointImpl.
        /// </summary>
        public bool POIInteractionPointFulfilledAllRequirements(InteractionPoint interactionPoint, ActiveExpedition activeExpedition)
        {
            var impl = GetInteractionPointImpl(interactionPoint);
            if (impl == null)
            {
                return false;
            }

            return impl.RequirementsFulfilled(interactionPoint, activeExpedition);
        }
        
        /// <summary>
        /// Same lookup and failure rule as above, but it receives only the expedition metadata
        /// instead of the active expedition.
        /// </summary>
        public bool POIInteractionPointAllowedToTrigger(InteractionPoint interactionPoint, ExpeditionMetaData expeditionMetaData)
        {
            var impl = GetInteractionPointImpl(interactionPoint);
            if (impl == null)
            {
                return false;
            }

            return impl.IsAllowedToTrigger(interactionPoint, expeditionMetaData);
        }
        
        /// <summary>
        /// Both outputs start as true. A null point or an unmatched type leaves them visible and
        /// interactable; only a matched handler can change them.
        /// </summary>
        public void GetPOIInteractionPointVisibility(InteractionPoint interactionPoint, ActiveExpedition activeExpedition, out bool visible, out bool interactable)
        {
            visible = true;
            interactable = true;
            if (interactionPoint == null)
            {
                return;
            }

            var impl = GetInteractionPointImpl(interactionPoint);
            if (impl == null)
            {
                return;
            }

            impl.GetVisibility(interactionPoint, activeExpedition, out visible, out interactable);
        }

        /// <summary>
        /// Calls only the handler's metadata update. It does no requirement check, no End, no
        /// nextEvent follow-up and no acquired-resource recording.
        /// </summary>
        public void OnlyUpdateMetadata<T>(T data, ActiveExpedition activeExpedition, bool forceExecution) where T : POIEvent
        {
            var type = data.GetType();
            if (poiEventLogicMapping.TryGetValue(type, out var impl))
            {
                impl.StartMetadataUpdate(data, activeExpedition, forceExecution);
            }
            else
            {
                Debug.LogError($"{type} not implemented!");
            }
        }

        /// <summary>
        /// A null result is what the callers above turn into false or into the default visibility.
        /// </summary>
        private InteractionPointImpl GetInteractionPointImpl(InteractionPoint interactionPoint)
        {
            var type = interactionPoint.GetType();
            if (poiInteractionPointLogicMapping.TryGetValue(type, out var impl))
            {
                return impl;
            }

            Framework.Logger.Error("InteractionPoint is somehow not implemented!");
            return null;
        }

        /// <summary>
        /// The overload is picked at compile time from the parent event's static type. General and
        /// zone parents call Execute, and sector parents call ExecuteInSector.
        /// </summary>
        public void ExecuteEventConsequence<T>(T data, GeneralEvent parentEvent) where T : Consequence
        {
            var type = data.GetType();
            if (eventConsequenceMapping.TryGetValue(type, out var impl))
            {
                impl.Execute(data, parentEvent);
            }
            else
            {
                Debug.LogError($"{type} not implemented!");
            }
        }
        
        /// <summary>
        /// Sector parents route to the handler's sector-specific entry point.
        /// </summary>
        public void ExecuteEventConsequence<T>(T data, SectorEvent parentEvent) where T : Consequence
        {
            var type = data.GetType();
            if (eventConsequenceMapping.TryGetValue(type, out var impl))
            {
                impl.ExecuteInSector(data, parentEvent);
            }
            else
            {
                Debug.LogError($"{type} not implemented!");
            }
        }

        /// <summary>
        /// Zone parents use the handler's Execute overload that takes a ZoneEvent.
        /// </summary>
        public void ExecuteEventConsequence<T>(T data, ZoneEvent parentEvent) where T : Consequence
        {
            var type = data.GetType();
            if (eventConsequenceMapping.TryGetValue(type, out var impl))
            {
                impl.Execute(data, parentEvent);
            }
            else
            {
                Debug.LogError($"{type} not implemented!");
            }
        }

        /// <summary>
        /// Reads the previous flag, computes the new one, stores it, then runs the transition
        /// callbacks, so the stored flag is already updated when those callbacks run. An
        /// unregistered goal type returns false and leaves the stored state untouched.
        /// </summary>
        public bool IsIntermediateGoalFulfilled<T>(T data, GeneralEvent generalEvent) where T : Goal
        {
            var type = data.GetType();
            if (eventGoalMapping.TryGetValue(type, out var impl))
            {
                var wasFulfilled = eventService.IsGoalFulfilled(data);
                var isFulfilled = impl.Fulfilled(data, generalEvent);
                eventService.SetGoalFulfilled(data, isFulfilled);

                GoalChangeCheck(data, impl, wasFulfilled, isFulfilled, generalEvent, eventService);

                return isFulfilled;
            }

            Debug.LogError($"{type} not implemented!");
            return false;
        }

        /// <summary>
        /// Same flow as the intermediate check, but the result comes from FulfilledInSector with
        /// the sector id.
        /// </summary>
        public bool IsSectorGoalFulfilled<T>(T data, GeneralEvent generalEvent, int sectorId) where T : Goal
        {
            var type = data.GetType();
            if (eventGoalMapping.TryGetValue(type, out var impl))
            {
                var wasFulfilled = eventService.IsGoalFulfilled(data);
                var isFulfilled = impl.FulfilledInSector(data, generalEvent, sectorId);
                eventService.SetGoalFulfilled(data, isFulfilled);

                GoalChangeCheck(data, impl, wasFulfilled, isFulfilled, generalEvent, eventService);

                return isFulfilled;
            }

            Debug.LogError($"{type} not implemented!");
            return false;
        }

        /// <summary>
        /// Same flow as well. The handler receives the zone id and the general event.
        /// </summary>
        public bool IsZoneGoalFulfilled<T>(T data, GeneralEvent generalEvent, int sectorId, int zoneId) where T : Goal
        {
            var type = data.GetType();
            if (eventGoalMapping.TryGetValue(type, out var impl))
            {
                var wasFulfilled = eventService.IsGoalFulfilled(data);
                var isFulfilled = impl.Fulfilled(data, generalEvent, zoneId);
                eventService.SetGoalFulfilled(data, isFulfilled);

                GoalChangeCheck(data, impl, wasFulfilled, isFulfilled, generalEvent, eventService);

                return isFulfilled;
            }

            Debug.LogError($"{type} not implemented!");
            return false;
        }

        /// <summary>
        /// Fires callbacks only on state changes, plus once when a goal is first seen. The &amp;
        /// operators behave like &amp;&amp; here because both operands are plain locals.
        /// </summary>
        private static void GoalChangeCheck<T>(T data, GoalImpl goalImpl, bool wasFulfilled, bool isFulFilled,
            GeneralEvent generalEvent, IEventService eventService) where T : Goal
        {
            // With no event, neither callbacks nor the initialized flag change, though the caller
            // has already stored the fulfilled flag.
            if (generalEvent == null)
            {
                return;
            }

            // The first check of a goal always calls OnGoalUncompleted once. Example: a new goal
            // with wasFulfilled false and isFulfilled true gets Uncompleted and then Completed in
            // the same call, while a new goal that stays false gets only that first Uncompleted.
            if (!eventService.IsGoalInitialized(data))
            {
                goalImpl.OnGoalUncompleted(data, generalEvent);
                eventService.SetGoalInitialized(data, true);
            }
            
            if (!wasFulfilled & isFulFilled)
            {
                goalImpl.OnGoalCompleted(data, generalEvent);
            }
            else if (!isFulFilled & wasFulfilled)
            {
                goalImpl.OnGoalUncompleted(data, generalEvent);
            }
        }

        /// <summary>
        /// Cancels each initial consequence of the event's current step. It needs currentEvent and
        /// its list to be non-null, and unregistered types are skipped without logging.
        /// </summary>
        public void CancelInitialEventConsequences(GeneralEvent generalEvent)
        {
            var consequences = generalEvent.currentEvent.initialConsequences;
            for (var i = 0; i < consequences.Count; i++)
            {
                var type = consequences[i].GetType();
                if (eventConsequenceMapping.TryGetValue(type, out var impl))
                {
                    impl.Cancel(consequences[i], generalEvent);
                }
            }
        }

        /// <summary>
        /// Returns null for an unregistered goal type and does not log.
        /// </summary>
        public GoalImpl GetGoalImpl(Goal goal)
        {
            eventGoalMapping.TryGetValue(goal.GetType(), out var impl);
            return impl;
        }

        /// <summary>
        /// Performs the same goal-cache refresh as a save load, synchronously. InitializeAsync must
        /// have completed first.
        /// </summary>
        public void InitData()
        {
            InitializeGoalImplMapping();
        }

        /// <summary>
        /// Collects the animation and bark to show for an event chain; the highest priority offered
        /// wins. Example: (2, 10, 5) sets animation 10 and bark 5. A later (1, 20) is ignored, and
        /// (3, 30) sets animation 30 and bark 0 from the default.
        /// </summary>
        public class POIEventFluffData
        {
            /// <summary>
            /// Starts at -1 so the first offer with priority 0 or higher wins. Ties keep the
            /// earlier data because the comparison is strict.
            /// </summary>
            private int currentPriority = -1;
            private int animationID;
            private int barkID;

            private bool preventAnimation;

            public int AnimationID => animationID;
            public int BarkID => barkID;

            public bool PreventAnimation => preventAnimation;

            public void TryOverrideData(int priority, int animationID, int barkID = 0)
            {
                if (currentPriority < priority)
                {
                    currentPriority = priority;
                    this.animationID = animationID;
                    this.barkID = barkID;
                }
            }
            
            /// <summary>
            /// Nothing in this class clears the flag, so it stays set for the life of the instance.
            /// </summary>
            public void PreventAnimationFromTriggering()
            {
                preventAnimation = true;
            }
        }
    }
}
