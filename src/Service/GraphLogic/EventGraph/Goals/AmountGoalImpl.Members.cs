namespace Service.GraphLogic.EventGraph.Goals
{
    using Service.EventService;
    using Service.Sector;

    public abstract partial class AmountGoalImpl<G, AmountType>
    {
        /// <summary>
        /// Whether "current [comparisonType] target" holds for the goal that is checked.
        /// </summary>
        protected bool Compare(AmountType current, AmountType target)
        {
            return data.Compare(current, target);
        }

        /// <summary>
        /// The sector check shared by the amount goals: the player zones of the sector are checked
        /// one by one, and one zone that meets the target fulfils the sector. The amount of that zone
        /// is stored as the goal's current value; when none meets it, the amount of the last zone
        /// checked (the default value for a sector without player zones) is stored.
        /// </summary>
        protected bool CheckGenericAmountSectorFulfillment(int sectorId, ISectorService sectorService, IEventService eventService)
        {
            var zones = sectorService.GetOccupiedPlayerZonesForSector(sectorId);
            AmountType currentAmount = data.DefaultValue;

            for (int i = 0, count = zones.Count; i < count; i++)
            {
                if (CompareWithAmountOnZone(zones[i], out currentAmount))
                {
                    eventService.SetGoalCurrentValue(data, currentAmount);
                    return true;
                }
            }

            eventService.SetGoalCurrentValue(data, currentAmount);
            return false;
        }
    }
}
