using System;
using System.Collections.Generic;
using Components;
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Data;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The slots of an entity's SlotBasedInventoryComponent as a grid of drop slots: resource slots
    /// first, then item slots. Filled slots can be dragged or clicked to send their resource to the
    /// target (a drop zone or another slot inventory), and slots take resources dropped on them.
    /// </summary>
    public class UIDef_SlotBasedInventory : UIDefinitionEZ2
    {
        [InjectService] private IAssetService assetService;

        private const float SLOT_SIZE = 75f;

        private UIDef_SlotBasedInventoryData inventoryData;
        private int entity;

        private FlexibleGridLayout slotGrid;
        private readonly List<UIResourceDropZone> slots = new();
        private readonly List<UIResourceOutput> slotOutputs = new();
        private int itemStartSlot;

        private UIInventoryConsumptionOutput consumptionOutput;
        private SlotBasedInventoryComponent currentInventory;
        private bool hasInventory;

        private UIResourceDropZone targetDropzone;
        private UIDef_SlotBasedInventory targetInventory;
        private Action<UIResourceDrag.ResourceDragDataBase> sendResourceCallback;

        private bool tradingSlots;
        private bool outgoingTradeSlots;

        public UIDef_SlotBasedInventory(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_SlotBasedInventoryData slotInventoryData)
            {
                inventoryData = slotInventoryData;
                entity = slotInventoryData.entity;

                if (slotInventoryData.showInventoryConsumption)
                {
                    dataService.SubscribeToComponent<SettlerInventoryConsumptionComponent>(this, entity,
                        OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnConsumptionChanged, OnConsumptionChanged);
                }

                slotGrid = AddContent_GridFixedColumns(slotInventoryData.slotsPerRow, SLOT_SIZE, Vector2.one * 5f);
                EndContent();

                dataService.SubscribeToComponent<SlotBasedInventoryComponent>(this, entity,
                    OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnInventoryChanged, OnInventoryChanged);
            }
        }

        public int GetEntity()
        {
            return entity;
        }

        /// <summary>
        /// Resources sent out of these slots go to the drop zone (and no longer to a target
        /// inventory).
        /// </summary>
        public void SetTargetDropzone(UIResourceDropZone targetDropzone)
        {
            this.targetDropzone = targetDropzone;
            targetInventory = null;
            RefreshSlots();
        }

        /// <summary>
        /// Resources sent out of these slots go into the other inventory's matching or first empty
        /// slot (and no longer to a target drop zone).
        /// </summary>
        public void SetTargetInventory(UIDef_SlotBasedInventory targetInventory)
        {
            this.targetInventory = targetInventory;
            targetDropzone = null;
            RefreshSlots();
        }

        /// <summary>
        /// A click on a filled slot calls this instead of sending the resource to the target; null
        /// restores the normal sending.
        /// </summary>
        public void SetOnSendResourceCallback(Action<UIResourceDrag.ResourceDragDataBase> sendResourceCallback)
        {
            this.sendResourceCallback = sendResourceCallback;
            RefreshSlots();
        }

        /// <summary>
        /// Turns the slots into one side of a trade: the outgoing side (what the vehicle gives) or
        /// the incoming side (what it gets from the trader).
        /// </summary>
        public void SetupSlotsForTrading(bool isOutgoingInventory)
        {
            tradingSlots = true;
            outgoingTradeSlots = isOutgoingInventory;
            for (int i = 0, count = slots.Count; i < count; i++)
            {
                slots[i].SetupForTrade(isOutgoingInventory, entity, i);
            }
        }

        /// <summary>
        /// The slot a resource sent here goes to: the first slot of the right kind (item or
        /// resource) that holds the resource and still has room, else the first empty one; null
        /// when there is none.
        /// </summary>
        public UIResourceDropZone GetFirstResourceOrEmptySlot(int resourceID)
        {
            if (!hasInventory)
                return null;

            IngameResource resource = assetService.GetResourceByRandomID(resourceID);
            int first = resource.isItem ? itemStartSlot : 0;
            int end = resource.isItem ? slots.Count : Mathf.Min(itemStartSlot, slots.Count);

            for (int i = first; i < end; i++)
            {
                ResourceAmount slot = currentInventory.GetSlotData(i);
                if (slot.ResourceID == resourceID && slot.Amount > 0 && slot.Amount < resource.maxAmountPerInventorySlot)
                    return slots[i];
            }

            for (int i = first; i < end; i++)
            {
                if (currentInventory.GetSlotData(i).Amount <= 0)
                    return slots[i];
            }

            return null;
        }

        private void OnInventoryChanged(int entity, SlotBasedInventoryComponent inventory)
        {
            currentInventory = inventory;
            hasInventory = true;

            UpdateSlotCount(inventory.TotalSlotCount, inventory.ItemStartSlot);
            RefreshSlots();

            if (consumptionOutput != null)
            {
                consumptionOutput.UpdateTimeLeft(inventory);
            }

            inventoryData.onInventoryChangedCallback?.Invoke();
        }

        private void OnConsumptionChanged(int entity, SettlerInventoryConsumptionComponent consumption)
        {
            if (consumptionOutput == null)
            {
                consumptionOutput = UISpawner<UIInventoryConsumptionOutput>.SpawnUI(
                    System.IO.Path.Join("UI", "Elements", UIELEMENTS.InventoryConsumptionOutput), currentContainer);
                if (consumptionOutput == null)
                    return;

                consumptionOutput.transform.SetAsFirstSibling();
                UIInventoryConsumptionOutput output = consumptionOutput;
                CacheUIObject(output.gameObject, () => UISpawner<UIInventoryConsumptionOutput>.ReturnUI(output));
            }

            consumptionOutput.Setup(consumption.consumption);
            if (hasInventory)
            {
                consumptionOutput.UpdateTimeLeft(currentInventory);
            }
        }

        /// <summary>
        /// Adds or removes drop slots until there is one per inventory slot; the kind of a slot
        /// (resource or item) follows its index.
        /// </summary>
        private void UpdateSlotCount(int totalSlotCount, int itemStartSlot)
        {
            if (slots.Count == totalSlotCount && this.itemStartSlot == itemStartSlot)
                return;

            for (int i = slots.Count - 1; i >= 0; i--)
            {
                RemoveUIElement(slots[i].gameObject);
            }
            slots.Clear();
            slotOutputs.Clear();

            this.itemStartSlot = itemStartSlot;

            SetCurrentContainer((RectTransform)slotGrid.transform);
            for (int i = 0; i < totalSlotCount; i++)
            {
                bool isItemSlot = i >= itemStartSlot;
                UIResourceDropZone slot = AddResourceDropzone(isItemSlot ? UIELEMENTS.ResourceItemDropSlot : UIELEMENTS.ResourceDropSlot);

                if (tradingSlots)
                    slot.SetupForTrade(outgoingTradeSlots, entity, i);
                else
                    slot.SetupForSlotBasedInventory(entity, i, isItemSlot);

                slots.Add(slot);
                slotOutputs.Add(slot.GetComponentInChildren<UIResourceOutput>(true));
            }
            LeaveCurrentContainer();
        }

        /// <summary>
        /// Shows every slot's content; filled slots are made draggable towards the current target,
        /// empty slots and locked settlers are not.
        /// </summary>
        private void RefreshSlots()
        {
            if (!hasInventory)
                return;

            for (int i = 0, count = slots.Count; i < count; i++)
            {
                UIResourceOutput output = slotOutputs[i];
                if (output == null)
                    continue;

                ResourceAmount slot = currentInventory.GetSlotData(i);
                if (slot.Amount <= 0)
                {
                    output.DenyDrag();
                    output.gameObject.SetActive(false);
                    continue;
                }

                output.gameObject.SetActive(true);

                int maxAmount = assetService.GetResourceByRandomID(slot.ResourceID).maxAmountPerInventorySlot;
                output.Setup(slot, true, inventoryData.hideSlotLimit ? -1 : maxAmount);
                if (!inventoryData.hideSlotLimit && maxAmount > 0)
                {
                    output.SetCapacity((float)slot.Amount / maxAmount);
                }

                if (inventoryData.lockSettlers && ModIndexAccess.IsSettler(slot.ResourceID))
                {
                    output.DenyDrag();
                    continue;
                }

                UIResourceDrag drag = output.AllowDrag();
                drag.SetupDragFromSlot(slot, entity, i, slots[i]);
                if (targetInventory != null)
                    drag.SetTargetInventory(targetInventory);
                else
                    drag.SetTargetDropzone(targetDropzone);
                drag.SetCustomClickCallback(sendResourceCallback);
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();

            slots.Clear();
            slotOutputs.Clear();
            consumptionOutput = null;
            targetDropzone = null;
            targetInventory = null;
            sendResourceCallback = null;
            hasInventory = false;
        }
    }
}
