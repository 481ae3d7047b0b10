using Framework;
using Framework.Services;

namespace Service.GraphLogic.EventGraph.Goals
{
    /// <summary>
    /// Wraps another goal so it is evaluated without any label of its own.
    /// </summary>
    public class HiddenGoalImpl : GoalImpl<Graph.EventGraph.Goals.HiddenGoal>
    {
        [InjectService] private IGraphLogicService graphLogicService;

        public override void InitializeCachedDataForSession()
        {
        }

        /// <summary>
        /// The zone id is passed where the sector call takes its id.
        /// </summary>
        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            return graphLogicService.IsSectorGoalFulfilled(data.goal, generalEvent, zoneId);
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return graphLogicService.IsSectorGoalFulfilled(data.goal, generalEvent, sectorId);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // Delegates the whole-map case to the wrapped goal's intermediate check.
            return graphLogicService.IsIntermediateGoalFulfilled(data.goal, generalEvent);
        }

        /// <summary>
        /// An empty label keeps the wrapped goal out of the goal list text.
        /// </summary>
        protected override string CreateUILabel()
        {
            return string.Empty;
        }
    }
}
