/*
 * Runs one event picked at random from a list in the event data. When onlyPickFulfilled is set,
 * candidates with any unfulfilled requirement are dropped first. The picked event is then started
 * through the graph logic service with the same explorer and forceExecution flag. Nothing runs
 * when no candidate remains.
 */
using UnityEngine;
using Framework;
using Framework.Services;
using Graph.POIGraph.Events;
using Graph.POIGraph.Requirements;
using Service.Expedition;
using Service.GraphLogic;
using Service.GraphLogic.POIGraph;
using System.Collections.Generic;

namespace Service.GraphLogic.POIGraph.Events
{
    public class RandomEventImpl : POIEventImpl<Graph.POIGraph.Events.RandomEvent>
    {
        [InjectService]
        private IGraphLogicService graphLogicService;

        public RandomEventImpl()
        {
            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // Clone list to not edit data from the scriptable objects
            var eventsToPickFrom = new List<POIEvent>(data.eventsToPickFrom);

            // Without onlyPickFulfilled, candidates are picked regardless of their requirements.
            if (data.onlyPickFulfilled)
            {
                for (int i = 0, count = eventsToPickFrom.Count; i < count; ++i)
                {
                    var eventToPick = eventsToPickFrom[i];
                    for (int j = 0, reqCount = eventToPick.requirements.Count; j < reqCount; ++j)
                    {
                        if (!graphLogicService.FulfilledPOIRequirement(eventToPick.requirements[j], activeExpedition))
                        {
                            // After RemoveAt, the next candidate slides into index i, so i and
                            // count step back to test it on the following pass. Example: with [E0,
                            // E1, E2] and E1 failing, E1 is removed at i=1, i becomes 0, and the
                            // loop then checks E2 at index 1.
                            eventsToPickFrom.RemoveAt(i);
                            --i;
                            --count;

                            break;
                        }
                    }
                }
            }

            if (eventsToPickFrom.Count == 0) return;

            // Random.Range with int bounds excludes the upper bound, so each remaining candidate
            // is equally likely.
            var randomEvent = eventsToPickFrom[Random.Range(0, eventsToPickFrom.Count)];
            // skipForceExecution stays false for this handler, so it also runs under forced
            // execution and passes the flag on to the picked event, which may skip itself.
            graphLogicService.ExecutePOIGraphLogicStart(randomEvent, activeExpedition, explorerEntity, null, forceExecution);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
        }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity,
            GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}
