/*
 * Holds SettlerVisualsSystem_Init's state: five injected services, a filter over all settlers, an
 * array of adult settler entity definitions, the last definition index and the settler resource
 * ID.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SettlerVisualsSystem_Init
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Zone.IZoneService zoneService;
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.EntityManager.IEntityManagerService entityManagerService;
        [InjectService] private Service.Pathfinding.IPathfindingService pathfindingService;

        private EcsFilter<NoFilterData> filter_allSettlers;
        /// <summary>
        /// Null until assigned, because the field has no initializer.
        /// </summary>
        private Service.Asset.EntityDefinition[] adultSettlerDefinitions;
        /// <summary>
        /// lastDefinitionIndex and settlerResourceID are ints that start at 0.
        /// </summary>
        private int lastDefinitionIndex;
        private int settlerResourceID;

        /// <summary>The most settlers shown walking around in one zone; the zone's settler count may be higher.</summary>
        private const int MAX_SETTLER_VISUALS = 200;
    }
}
