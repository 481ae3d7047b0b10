/*
 * Drop target for dragged resources. A setup call records what kind of inventory the zone stands
 * for, plus a target entity or ID and, for slots, a slot number. A drop is accepted only when the
 * zone is unlocked, the dragged element carries resource drag data, the resource's item flag fits
 * the slot kind and a static table allows the pairing. OnDrop passes the drag data to
 * ProcessDragData, which picks an inventory transfer call from the data's runtime type and the
 * zone's type. It shows a fly-up overlay when a checked transfer moves nothing or a swap fails.
 */
using System;
using System.Collections.Generic;
using Components;
using Data;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Input;
using Service.InventoryTransfer;
using Service.UI;
using UnityEngine;

namespace UserInterface
{
    public class UIResourceDropZone : GMDropzone
    {
        /// <summary>
        /// Kind of inventory a dropzone stands for. None is not a key in the permission table, so a
        /// cleared zone refuses every drop.
        /// </summary>
        public enum UITargetInventoryType
        {
            SlotBasedInventory = 0,
            Zone = 1,
            Trader = 2,
            Trade_ToTrader = 3,
            Trade_ToVehicle = 4,
            POI = 5,
            SlotBasedInventoryItems = 6, 
            None = 999,
        }

        [InjectService] protected IInventoryTransferService inventoryTransferService;
        [InjectService] protected IAssetService assetService;
        [InjectService] protected IUIService uiService;

        public UITargetInventoryType inventoryType = UITargetInventoryType.None;
        /// <summary>
        /// Entity or ID that transfers aim at; its meaning depends on inventoryType (zone, POI,
        /// trader or inventory entity).
        /// </summary>
        private int target;
        /// <summary>
        /// Slot number for slot-based targets. SetupForZone, SetupForPOI and SetupForTrader leave
        /// it as an earlier setup set it.
        /// </summary>
        private int slotID;
        
        /// <summary>
        /// While true, CheckIfDropIsAllowed refuses every drop.
        /// </summary>
        private bool isLocked = false;
        
        /// <summary>
        /// Maps this zone's type to the types allowed for the dragged element's CurrentDropzone.
        /// Example: a Zone dropzone accepts only when CurrentDropzone is SlotBasedInventory or
        /// SlotBasedInventoryItems, while Trader and Trade_ToVehicle accept only each other.
        /// </summary>
        private static Dictionary<UITargetInventoryType,List< UITargetInventoryType>> _inventoryPermissionMapping = new Dictionary<UITargetInventoryType, List<UITargetInventoryType>>()
        {
            {UITargetInventoryType.SlotBasedInventory, new(){
                UITargetInventoryType.SlotBasedInventory,
                UITargetInventoryType.Trade_ToTrader,
                UITargetInventoryType.Zone,
                UITargetInventoryType.POI,
            } },
            {UITargetInventoryType.SlotBasedInventoryItems, new(){
                UITargetInventoryType.SlotBasedInventoryItems,
                UITargetInventoryType.Trade_ToTrader,
                UITargetInventoryType.Zone,
                UITargetInventoryType.POI,
            } },
            {UITargetInventoryType.Zone, new(){
                UITargetInventoryType.SlotBasedInventory,
                UITargetInventoryType.SlotBasedInventoryItems,
            } },
            {UITargetInventoryType.POI, new(){
                UITargetInventoryType.SlotBasedInventory,
                UITargetInventoryType.SlotBasedInventoryItems,
            }},
            {UITargetInventoryType.Trade_ToVehicle, new(){
                UITargetInventoryType.Trader,
            }},
            {UITargetInventoryType.Trader, new(){
                UITargetInventoryType.Trade_ToVehicle,
            }},
            {UITargetInventoryType.Trade_ToTrader, new (){
                UITargetInventoryType.SlotBasedInventory,
                UITargetInventoryType.SlotBasedInventoryItems,
            }}
        };

        public int SlotID => slotID;

        public RectTransform GetRectTransform()
        {
            return RectTransform;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Fills the InjectService fields, which CheckForPermission and ProcessDragData
            // dereference, so this must run before any drop.
            Core.GetInstance().InjectServicesFor(this);
        }

        public void ClearDropzone()
        {
            // Only the type is reset; target and slotID keep their values, but None has no
            // permission entry, so drops are refused.
            inventoryType = UITargetInventoryType.None;
        }
        
        public void SetupForZone(int zoneID)
        {
            inventoryType = UITargetInventoryType.Zone;
            target = zoneID;
        }
        
        public void SetupForPOI(int poiID)
        {
            inventoryType = UITargetInventoryType.POI;
            target = poiID;
        }
        
        public void SetupForTrader(int traderID)
        {
            inventoryType = UITargetInventoryType.Trader;
	    target = traderID;
        }

        /// <summary>
        /// isItemSlot picks the item-only slot type, which CheckForPermission enforces against the
        /// resource's isItem flag.
        /// </summary>
        public void SetupForSlotBasedInventory(int entity, int slotID, bool isItemSlot)
        {
            if (isItemSlot)
            {
                inventoryType = UITargetInventoryType.SlotBasedInventoryItems;
            }
            else
            {
                inventoryType = UITargetInventoryType.SlotBasedInventory;
            }
            target = entity;
            this.slotID = slotID;
        }
        
