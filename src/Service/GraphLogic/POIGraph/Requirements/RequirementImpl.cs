/*
 * Base for requirement checks. The non-generic Fulfilled entry point is implemented by the typed
 * subclass, which casts the requirement and runs its own logic.
 */
using Graph.POIGraph.Requirements;
using Service.Expedition;

namespace Service.GraphLogic.POIGraph.Requirements
{
    public abstract class RequirementImpl<T> : RequirementImpl where T : Graph.POIGraph.Requirements.Requirement
    {
        protected T data;

        protected abstract bool ExecuteFulfilledLogic(Expedition.ActiveExpedition activeExpedition);

        public override bool Fulfilled(Graph.POIGraph.Requirements.Requirement data, ActiveExpedition activeExpedition)
        {
            // The previous data is restored afterwards, so a nested call on the same instance does
            // not leave the outer check reading the wrong requirement.
            T oldData = this.data;
            this.data = (T)data;
            bool wasFulfilled = ExecuteFulfilledLogic(activeExpedition);
            this.data = oldData;

            return wasFulfilled;
        }
    }

    public abstract class RequirementImpl
    {
        public abstract bool Fulfilled(Graph.POIGraph.Requirements.Requirement data, ActiveExpedition activeExpedition);
    }
}
