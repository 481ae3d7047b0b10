/*
 * Decides whether a POI interaction point can trigger, be seen and be interacted with during an
 * expedition. Requirement checks go through the graph logic service. Results for the main
 * requirement list are cached on the active expedition when every requirement checked is cachable.
 * GetVisibility stores the point in a field before the private checks read it, so those checks
 * rely on that call order.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph;
using Service.Expedition;
using Service.GraphLogic.POIGraph.Requirements;

namespace Service.GraphLogic.POIGraph.InteractionPoints
{
    public class InteractionPointImpl
    {
        [InjectService] private IGraphLogicService graphLogicService;

        private InteractionPoint data;

        public InteractionPointImpl()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        public bool RequirementsFulfilled(InteractionPoint data, ActiveExpedition activeExpedition)
        {
            // A cached answer, keyed by the interaction point, skips the whole list.
            if (activeExpedition.GetCachedRequirementFulfillment(data, out bool cachedResult))
            {
                return cachedResult;
            }

            bool requirementsFulfilled = true;
            bool cachableProcedures = true;
            // An empty list yields true, and that result is cached.
            for (int i = 0, count = data.requirements.Count; i < count; i++)
            {
                var requirement = data.requirements[i];

                // Only requirements reached before the first failure are checked for cachability,
                // so a failing list can be cached even if later entries are not cachable.
                if (cachableProcedures && !requirement.Cachable)
                {
                    cachableProcedures = false;
                }

                if (!graphLogicService.FulfilledPOIRequirement(requirement, activeExpedition))
                {
                    requirementsFulfilled = false;
                    break;
                }
            }
            if (cachableProcedures)
            {
                activeExpedition.CacheRequirementFulfillment(data, requirementsFulfilled);
            }

            return requirementsFulfilled;
        }

        public bool IsAllowedToTrigger(InteractionPoint data, Service.POI.ExpeditionMetaData expeditionMetaData)
        {
            // Points without the single-interaction flag may always trigger. Single-interaction
            // points may trigger only while their execution count is zero or less.
            return !data.singleInteraction || expeditionMetaData.GetInteractionPointExecutionCount(data) <= 0;
        }

        public void GetVisibility(InteractionPoint data, Expedition.ActiveExpedition activeExpedition, out bool visible, out bool interactable)
        {
            this.data = data;
            visible = IsVisible(activeExpedition);
            interactable = IsInteractable(activeExpedition);
        }

        private bool IsVisible(Expedition.ActiveExpedition activeExpedition)
        {
            for (int i = 0, count = data.visualRequirements.Count; i < count; i++)
            {
                if (!graphLogicService.FulfilledPOIRequirement(data.visualRequirements[i], activeExpedition))
                {
                    return false;
                }
            }

            // Visual requirements are checked first. If both flags are set, only the
            // allowed-to-trigger check runs, because the NotTriggerable flag is tested first.
            if (data.visibilityType.HasFlag(InteractionPoint.VisibilityType.VisibleIfNotTriggerable))
            {
                return IsAllowedToTrigger(data, activeExpedition.expeditionMetaData);
            }
            else if (data.visibilityType.HasFlag(InteractionPoint.VisibilityType.VisibleIfTriggerable))
            {
                return RequirementsFulfilled(data, activeExpedition);
            }

            return true;
        }

        private bool IsInteractable(Expedition.ActiveExpedition activeExpedition)
        {
            // Same precedence as in IsVisible: with both flags set, the execution-count check wins
            // over the requirement list.
            if (data.visibilityType.HasFlag(InteractionPoint.VisibilityType.InteractableIfNotTriggerable))
            {
                return IsAllowedToTrigger(data, activeExpedition.expeditionMetaData);
            }
            else if (data.visibilityType.HasFlag(InteractionPoint.VisibilityType.InteractableIfTriggerable))
            {
                return RequirementsFulfilled(data, activeExpedition);
            }
            return true;
        }
    }
}
