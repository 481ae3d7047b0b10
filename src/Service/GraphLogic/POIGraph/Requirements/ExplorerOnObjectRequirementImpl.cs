/*
 * Checks whether any explorer of the expedition stands on the recast graph of a target object. It
 * returns that result, or its inverse, according to the hasToBeOn flag.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Requirements;
using Service.Expedition;
using Service.ExpeditionPathfinding;

namespace Service.GraphLogic.POIGraph.Requirements
{
    public class ExplorerOnObjectRequirementImpl : RequirementImpl<ExplorerOnObjectRequirement>
    {
        [InjectService] private IExpeditionPathfindingService expeditionPathfindingService;
        public ExplorerOnObjectRequirementImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override bool ExecuteFulfilledLogic(ActiveExpedition activeExpedition)
        {
            // An object with no registered graph counts as having nobody on it. The result is true
            // when hasToBeOn is false and false otherwise.
            if (!activeExpedition.recastGraphIndexPerInteractable.TryGetValue(data.targetObject, out int graphIndex))
            {
                return !data.hasToBeOn;
            }

            for (int i = 0, count = activeExpedition.explorerEntities.Count; i < count; i++)
            {
                int explorerEntity = activeExpedition.explorerEntities[i];
                if (expeditionPathfindingService.IsEntityOnGraph(explorerEntity, graphIndex))
                {
                    return data.hasToBeOn;
                }
            }
            return !data.hasToBeOn;
        }
    }
}
