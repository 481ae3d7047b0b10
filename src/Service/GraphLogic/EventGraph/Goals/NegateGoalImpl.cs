/*
 * Inverts the wrapped goal in data.goal at each level by asking the graph logic service for its
 * result and negating it. The label is empty, so only the inverted condition matters.
 */
using Framework;
using Framework.Services;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class NegateGoalImpl : GoalImpl<Graph.EventGraph.Goals.NegateGoal>
    {
        [InjectService] private IGraphLogicService graphLogicService;
        [InjectService] private Zone.IZoneService zoneService;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // The zone-level query needs the sector as well, so it is looked up from the zone's
            // metadata before the call.
            int sectorId = zoneService.GetZoneMetaData(zoneId).SectorId;
            return !graphLogicService.IsZoneGoalFulfilled(data.goal, generalEvent, sectorId, zoneId);
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return !graphLogicService.IsSectorGoalFulfilled(data.goal, generalEvent, sectorId);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // The intermediate result is negated as well, so a wrapped goal that passes at this
            // level makes this goal fail.
            return !graphLogicService.IsIntermediateGoalFulfilled(data.goal, generalEvent);
        }

        protected override string CreateUILabel()
        {
            return string.Empty;
        }
    }
}
