/*
 * Moves resource amounts between slot-based inventories on ECS entities, zone stockpiles, traders
 * and POIs, and checks whether a set of resources would fit into an inventory. Each transfer takes
 * a ref to the entity's SlotBasedInventoryComponent and bounds the moved amount by the request,
 * the source stock and the per-resource stack cap from assetService. It then changes both sides
 * and marks the component dirty so the change is seen. Slot-to-slot moves act only when both
 * entities resolve to the same world kind, either EZInterWorld or EZMiscWorld. Zone stock goes
 * through zoneInventoryService, and POI stock goes through poiService or straight onto the POI
 * component.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Asset;
using Service.EntityManager;
using Service.Expedition;
using Service.POI;
using Service.Statistics;
using Service.TradeRoute;
using Service.ZoneInventory;
using UnityEngine;

namespace Service.InventoryTransfer {
    public class InventoryTransferServiceImpl : IInventoryTransferService {
        /// <summary>
        /// Of these services, assetService gives stack caps and item flags, zoneInventoryService
        /// gives zone stock and free space, tradeRouteService gives the zone limits used by
        /// ZoneToSlot, poiService handles known POIs and entityManagerService supplies the inter
        /// world for the POI transfers.
        /// </summary>
        [InjectService] private IAssetService assetService;
        [InjectService] private IZoneInventoryService zoneInventoryService;
        [InjectService] private ITradeRouteService tradeRouteService;
        [InjectService] private IPOIService poiService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IExpeditionService expeditionService;

        /// <summary>
        /// Yields once so the returned task completes asynchronously; there is no setup state to
        /// build.
        /// </summary>
        public async Task InitializeAsync() {
            await Task.Yield();
        }

        /// <summary>
        /// The session and quit hooks hold no work because the service keeps no state of its own
        /// between calls.
        /// </summary>
        public void OnExitSession() {
        }

        public void OnNewSession() {
        }

        public void OnQuit() {
        }

        /// <summary>
        /// Like InitializeAsync, this only yields, since every transfer reads live component data
        /// and there is nothing to restore from a save.
        /// </summary>
        public async Task OnSaveGameLoaded() {
            await Task.Yield();
        }

        /// <summary>
        /// Returns the amount actually moved, which may be less than resourceAmount or 0. A source
        /// and target in different world kinds, such as one inter and one misc, or a null source
        /// world, fall through and return 0 without touching either inventory.
        /// </summary>
        public int SlotToSlot(
            int sourceEntity,
            int sourceSlot,
            int targetEntity,
            int targetSlot,
            int resourceAmount) {
            var sourceWorld = EcsWorld.GetPackedWorld(sourceEntity, true);
            var targetWorld = EcsWorld.GetPackedWorld(targetEntity, true);

            var movedAmount = 0;

            // The source world is null-checked, while the target world is only checked through the
            // type patterns below, which fail on null.
            if (sourceWorld != null) {
                if (sourceWorld is EZInterWorld sourceInterWorld && targetWorld is EZInterWorld targetInterWorld) {
                    ref var sourceInventory = ref sourceInterWorld.GetSlotBasedInventoryComponent(sourceEntity);
                    ref var targetInventory = ref targetInterWorld.GetSlotBasedInventoryComponent(targetEntity);

                    movedAmount = SlotToSlotInternal(
                        resourceAmount,
                        ref sourceInventory,
                        sourceSlot,
                        ref targetInventory,
                        targetSlot);

                    // Dirty marks are set only for a real move, so a rejected transfer leaves both
                    // components untouched for any system watching the dirty state.
                    if (movedAmount > 0) {
                        sourceInterWorld.MarkDirtySlotBasedInventoryComponent(sourceEntity);
                        targetInterWorld.MarkDirtySlotBasedInventoryComponent(targetEntity);
                    }
                } else if (sourceWorld is EZMiscWorld sourceMiscWorld && targetWorld is EZMiscWorld targetMiscWorld) {
                    ref var sourceInventory = ref sourceMiscWorld.GetSlotBasedInventoryComponent(sourceEntity);
                    ref var targetInventory = ref targetMiscWorld.GetSlotBasedInventoryComponent(targetEntity);

                    movedAmount = SlotToSlotInternal(
                        resourceAmount,
                        ref sourceInventory,
                        sourceSlot,
                        ref targetInventory,
                        targetSlot);

                    if (movedAmount > 0) {
                        sourceMiscWorld.MarkDirtySlotBasedInventoryComponent(sourceEntity);
                        targetMiscWorld.MarkDirtySlotBasedInventoryComponent(targetEntity);
                    }
                }
            }

            return movedAmount;
        }

        /// <summary>
        /// Moves up to resourceAmount from one slot into another slot that is empty or holds the
        /// same resource. The stack cap comes from the source slot's resource. For example, a
        /// request of 30 from a source holding 20, into a target holding 40 with a cap of 50, gives
        /// min(min(30, 20), 50 - 40) = 10.
        /// </summary>
        private int SlotToSlotInternal(
            int resourceAmount,
            ref SlotBasedInventoryComponent sourceInventory,
            int sourceSlot,
            ref SlotBasedInventoryComponent targetInventory,
            int targetSlot) {
            // Out-of-range source or target indices return 0, but negative indices are not
            // filtered by these checks.
            if (sourceSlot < sourceInventory.TotalSlotCount) {
                var sourceData = sourceInventory.GetSlotData(sourceSlot);
                var sourceResourceID = sourceData.ResourceID;
                // The cap is looked up before the target index is checked, so an invalid target
                // slot still costs one asset lookup.
                var maxStackAmount = assetService.GetResourceByRandomID(sourceResourceID).maxAmountPerInventorySlot;
                if (targetSlot < targetInventory.TotalSlotCount) {
                    // ReSharper disable once InlineTemporaryVariable
                    int movedAmount;
                    var targetData = targetInventory.GetSlotData(targetSlot);
                    //If ID != target amount of 0 just clear the slot before adding.
                    //This should prevent stacking faulty "empty" slots
                    if (targetData.ResourceID != sourceResourceID && targetData.Amount == 0)
                        targetData = targetInventory.ClearSlot(targetSlot, sourceResourceID);

                    // A target that is full, or that still holds an amount of another resource
                    // after the clear above, takes nothing and falls through to return 0.
                    if (targetData.ResourceID == sourceResourceID && targetData.Amount < maxStackAmount) {
                        movedAmount = Mathf.Min(
                            Mathf.Min(
                                resourceAmount,
                                sourceData.Amount),
                            maxStackAmount - targetData.Amount);
                        // The removal from the source comes before the addition to the target, and
                        // both use the same movedAmount, so the total is kept across the two
                        // slots.
                        sourceInventory.RemoveFromSpecificSlot(
                            sourceSlot,
                            new ResourceAmount(sourceResourceID, movedAmount));
                        targetInventory.AddToSlot(
                            targetSlot,
                            new ResourceAmount(sourceResourceID, movedAmount));
                        return movedAmount;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Exchanges the full contents of two slots, which may be in the same or different
        /// entities, and returns whether the swap ran. The same world-kind pairing rule as in
        /// SlotToSlot applies.
        /// </summary>
        public bool SlotToSlotSwap(int sourceEntity, int sourceSlot, int targetEntity, int targetSlot) {
            var sourceWorld = EcsWorld.GetPackedWorld(sourceEntity, true);
            var targetWorld = EcsWorld.GetPackedWorld(targetEntity, true);

            var hasSwapped = false;

            if (sourceWorld != null) {
                if (sourceWorld is EZInterWorld sourceInterWorld && targetWorld is EZInterWorld targetInterWorld) {
                    ref var sourceInventory = ref sourceInterWorld.GetSlotBasedInventoryComponent(sourceEntity);
                    ref var targetInventory = ref targetInterWorld.GetSlotBasedInventoryComponent(targetEntity);

                    hasSwapped = SlotToSlotSwapInternal(
                        ref sourceInventory,
                        sourceSlot,
                        ref targetInventory,
                        targetSlot);

                    if (hasSwapped) {
                        sourceInterWorld.MarkDirtySlotBasedInventoryComponent(sourceEntity);
                        targetInterWorld.MarkDirtySlotBasedInventoryComponent(targetEntity);
                    }
                } else if (sourceWorld is EZMiscWorld sourceMiscWorld && targetWorld is EZMiscWorld targetMiscWorld) {
                    ref var sourceInventory = ref sourceMiscWorld.GetSlotBasedInventoryComponent(sourceEntity);
                    ref var targetInventory = ref targetMiscWorld.GetSlotBasedInventoryComponent(targetEntity);

                    hasSwapped = SlotToSlotSwapInternal(
                        ref sourceInventory,
                        sourceSlot,
                        ref targetInventory,
                        targetSlot);

                    if (hasSwapped) {
                        sourceMiscWorld.MarkDirtySlotBasedInventoryComponent(sourceEntity);
                        targetMiscWorld.MarkDirtySlotBasedInventoryComponent(targetEntity);
                    }
                }
            }

            return hasSwapped;
        }

        /// <summary>
        /// Returns true whenever both indices are within range, even when both slots are empty. No
        /// stack cap or resource check is made, so each slot takes the other's whole contents.
        /// </summary>
        private bool SlotToSlotSwapInternal(
            ref SlotBasedInventoryComponent sourceInventory,
            int sourceSlot,
            ref SlotBasedInventoryComponent targetInventory,
            int targetSlot) {
            if (sourceSlot < sourceInventory.TotalSlotCount) {
                var sourceData = sourceInventory.GetSlotData(sourceSlot);
                if (targetSlot < targetInventory.TotalSlotCount) {
                    var targetData = targetInventory.GetSlotData(targetSlot);

                    // Both slot values were read before any change. The target is emptied and
                    // filled with the old source data, and then the source is emptied and filled
                    // with the old target data. Reordering these steps to read after writing would
                    // copy one side twice.
                    targetInventory.RemoveFromSpecificSlot(targetSlot, targetData);
                    targetInventory.AddToSlot(targetSlot, sourceData);
                    sourceInventory.RemoveFromSpecificSlot(sourceSlot, sourceData);
                    sourceInventory.AddToSlot(sourceSlot, targetData);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Empties up to resourceAmount from a slot into a zone stockpile and returns the amount
        /// written. Only sources in the inter world are handled; any other world returns 0.
        /// </summary>
        public int SlotToZone(
            int sourceEntity,
            int sourceSlot,
            int targetZoneID,
            int resourceAmount,
            bool ignoreLimits = false) {
            var sourceWorld = EcsWorld.GetPackedWorld(sourceEntity, true);
            var writtenResourceAmount = 0;

            if (sourceWorld != null) {
                if (sourceWorld is EZInterWorld sourceInterWorld) {
                    ref var sourceInventory = ref sourceInterWorld.GetSlotBasedInventoryComponent(sourceEntity);
                    if (sourceSlot < sourceInventory.TotalSlotCount) {
                        var sourceResource = sourceInventory.GetSlotData(sourceSlot);
                        // Settlers and corpses bypass the zone's free-space limit whatever the
                        // caller passed for ignoreLimits.
                        if (ModIndexAccess.IsSettler(sourceResource.ResourceID) ||
                            ModIndexAccess.IsCorpse(sourceResource.ResourceID))
                            ignoreLimits = true;
                        //Calculate max limit of the target zone for this resource
                        var resourceLimitForTargetZone = ignoreLimits
                            ? 0
                            : zoneInventoryService.GetFreeSpaceForResource(
                                targetZoneID,
                                sourceResource.ResourceID);

                        // For example, a slot of 20 with a request of 15 and zone free space of 10
                        // gives min(20, min(15, 20, 10)) = 10. With limits ignored the result is
                        // min(20, 15) = 15.
                        writtenResourceAmount =
                            Mathf.Min(sourceResource.Amount,
                                ignoreLimits ? resourceAmount : Mathf.Min(
                                    resourceAmount,
                                    sourceResource.Amount,
                                    resourceLimitForTargetZone));

                        // The slot loses the amount before the zone gains it. Only the source
                        // component is marked dirty, because the zone side is updated through
                        // zoneInventoryService.
                        if (writtenResourceAmount > 0) {
                            sourceInventory.RemoveFromSpecificSlot(
                                sourceSlot,
                                sourceResource.ResourceID,
                                writtenResourceAmount);

                            zoneInventoryService.AddResourceAmount(
                                targetZoneID,
                                sourceResource.ResourceID,
                                writtenResourceAmount);

                            sourceInterWorld.MarkDirtySlotBasedInventoryComponent(sourceEntity);
                        }
                    }
                }
            }

            return writtenResourceAmount;
        }
        
        /// <summary>
        /// Pulls a resource from a zone stockpile into one slot of an inter-world entity. It
        /// returns the amount moved and the zone stock read before the removal. Any other world, an
        /// out-of-range slot, or a slot holding another resource with an amount returns (0, 0).
        /// </summary>
        public (int transferedAmount, int actualStockpileAmount) ZoneToSlot(
            int sourceZoneID,
            int targetEntity,
            int targetSlot,
            int resourceID,
            int resourceAmount,
            bool considerZoneResourceLimits = false) {
            var targetWorld = EcsWorld.GetPackedWorld(targetEntity, true);

            if (targetWorld != null) {
                if (targetWorld is EZInterWorld interWorld) {
                    ref var targetInventory = ref interWorld.GetSlotBasedInventoryComponent(targetEntity);

                    if (targetSlot < targetInventory.TotalSlotCount) {
                        var targetSlotData = targetInventory.GetSlotData(targetSlot);
                        //Empty slots unfortunately have a ResourceID of 0, thats why this lazy check is here
                        var maxStackSize = assetService.GetResourceByRandomID(resourceID)
                            .maxAmountPerInventorySlot;

                        //Make sure there are not two stacks with the same resource
                        if (targetSlotData.Amount == 0 && targetSlotData.ResourceID != resourceID)
                            targetSlotData = targetInventory.ClearSlot(targetSlot, resourceID);

                        if (targetSlotData.ResourceID == resourceID) {
                            var zoneAmount =
                                zoneInventoryService.GetResourceAmount(sourceZoneID, resourceID);
                            // When zone limits are considered, only stock above the trade-route
                            // limit may leave. For example, a zone holding 120 with a limit of 100
                            // has an overstock of 20, so a request of 50 drops to 20; at or below
                            // the limit the request becomes 0.
                            if (considerZoneResourceLimits) {
                                var currentOverStockAmount = Mathf.Max(
                                    0,
                                    zoneAmount - tradeRouteService.GetResourceLimitForZone(sourceZoneID, resourceID));
                                resourceAmount = Mathf.Min(currentOverStockAmount, resourceAmount);
                            }

                            // The final amount is also capped by the zone stock and by the room
                            // left in the stack. For example, requesting 20 with the zone holding
                            // 120 and the slot at 45 of 50 gives 5.
                            var finalAmount = Mathf.Min(resourceAmount,
                                Mathf.Min(zoneAmount, maxStackSize - targetSlotData.Amount));
                            if (finalAmount > 0) {
                                // The removal is passed StatisticsRemoveType.DontWrite, so this
                                // move does not go into the statistics as a consumption.
                                zoneInventoryService.RemoveResourceAmount(
                                    sourceZoneID,
                                    resourceID,
                                    finalAmount,
                                    IStatisticsService.StatisticsRemoveType.DontWrite);
                                targetInventory.AddToSlot(targetSlot, resourceID, finalAmount);
                                interWorld.MarkDirtySlotBasedInventoryComponent(targetEntity);
                            }

                            // The second value is the zone amount read before the removal, even
                            // when finalAmount is 0.
                            return (finalAmount, zoneAmount);
                        }
                    }
                }
            }

            return (0, 0);
        }

        /// <summary>
        /// Adds up to resourceAmount from a trader into a target slot in either world kind, and
        /// returns the amount added. The trader side is not changed here, so the caller must deduct
        /// the returned amount from its own stock.
        /// </summary>
        public int TraderToSlot(int traderID, int targetEntity, int targetSlot, int resourceID, int resourceAmount) {
            var targetWorld = EcsWorld.GetPackedWorld(targetEntity, true);

            var amount = 0;

            if (targetWorld != null) {
                if (targetWorld is EZInterWorld interWorld) {
                    ref var targetInventory = ref interWorld.GetSlotBasedInventoryComponent(targetEntity);

                    amount = TraderToSlotInternal(ref targetInventory, targetSlot, resourceID, resourceAmount);

                    if (amount > 0)
                        interWorld.MarkDirtySlotBasedInventoryComponent(targetEntity);
                } else if (targetWorld is EZMiscWorld miscWorld) {
                    ref var targetInventory = ref miscWorld.GetSlotBasedInventoryComponent(targetEntity);

                    amount = TraderToSlotInternal(ref targetInventory, targetSlot, resourceID, resourceAmount);

                    if (amount > 0)
                        miscWorld.MarkDirtySlotBasedInventoryComponent(targetEntity);
                }
            }

            return amount;
        }

        private int TraderToSlotInternal(
            ref SlotBasedInventoryComponent targetInventory,
            int targetSlot,
            int resourceID,
            int resourceAmount) {
            // As in the other transfers, only an empty slot of another resource is cleared to the
            // requested one; a slot holding an amount of another resource takes nothing. The slot
            // index is not range-checked here.
            var targetResource = assetService.GetResourceByRandomID(resourceID);
            var targetSlotData = targetInventory.GetSlotData(targetSlot);
            if (targetSlotData.ResourceID != resourceID && targetSlotData.Amount == 0)
                targetSlotData = targetInventory.ClearSlot(targetSlot, resourceID);
            if (targetSlotData.ResourceID != resourceID)
                return 0;

            // The free space is clamped at 0, so a slot already over its cap takes nothing. For
            // example, a cap of 50 with a slot at 45 and a request of 10 adds 5.
            var maxStackAmount = targetResource.maxAmountPerInventorySlot;
            var slotAmount = targetSlotData.Amount;
            //Calculate free space
            var freeSpaceInStack = Mathf.Max(0, maxStackAmount - slotAmount);
            if (freeSpaceInStack > 0) {
                var amountToAdd = Mathf.Min(freeSpaceInStack, resourceAmount);
                targetInventory.AddToSlot(targetSlot, resourceID, amountToAdd);
                return amountToAdd;
            }

            return 0;
        }

        /// <summary>
        /// Takes up to resourceAmount out of a source slot for a trader, and returns the amount
        /// removed. The trader's stock is not changed here, and the slot is marked dirty only when
        /// something left it.
        /// </summary>
        public int SlotToTrader(int traderID, int sourceEntity, int sourceSlot, int resourceID, int resourceAmount) {
            var sourceWorld = EcsWorld.GetPackedWorld(sourceEntity, true);

            var movedAmount = 0;

            if (sourceWorld != null) {
                if (sourceWorld is EZInterWorld interWorld) {
                    ref var sourceInventory = ref interWorld.GetSlotBasedInventoryComponent(sourceEntity);

                    movedAmount = SlotToTraderInternal(ref sourceInventory, sourceSlot, resourceID, resourceAmount);
                    if (movedAmount > 0)
                        interWorld.MarkDirtySlotBasedInventoryComponent(sourceEntity);
                } else if (sourceWorld is EZMiscWorld miscWorld) {
                    ref var sourceInventory = ref miscWorld.GetSlotBasedInventoryComponent(sourceEntity);

                    movedAmount = SlotToTraderInternal(ref sourceInventory, sourceSlot, resourceID, resourceAmount);
                    if (movedAmount > 0)
                        miscWorld.MarkDirtySlotBasedInventoryComponent(sourceEntity);
                }
            }

            return movedAmount;
        }

        /// <summary>
        /// The removal uses the caller's resourceID together with the slot index. The amount is
        /// bounded only by the request and the slot amount, with no stack or range check.
        /// </summary>
        private int SlotToTraderInternal(
            ref SlotBasedInventoryComponent sourceInventory,
            int sourceSlot,
            int resourceID,
            int resourceAmount) {
            var movedAmount = Mathf.Min(resourceAmount, sourceInventory.GetSlotData(sourceSlot).Amount);
            sourceInventory.RemoveFromSpecificSlot(sourceSlot, new ResourceAmount(resourceID, movedAmount));
            return movedAmount;
        }

        /// <summary>
        /// Moves a resource from a POI's inventory into a slot. Both entities are always taken from
        /// the inter world, and the method returns the amount moved.
        /// </summary>
        public int POIToSlot(int poiEntity, int targetEntity, int targetSlot, int resourceID, int resourceAmount) {
            var world = entityManagerService.GetInterWorld();
            ref var targetInventory = ref world.GetSlotBasedInventoryComponent(targetEntity);
            ref var sourcePoiInventory = ref world.GetPOIInventoryComponent(poiEntity);

            var targetSlotData = targetInventory.GetSlotData(targetSlot);
            var maxStackSize = assetService.GetResourceByRandomID(resourceID).maxAmountPerInventorySlot;
            // Free space is the resource's cap minus the slot's current amount, clamped at 0. The
            // slot's resource ID is not compared to resourceID before adding.
            var maxAmountEmptySpace = Mathf.Max(0, maxStackSize - targetSlotData.Amount);
            // For example, a POI holding 8 with a request of 10 into a slot at 45 of 50 gives
            // min(min(8, 10), 5) = 5.
            var resourceTransfered =
                Mathf.Min(
                    Mathf.Min(sourcePoiInventory.GetResourceAmount(resourceID), resourceAmount),
                    maxAmountEmptySpace);
            // A zero result returns before any change, so nothing is marked dirty.
            if (resourceTransfered == 0) return 0;

            var targetResource = new ResourceAmount(resourceID, resourceTransfered);
            // The slot gains the amount first, and then the POI loses the same ResourceAmount on
            // whichever path below owns its stock.
            targetInventory.AddToSlot(targetSlot, targetResource);
            world.MarkDirtySlotBasedInventoryComponent(targetEntity);

            if (poiService.TryGetPOI(poiEntity, out var discoveredPOI)) {
                discoveredPOI.RemoveResource(targetResource, true);
            } else {
                //As POIs only exist during an active expedition noone else tracks this, so it needs to happen here.
                sourcePoiInventory.RemoveResource(targetResource);
                world.MarkDirtyPOIInventoryComponent(poiEntity);
            }

            return resourceTransfered;
        }

        /// <summary>
        /// Moves up to resourceAmount from a slot into a POI's inventory in the inter world. It
        /// returns nothing, so a caller that needs the moved amount must recompute it.
        /// </summary>
        public void SlotToPOI(int sourceEntity, int sourceSlot, int targetPOIEntity, int resourceID, int resourceAmount) {
            var world = entityManagerService.GetInterWorld();
            ref var sourceInventory = ref world.GetSlotBasedInventoryComponent(sourceEntity);
            ref var targetPOIInventory = ref world.GetPOIInventoryComponent(targetPOIEntity);

            var sourceSlotData = sourceInventory.GetSlotData(sourceSlot);
            // The amount is bounded only by the slot amount and the request; POI capacity is not
            // checked.
            var resourceTransfered = Mathf.Min(sourceSlotData.Amount, resourceAmount);

            var targetResource = new ResourceAmount(resourceID, resourceTransfered);
            sourceInventory.RemoveFromSpecificSlot(sourceSlot, targetResource);

            // The source is marked dirty even when the moved amount is 0.
            world.MarkDirtySlotBasedInventoryComponent(sourceEntity);

            if (poiService.TryGetPOI(targetPOIEntity, out var discoveredPOI)) {
                discoveredPOI.AddResource(targetResource, true);
            } else {
                //As POIs only exist during an active expedition noone else tracks this, so it needs to happen here.
                targetPOIInventory.AddResource(targetResource);
                world.MarkDirtyPOIInventoryComponent(targetPOIEntity);
            }
        }

        /// <summary>
        /// Simulates adding every entry of resources, keyed by resource ID with an amount as the
        /// value. The entries are placed on the result of CloneInventory, and the method returns
        /// false as soon as one resource cannot be placed in full. Resources earlier in the
        /// dictionary occupy slots first, so later ones see the space they used.
        /// </summary>
        public bool CanResourcesBeAddedToInventory(
            Dictionary<int, int> resources,
            SlotBasedInventoryComponent toInventory) {
            var tempInventory = toInventory.CloneInventory();

            foreach (var resourceEntry in resources) {
                // Empty slots are collected per resource because an earlier resource may have
                // filled slots that were empty before.
                var slotsWithNoAmount = new List<int>(); // Reset for each resource

                var resource = assetService.GetResourceByRandomID(resourceEntry.Key);
                int amount = resourceEntry.Value;

                // Determine the start and end slots based on resource type
                int startSlot = resource.isItem ? tempInventory.ItemStartSlot : 0;
                int endSlot = resource.isItem ? tempInventory.TotalSlotCount : tempInventory.slotCount;

                // First, check for slots that already have the resource and can be stacked
                for (int i = startSlot; i < endSlot; i++) {
                    var slotData = tempInventory.GetSlotData(i);

                    // A slot counts as free only if it is empty and has a different ID. An empty
                    // slot with the matching ID is instead filled by the stacking branch just
                    // below it.
                    if (slotData.Amount == 0 && slotData.ResourceID != resource.resourceID)
                        slotsWithNoAmount.Add(i); // Mark as empty

                    if (slotData.ResourceID == resource.resourceID) {
                        // Add amount to existing slot without exceeding max per inventory slot
                        int amountToAdd = Mathf.Min(resource.maxAmountPerInventorySlot - slotData.Amount, amount);
                        tempInventory.AddToSlot(i, resource.resourceID, amountToAdd);
                        amount -= amountToAdd;
                    }

                    // If all of the resource has been allocated, exit loop
                    if (amount == 0) break;
                }

                // If not all the resource is allocated, use empty slots
                if (amount > 0) {
                    // An empty slot whose ID already matched has been filled in the first pass. It
                    // is not in this list, so clearing here only touches slots of other resources.
                    for (int i = 0, iMax = slotsWithNoAmount.Count; i < iMax; i++) {
                        var emptySlot = slotsWithNoAmount[i];
                        // Each empty slot takes at most one full stack. For example, 120 left with
                        // a cap of 50 needs three empty slots: 50, 50 and 20.
                        var amountToAdd = Mathf.Min(resource.maxAmountPerInventorySlot, amount);
                        //We clear it to make sure it has the correct resourceID
                        tempInventory.ClearSlot(emptySlot, resource.resourceID);
                        tempInventory.AddToSlot(emptySlot, resource.resourceID, amountToAdd);
                        amount -= amountToAdd;

                        // If all of the resource has been allocated, exit loop
                        if (amount == 0) break;
                    }
                }

                // Check if all resources for this particular key were allocated
                if (amount > 0) {
                    // Not enough space for this resource, return false
                    return false;
                }
            }

            // All resources could be added
            return true;
        }

        /// <summary>
        /// Clears one slot of an inter-world entity that has a slot inventory, keeping the slot's
        /// current resource ID, and marks the component dirty. The slot index is not range-checked.
        /// Any other world, or an entity without the component, only logs a warning.
        /// </summary>
        public void DestroyResourceInInventorySlot(int slotIndex, int entity) {
            var world = EcsWorld.GetPackedWorld(entity, true) as EZInterWorld;
            if (world != null && world.HasSlotBasedInventoryComponent(entity)) {
                ref var inventory = ref world.GetSlotBasedInventoryComponent(entity);
                inventory.ClearSlot(slotIndex, inventory.GetSlotData(slotIndex).ResourceID);
                world.MarkDirtySlotBasedInventoryComponent(entity);
            } else
                Debug.LogWarning("DestroyResourceInInventorySlot not implemented for world, component or entity!");
        }
    }
}
