using System.Collections.Generic;
using Data;
using Framework.Services;
using Generator;
namespace Service.InventoryTransfer
{
    [EZService]
    public interface IInventoryTransferService: IService
    {
        /// <param name="sourceZoneID"></param>
        /// <param name="targetEntity"></param>
        /// <param name="targetSlot"></param>
        /// <param name="resourceID"></param>
        /// <param name="resourceAmount"></param>
        /// <param name="considerZoneResourceLimits">
        /// Setting this to true will make the transfer consider stockpile limitations,
        /// which means that a source with a limitation of 100 resources will only let a max of 100 resources move away from the zone.
        /// </param>
        /// <returns> the amount of resources transfered.
        /// if a resource _in_ the zone is not rejected it will always return the full resource amount.
        /// </returns>
        (int transferedAmount, int actualStockpileAmount) ZoneToSlot(int sourceZoneID, int targetEntity, int targetSlot, int resourceID, int resourceAmount, bool considerZoneResourceLimits = false);

        /// <summary>
        /// Transfers a resource stack from one inventory slot to another
        /// </summary>
        /// <param name="sourceEntity"></param>
        /// <param name="sourceSlot"></param>
        /// <param name="targetEntity"></param>
        /// <param name="targetSlot"></param>
        /// <param name="resourceAmount"></param>
        /// <returns></returns>
        int SlotToSlot(int sourceEntity, int sourceSlot, int targetEntity, int targetSlot, int resourceAmount);
        /// <summary>
        /// Swaps the full contents of two slots, and the bool reports whether the swap happened.
        /// </summary>
        bool SlotToSlotSwap(int sourceEntity, int sourceSlot, int targetEntity, int targetSlot);
        
        /// <summary>
        /// Transfers resources to a zone stockpile.
        /// </summary>
        /// <param name="sourceEntity"></param>
        /// <param name="sourceSlot"></param>
        /// <param name="targetZoneID"></param>
        /// <param name="resourceAmount"></param>
        /// <param name="ignoreLimits">Will ignore zone limits for stockpile. Important for tutorial unloading etc.</param>
        /// <returns></returns>
        int SlotToZone(int sourceEntity, int sourceSlot, int targetZoneID, int resourceAmount,  bool ignoreLimits = false);
        /// <summary>
        /// Trader and POI transfers take a resource id because the source or target is not a slot.
        /// </summary>
        int TraderToSlot(int traderID, int targetEntity, int targetSlot, int resourceID, int resourceAmount);
        int SlotToTrader(int traderID, int sourceEntity, int sourceSlot, int resourceID, int resourceAmount);
        int POIToSlot(int poiEntity, int targetEntity, int targetSlot, int resourceID, int resourceAmount);
        
        /// <summary>
        /// Unlike the other transfers, this one returns no amount.
        /// </summary>
        void SlotToPOI(int sourceEntity, int sourceSlot, int targetPOIEntity, int resourceID, int resourceAmount);
        
        
        /// <summary>
        /// Checks that every resource-id to amount pair would fit in the target inventory.
        /// </summary>
        bool CanResourcesBeAddedToInventory(Dictionary<int, int> resources, Components.SlotBasedInventoryComponent toInventory);
        
        /// <summary>
        /// Destroys whatever is in that slot.
        /// </summary>
        void DestroyResourceInInventorySlot(int slotIndex, int entity);
    }
}
