/*
 * Lets the player choose one resource and an amount for a waypoint, then passes the result to
 * selectionData.onSelect. For an entity waypoint whose POI has metadata, the list is the resources
 * of its production stages, with amounts from the POI inventory. Otherwise the list is every
 * sorted resource that is not a settler, corpse or item. For zone waypoints, amounts come from the
 * zone inventory and category limits. A pooled scroll view draws the entries through OnUpdateItem.
 * Selecting a resource rescales the slider to that resource's maximum per inventory slot.
 * Inventory subscriptions made in PostCreateUI redraw the entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Framework;
using Framework.Services;
using Data;
using SharedData.Data.POIs;
using Components;
using Service.ZoneInventory;
using Service.Data;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIDef_ResourceAmountSelection : UIDefinitionEZ2
    {
        [InjectService]
        private Service.Asset.IAssetService assetService;

        [InjectService]
        private Service.UIData.IUIDataService uiDataService;

        [InjectService]
        private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;

        [InjectService]
        private Service.POI.IPOIService poiService;

        //*[start] instances
        private List<IngameResource> selectableResources;
        /// <summary>
        /// Amounts per resource id for the entity case, starting at 0 and overwritten by POI
        /// inventory updates. The keys are exactly the selectable resources.
        /// </summary>
        private Dictionary<int, int> currentAmounts;

        /// <summary>
        /// -1 means no resource is selected; OnResourceChanged then resets the slider to 0 on a 0
        /// to 100 range.
        /// </summary>
        private int currentSelectedResource = -1;
        private UIDef_ResourceAmountSelectionData selectionData;
        /// <summary>
        /// The slider's value as a float, truncated to an int when the selection is assigned.
        /// </summary>
        private float currentSelectedAmount;
        //*[end]

        //*[start] - instances, that do not need to be cached for pooling
        private UISelectableResource prefab;
        private GMPooledScrollView scrollView;
        private UISlider slider;

        private ObservableDictionary<int, int> zoneInventory;
        private ObservableDictionary<int, int> zoneCategoryLimits;
        //*[end]

        public UIDef_ResourceAmountSelection(UIDefinitionContainer container, object data = null) : base(container, data) { }

        /// <summary>
        /// Loads the element once and reuses it for later views.
        /// </summary>
        private UISelectableResource Prefab
        {
            get
            {
                if(prefab == null)
                {
                    prefab = GentlyUI.ModularUI.UIPrefabLoader.LoadUIElement("resourceOutput_selectable").GetComponent<UISelectableResource>();
                }
                return prefab;
            }
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_ResourceAmountSelectionData)
            {
                var selectionData = (UIDef_ResourceAmountSelectionData)data;

                this.selectionData = selectionData;
                selectableResources = new List<IngameResource>();
                currentAmounts = new Dictionary<int, int>();

                bool fetchAlResourceData = true;
                if (selectionData.waypoint.useEntity)
                {
                    var poiWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld(selectionData.waypoint.entity, true) as Components.EZInterWorld;
                    Components.POIComponent poiInfo;

                    // Only POIs with proper metadata will reveal what products they need
                    if (poiWorld != null && poiWorld.HasPOIComponent(selectionData.waypoint.entity, out poiInfo) && poiInfo.hasMetadata)
                    {
                        var poiMetaData = poiService.GetPOI(selectionData.waypoint.entity);

                        for (int i = 0, c = poiMetaData.ingamePOISet.resourceProductionStages.Count; i < c; i++)
                        {
                            POIResourceProductionStage productionData = poiMetaData.ingamePOISet.resourceProductionStages[i];
                            for (int j = 0, c1 = productionData.resources.Count; j < c1; j++)
                            {
                                var resourceID = productionData.resources[j].ResourceID;
                                var resource = assetService.GetResourceByRandomID(resourceID);
                                // Resources repeated across stages are added only once, so
                                // currentAmounts.Add never sees a duplicate key.
                                if (! selectableResources.Contains(resource))
                                {
                                    selectableResources.Add(resource);
                                    currentAmounts.Add(resource.resourceID, 0);
                                }
                            }
                        }

                        // Only a POI with metadata skips the full list.
                        fetchAlResourceData = false;
                    }
                }
                else
                {
                    // Only the zone case fetches these; OnUpdateItem reads them only in that case.
                    zoneInventory = zoneInventoryService._GetZoneInventory(selectionData.waypoint.zoneID);
                    zoneCategoryLimits = zoneInventoryService._GetZoneCategoryLimits(selectionData.waypoint.zoneID);
                }

                if(fetchAlResourceData)
                {
                    // Fetch all possible resources sorted
                    var sortedResources = uiDataService.GetAllResourcesSorted();
                    for (int i = 0, c = sortedResources.Length; i < c; i++)
                    {
                        var ingameResource =sortedResources[i];
                        
                        // Remove resource, if non-selectable
                        if(! Data.ModIndexAccess.IsSettler(ingameResource.resourceID) && ! Data.ModIndexAccess.IsCorpse(ingameResource.resourceID) && ! ingameResource.isItem)
                        {
                            selectableResources.Add(ingameResource);
                            // The indexer assignment tolerates a resource id that is already
                            // present.
                            currentAmounts[ingameResource.resourceID] = 0;
                        }
                    }
                }
                
                // The title from the data is used if set; otherwise a default header is used.
                AddLocalizedHeader(selectionData.title.HasValue ? selectionData.title.Value : 1279397228);
                
                AddContent("content_footer");
                scrollView = AddPooledScrollView<UISelectableResource>(Prefab, selectableResources.Count, OnUpdateItem, 4, 90, null);
                // The slider starts at 0 on a 0 to 100 range until a resource is selected.
                slider = (UISlider)AddSlider(0, 0, 100, true, OnSliderValueChanged);
                AddLocalizedButton(AssignResource, 340776683);
                EndContent();

                // An initial selection is applied only when its amount is positive.
                if(selectionData.initalResourceAmount.Amount > 0)
                {
                    currentSelectedResource = selectionData.initalResourceAmount.ResourceID;
                    currentSelectedAmount = selectionData.initalResourceAmount.Amount;
                    
                    // Setup UI for initial selection
                    var ingameResource = assetService.GetResourceByRandomID(currentSelectedResource);
                    int maxAmountPerSlot = ingameResource.maxAmountPerInventorySlot;
                    // The slider starts at the given amount. PostCreateUI then recomputes it from
                    // the slider's position: 25 of a maximum of 50 gives 0.5, which floors back to
                    // 25.
                    slider.SetInitialValue(selectionData.initalResourceAmount.Amount, 0, maxAmountPerSlot);

                    // The snap runs on a coroutine after the end of the frame. The index comes
                    // from the selectable list.
                    GentlyUI.UIManager.Instance.StartCoroutine(NextFrameUpdate(selectableResources.IndexOf(ingameResource)));
                }
            }
        }

        private IEnumerator NextFrameUpdate(int snapToIndex)
        {
            yield return new WaitForEndOfFrame();
            scrollView.SnapToElement(snapToIndex);
        }
        

        /// <summary>
        /// With setSliderToFull false, OnResourceChanged keeps the slider's current ratio for the
        /// initial selection.
        /// </summary>
        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);

            // Set up the slider for the current selection
            OnResourceChanged();

            // Refresh informations on selected resource when inventory or capacities change
            if (! selectionData.waypoint.useEntity)
            {
                zoneInventoryService._GetZoneInventory(selectionData.waypoint.zoneID).SubscribeTo(this, (_zoneInventory) =>
                {
                    StartUpdateUI();
                });
                zoneInventoryService._GetZoneCategoryLimits(selectionData.waypoint.zoneID).SubscribeTo(this, (_zoneCategoryLimits) =>
                {
                    StartUpdateUI();
                });
            }
            // Refresh informations on selected resource when POI inventory updates
            else
            {
                // Both callbacks of the component subscription go to the same handler.
                dataService.SubscribeToComponent<POIInventoryComponent>(this, selectionData.waypoint.entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                    (entity, poiInventoryComponent) => OnPOIInventoryUpdate(entity, poiInventoryComponent),
                    (entity, poiInventoryComponent) => OnPOIInventoryUpdate(entity, poiInventoryComponent)
                );
            }
        }

        /// <summary>
        /// Only resources already in currentAmounts are updated; other inventory entries are
        /// ignored. All visible entries are then redrawn.
        /// </summary>
        private void OnPOIInventoryUpdate(int entity, POIInventoryComponent poiInventoryComponent)
        {
            for(int i = 0, c = poiInventoryComponent.inventory.Length; i < c; i++)
            {
                var inventoryResource = poiInventoryComponent.inventory[i];
                if (currentAmounts.ContainsKey(inventoryResource.ResourceID))
                {
                    currentAmounts[inventoryResource.ResourceID] = inventoryResource.Amount;
                }
            }
            scrollView.UpdateAllDisplayedItems();
        }

        /// <summary>
        /// The dictionaries are fetched again before the redraw, because OnUpdateItem reads these
        /// fields. This method is scheduled only by the zone subscriptions.
        /// </summary>
        protected override void UpdateUI()
        {
            base.UpdateUI();
            
            // Make sure to update all capacities
            zoneInventory = zoneInventoryService._GetZoneInventory(selectionData.waypoint.zoneID);
            zoneCategoryLimits = zoneInventoryService._GetZoneCategoryLimits(selectionData.waypoint.zoneID);
            scrollView.UpdateAllDisplayedItems();
        }

        /// <summary>
        /// With nothing selected, the first selectable resource is sent with amount 0, so the list
        /// must not be empty. Otherwise the float amount is truncated, so 12.8 becomes 12.
        /// </summary>
        private void AssignResource()
        {
            Data.ResourceAmount resourceAmount;
            if(currentSelectedResource == -1)
            {
                resourceAmount = new Data.ResourceAmount(selectableResources[0].resourceID, 0);
            }
            else
            {
                resourceAmount = new Data.ResourceAmount(currentSelectedResource, (int)currentSelectedAmount);
            }
            selectionData.onSelect(resourceAmount);
        }
        
        private void OnSliderValueChanged(float value)
        {
            currentSelectedAmount = value;
        }

        /// <summary>
        /// Pooled items are reused for different indexes, so the data, the selected state and the
        /// toggle callback are all set again each time. Zone entries show the category limit;
        /// entity entries pass false and -1.
        /// </summary>
        private void OnUpdateItem(UnityEngine.Behaviour item, int dataIndex)
        {
            UISelectableResource slRes = (UISelectableResource) item;

            var ingameResource = selectableResources[dataIndex];
            if(! selectionData.waypoint.useEntity)
            {
                slRes.Setup(new Data.ResourceAmount(ingameResource.resourceID, zoneInventory[ingameResource.resourceID]), true, zoneCategoryLimits[ingameResource.categoryID]);
            }
            else
            {
                slRes.Setup(new Data.ResourceAmount(ingameResource.resourceID, currentAmounts[ingameResource.resourceID]), false, -1);
            }

            if(ingameResource.resourceID == currentSelectedResource)
            {
                slRes.SetInitialValue(true);
            }
            else
            {
                slRes.SetInitialValue(false);
            }

            slRes.SetToggleCallback(isOn =>
            {
                if (isOn)
                {
                    OnSelectResource(ingameResource.resourceID);
                }
                else
                {
                    OnDeselectResource(ingameResource.resourceID);
                }
            });

        }

        /// <summary>
        /// If nothing was selected before, the slider is filled to the new maximum. For example, a
        /// resource with 50 per slot starts at 50.
        /// </summary>
        private void OnSelectResource(int resourceID)
        {
            bool prevValueNull = currentSelectedResource == -1;
            currentSelectedResource = resourceID;
            scrollView.UpdateAllDisplayedItems();
            OnResourceChanged(prevValueNull);
        }

        /// <summary>
        /// A deselect is ignored unless it matches the current selection.
        /// </summary>
        private void OnDeselectResource(int resourceID)
        {
            if(currentSelectedResource == resourceID)
            {
                currentSelectedResource = -1;
                OnResourceChanged();
            }
        }

        /// <summary>
        /// This keeps the slider's ratio across resources unless asked to fill it. For example, a
        /// value of 20 on a maximum of 40 gives 0.5, and a new resource with 60 per slot sets the
        /// value to floor(30) = 30. The value is also stored as the selected amount.
        /// </summary>
        private void OnResourceChanged(bool setSliderToFull = false)
        {
            if(currentSelectedResource != -1)
            {
                //* Get ingame resource instance
                var ingameResource = assetService.GetResourceByRandomID(currentSelectedResource);
                
                //* Handle UI for resource change
                int maxAmountPerSlot = ingameResource.maxAmountPerInventorySlot;

                float slidePercentage = 1;
                if(! setSliderToFull)
                {
                   slidePercentage = Mathf.Clamp01(Mathf.InverseLerp(0,slider.GetMaxValue(),slider.Value));
                }
                int inititalValue = Mathf.FloorToInt(maxAmountPerSlot * slidePercentage);
                slider.SetInitialValue(inititalValue, 0, maxAmountPerSlot);
                OnSliderValueChanged(inititalValue);
            }
            else
            {
                // With no selection, the slider shows 0 on a 0 to 100 range. currentSelectedAmount
                // keeps its last value.
                slider.SetInitialValue(0,0,100);
            }
        }
    }
}
