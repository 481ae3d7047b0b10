/*
 * A goal that no check can complete: every level returns false. It exists only to show its
 * configured text, and it hides the checkmark.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    public class ImpossibleGoalImpl : GoalImpl<Graph.EventGraph.Goals.ImpossibleGoal>
    {
        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            return false;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return false;
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            return false;
        }

        protected override string CreateUILabel()
        {
            // The text comes from the goal's own data, so each instance can show a different
            // message.
            return localizationService.GetLocalization(data.goalTextLocaHash);
        }

        /// <summary>
        /// No checkmark is shown, since the goal can never be ticked.
        /// </summary>
        public override bool ShowUICheckmark => false;
    }
}
