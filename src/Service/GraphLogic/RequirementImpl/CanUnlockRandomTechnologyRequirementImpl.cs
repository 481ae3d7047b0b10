/*
 * Asks the technology service whether a random technology of the given type can be unlocked. The
 * answer is inverted when the requirement's invert flag is set.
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
    public class CanUnlockRandomTechnologyRequirementImpl : RequirementImpl<CanUnlockRandomTechnologyRequirement>
    {
        [InjectService] private ITechnologyService technologyService;
        [InjectService] private IAssetService assetService;
        public CanUnlockRandomTechnologyRequirementImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override bool ExecuteFulfilledLogic(ActiveExpedition activeExpedition)
        {
            bool fulfilled = technologyService.CanUnlockRandomTechnology(data.technologyType);

            // With invert set, the requirement passes exactly when no random technology of that
            // type can be unlocked.
            return data.invert ? !fulfilled : fulfilled;
        }
    }
}
