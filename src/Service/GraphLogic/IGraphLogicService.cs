/*
 * Declares the dispatcher that runs graph node data against game state. POI events get separate
 * start and end execution with an active expedition and an explorer entity, and POI requirements
 * and interaction points are checked against an expedition. Event-graph consequences and goals are
 * evaluated against general, sector or zone events. Each generic method is constrained to one node
 * base class, so the type argument picks the node kind, and InitData sets up the service's data.
 */
using Framework.Services;
using Generator;
using Graph.POIGraph.Events;
using Service.EventService.Events;
using Graph.POIGraph.Requirements;
using Service.POI;

namespace Service.GraphLogic
{
    [EZService]
    public interface IGraphLogicService : IService
    {
        /// <summary>
        /// Returns fluff data, and an earlier result can be passed back in through fluffData;
        /// forceExecution is opt-in and defaults to false.
        /// </summary>
        GraphLogicServiceImpl.POIEventFluffData ExecutePOIGraphLogicStart<T>(T data, Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData = null, bool forceExecution = false) where T : POIEvent;
        GraphLogicServiceImpl.POIEventFluffData ExecutePOIGraphLogicEnd<T>(T data, Expedition.ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData = null, bool forceExecution = false) where T : POIEvent;

        bool FulfilledPOIRequirement<T>(T data, Expedition.ActiveExpedition activeExpedition) where T : Requirement;

        /// <summary>
        /// Checks requirements against an active expedition, while the next method checks whether
        /// triggering is allowed against ExpeditionMetaData instead.
        /// </summary>
        bool POIInteractionPointFulfilledAllRequirements(Graph.POIGraph.InteractionPoint data, Expedition.ActiveExpedition activeExpedition);
        
        bool POIInteractionPointAllowedToTrigger(Graph.POIGraph.InteractionPoint interactionPoint,
            ExpeditionMetaData expeditionMetaData);

        /// <summary>
        /// Reports two independent flags, visible and interactable, through out parameters instead
        /// of a return value.
        /// </summary>
        void GetPOIInteractionPointVisibility(Graph.POIGraph.InteractionPoint interactionPoint,
            Expedition.ActiveExpedition activeExpedition, out bool visible, out bool interactable);
        
        /// <summary>
        /// Unlike the Execute pair, forceExecution has no default here, and no fluff data flows in
        /// or out.
        /// </summary>
        void OnlyUpdateMetadata<T>(T data, Expedition.ActiveExpedition activeExpedition, bool forceExecution) where T : POIEvent;

        /// <summary>
        /// The three overloads differ only in parent event type, so the static type of the argument
        /// selects which one is called.
        /// </summary>
        void ExecuteEventConsequence<T>(T data, GeneralEvent parentEvent) where T : Graph.EventGraph.Consequences.Consequence;
        void ExecuteEventConsequence<T>(T data, SectorEvent parentEvent) where T : Graph.EventGraph.Consequences.Consequence;
        void ExecuteEventConsequence<T>(T data, ZoneEvent parentEvent) where T : Graph.EventGraph.Consequences.Consequence;
        
        bool IsIntermediateGoalFulfilled<T>(T data, GeneralEvent generalEvent) where T : Graph.EventGraph.Goals.Goal;
        /// <summary>
        /// Goal checks widen in scope: the intermediate check takes only the event, the sector
        /// check adds sectorId, and the zone check adds both sectorId and zoneId.
        /// </summary>
        bool IsSectorGoalFulfilled<T>(T data, GeneralEvent generalEvent, int sectorId) where T : Graph.EventGraph.Goals.Goal;
        bool IsZoneGoalFulfilled<T>(T data, GeneralEvent generalEvent, int sectorId, int zoneId) where T : Graph.EventGraph.Goals.Goal;
        
        void CancelInitialEventConsequences(GeneralEvent generalEvent);
        
        /// utility methods for other systems to use (literally elegant hacks)
        EventGraph.Goals.GoalImpl GetGoalImpl(Graph.EventGraph.Goals.Goal goal);

        void InitData();
    }
}
