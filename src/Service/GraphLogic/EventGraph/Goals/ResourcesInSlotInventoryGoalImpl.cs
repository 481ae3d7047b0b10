/*
 * Checks whether any single entity of a given definition holds target amounts of several resources
 * in its slot-based inventory. InitializeCachedDataForSession builds a filter over entities that
 * have both a definition and a slot inventory, and it must run before any check, because the
 * comparison iterates that filter. For each matching entity the slot contents are summed per
 * resource and compared with the target. The first entity that meets the target wins; otherwise
 * the entity closest to the target by DifferenceFromTarget is reported as the current value. The
 * zone id plays no part in the comparison.
 */
using Framework.Services;
using Graph.EventGraph.Goals;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Building;
using Service.EntityManager;
using Service.UI;
using Service.EventService;
using Service.EventService.Events;
using Service.Sector;
using Service.IngameUI;
using Service.Technology;
using System.Collections.Generic;
using Systems;
using SharedData;
using SharedData.Data;
using UnityEngine;
using Components;
using Service.ECSFilter;
using Service.UIHighlighting;
using Random = System.Random;
using UserInterface;
using System;
using Data;


namespace Service.GraphLogic.EventGraph.Goals
{
    public class ResourcesInSlotInventoryGoalImpl : AmountGoalImpl<ResourcesInSlotInventoryGoal, int[]>
    {
        [InjectService] protected IAssetService assetService;
        [InjectService] protected ISectorService sectorService;
        [InjectService] protected IEntityManagerService entityManager;
        [InjectService] protected IEventService eventService;

        /// <summary>
        /// Built in InitializeCachedDataForSession and iterated by every comparison.
        /// </summary>
        private EcsFilter<NoFilterData> allEntityDefinitionsFilter;

        public override void InitializeCachedDataForSession()
        {
            // Without an inter world there is nothing to filter, so the filter is left as it is.
            if (!entityManager.HasInterWorld())
            {
                return;
            }

            var iEcsInterWorld = entityManager.GetInterWorld();
            allEntityDefinitionsFilter = iEcsInterWorld.Filter<EntityDefinitionComponent>()
                .Inc<SlotBasedInventoryComponent>().End();
        }
        
        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            var result = CompareWithAmountOnZone(zoneId, out var currentAmount);
            eventService.SetGoalCurrentValue(data, currentAmount);
            return result;
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return CheckGenericAmountSectorFulfillment(sectorId, sectorService, eventService);
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // Passes -1 as the zone id; the comparison ignores the zone, so the result equals that
            // of a zone check.
            return ExecuteFulfillmentLogic(-1);
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out int[] currentAmount)
        {
            var iEcsInterWorld = entityManager.GetInterWorld();

            // If no entity matches the definition, this all-zero array is what gets reported and
            // the check fails.
            currentAmount = new int[data.resources.Length];

            var targetResourceIDs = new int[data.resources.Length];
            for (int i = 0, c = data.resources.Length; i < c; i++)
            {
                // The goal data refers to resources by random id; these are turned into the
                // resource ids that key the inventory slots.
                targetResourceIDs[i] = assetService.GetResourceByRandomID(data.resources[i].ResourceID).resourceID;
            }

            // Holds the smallest distance from the target seen so far; an entity replaces the
            // reported amounts only when it is strictly closer.
            float minimumDistance = Single.MaxValue;
            
            Dictionary<int, int> entitySlotContent = new();

            foreach (var e in allEntityDefinitionsFilter)
            {
                int entity = e.Item1;
                int entityDefinitionID = iEcsInterWorld.GetEntityDefinitionComponent(entity).entityDefinitionID;
                if (entityDefinitionID != data.entityDefinition)
                {
                    continue;
                }

                // The dictionary is reused across entities and must be cleared, otherwise one
                // entity's slots would add to the next entity's.
                entitySlotContent.Clear();
                var inventory = iEcsInterWorld.GetSlotBasedInventoryComponent(entity);
                for (int n = 0, c = inventory.slotCount; n < c; n++)
                {
                    ResourceAmount res = inventory.GetSlotData(n);
                    // Slots holding the same resource are summed; for example, two slots with 20
                    // and 15 of one resource give 35.
                    entitySlotContent.TryGetValue(res.ResourceID, out int currentRes);
                    currentRes += res.Amount;
                    entitySlotContent[res.ResourceID] = currentRes;
                }

                var currentEntityAmounts = new int[targetResourceIDs.Length];
                for (int j = 0, c = targetResourceIDs.Length; j < c; j++)
                {
                    // A resource that is absent from the inventory counts as 0.
                    entitySlotContent.TryGetValue(targetResourceIDs[j], out var amount);
                    currentEntityAmounts[j] = amount;
                }

                // Returns at the first entity that satisfies the comparison; later entities are
                // not examined.
                if (data.Compare(currentEntityAmounts, data.Target))
                {
                    currentAmount = currentEntityAmounts;
                    return true;
                }

                // Entities that miss the target still feed progress: the one closest to the target
                // becomes the reported current amount.
                float entityDistance = data.DifferenceFromTarget(currentEntityAmounts);
                if (entityDistance < minimumDistance)
                {
                    currentAmount = currentEntityAmounts;
                    minimumDistance = entityDistance;
                }
            }

            return false;
        }

        protected override string CreateUILabel()
        {
            // Only the first resource in the list appears in the label, with its plural name, its
            // current amount and its target amount.
            var iRes = assetService.GetResourceByRandomID(data.resources[0].ResourceID);
            var resourceType = localizationService.GetLocalization(iRes.ui.namePluralLocaHash);
            
            var entityType = localizationService.GetLocalization(data.locaKey);
            
            var currentAmount = eventService.GetGoalCurrentValue(data);

            // When the stored current value is null, the label is an empty string.
            if (currentAmount != null)
            {
                Dictionary<string, string> stringParameter = new()
                {
                    { "resource", resourceType },
                    { "entityType", entityType },
                    { "target", $"{currentAmount[0]}/{data.resources[0].Amount}" },
                };
            
                return localizationService.GetLocalization(-1556069998, stringParameter);
            }
            
            return string.Empty;
        }
    }
}
