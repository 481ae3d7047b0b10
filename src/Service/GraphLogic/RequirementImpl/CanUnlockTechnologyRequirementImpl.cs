/*
 * Decides whether a specific technology is still available to unlock. The invert flag flips the
 * answer.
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
    public class CanUnlockTechnologyRequirementImpl : RequirementImpl<CanUnlockTechnologyRequirement>
    {
        [InjectService] private ITechnologyService technologyService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IGameDirectorService gameDirectorService;
        public CanUnlockTechnologyRequirementImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override bool ExecuteFulfilledLogic(ActiveExpedition activeExpedition)
        {
            // An already unlocked technology counts as not unlockable, so this returns false
            // unless inverted.
            if (technologyService.IsTechnologyUnlocked(data.technologyID))
            {
                return data.invert;
            }
            // During an active tutorial, a technology marked as start-unlocked is treated like an
            // unlocked one.
            if (assetService.GetTechnology(data.technologyID).startUnlocked && gameDirectorService.IsTutorialActive())
            {
                return data.invert;
            }
            return !data.invert;
        }
    }
}
