/*
 * Checks whether controlled zones hold a resource slot for the goal's resource. Per zone the
 * result is yes or no, reported as amount 1 or 0. The sector check adds these up over the sector's
 * occupied player zones, stores the sum as the goal's current value and compares it with
 * targetValue. Resource-slot filters are fetched lazily from the filter service and cached per
 * zone id for the session.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Systems;
    using Framework;
    using Framework.Services;
    using Graph.EventGraph.Goals;
    using Leopotam.EcsLite;
    using Service.ECSFilter;
    using Service.EntityManager;
    using Service.EventService;
    using Service.EventService.Events;
    using Service.IngameUI;
    using Service.Sector;
    using System.Collections.Generic;

    public class ControlledZonesWithResourceSlotsGoalImpl : AmountGoalImpl<ControlledZonesWithResourceSlotsGoal, int>
    {
        [InjectService]
        protected ISectorService sectorService;

        [InjectService]
        protected IECSFilterService ecsFilterService;

        [InjectService]
        protected IEntityManagerService entityManager;

        [InjectService]
        protected Service.Asset.IAssetService assetService;

        [InjectService]
        protected IEventService eventService;

        [InjectService]
        protected IIngameUIService ingameUIService;

        /// <summary>
        /// Zone id to that zone's resource-slot filter; emptied at each session start.
        /// </summary>
        private Dictionary<int, EcsFilter<FilterTransformComponent>> zoneResourceSlotsFilter;

        public override void InitializeCachedDataForSession()
        {
            this.zoneResourceSlotsFilter = new Dictionary<int, EcsFilter<FilterTransformComponent>>();
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            bool result = this.CompareWithAmountOnZone(zoneId, out int currentAmount);

            // In the zone path the stored value can only be 0 or 1.
            this.eventService.SetGoalCurrentValue(this.data, currentAmount);

            return result;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return this.CheckSectorFulfillment(sectorId, this.sectorService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // return true, because we update the cached value of the goal with every scientist view.
            return true;
        }

        /// <summary>
        /// Does not use data.Compare: it returns true with amount 1 at the first slot whose
        /// resource matches, and false with 0 when none does, including when the filter yields
        /// nothing.
        /// </summary>
        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            var ecsWorld = this.entityManager.GetZoneWorld(zoneId);

            if (!this.zoneResourceSlotsFilter.TryGetValue(zoneId, out var filter))
            {
                filter = this.ecsFilterService.GetResourceSlotsForZone(zoneId);
                this.zoneResourceSlotsFilter[zoneId] = filter;
            }

            // The goal stores a random id; the asset service maps it to the resource id that slot
            // components hold.
            var slotResourceID = this.assetService.GetResourceByRandomID(data.resourceId).resourceID;

            // The filter yields pairs; only the entity is used, and its slot component is read
            // from the zone's world.
            foreach (var (entity, _) in filter)
            {
                var resource = ecsWorld.GetResourceSlotComponent(entity).resource;
                if (slotResourceID == resource)
                {
                    currentAmount = 1;
                    return true;
                }
            }

            currentAmount = 0;
            return false;
        }

        /// <summary>
        /// E.g. three occupied zones of which two have a matching slot give 2; with targetValue 2
        /// and greater-or-equal the sector passes. A sector with no occupied player zones gives 0.
        /// </summary>
        private bool CheckSectorFulfillment(int sectorId, ISectorService sectorService)
        {
            var playerZonesInSector = sectorService.GetOccupiedPlayerZonesForSector(sectorId);

            int currentAmountSector = 0;

            for (int i = 0, c = playerZonesInSector.Count; i < c; ++i)
            {
                var zone = playerZonesInSector[i];
                if (this.CompareWithAmountOnZone(zone, out int zoneAmount))
                {
                    currentAmountSector += zoneAmount;
                }
            }
            // Written even when the comparison fails, so the label shows the sector sum.
            this.eventService.SetGoalCurrentValue(this.data, currentAmountSector);

            return this.data.Compare(currentAmountSector, this.data.targetValue);
        }

        protected override string CreateUILabel()
        {
            var resource = this.assetService.GetResourceByRandomID(data.resourceId);
            var resourceLocalization = this.localizationService.GetLocalization(resource.ui.nameLocaHash);

            var current = this.eventService.GetGoalCurrentValue(this.data);

            var localizationVariables = new Dictionary<string, string>()
            {
                { "resource", resourceLocalization},
                { "target", $"{this.ingameUIService.FormatNumberToString(current)}/{this.data.targetValue}" }
            };
            var label = this.localizationService.GetLocalization(412384840, localizationVariables);

            return label;
        }
    }
}
