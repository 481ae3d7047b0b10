/*
 * Tests whether the tutorial is running; data.checkNotActive can flip the test. The zone and
 * sector checks ignore their arguments and give the same result as the parameterless check.
 */
using Framework;
using Framework.Services;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class IsTutorialActiveGoalImpl : GoalImpl<Graph.EventGraph.Goals.IsTutorialActiveGoal>
    {
        [InjectService] private GameDirector.IGameDirectorService gameDirectorService;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // Inequality acts as an optional negation: active with checkNotActive false gives
            // true, and active with checkNotActive true gives false.
            return gameDirectorService.IsTutorialActive() != data.checkNotActive;
        }

        protected override string CreateUILabel()
        {
            return string.Empty;
        }
    }
}
