/*
 * Shows a two-column pooled scroll view of resources for one zone, with each row showing the
 * zone's stock and the limit for its category. CreateUI stores the list data, takes a pooled
 * resource list and reads the zone's inventory and category-limit observables. It can also spawn a
 * two-tab bar for resources and items, fills the list, and subscribes to changes in inventory,
 * limits, the target inventory and trade-route limits. Each of those changes schedules a refresh
 * that redraws the visible rows. OnUpdateItem binds a recycled row to allResources[dataIndex] and
 * chooses its click and drag behavior. OnDispose returns the tab bar and the pooled list.
 */
using Data;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.CustomizableUI;
using Service.UI;
using Service.UIData;
using Service.TradeRoute;
using Service.ZoneInventory;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Pool;
using System;
using Service.Data;
using Components;

namespace UserInterface
{
	public class UIDef_DetailedResourceList : UIDefinitionEZ2
    {
        [Framework.Services.InjectService]
		private IAssetService assetService;
		[Framework.Services.InjectService]
		private IZoneInventoryService zoneInventoryService;
		[Framework.Services.InjectService]
        private ICustomizableUIService customizableUIService;
		[Framework.Services.InjectService]
        private IUIDataService uiDataService;
        [Framework.Services.InjectService]
        private ITradeRouteService tradeRouteService;
		[Framework.Services.InjectService]
		private IUIService uiService;

        private ObservableDictionary<int, int> zoneInventory;
        private ObservableDictionary<int, int> zoneCategoryLimits;
        /// <summary>
        /// Cached by the Prefab property so the element is loaded only once per instance.
        /// </summary>
        private UIResourceOutputDetailed prefab;

        private UIInspectorTabbar inspectorTabbar;

        private List<IngameResource> allResources;

        private UIDetailedResourceListData listData;

        private GMPooledScrollView scrollView;
        private UIResourceDropZone parentDropzone;

        private const int COLUMNS = 2;

        /// <summary>
        /// Loads the detailed resource output element on first access and caches its component;
        /// later reads return the cached value.
        /// </summary>
        private UIResourceOutputDetailed Prefab
        {
            get
            {
                if (prefab == null)
                {
                    prefab = UIPrefabLoader.LoadUIElement(UIHelper.UIElementNames.resourceOutput_detailed).GetComponent<UIResourceOutputDetailed>();
                }

                return prefab;
            }
        }

        public UIDef_DetailedResourceList(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDetailedResourceListData listData)
            {
                this.listData = listData;

                // Taken from a collection pool, so OnDispose must clear and release it.
                allResources = CollectionPool<List<IngameResource>, IngameResource>.Get();
                // Searched among ancestors; rows use it as the source drop zone when dragging out
                // of the zone.
                parentDropzone = rootContainer.GetComponentInParent<UIResourceDropZone>();
                zoneInventory = zoneInventoryService._GetZoneInventory(listData.world.ZoneID);
                zoneCategoryLimits = zoneInventoryService._GetZoneCategoryLimits(listData.world.ZoneID);

                // With the item tab enabled, the item category is forced into ignoreCategories.
                // The default tab then leaves items out, and they appear only on the item tab.
                // This changes the caller's data object.
                if (listData.showItemTab)
                {
                    if (listData.ignoreCategories == null)
                    {
                        listData.ignoreCategories = new List<int>() { _ResCategoryID.resourceItem };
                    }
                    else if (!listData.ignoreCategories.Contains(_ResCategoryID.resourceItem))
                    {
                        listData.ignoreCategories.Add(_ResCategoryID.resourceItem);
                    }

                    // The tab bar is spawned only if none exists. The else branch returns an
                    // existing bar to the spawner when the tab is no longer wanted.
                    if (inspectorTabbar == null)
                    {
                        if (string.IsNullOrEmpty(listData.tabbarType)) listData.tabbarType = UIHelper.UIElementNames.inspectorTabbar;
						// An empty tabbarType falls back to the default tab bar element, and the
						// path is built from the container's UI and element folders.
						string path = System.IO.Path.Join(UIDefinitionContainer.uiFolder, UIDefinitionContainer.elementFolder, listData.tabbarType);
                        inspectorTabbar = UISpawner<UIInspectorTabbar>.SpawnUI(path, currentContainer);

                        inspectorTabbar.Setup(new UIInspectorTabbarEntry[]
                        {
                            new UIInspectorTabbarEntry()
                            {
                                icon = UIData.UIIcons.GetIconSprite(UIHelper.UIIconNames.slots),
                                labelLocaHash =_LocaID.designResourceBarTabResources,
                                labelLocaHashIsTooltip = true,
                                onValueChanged = _isOn => OnInspectorTabChanged(_isOn, 0),
                                isOn = true,
                            },
                            new UIInspectorTabbarEntry()
                            {
                                icon = UIData.UIIcons.GetIconSprite(UIHelper.UIIconNames.itemSlots),
                                labelLocaHash =_LocaID.designResourceBarTabItems,
                                labelLocaHashIsTooltip = true,
                                onValueChanged = _isOn => OnInspectorTabChanged(_isOn, 1),
                                isOn = false,
                            },
                        });
                    }
                }
                else if (inspectorTabbar != null)
                {
                    UISpawner<UIInspectorTabbar>.ReturnUI(inspectorTabbar);
                    inspectorTabbar = null;
                }

                // The item count is resynced by ShowDefaultResources right after this, so the
                // scroll view must exist before that call.
                scrollView = AddPooledScrollView<UIResourceOutputDetailed>(Prefab, allResources.Count, OnUpdateItem, COLUMNS, 60, OnReturnItem);

                ShowDefaultResources();

                // Every subscription only schedules StartUpdateUI, and the resulting UpdateUI
                // redraws the rows currently displayed.
                zoneInventory.SubscribeTo(this, _zoneInventory => StartUpdateUI());
                zoneCategoryLimits.SubscribeTo(this, _zoneCategoryLimits => StartUpdateUI());

                if(listData.targetInventory != null) 
                {
                    int entity = listData.targetInventory.GetEntity();
                    dataService.SubscribeToComponent<SlotBasedInventoryComponent>(this, entity, (_entity, _comp) => StartUpdateUI());
                }

                tradeRouteService.GetResourceLimitObservableForZone(listData.world.ZoneID).SubscribeTo(this, _resourceLimits => StartUpdateUI());
            }
        }

