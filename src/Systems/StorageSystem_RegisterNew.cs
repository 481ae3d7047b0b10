/*
 * Adds the storage capacity of newly seen storage buildings to their zone's per-category limits.
 * Each new storage is tagged InitStep1, which the filter excludes, so it is registered once.
 * Explicit per-category overrides are applied first and recorded in modifiedCategoryAmount, then
 * the base value is added for every remaining resource category. When at least one storage was
 * registered, the building service recalculates the construction malus of every building under
 * construction.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    public partial class StorageSystem_RegisterNew : DefaultSystem<EZEcsWorld>
    {
        public StorageSystem_RegisterNew(EZEcsWorld world) : base(world)
        {
            modifiedCategoryAmount = new HashSet<int>();
        }

        public override void Destroy(EcsSystems systems)
        { }

        public override void Init(EcsSystems systems)
        { }

        public override void PreInit(EcsSystems systems)
        {
            incomingStorages = world.Filter<StorageComponent>()
                .TagsSet(TagID.s_EntityTypeBuilding | TagID.s_UseInventory | TagID.s_HasStorage)
                .TagsNotSet(TagID.s_InitStep1 | TagID.s_InitStep2)
                .End();

            buildingsInConstruction = world.Filter<StorageComponent>()
                .TagsSet(TagID.s_EntityTypeBuilding | TagID.s_UseInventory | TagID.s_HasStorage | TagID.s_InBuilding | TagID.s_Constructed | TagID.s_UnderConstruction)
                .End();
        }

        public override void Run(EcsSystems systems, float dt = 0f)
        {
            int zoneID = world.ZoneID;
            bool registeredAny = false;

            foreach (var entity in incomingStorages)
            {
                registeredAny = true;
                // modifiedCategoryAmount is shared with SetInitialValues and holds only the
                // current building's overridden categories.
                modifiedCategoryAmount.Clear();

                world.AddTag(entity, TagID.s_InitStep1);
                ref StorageComponent storageComponent = ref world.GetStorageComponent(entity);
                // usedCategories starts empty and records the amount this storage added for each
                // category.
                storageComponent.usedCategories = new Dictionary<int, int>();

                // Overwrite specific CategoryStorages
                if (storageComponent.overrideBaseValue != null)
                {
                    for (int i = 0, l = storageComponent.overrideBaseValue.Length; i < l; i++)
                    {
                        Data.CategoryAmount categoryAmount = storageComponent.overrideBaseValue[i];
                        // Overrides of 0 or less add nothing but are still recorded below, which
                        // stops the base value from being added for that category.
                        if (categoryAmount.amount > 0)
                        {
                            zoneInventory.IncreaseCategoryLimit(zoneID, categoryAmount.categoryID, categoryAmount.amount);
                            storageComponent.usedCategories[categoryAmount.categoryID] = categoryAmount.amount;
                        }

                        modifiedCategoryAmount.Add(categoryAmount.categoryID);
                    }
                }

                if (storageComponent.baseValueForAllCategories > 0)
                {
                    SetInitialValues(ref storageComponent);
                }
            }

            if (registeredAny)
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
        /// Adds baseValueForAllCategories to the zone limit of every resource category that was not
        /// overridden. With categories A, B and C, an override of 50 for A and a base of 20, A gets
        /// 50 while B and C get 20 each.
        /// </summary>
        private void SetInitialValues(ref StorageComponent storageComponent)
        {
            List<int> resourceCategories = assetService.GetResourceCategories();
            for (var categoryIndex = 0; categoryIndex < resourceCategories.Count; categoryIndex++)
            {
                var categoryID = resourceCategories[categoryIndex];
                if (modifiedCategoryAmount.Contains(categoryID))
                {
                    continue;
                }

                zoneInventory.IncreaseCategoryLimit(world.ZoneID, categoryID, storageComponent.baseValueForAllCategories);

                storageComponent.usedCategories[categoryID] = storageComponent.baseValueForAllCategories;
            }
        }
    }
}
