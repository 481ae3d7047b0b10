/*
 * Forwards each check level to the wrapped goal in data.goal, using the same event, and returns
 * that goal's result unchanged. The label is empty, so the wrapped condition counts toward
 * progress but shows no text.
 */
using Framework;
using Framework.Services;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class HiddenGoalImpl : GoalImpl<Graph.EventGraph.Goals.HiddenGoal>
    {
        [InjectService] private IGraphLogicService graphLogicService;
        [InjectService] private Zone.IZoneService zoneService;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // The zone-level query needs both ids, so the sector is looked up from the zone's
            // metadata first.
            int sectorId = zoneService.GetZoneMetaData(zoneId).SectorId;
            return graphLogicService.IsZoneGoalFulfilled(data.goal, generalEvent, sectorId, zoneId);
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return graphLogicService.IsSectorGoalFulfilled(data.goal, generalEvent, sectorId);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            return graphLogicService.IsIntermediateGoalFulfilled(data.goal, generalEvent);
        }

        protected override string CreateUILabel()
        {
            return string.Empty;
        }
    }
}