        /// <summary>
        /// An outgoing inventory becomes Trade_ToTrader, otherwise Trade_ToVehicle, which accepts
        /// only drags whose CurrentDropzone is Trader.
        /// </summary>
        public void SetupForTrade(bool isOutgoingInventory, int entity, int slotID)
        {
            if (isOutgoingInventory)
            {
                inventoryType = UITargetInventoryType.Trade_ToTrader;
            }
            else
            {
                inventoryType = UITargetInventoryType.Trade_ToVehicle;
            }
            target = entity;
            this.slotID = slotID;
        }

        public void LockDropZone()
        {
            isLocked = true;
        }

        public void UnlockDropZone()
        {
            isLocked = false;
        }


        /// <summary>
        /// The &amp;&amp; chain short-circuits in order. The IDragData check therefore runs before
        /// CheckForPermission, which reads the UIResourceDrag component and its data directly.
        /// </summary>
        protected override bool CheckIfDropIsAllowed()
        {
            return base.CheckIfDropIsAllowed()
                   && isLocked == false
                   && GMDraggable.currentDraggedElement.GetComponent<IDragData<UIResourceDrag.ResourceDragDataBase>>() != null
                   && CheckForPermission();
        }

        private bool CheckForPermission()
        {
            UIResourceDrag es;
            UIResourceDrag.ResourceDragDataBase data;

            es =  GMDraggable.currentDraggedElement.GetComponent<UIResourceDrag>();
            data = es.GetData();
            IngameResource res = assetService.GetResourceByRandomID(data.resourceAmount.ResourceID);
            
            // The item flag is checked before the table. SlotBasedInventoryItems takes only
            // resources with isItem set, SlotBasedInventory only those without, and other types
            // skip this check.
            if (inventoryType == UITargetInventoryType.SlotBasedInventoryItems && res.isItem == false)
            {
                return false;
            }
            else if (inventoryType == UITargetInventoryType.SlotBasedInventory && res.isItem)
            {
                return false;
            }


            // ContainsKey guards the lookup, so a type missing from the table yields false instead
            // of throwing.
            return _inventoryPermissionMapping.ContainsKey(inventoryType) && _inventoryPermissionMapping[inventoryType].Contains(es.CurrentDropzone.inventoryType);
        }

        public override void OnDrop(GMDraggedObject droppedElement)
        {
            // The base handler runs only for a non-null droppedElement, but the transfer below
            // still runs, reading the drag data from GMDraggable.currentDraggedElement.
            if (droppedElement != null)
            {
                base.OnDrop(droppedElement);
            }

            var draggedElement = GMDraggable.currentDraggedElement.GetComponent<IDragData<UIResourceDrag.ResourceDragDataBase>>();
            if (draggedElement != null)
            {
                var data = draggedElement.GetData();
                ProcessDragData(data);
            }
        }

