/*
 * Runs one of two POI events, an if branch or an else branch, depending on whether every listed
 * requirement holds for the expedition. Start picks the branch, hands it to the graph logic
 * service and remembers the branch that was not taken. UpdateMetaData then passes that remembered
 * branch to the service for a metadata-only update and clears it. Forced execution skips the
 * requirement check and can only run the if branch.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using static Service.GraphLogic.GraphLogicServiceImpl;
using Service.Expedition;
using Service.UI;
using UserInterface;

namespace Service.GraphLogic.POIGraph.Events.FlowControl
{
    public class ConditionalEventImpl : FlowControlEventImpl<Graph.POIGraph.Events.FlowControl.ConditionalEvent>
    {
        [InjectService] IGraphLogicService graphLogicService;

        /// <summary>
        /// Set by ExecuteStartLogic and consumed once by UpdateMetaData, so UpdateMetaData must
        /// follow the start call on the same instance.
        /// </summary>
        private POIEvent notExecutedEvent;

        public ConditionalEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            if (data.ifEvent == null && data.elseEvent == null)
            {
                Logger.Error("If and else event in conditional event are null!");
                return;
            }
            // Forced runs take the if branch without testing requirements and leave
            // notExecutedEvent as it was.
            if (forceExecution)
            {
                if (data.ifEvent != null) graphLogicService.ExecutePOIGraphLogicStart(data.ifEvent, activeExpedition, explorerEntity, forceExecution: true);
                return;
            }

            PickEvent(activeExpedition, out POIEvent eventToExecute, out notExecutedEvent);
            // The chosen branch can be null, e.g. no else event when requirements fail. In that
            // case nothing runs, but notExecutedEvent still holds the if branch for the metadata
            // update.
            if (eventToExecute == null) return;
            graphLogicService.ExecutePOIGraphLogicStart(eventToExecute, activeExpedition, explorerEntity);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
            // The field is cleared before the call, so a repeated UpdateMetaData does nothing.
            if (notExecutedEvent == null) return;
            POIEvent eventToUpdate = notExecutedEvent;
            notExecutedEvent = null;
            graphLogicService.OnlyUpdateMetadata(eventToUpdate, activeExpedition, forceExecution);
        }

        protected override POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, POIEventFluffData fluffData)
        {
            return fluffData;
        }

        private void PickEvent(ActiveExpedition activeExpedition, out POIEvent eventToExecute, out POIEvent doNotExecute)
        {
            eventToExecute = data.ifEvent;
            doNotExecute = data.elseEvent;

            if (!AllRequirementsFulfilled(activeExpedition))
            {
                eventToExecute = data.elseEvent;
                doNotExecute = data.ifEvent;
            }
        }

        /// <summary>
        /// Stops at the first unmet requirement; an empty requirement list counts as fulfilled.
        /// </summary>
        private bool AllRequirementsFulfilled(ActiveExpedition activeExpedition)
        {
            for (int i = 0, count = data.requirements.Count; i < count; i++)
            {
                if (!graphLogicService.FulfilledPOIRequirement(data.requirements[i], activeExpedition)) return false;
            }
            return true;
        }
    }
}
