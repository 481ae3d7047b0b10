/*
 * Removes the storage capacity of storage buildings pending deletion from their zone's
 * per-category limits, mirroring registration. Override amounts above 0 are subtracted for their
 * own categories, and the base value is subtracted for every other resource category. After any
 * such storage is handled, the building service recalculates the construction malus of buildings
 * under construction.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    public partial class StorageSystem_UnregisterRemoved : DefaultSystem<EZEcsWorld>
    {
        public StorageSystem_UnregisterRemoved(EZEcsWorld world) : base(world)
        {
            modifiedCategoryAmount = new HashSet<int>();
        }

        public override void Destroy(EcsSystems systems)
        { }

        public override void Init(EcsSystems systems)
        { }

        public override void PreInit(EcsSystems systems)
        {
            outgoingStorages = world.Filter<StorageComponent>()
                .TagsSet(TagID.s_EntityTypeBuilding | TagID.s_UseInventory | TagID.s_HasStorage | TagID.s_PendingDeletion)
                .End();

            buildingsInConstruction = world.Filter<StorageComponent>()
                .TagsSet(TagID.s_EntityTypeBuilding | TagID.s_UseInventory | TagID.s_HasStorage | TagID.s_InBuilding | TagID.s_Constructed | TagID.s_UnderConstruction)
                .End();
        }

        public override void Run(EcsSystems systems, float dt = 0f)
        {
            int zoneID = world.ZoneID;
            foreach (var entity in outgoingStorages)
            {
                modifiedCategoryAmount.Clear();

                world.AddTag(entity, TagID.s_InitStep1);
                // The component is read by value and nothing is written back; only its overrides
                // and base value are used.
                var storageComponent = world.GetStorageComponent(entity);

                // Overwrite specific CategoryStorages
                if (storageComponent.overrideBaseValue != null)
                {
                    for (int i = 0, l = storageComponent.overrideBaseValue.Length; i < l; i++)
                    {
                        Data.CategoryAmount categoryAmount = storageComponent.overrideBaseValue[i];
                        // Like registration, overrides of 0 or less subtract nothing, but the
                        // category is still recorded, which keeps the base value from being
                        // subtracted from it.
                        if (categoryAmount.amount > 0)
                        {
                            zoneInventory.DecreaseCategoryLimit(zoneID, categoryAmount.categoryID, categoryAmount.amount);
                        }

                        modifiedCategoryAmount.Add(categoryAmount.categoryID);
                    }
                }

                if (storageComponent.baseValueForAllCategories > 0)
                {
                    UnsetInitialValues(ref storageComponent);
                }
            }

            // The count is taken after the loop. The filter does not exclude InitStep1, so it
            // still counts every storage handled above.
            if (outgoingStorages.GetEntitiesCount() > 0)
            {
                foreach (var entity in buildingsInConstruction)
                {
                    ref TransformComponent transform = ref world.GetTransformComponent(entity);
                    int projectEntity = world.GetBuildingConstructionEntity(entity);
                    ref DeBuffComponent deBuffComponent = ref world.GetDeBuffComponent(projectEntity);

                    float deBuffValue = buildingService.CalculateConstructionMalusForEntity(entity, world);

                    deBuffComponent.SetConstructionMalusFactor(deBuffValue);
                }
            }
        }

        /// <summary>
        /// Subtracts the base value from the zone limit of every category the current building did
        /// not override. With categories A, B and C and an override for A, only B and C are
        /// reduced.
        /// </summary>
        private void UnsetInitialValues(ref StorageComponent storageComponent)
        {
            List<int> resourceCategories = assetService.GetResourceCategories();
            for (var categoryIndex = 0; categoryIndex < resourceCategories.Count; categoryIndex++)
            {
                var categoryID = resourceCategories[categoryIndex];
                if (modifiedCategoryAmount.Contains(categoryID))
                {
                    continue;
                }

                zoneInventory.DecreaseCategoryLimit(world.ZoneID, categoryID, storageComponent.baseValueForAllCategories);
            }
        }
    }
}