        /// <summary>
        /// localizationKey stays 0 unless an outcome below calls for the fly-up message.
        /// </summary>
        public virtual void ProcessDragData(UIResourceDrag.ResourceDragDataBase data, int customAmount = 0)
        {
            // customAmount wins only when positive. With a dragged amount of 50, customAmount 0
            // uses 50 and customAmount 10 uses 10.
            int amountToUse = customAmount > 0 ? customAmount : data.resourceAmount.Amount;
            int localizationKey = 0;
            // Matches the runtime type of the drag data; an unmatched type performs no transfer
            // and shows no message.
            switch (data)
            {
                case UIResourceDrag.ResourceDragData_FromSlot resSlot:
                    switch (inventoryType)
                    {
                        case UITargetInventoryType.Zone:
                            int transferRes = inventoryTransferService.SlotToZone(resSlot.fromEntity, resSlot.fromSlot, target, amountToUse);

                            if (amountToUse > 0 && transferRes == 0)
                            {
                                localizationKey = 977288578;
                            }
                            break;
                        // Trader and POI transfers ignore the service's result, so no message
                        // follows them.
                        case UITargetInventoryType.Trader:
                            inventoryTransferService.SlotToTrader(target, resSlot.fromEntity, resSlot.fromSlot, resSlot.resourceAmount.ResourceID, amountToUse);
                            break;
                        case UITargetInventoryType.POI:
                            inventoryTransferService.SlotToPOI(resSlot.fromEntity, resSlot.fromSlot, target, resSlot.resourceAmount.ResourceID, amountToUse);
                            break;
                        // Every other type, including the slot-based and trade types, is treated
                        // as a slot target. The target entity is looked up in whichever packed
                        // world holds it to read what slotID currently contains.
                        default:

                            var world = EcsWorld.GetPackedWorld(target);
                            ResourceAmount? slotData = null;
                            if (world is EZInterWorld interWorld)
                            {
                                slotData = interWorld.GetSlotBasedInventoryComponent(target).GetSlotData(slotID);
                            }
                            else if (world is EZMiscWorld miscWorld)
                            {
                                slotData = miscWorld.GetSlotBasedInventoryComponent(target).GetSlotData(slotID);
                            }

                            // If the world is neither EZInterWorld nor EZMiscWorld, slotData stays
                            // null and nothing is transferred.
                            if (slotData.HasValue)
                            {
                                var slot = slotData.Value;
                                // A slot holding a different resource is swapped with the source
                                // slot instead of merged, and break skips SlotToSlot. A failed
                                // swap raises the message.
                                if (slot.Amount > 0.0f && slot.ResourceID != resSlot.resourceAmount.ResourceID)
                                {
                                    if (!inventoryTransferService.SlotToSlotSwap(
                                            resSlot.fromEntity, resSlot.fromSlot,
                                            target, slotID))
                                    {
                                        localizationKey = 977288578;
                                    }

                                    break;
                                }
                                
                                int transferResult = inventoryTransferService.SlotToSlot(
                                    resSlot.fromEntity, resSlot.fromSlot,
                                    target, slotID, amountToUse);

                                // Example: dragging 20 into a slot where SlotToSlot returns 0
                                // shows the full-inventory message, while a result of 15 shows
                                // nothing.
                                if (amountToUse > 0 && transferResult == 0)
                                {
                                    localizationKey = 1490517520; // full inventory localization key
                                }
                            }
                
                            break;
                    }
                    break;
                case UIResourceDrag.ResourceDragData_FromZone dataFromZone:
                    
                    // Zone drags are handled only for targets packed in an EZInterWorld; other
                    // worlds reach break without any transfer.
                    var world2 = EcsWorld.GetPackedWorld(target);
                    if (world2 is EZInterWorld interWorld2)
                    {
                        ResourceAmount slot1 =
                            interWorld2.GetSlotBasedInventoryComponent(target)
                                .GetSlotData(slotID);
                        
                        // If the slot already holds another resource, its whole amount is first
                        // sent to the dragged-from zone, so the slot is free for ZoneToSlot.
                        if (slot1.ResourceID != dataFromZone.resourceAmount.ResourceID && slot1.Amount > 0.0f)
                        {
                            inventoryTransferService.SlotToZone(target, slotID, dataFromZone.zoneID, slot1.Amount);
                        }
                        
                        (int assignCount, int storeCount) res =
                            inventoryTransferService.ZoneToSlot(dataFromZone.zoneID, target, slotID, dataFromZone.resourceAmount.ResourceID, amountToUse);


                        // The message appears only when assignCount is 0 while storeCount is
                        // positive.
                        if (amountToUse > 0 && res.assignCount == 0 && res.storeCount > 0)
                        {
                            localizationKey = 1490517520; // full inventory localization key
                        }
                    }

                    
                    break;
                case UIResourceDrag.ResourceDragData_FromPOI dataFromPOI:
                    var world3 = EcsWorld.GetPackedWorld(target);
                    if (world3 is EZInterWorld interWorld3)
                    {
                        ResourceAmount slot1 =
                            interWorld3.GetSlotBasedInventoryComponent(target)
                                .GetSlotData(slotID);

                        // The same clearing step as for zones: a different resource in the slot
                        // moves in full to the dragged-from POI entity before POIToSlot runs.
                        if (slot1.ResourceID != dataFromPOI.resourceAmount.ResourceID && slot1.Amount > 0.0f)
                        {
                            inventoryTransferService.SlotToPOI(target, slotID, dataFromPOI.poiEntity, slot1.ResourceID, slot1.Amount);
                        }
                        
			int assignCount = inventoryTransferService.POIToSlot(dataFromPOI.poiEntity, target, slotID , dataFromPOI.resourceAmount.ResourceID, amountToUse);

                        if (amountToUse > 0 && assignCount == 0)
                        {
                            localizationKey = 1490517520; // full inventory localization key
                        }

                        break;
                    }
                    
                    break;
                case UIResourceDrag.ResourceDragData_FromTrader dataFromTrader:
                    // Trader drags apply only to targets packed in an EZMiscWorld. TraderToSlot's
                    // result is not checked, so no message follows.
                    var world4 = EcsWorld.GetPackedWorld(target);
                    if (world4 is EZMiscWorld interWorld4)
                    {
                        var invComp = interWorld4.GetSlotBasedInventoryComponent(target);
                        inventoryTransferService.TraderToSlot(dataFromTrader.traderID, target, slotID,dataFromTrader.resourceAmount.ResourceID, amountToUse);
                        break;
                    }
                    
                    break;
            }

            // Any nonzero key opens the OverlayFlyUp view on the in-game canvas, colored with the
            // text-default UI color.
            if (localizationKey != 0)
            {
                uiService.OpenView(CanvasType.Ingame, "OverlayFlyUp",
                    new UIView_OverlayFlyUpData()
                    {
                textColor = GentlyUI.UIManager.UISettings.GetColor("text-default"),
                        locaKey = localizationKey
                    }, true);
            }
        }
    }
}
