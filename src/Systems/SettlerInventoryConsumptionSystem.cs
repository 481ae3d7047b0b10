/*
 * Consumes goods from settler inventories in 5-second batches. For each entity with a consumption
 * component and a slot inventory, it counts adults, children and the held amount of each consumed
 * resource. It then accrues demand from the settler counts, carrying fractions between batches,
 * and withdraws whole units only up to what is held. When killIfNotAvailable is set and the demand
 * cannot be met in full, one settler is removed, a child first.
 */
using System;
using Components;
using Leopotam.EcsLite;
using Service;
using UnityEngine;
using UnityEngine.Scripting;

namespace Systems
{
    public partial class SettlerInventoryConsumptionSystem : EntityManager.DefaultSystem<EZInterWorld>
    {
        public SettlerInventoryConsumptionSystem(EZInterWorld world) : base(world) { }

        public override void Destroy(EcsSystems systems)
        {

        }

        public override void Init(EcsSystems systems)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            filter = world.Filter<SettlerInventoryConsumptionComponent>()
                .Inc<SlotBasedInventoryComponent>()
                .End();

            var settings = assetService.GetSettings();
            // Adult and child settlers are stored as inventory resources with these IDs.
            adultResourceID = settings.resources.resourceID.adult.resourceID;
            childResourceID = settings.resources.resourceID.child.resourceID;
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            currentDeltaTime += deltaTime;

            if (currentDeltaTime >= 5f)
            {
                // Subtracting keeps the remainder (5.3 leaves 0.3). Only one batch runs per call,
                // even when the accumulated time exceeds 10 seconds.
                currentDeltaTime -= 5f;

                foreach (var idx in filter)
                {
                    ref SettlerInventoryConsumptionComponent settlerInventoryConsumptionCmp = ref world.GetSettlerInventoryConsumptionComponent(idx);
                    ref SlotBasedInventoryComponent inventoryCmp = ref world.GetSlotBasedInventoryComponent(idx);

                    int adultCount = 0;
                    int childCount = 0;
                    // Indexed in parallel with the consumption array: resourceCounts[j] is the
                    // held amount of consumption[j].resourceID.
                    Span<int> resourceCounts = stackalloc int[settlerInventoryConsumptionCmp.consumption.Length];
                    for (int i = 0; i < inventoryCmp.slotCount; i++)
                    {
                        var resourceID = inventoryCmp.GetSlotData(i).ResourceID;
                        if(resourceID == adultResourceID)
                        {
                            adultCount += inventoryCmp.GetSlotData(i).Amount;
                        }
                        else if (resourceID == childResourceID)
                        {
                            childCount += inventoryCmp.GetSlotData(i).Amount;
                        }

                        // A slot counts toward every consumption entry with a matching ID,
                        // including entries for the adult or child resource.
                        for (int j = 0; j < settlerInventoryConsumptionCmp.consumption.Length; j++)
                        {
                            if (resourceID == settlerInventoryConsumptionCmp.consumption[j].resourceID)
                            {
                                resourceCounts[j] += inventoryCmp.GetSlotData(i).Amount;
                            }
                        }
                    }

                    // With no settlers, nothing accrues and each _currentAmount stays as it is.
                    if(adultCount + childCount != 0)
                    {
                        int requestSum = 0;
                        int actualConsumption = 0;

                        for (int i = 0; i < settlerInventoryConsumptionCmp.consumption.Length; i++)
                        {
                            ref var consumption = ref settlerInventoryConsumptionCmp.consumption[i];
                            // For example, 3 adults at 0.1/s and 2 children at 0.05/s give (0.3 +
                            // 0.1) * 5 = 2 units. A total such as 2.4 withdraws 2 and carries 0.4
                            // into the next batch.
                            consumption._currentAmount += (float)(adultCount * consumption.amountPerSecondAdult + childCount * consumption.amountPerSecondChild) * 5f;
                            int fullFillable = (int)consumption._currentAmount;

                            if(fullFillable > 0)
                            {
                                // The whole demand counts as due even when less is held. Unmet
                                // units are not added back, so they only count toward this batch's
                                // shortfall.
                                consumption._currentAmount -= fullFillable;
                                requestSum += fullFillable;

                                // Have 1 against a demand of 2 gives 1 withdrawn, so
                                // actualConsumption ends below requestSum.
                                int requestFullFilled = Math.Min(fullFillable, resourceCounts[i]);
                                actualConsumption += requestFullFilled;
                                if (requestFullFilled > 0)
                                {
                                    inventoryCmp.RemoveResource(consumption.resourceID, requestFullFilled);
                                    world.MarkDirtySlotBasedInventoryComponent(idx);
                                }
                            }
                        }

                        // At most one settler is removed per entity per batch, however large the
                        // shortfall.
                        if(settlerInventoryConsumptionCmp.killIfNotAvailable && actualConsumption < requestSum)
                        {
                            if(childCount > 0)
                            {
                                inventoryCmp.RemoveResource(new Data.ResourceAmount(childResourceID, 1));
                            }
                            else
                            {
                                inventoryCmp.RemoveResource(new Data.ResourceAmount(adultResourceID, 1));
                            }
                            world.MarkDirtySlotBasedInventoryComponent(idx);
                        }
                    }
                }
            }
        }
    }
}
