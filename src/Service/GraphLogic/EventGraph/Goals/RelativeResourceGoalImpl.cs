/*
 * Sets a resource goal relative to the amount held when the event is accepted: the target is that
 * base amount plus data.resource.Amount. On acceptance the base amount is saved as a variable in
 * the event chain, under the current event's index. Each later zone or sector check reads the base
 * back and rebuilds the target before comparing. Example: a base of 40 with an Amount of 10 gives
 * a target of 50, so a zone holding 45 is compared as Compare(45, 50).
 */
using UnityEngine;
using Framework;
using Framework.Services;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class RelativeResourceGoalImpl : AmountGoalImpl<Graph.EventGraph.Goals.RelativeResourceGoal, int>
    {
        /// <summary>
        /// The key under which the base amount is stored in the event chain for the current event
        /// index.
        /// </summary>
        private const string VARIABLE_NAME_BASE_VALUE = "base value";
        
        #region External services

        [InjectService] private ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Asset.IAssetService assetService;
        [InjectService] private Sector.ISectorService sectorService;
        [InjectService] private EventService.IEventService eventService;

        #endregion

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // The zone path reads the amount directly and skips CompareWithAmountOnZone.
            int currentAmount = GetZoneResourceAmount(zoneId);
            return GetTargetValueAndCompare(currentAmount);
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            // The sector amount is the sum over the sector's occupied player zones.
            int currentAmount = GetSectorResourceAmount(sectorId);
            return GetTargetValueAndCompare(currentAmount);
        }

        private bool GetTargetValueAndCompare(int currentAmount)
        {
            // Without an event there is no chain to read the base from, so the goal fails.
            if (generalEvent == null)
                return false;

            object baseValue = generalEvent.parentChain.GetValue(generalEvent.currentEventChainIndex, VARIABLE_NAME_BASE_VALUE);
            // If no base amount has been stored for this event index, for example before
            // acceptance, the goal fails.
            if (baseValue == null)
                return false;

            // The target is rebuilt on every check from the stored base, so it stays fixed while
            // the current amount changes.
            data.SetTarget((int)baseValue + data.resource.Amount);
            bool fulfilled = data.Compare(currentAmount, data.Target);

            // The current value is stored only once a base exists; early failures leave the
            // previous value in place.
            eventService.SetGoalCurrentValue(data, currentAmount);

            return fulfilled;
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            return true;
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            currentAmount = 0;
            return true;
        }

        public override void OnEventAccepted(Graph.EventGraph.Goals.Goal goal, EventService.Events.GeneralEvent generalEvent)
        {
            base.OnEventAccepted(goal, generalEvent);

            // Checks read data and generalEvent, so both are set here before the base amount is
            // computed.
            data = (Graph.EventGraph.Goals.RelativeResourceGoal)goal;
            this.generalEvent = generalEvent;

            //Get target amount
            int currentAmount = 0;
            // Events that are neither zone nor sector events get a base of 0, which makes the
            // target just data.resource.Amount.
            if (generalEvent is EventService.Events.ZoneEvent zoneEvent)
            {
                currentAmount = GetZoneResourceAmount(zoneEvent.zoneId);
            }
            else if (generalEvent is EventService.Events.SectorEvent sectorEvent)
            {
                currentAmount = GetSectorResourceAmount(sectorEvent.sectorId);
            }
            // Saving the base in the chain lets later checks rebuild the target from it.
            generalEvent.parentChain.SetValue(generalEvent.currentEventChainIndex, VARIABLE_NAME_BASE_VALUE, currentAmount);
            data.SetTarget(currentAmount + data.resource.Amount);
        }

        private int GetZoneResourceAmount(int zoneId)
        {
            return zoneInventoryService.GetResourceAmount(zoneId, data.resource.ResourceID);
        }

        private int GetSectorResourceAmount(int sectorId)
        {
            // Only the sector's occupied player zones are summed; other zones in the sector add
            // nothing.
            var occupiedZones = sectorService.GetOccupiedPlayerZonesForSector(sectorId, true, true);
            int currentAmount = 0;

            for (int i = 0, cnt = occupiedZones.Count; i < cnt; i++)
            {
                currentAmount += GetZoneResourceAmount(occupiedZones[i]);
            }

            return currentAmount;
        }

        protected override string CreateUILabel()
        {
            return string.Empty;
        }
    }
}
