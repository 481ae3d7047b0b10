/*
 * Tests through the technology service whether a technology is unlocked. It returns the opposite
 * when the requirement's invert flag is set.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Requirements;
using Service.Asset;
using Service.Expedition;
using Service.GameDirector;
using Service.GraphLogic.POIGraph.Requirements;
using Service.Technology;

namespace Service.GraphLogic.RequirementImpl
{
    public class HasTechnologyRequirementImpl : RequirementImpl<HasTechnologyRequirement>
    {
        [InjectService] private ITechnologyService technologyService;
        public HasTechnologyRequirementImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override bool ExecuteFulfilledLogic(ActiveExpedition activeExpedition)
        {
            // Both branches make the same single service call; the result is the unlocked state
            // XOR invert.
            if (data.invert)
            {
                return !technologyService.IsTechnologyUnlocked(data.technologyID);
            }
            else
            {
                return technologyService.IsTechnologyUnlocked(data.technologyID);
            }
        }
    }
}