        private void OnInspectorTabChanged(bool isOn, int tabIndex)
        {
            // Only a tab turning on rebuilds the list; off events are ignored.
            if (!isOn) return;

            if (tabIndex == 1)
            {
                ShowItems();
            }
            else
            {
                ShowDefaultResources();
            }
        }

        /// <summary>
        /// Two modes. With explicit categories, their resources are appended in category order and
        /// only ignoreResources filters them; ignoreCategories is not consulted. Without explicit
        /// categories, all sorted resources pass through IgnoreResource. Example: categories A and
        /// B with ignoreResources [5] give all of A, then all of B, minus resource 5.
        /// </summary>
        private void ShowDefaultResources()
        {
            allResources.Clear();

            if (listData.resourceCategoriesToShow != null) 
            {
                for (int i = 0, c = listData.resourceCategoriesToShow.Count; i < c; i++)
                {
                    List<IngameResource> resourcesInCategory = assetService.GetAllResourcesForCategory(listData.resourceCategoriesToShow[i]);

                    if (listData.ignoreResources != null)
                    {
                        for (int ri = 0, rc = resourcesInCategory.Count; ri < rc; ri++)
                        {
                            if (!listData.ignoreResources.Contains(resourcesInCategory[ri].resourceID))
                            {
                                allResources.Add(resourcesInCategory[ri]);
                            }
                        }
                    }
                    else
                    {
                        allResources.AddRange(resourcesInCategory);
                    }
                }
            }
            else 
            {
                var resources = uiDataService.GetAllResourcesSorted();
                for (int i = 0, c = resources.Length; i < c; i++)
                {
                    IngameResource ingameResource = resources[i];

                    if (!IgnoreResource(ingameResource)) allResources.Add(ingameResource);
                }
            }


            // Resyncing the count keeps the scroll view's data indices inside allResources.
            scrollView.UpdateItemCount(allResources.Count);
		}

		private void ShowItems()
		{
            allResources.Clear();

            // The item tab shows every item resource, ignoring both ignore lists.
            allResources.AddRange(assetService.GetAllResourcesForCategory(_ResCategoryID.resourceItem));

			scrollView.UpdateItemCount(allResources.Count);
		}

