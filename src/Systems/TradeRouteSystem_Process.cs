/*
 * Handles a transport vehicle's stop at a trade route waypoint, for vehicles that reached their
 * path target on an unpaused route. It walks the waypoint's resources slot by slot. Matching
 * output resources are unloaded first into the waypoint's zone or POI, then input resources are
 * loaded, with slots holding a different resource either cleared or skipped. Amounts moved with a
 * zone are summed per resource and reported to the statistics service. The unit service then
 * advances the vehicle to its next waypoint.
 */
using System.Collections.Generic;
using Components;
using Data;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.TradeRoute;
using UnityEngine;

namespace Systems
{
    public partial class TradeRouteSystem_Process : DefaultSystem<EZInterWorld>
    {
        public TradeRouteSystem_Process(EZInterWorld world) : base(world)
        {
            statisticsAmounts = new Dictionary<int, int>();
        }

        public override void Destroy(EcsSystems systems)
        { }

        public override void Init(EcsSystems systems)
        { }

        public override void PreInit(EcsSystems systems)
        {
            filter_newWaypoint = world.Filter<TradeRouteComponent>().Inc<PathComponent>().Inc<TransformComponent>().Inc<SlotBasedInventoryComponent>().TagsSet(TagID.s_EntityTypeVehicle | TagID.s_Transporter | MWATags.PATH_TARGET_REACHED).TagsNotSet(TagID.s_PendingDeletion | TagID.s_NavmeshNotAvailable | UnitTags.TradeRoutePausedTag).End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var entity in filter_newWaypoint)
            {
                ref var tradeRouteComponent = ref world.GetTradeRouteComponent(entity);
                ref var transformComponent = ref world.GetTransformComponent(entity);
                ref var slotBasedInventoryComponent = ref world.GetSlotBasedInventoryComponent(entity);
                TradeRouteData tradeRouteData = tradeRouteService.GetTradeRouteData(tradeRouteComponent.tradeRouteID);

                // inputResources is indexed with the same slot numbers as outputResources, so it
                // must be at least as long.
                TradeRouteWaypoint waypoint = tradeRouteData.waypoints[tradeRouteComponent.currentWaypoint];

                // Preprocessing for statistics mapping coarse
                statisticsAmounts.Clear();
                for (int i = 0; i < waypoint.outputResources.Length; i++) // For each output resource
                {
                    int slotIndex = i;

                    // Check if slot exists
                    if (slotIndex >= slotBasedInventoryComponent.slotCount)
                    {
                        break;
                    }


                    ResourceAmount outputResource = waypoint.outputResources[slotIndex];
                    ResourceAmount inputResource = waypoint.inputResources[slotIndex];
                    int outputAmount = 0;
                    int inputAmount = 0;

                    if (outputResource.Amount > 0)
                    {
                        // Output is unloaded only when the slot holds the resource the waypoint
                        // asks for. Zone transfers return the amount moved for the statistics,
                        // while POI transfers leave outputAmount at 0.
                        ResourceAmount vehicleSlotResource = slotBasedInventoryComponent.GetSlotData(slotIndex); // What is in the slot
                        if (vehicleSlotResource.ResourceID == outputResource.ResourceID)
                        {
                            if (waypoint.useEntity)
                            {
                                if (entityManagerService.GetInterWorld().HasPOIInventoryComponent(waypoint.entity))
                                {
                                    inventoryTransferService.SlotToPOI(entity, slotIndex, waypoint.entity, outputResource.ResourceID, outputResource.Amount);
                                }
                                else
                                {
                                    throw new System.Exception("Waypoint logic for entity not implemented!");
                                }
                            }
                            else
                            {
                                outputAmount = inventoryTransferService.SlotToZone(entity, slotIndex, waypoint.zoneID, outputResource.Amount);
                            }
                        }
                    }

                    // Do Input
                    {
                        // The slot is read again after unloading, so a slot emptied by the output
                        // step no longer blocks input.
                        ResourceAmount vehicleSlotResource = slotBasedInventoryComponent.GetSlotData(slotIndex); // What is in the slot
                        if (inputResource.Amount > 0)
                        {
                            int toPull = inputResource.Amount;
                            // A slot holding a different resource blocks input. If the route does
                            // not destroy blocking resources, continue skips the rest of this
                            // slot, including its statistics. Otherwise the slot is emptied and
                            // the full amount is pulled. When the slot already holds the same
                            // resource, only the shortfall is pulled: an input of 20 with 5 in the
                            // slot pulls 15, and never less than 0.
                            if (IsSlotBlockingResourceInput(vehicleSlotResource, inputResource))
                            {
                                if (!tradeRouteData.destroyBlockingResources)
                                {
                                    continue;
                                }

                                inventoryTransferService.DestroyResourceInInventorySlot(slotIndex, entity);
                            }
                            else
                            {
                                // Decrease toPull by amount left after output
                                toPull = Mathf.Max(0, toPull - slotBasedInventoryComponent.GetSlotData(slotIndex).Amount);
                            }

                            if (waypoint.useEntity)
                            {
                                if (entityManagerService.GetInterWorld().HasPOIInventoryComponent(waypoint.entity))
                                {
                                    inventoryTransferService.POIToSlot(waypoint.entity, entity, i, inputResource.ResourceID, toPull);
                                }
                                else
                                {
                                    throw new System.Exception("Waypoint logic for entity not implemented!");
                                }
                            }
                            else
                            {
                                // Zone loading respects zone resource limits and reports how much
                                // was actually moved.
                                inputAmount = inventoryTransferService.ZoneToSlot(waypoint.zoneID, entity, i, inputResource.ResourceID, toPull, considerZoneResourceLimits: true).transferedAmount;
                            }
                        }

                        // Statistics net out per resource: unloading counts positive and loading
                        // negative, so unloading 10 of a resource and loading 4 of it records 6.
                        if (outputAmount > 0)
                        {
                            if (!statisticsAmounts.ContainsKey(outputResource.ResourceID))
                            {
                                // Get
                                statisticsAmounts[outputResource.ResourceID] = +outputAmount;
                            }
                            else
                            {
                                statisticsAmounts[outputResource.ResourceID] += outputAmount;
                            }
                        }

                        if (inputAmount > 0)
                        {
                            if (!statisticsAmounts.ContainsKey(inputResource.ResourceID))
                            {
                                // Put (inverted)
                                statisticsAmounts[inputResource.ResourceID] = -inputAmount;
                            }
                            else
                            {
                                statisticsAmounts[inputResource.ResourceID] -= inputAmount;
                            }
                        }
                    }
                }

                // Only zone waypoints are reported to statistics.
                if (!waypoint.useEntity)
                {
                    statisticsService.AddToTradeRouteHistoryForZone(waypoint.zoneID, statisticsAmounts, tradeRouteData);
                }

                unitService.UpdateUnitWaypoint(entity, tradeRouteData);
            }
        }

        /// <summary>
        /// An empty slot never blocks; a slot with any amount blocks when its resource differs from
        /// the one to load.
        /// </summary>
        private bool IsSlotBlockingResourceInput(ResourceAmount output, ResourceAmount input)
        {
            if (output.Amount == 0)
            {
                return false;
            }

            return (output.ResourceID != input.ResourceID);
        }
    }
}
