using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;

namespace DataBlueprints.Gameplay
{
    /// <summary>
    /// The resource categories a building produces.
    /// </summary>
    public struct ProducedCategories
    {
        public CategoryList Value;

        public struct CategoryList
        {
            public List<int> liste;
        }
    }

    public static class ProducedCategoriesExtensions
    {
        /// <summary>
        /// The categories the entity's production makes: the output category of its production
        /// (set by the converting and consuming systems) and every category a manual production
        /// can make. Entities outside the zone worlds produce nothing.
        /// </summary>
        public static ProducedCategories GetProducedCategoriesComponent(this EcsWorld world, int entity)
        {
            var categories = new List<int>();
            if (world is EZEcsWorld zoneWorld)
            {
                if (zoneWorld.HasProductionComponent(entity, out ProductionComponent production))
                {
                    categories.Add(production.outputCategoryID);
                }

                if (zoneWorld.HasManualProductionComponent(entity, out ManualProductionComponent manualProduction) && manualProduction.outputCategoryIDs != null)
                {
                    categories.AddRange(manualProduction.outputCategoryIDs);
                }
            }

            return new ProducedCategories { Value = new ProducedCategories.CategoryList { liste = categories } };
        }
    }
}
