/*
 * Checks an OR requirement by evaluating child requirements through the graph logic service in
 * list order.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Requirements;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Requirements
{
    public class OrRequirementImpl : RequirementImpl<OrRequirement>
    {
        [InjectService] private IGraphLogicService graphLogicService;
        public OrRequirementImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override bool ExecuteFulfilledLogic(ActiveExpedition activeExpedition)
        {
            // Returns true at the first fulfilled child, skipping the rest; an empty list gives
            // false.
            for (int i = 0, count = data.orRequirements.Count; i < count; i++)
            {
                if (graphLogicService.FulfilledPOIRequirement(data.orRequirements[i], activeExpedition))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
