/*
 * Checks an AND requirement by evaluating each child requirement through the graph logic service
 * in list order.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Requirements;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Requirements
{
    public class AndRequirementImpl : RequirementImpl<AndRequirement>
    {
        [InjectService] private IGraphLogicService graphLogicService;
        public AndRequirementImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override bool ExecuteFulfilledLogic(ActiveExpedition activeExpedition)
        {
            bool isFulfilled = true;
            // Stops at the first failed child, so later children are not evaluated; an empty list
            // gives true.
            for (int i = 0, count = data.andRequirements.Count; i < count; i++)
            {
                if (!graphLogicService.FulfilledPOIRequirement(data.andRequirements[i], activeExpedition))
                {
                    isFulfilled = false;
                    break;
                }
            }
            return isFulfilled;
        }
    }
}
