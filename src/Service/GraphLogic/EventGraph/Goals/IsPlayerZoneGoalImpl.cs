/*
 * Passes when a zone belongs to the player, checked against the current list of player zones. Only
 * the zone-level check can test the zone being evaluated. Sector and parameterless checks ignore
 * their argument and always test data.targetZoneId.
 */
using Framework;
using Framework.Services;
using System;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class IsPlayerZoneGoalImpl : GoalImpl<Graph.EventGraph.Goals.IsPlayerZoneGoal>
    {
        #region External Services

        [InjectService] protected Zone.IZoneService zoneService;

        #endregion

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // With checkCurrentZone set, evaluating zone 5 tests zone 5; otherwise it tests
            // targetZoneId whatever zone is passed in.
            return zoneService.GetAllPlayerZones().Value.Contains(data.checkCurrentZone ? zoneId : data.targetZoneId);
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            // sectorId is not used; the outcome is the same in every sector.
            return zoneService.GetAllPlayerZones().Value.Contains(data.targetZoneId);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            return zoneService.GetAllPlayerZones().Value.Contains(data.targetZoneId);
        }

        protected override string CreateUILabel()
        {
            return localizationService.GetLocalization(1390413500);
        }
    }
}
