/*
 * Lists the goods one POI holds in a three-column pooled scroll view and, when a target inventory
 * is given, lets each entry be dragged into it. CreateUI subscribes to the POI's inventory
 * component. Each change rebuilds resourceAmounts, resizes the scroll view and switches between
 * the list and an empty-state label. The scroll view then calls OnUpdateItem for the rows it
 * shows, which read from resourceAmounts by index.
 */
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Backtrace.Unity.Model;
using SharedData.Data.POIs;
using Systems;
using Service.POI;
using Service.Zone;

namespace UserInterface
{
    public class UIDef_POIInventory : UIDefinitionEZ2
    {
        [InjectService] private IAssetService assetService;

        private UITextComponent noResourcesLabel;
        private UIResourceOutput prefab;
        private UIDef_POIInventoryData poiInvData;
        private GMPooledScrollView scrollView;

        private UIResourceDropZone parentDropzone;

        /// <summary>
        /// Entries in display order with items first; tempResources and tempItems are reusable
        /// buffers that are cleared on each update.
        /// </summary>
        private List<ResourceAmount> resourceAmounts = new();
        private List<ResourceAmount> tempResources = new();
        private List<ResourceAmount> tempItems = new();

        private const int COLUMNS = 3;

        public UIDef_POIInventory(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }
        
        /// <summary>
        /// Loaded on first use and then reused as the template for every pooled row.
        /// </summary>
        private UIResourceOutput Prefab
        {
            get
            {
                if (prefab == null)
                    prefab = UIPrefabLoader.LoadUIElement("resourceOutput_drag").GetComponent<UIResourceOutput>();
                return prefab;
            }
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Found among the root container's parents and passed to each drag as its source drop
            // zone.
            this.parentDropzone = rootContainer.GetComponentInParent<UIResourceDropZone>();

            if (data is UIDef_POIInventoryData poiInventoryData)
            {
                this.poiInvData = poiInventoryData;
                
                noResourcesLabel = this.AddLocalizedText(-1746355238,
                    alignment: TextAlignmentOptions.Center);
                
                scrollView = AddPooledScrollView<UIResourceOutput>(Prefab, onUpdateItem: this.OnUpdateItem, columns: COLUMNS, rowHeight: 90);

                // fireCreationIfAlreadyPresent runs OnInventoryUpdate at once for a component that
                // already exists, so the list fills without waiting for a change.
                dataService.SubscribeToComponent<Components.POIInventoryComponent>(this, poiInventoryData.poiEntity,
                    OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnInventoryUpdate, OnInventoryUpdate);
            }
        }

        /// <summary>
        /// Redraws the visible rows so each drag picks its target slot again from the target
        /// inventory.
        /// </summary>
        public void OnTargetInventoryChanged()
        {
            this.scrollView.UpdateAllDisplayedItems();
        }

        private void OnInventoryUpdate(int entity, Components.POIInventoryComponent poiInventoryComponent)
        {
            tempItems.Clear();
            tempResources.Clear();
            resourceAmounts.Clear();

            var inventory = poiInventoryComponent.inventory;
            // Example: entries resource R 5, item I 1 and resource S 0 give S skipped and the
            // order I, R, so the item count becomes 2.
            for (int j = 0, m = inventory.Length; j < m; j++)
            {
                var item = inventory[j];
                if (item.Amount <= 0)
                    continue;

                // Items and plain resources are told apart by the asset's isItem flag.
                if (assetService.GetResourceByRandomID(item.ResourceID).isItem)
                {
                    tempItems.Add(item);
                }
                else
                {
                    tempResources.Add(item);
                }
            }

            resourceAmounts.AddRange(tempItems);
            resourceAmounts.AddRange(tempResources);
            scrollView.UpdateItemCount(resourceAmounts.Count);
            ToggleContents();
        }

        private void OnUpdateItem(UIBehaviour item, int dataIndex)
        {
            UIResourceOutput resourceOutput = item as UIResourceOutput;
            var resourceAmount = resourceAmounts[dataIndex];
            
            resourceOutput.Setup(resourceAmount, showAmount: true, trend: UIResourceOutput.TrendType.HideTrend);

            // Without a target inventory the rows only display; with one, each row drags from this
            // POI to the target's first slot that holds the same resource, or else to an empty
            // slot.
            if (poiInvData.targetInventory != null)
            {
                var drag = resourceOutput.AllowDrag();
                drag.SetupDragFromPOI(resourceAmount, poiInvData.poiEntity, parentDropzone);
                drag.SetTargetDropzone(poiInvData.targetInventory.GetFirstResourceOrEmptySlot(resourceAmount.ResourceID));
            }
            else
            {
                resourceOutput.DenyDrag();
            }
        }

        private void ToggleContents()
        {
            // Exactly one of the label and the list is active, and an empty inventory shows the
            // label.
            noResourcesLabel.gameObject.SetActive(resourceAmounts.Count == 0);
            scrollView.gameObject.SetActive(resourceAmounts.Count > 0);
        }

        public override void OnDispose()
        {
            base.OnDispose();
            scrollView     = null;
            parentDropzone = null;
            resourceAmounts = null;
            tempResources   = null;
            tempItems       = null;
        }
    }
}
