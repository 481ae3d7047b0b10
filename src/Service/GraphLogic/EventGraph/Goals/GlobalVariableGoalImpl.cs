/*
 * Compares a global event variable with the goal's target value, the same way for zone, sector and
 * global checks, and stores the value read as the goal's current value.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Framework;
    using Framework.Services;
    using Graph.Comparer;
    using Graph.EventGraph.Goals;
    using Service.EventService;
    using Service.EventService.Events;
    using Service.Zone;

    public class GlobalVariableGoalImpl : GoalImpl<GlobalVariableGoal>
    {
        [InjectService]
        protected IEventService eventService;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // The zone id is ignored.
            return this.ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return this.ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            var currentValue = this.eventService.GetGlobalVariable(this.data.targetVariable);

            this.eventService.SetGoalCurrentValue(this.data, currentValue);

            return this.data.Compare(currentValue, this.data.targetValue);
        }

        protected override string CreateUILabel()
        {
            // The label is fixed text from goalTextLocaHash and does not include the current
            // value.
            return this.localizationService.GetLocalization(this.data.goalTextLocaHash);
        }

        /// <summary>
        /// No checkmark is shown beside this goal's label.
        /// </summary>
        public override bool ShowUICheckmark => false;
    }
}
