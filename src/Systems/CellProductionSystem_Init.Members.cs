/*
 * Declares CellProductionSystem_Init's only state, the filter_newCellProduction entity filter.
 */
using Leopotam.EcsLite;

namespace Systems
{
    public partial class CellProductionSystem_Init
    {
        private EcsFilter<NoFilterData> filter_newCellProduction;
    }
}
