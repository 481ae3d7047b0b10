/*
 * Declares ProductionSystem_Start's only field, filter_newProductionBuildings, and injects no
 * services.
 */
using Leopotam.EcsLite;

namespace Systems
{
    public partial class ProductionSystem_Start
    {
        private EcsFilter<NoFilterData> filter_newProductionBuildings;
    }
}
