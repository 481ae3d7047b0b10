/*
 * Holds StorageSystem_UnregisterRemoved's state: the same three injected services as its register
 * counterpart, a set of category IDs, and filters for outgoing storages and buildings in
 * construction.
 */
using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class StorageSystem_UnregisterRemoved
    {
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventory;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.Asset.IAssetService assetService;

        /// <summary>
        /// Adding an ID that is already present leaves the HashSet unchanged; the field has no
        /// initializer.
        /// </summary>
        private HashSet<int> modifiedCategoryAmount;
        private EcsFilter<NoFilterData> outgoingStorages;
        private EcsFilter<NoFilterData> buildingsInConstruction;
    }
}
