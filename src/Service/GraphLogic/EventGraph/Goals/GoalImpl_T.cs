/*
 * Typed base for goal implementations: each public entry point casts the goal to T, keeps it and
 * the event in fields, then calls the matching typed hook, which reads this.data. An instance
 * therefore works on the last goal passed in, and a goal of the wrong type makes the cast throw.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Framework;
    using Graph.EventGraph.Goals;
    using Service.EventService.Events;

    public abstract class GoalImpl<T> : GoalImpl where T : Goal
    {
        protected T data;
        protected GeneralEvent generalEvent;

        protected abstract bool ExecuteFulfillmentLogic(int zoneId);

        protected abstract bool ExecuteSectorFulfillmentLogic(int sectorId);

        protected abstract bool ExecuteFulfillmentLogic();

        public override bool Fulfilled(Goal data, GeneralEvent generalEvent, int zoneId)
        {
            this.data = (T)data;
            this.generalEvent = generalEvent;
            return this.ExecuteFulfillmentLogic(zoneId);
        }

        public override bool FulfilledInSector(Goal data, GeneralEvent generalEvent, int sectorId)
        {
            this.data = (T)data;
            this.generalEvent = generalEvent;
            return this.ExecuteSectorFulfillmentLogic(sectorId);
        }

        public override bool Fulfilled(Goal data, GeneralEvent generalEvent)
        {
            this.data = (T)data;
            this.generalEvent = generalEvent;
            return this.ExecuteFulfillmentLogic();
        }

        public override string CreateUILabel(Goal data)
        {
            // Only data is refreshed here; generalEvent keeps whatever the last fulfillment call
            // stored.
            this.data = (T)data;
            return this.CreateUILabel();
        }

        protected abstract string CreateUILabel();
    }

    public abstract partial class AmountGoalImpl<G, AmountType> : GoalImpl<G> where G : AmountGoal<AmountType>
    {
        /// <summary>
        /// Amount goals add a per-zone comparison that also reports the measured amount through the
        /// out parameter.
        /// </summary>
        protected abstract bool CompareWithAmountOnZone(int zoneId, out AmountType currentAmount);
    }
}
