/*
 * Makes a resource entry draggable and clickable, carrying a payload that says where the resource
 * comes from: a trader, zone, point of interest, inventory slot, or nothing beyond the amount. A
 * caller picks one SetupDrag method to build the payload and may set either a target dropzone or a
 * target inventory for clicks. A click sends the chosen amount, or everything when the transfer
 * amount is int.MaxValue, to a custom callback if one is set, and otherwise to the target. A drag
 * ending off the UI hands the payload to in-world processing, and right-clicking a slot payload
 * offers a destroy entry in a context menu.
 */
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Input;
using Service.IngameUI;
using Service.InventoryTransfer;
using Service.UI;
using Service.UIData;
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace UserInterface
{
    public class UIResourceDrag : GMDraggable, IDragData<UIResourceDrag.ResourceDragDataBase>
    {
        /// <summary>
        /// Base payload with just the amount; subclasses add the source identifiers the receiver
        /// needs.
        /// </summary>
        public class ResourceDragDataBase
        {
            public ResourceAmount resourceAmount;
        }

        public class ResourceDragData_FromTrader : ResourceDragDataBase
        {
            public int traderID;
            public int miscEntity;
        }
        public class ResourceDragData_FromZone : ResourceDragDataBase
        {
            public int zoneID;
        }

        public class ResourceDragData_FromPOI : ResourceDragDataBase
        {
            public int poiEntity;
        }

        public class ResourceDragData_FromSlot : ResourceDragDataBase
        {
            public int fromEntity;
            public int fromSlot;
        }

        //SERVICES-------------------------------
        [InjectService]
        private readonly IInputService inputService = null;
        [InjectService]
        private readonly IIngameUIService ingameUIService = null;
        [InjectService]
        private readonly IUIService uiService = null;
        [InjectService]
        private readonly IInventoryTransferService inventoryTransferService = null;
        [InjectService]
        private readonly IAssetService assetService = null;

        //CALLBACKä-------------------------------
        private Action<ResourceDragDataBase> sendResourceCallback;

        //VARIABLES--------------------------------
        private ResourceDragDataBase currentData;

        public bool hideIfEmpty = false;

        private UIResourceDropZone targetDropzone;
        private UIDef_SlotBasedInventory targetInventory;
        private UIResourceDropZone currentDropzone;


        //GETTERS--------------------------------
        public UIResourceDropZone CurrentDropzone { get { return currentDropzone; } }

        //CONSTRUCTOR----------------------------

        public UIResourceDrag()
        {
            // Services are injected at construction; if no core instance exists yet, every
            // injected field stays null.
            var core = global::Framework.Core.GetInstance();

            if (core != null)
                core.InjectServicesFor(this, true);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            SetDragDummy(UIPrefabLoader.LoadUIElement("resourceOutput_drag"));
            reparentOnDrop = false;

        }

        protected override void OnDragStarted()
        {
            base.OnDragStarted();
            // Without a prior setup call, the payload is built from a UIResourceOutput on the
            // dragged element, with no source dropzone.
            if (currentData == null)
            {
                var scroll = currentDraggedElement.GetComponent<UIResourceOutput>();

                if (scroll != null)
                {
                    SetupBasicResourceDrag(scroll.ResourceAmount);
                }
            }

            // A payload must exist by now; the drag dummy shows its amount with the trend hidden.
            CurrentDragObject.GetComponent<UIResourceOutput>().Setup(currentData.resourceAmount, false, -1, UIResourceOutput.TrendType.HideTrend,0,UIResourceOutput.ResourceDataType.Default, false, false);
        }

        protected override void OnDragEnded()
        {
            base.OnDragEnded();

            // Only drops off the UI reach the world handler; drops over UI are not handled here.
            if (!inputService.GetCurrentInputState().isPointerOverUI)
            {
                ingameUIService.ProcessDragDataInWorld(currentData);
            }
        }

        //SETUP--------------------------------------------

        public void SetupDragFromTrader(ResourceAmount resourceAmount, int traderID, UIResourceDropZone currentDropzone)
        {
            // Each setup call replaces the previous payload and records the dropzone the drag
            // starts from.
            this.currentDropzone = currentDropzone;
            currentData = new ResourceDragData_FromTrader() { resourceAmount = resourceAmount, traderID = traderID };
        }

        public void SetupDragFromSlot(ResourceAmount resourceAmount, int fromEntity, int fromSlot, UIResourceDropZone slot)
        {
            currentDropzone = slot;
            currentData = new ResourceDragData_FromSlot() { resourceAmount = resourceAmount, fromEntity = fromEntity, fromSlot = fromSlot };
        }

        public void SetupDragFromZone(ResourceAmount resourceAmount, int zoneID, UIResourceDropZone currentDropzone)
        {
            this.currentDropzone = currentDropzone;
            currentData = new ResourceDragData_FromZone { resourceAmount = resourceAmount, zoneID = zoneID };
        }

        public void SetupDragFromPOI(ResourceAmount resourceAmount, int poiEntity, UIResourceDropZone currentDropzone)
        {
            this.currentDropzone = currentDropzone;
            currentData = new ResourceDragData_FromPOI { resourceAmount = resourceAmount, poiEntity = poiEntity};
        }

        public void SetupBasicResourceDrag(ResourceAmount resourceAmount)
        {
            // A basic drag has no source dropzone.
            currentDropzone = null;
            currentData = new ResourceDragDataBase { resourceAmount = resourceAmount };
        }

        public void SetTargetDropzone(UIResourceDropZone targetDropzone)
        {
            this.targetDropzone = targetDropzone;
            // Target dropzone and target inventory exclude each other: setting one clears the
            // other, so clicks go to at most one target.
            targetInventory = null;
        }

        public void SetTargetInventory(UIDef_SlotBasedInventory targetInventory)
        {
            this.targetInventory = targetInventory;
            targetDropzone = null;
        }

        public void SetCustomClickCallback(Action<ResourceDragDataBase> sendResourceCallback)
        {
            // When set, this callback receives the payload on every click and takes precedence
            // over both targets.
            this.sendResourceCallback = sendResourceCallback;
        }

        //INTERACTION-----------------
        public override void OnClick()
        {
            // Clicks are ignored while a drag is under way.
            if (currentDraggedElement != null)
                return;

            base.OnClick();

            var transferAmount = ingameUIService.GetCurrentTransferAmount();

            //If we transfer with strg we send all
            if(transferAmount == int.MaxValue)
            {
                SendTotalResourceAmount();
                
                return;
            }

            // E.g. a transfer amount of 10 sends 10 units to the target; int.MaxValue takes the
            // total path instead.
            SendResourceAmount(transferAmount);
        }

        public override void OnRightClick()
        {
            var data = currentData;
            
            // Only slot payloads get a context menu; right-clicks on other payloads do nothing.
            if(data is ResourceDragData_FromSlot fromSlot)
            {
                if(!CanBeDestroyed(fromSlot.resourceAmount.ResourceID))
                {
                    return;
                }
                
                var entries = new UIView_ContextMenuData.ContextMenuEntry[]
                {
                    new UIView_ContextMenuData.ContextMenuEntry()
                    {
                        icon = UIData.UIIcons.GetIconSprite("trash"),
                        locaKey = 1588034919,
                        callback = () =>
                        {
                            // Arguments go as slot then entity, the reverse of the payload's field
                            // order.
                            inventoryTransferService.DestroyResourceInInventorySlot(fromSlot.fromSlot,fromSlot.fromEntity);
                        }
                    }
                };
                
                // The menu is anchored to this element's RectTransform.
                uiService.OpenView(CanvasType.ContextMenu, "CONTEXTMENU", new UIView_ContextMenuData(entries, RectTransform, false, -1f), false);
            }

            
        }

        //AMOUNT SEND FUNCTIONS-------

        private void SendResourceAmount(int amount)
        {
            if (sendResourceCallback != null)
            {
                // The callback gets only the payload; the chosen amount is not passed on.
                sendResourceCallback(GetData());
                return;
            }

            var dragData = GetData();

            //On Inventory Rightclick, we transfer to the first slot with the resource OR an empty one
            if (targetInventory != null)
            {
                // Picks the first slot already holding this resource, or else an empty one; with
                // neither, the full feedback shows and nothing moves.
                var targetSlot = targetInventory.GetFirstResourceOrEmptySlot(dragData.resourceAmount.ResourceID);

                if(targetSlot == null)
                {                                        
                    TriggerInventoryFullFeedback();
                    return;
                }
                
                targetSlot.ProcessDragData(dragData, amount);
            }

            // Reached with a dropzone only when no inventory is set, since the two targets exclude
            // each other.
            if (targetDropzone != null)
            {
                targetDropzone.ProcessDragData(dragData, amount);
                return;
            }
        }

        private void SendTotalResourceAmount()
        {
            if (sendResourceCallback != null)
            {
                sendResourceCallback(GetData());
                return;
            }

            if (targetDropzone != null)
            {
                // The total path passes 0 as the amount, where SendResourceAmount passes the
                // chosen count.
                targetDropzone.ProcessDragData(GetData(), 0);
                return;
            }

            if (targetInventory != null)
            {
                var targetSlot = targetInventory.GetFirstResourceOrEmptySlot(currentData.resourceAmount.ResourceID);

                if(targetSlot == null)
                {                                        
                    TriggerInventoryFullFeedback();
                    return;
                }
                
                targetSlot.ProcessDragData(GetData(), 0);
            }
        }

        private void TriggerInventoryFullFeedback()
        {
            // Shown as a fly-up overlay on the Ingame canvas in the default text color.
            uiService.OpenView(CanvasType.Ingame,"OverlayFlyUp", new UIView_OverlayFlyUpData()
            {
                textColor = GentlyUI.UIManager.UISettings.GetColor("text-default"),
                locaKey = 1490517520
            }, true);
        }

        public bool CanBeDestroyed(int resourceID)
        {
            // Settlers, corpses and items can never be destroyed; any other resource can.
            if(Data.ModIndexAccess.IsSettler(resourceID) || Data.ModIndexAccess.IsCorpse(resourceID))
            {
                return false;
            }

            return !assetService.GetResourceByRandomID(resourceID).isItem;
        }

        

        public ResourceDragDataBase GetData()
        {
            // Null until a setup call or the start of a drag builds a payload.
            return currentData;
        }

    }
}
