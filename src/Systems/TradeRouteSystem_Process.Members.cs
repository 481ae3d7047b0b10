/*
 * Holds TradeRouteSystem_Process's state: injected trade route, entity manager, inventory
 * transfer, statistics and unit services, a dictionary of statistics amounts and the filter
 * filter_newWaypoint.
 */
using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class TradeRouteSystem_Process
    {
        [InjectService] private Service.TradeRoute.ITradeRouteService tradeRouteService;
        [InjectService] private Service.EntityManager.IEntityManagerService entityManagerService;
        [InjectService] private Service.InventoryTransfer.IInventoryTransferService inventoryTransferService;
        [InjectService] private Service.Statistics.IStatisticsService statisticsService;
        [InjectService] private Service.Unit.IUnitService unitService;

        /// <summary>
        /// Keyed by int with int values; its indexer throws on a missing key while TryGetValue does
        /// not, and the field is null until created.
        /// </summary>
        private Dictionary<int, int> statisticsAmounts;
        private EcsFilter<NoFilterData> filter_newWaypoint;
    }
}
