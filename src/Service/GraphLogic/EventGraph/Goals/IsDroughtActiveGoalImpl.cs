/*
 * Passes while a drought is active. A zone check reads the zone's state, a sector check asks the
 * sector service, and the parameterless check always passes. The label is empty.
 */
using Framework;
using Framework.Services;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class IsDroughtActiveGoalImpl : GoalImpl<Graph.EventGraph.Goals.IsDroughtActiveGoal>
    {
        [InjectService] private ZoneState.IZoneStateService zoneStateService;
        [InjectService] private Sector.ISectorService sectorService; 

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // Reads the drought state directly from the zone's current state data; nothing is
            // cached between calls.
            return zoneStateService.GetZoneStateData(zoneId).InDrought();
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorID)
        {
            return sectorService.IsDroughtActive(sectorID);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // This level cannot test for drought, so it never blocks the goal.
            return true;
        }

        protected override string CreateUILabel()
        {
            return string.Empty;
        }
    }
}