        /// <summary>
        /// Returns true when the resource's category or ID appears in the matching list; a null
        /// list ignores nothing.
        /// </summary>
        private bool IgnoreResource(IngameResource ingameResource)
        {
            if(listData.ignoreCategories != null && listData.ignoreCategories.Contains(ingameResource.categoryID))
            {
                return true;
            }

            if (listData.ignoreResources != null && listData.ignoreResources.Contains(ingameResource.resourceID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// dataIndex indexes allResources directly, which relies on the item count set by
        /// ShowDefaultResources or ShowItems.
        /// </summary>
        private void OnUpdateItem(Behaviour item, int dataIndex) 
        {
            IngameResource ingameResource = allResources[dataIndex];

			var output = (UIResourceOutputDetailed)item;

            // Transfer lists clear any click callback a recycled row still carries. Transfer takes
            // precedence over a slot ID.
            if (listData.isResourceTransfer)
			{
                output.RemoveCurrentClickCallback();
            }
            else if (listData.slotID >= 0)
            {
                // The callback reads output.IngameResource at click time, so a recycled row
                // applies the resource it currently shows.
                output.SetClickCallback(() =>
                {
                    UpdateCustomUI(output.IngameResource.resourceID);
                });
            }
            else
            {
                output.SetClickCallback(() =>
                {
                    OpenResourceLimitEditing(output.transform as RectTransform, output.IngameResource.resourceID);
                });
            }

            // Stock is looked up by resource ID and the limit by category ID in the zone's
            // observable dictionaries.
            output.Setup(ingameResource, zoneInventory[ingameResource.resourceID], zoneCategoryLimits[ingameResource.categoryID], listData.world.ZoneID);
            if (listData.targetInventory != null) 
            {
                // Dragging is allowed only with a target inventory. The drag carries the zone's
                // full stock of the resource and targets the first slot already holding it, or an
                // empty slot.
                var dragBehaviour = output.AllowDrag();

                dragBehaviour.SetupDragFromZone(new ResourceAmount(output.ResourceID, zoneInventory[ingameResource.resourceID]), listData.world.ZoneID, parentDropzone);

                dragBehaviour.SetTargetDropzone(listData.targetInventory.GetFirstResourceOrEmptySlot(output.ResourceID));
            }
            else
            {
                // Explicitly denying drag keeps a recycled row from keeping drag set up from
                // earlier use.
                output.DenyDrag();
            }
        }

        /// <summary>
        /// Rows are reset as they go back to the scroll view's pool.
        /// </summary>
        private void OnReturnItem(Behaviour item)
        {
            ((UIResourceOutputDetailed)item).ResetPooledUI();
        }

        void UpdateCustomUI(int resourceID)
        {
			customizableUIService.ApplyResourceToSlot(listData.world.ZoneID, listData.slotID, resourceID);
        }

        private void OpenResourceLimitEditing(RectTransform target, int resourceID)
        {
			// Opens the zone resource limit editor in a dynamic window anchored to the clicked
			// row.
			uiService.OpenView(CanvasType.Ingame, UIHelper.UIViewNames.DynamicWindow, new UIView_DynamicWindowData(target, typeof(UIDef_SetResourceLimitForZone), new UIDef_SetResourceLimitForZoneData()
            {
                zoneID = listData.world.ZoneID,
                resourceID = resourceID
            },
            new Vector2(380,0),
            false,
            true));
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            // Refreshes only the rows currently displayed, with fresh stock and limits.
            scrollView.UpdateAllDisplayedItems();
        }

		public override void OnDispose()
		{
            base.OnDispose();

			// The tab bar goes back to the spawner it was spawned from.
			if (inspectorTabbar != null)
			{
				UISpawner<UIInspectorTabbar>.ReturnUI(inspectorTabbar);
				inspectorTabbar = null;
			}

            // Cleared before release so the pooled list keeps no resource references.
            allResources.Clear();
			CollectionPool<List<IngameResource>, IngameResource>.Release(allResources);
			allResources = null;

            scrollView = null;

            zoneInventory = null;
            zoneCategoryLimits = null;

            listData = null;
		}
    }

    public partial class UIDetailedResourceListData
    {
        /// <summary>
        /// When set, replaces the full sorted list with these categories, in this order.
        /// </summary>
        public List<int> resourceCategoriesToShow;
        public List<int> ignoreResources;
        public List<int> ignoreCategories;
        /// <summary>
        /// The default of -1 means no slot. Any value of 0 or more makes row clicks apply the
        /// resource to that slot instead of opening limit editing.
        /// </summary>
        public int slotID = -1;

		/// <summary>
		/// When set, rows can be dragged into this inventory, and its changes trigger refreshes.
		/// </summary>
		public UIDef_SlotBasedInventory targetInventory;
        /// <summary>
        /// When true, rows have no click action, whatever slotID holds.
        /// </summary>
        public bool isResourceTransfer;

        /// <summary>
        /// Enables the resources and items tab bar and keeps items out of the default tab.
        /// </summary>
        public bool showItemTab;
        /// <summary>
        /// Element name for the tab bar; null or empty uses the default tab bar element.
        /// </summary>
        public string tabbarType;
    }
}
