/*
 * Builds one production chain view for a building and recipe: a left-to-right row of columns
 * showing the building, each input resource with the zone's stock and fill level, and the building
 * chosen to produce that input, linked by lines to the building it feeds. CreateUI lays out the
 * whole chain in one breadth-first pass and fills the toggles and resourceOutputs lists. Later
 * methods work on those lists. PostCreateUI wires the shared toggle group to building mode and
 * live building counts. OnZoneChanged subscribes to the zone inventory and limits, and those
 * subscriptions trigger UpdateUI to refresh every resource output. OnDispose returns the pooled
 * toggles and destroys the columns and the toggle group.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Components;
using Framework;
using Framework.Services;

namespace UserInterface
{
    /// <summary>
    /// Every building toggle in the chain starts building mode with this view's recipeID, whichever
    /// building it shows.
    /// </summary>
    public class UIDef_ProductionChain : UIDefinitionZone
    {
        [InjectService]
        private Service.UIData.IUIDataService uiDataService;

        [InjectService]
        private Service.Asset.IAssetService assetService;

        [InjectService]
        private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;

        [InjectService]
        private Service.Building.IBuildingService buildingService;

        [InjectService]
        private Service.UI.IUIService uiService;
        
        [InjectService]
        private Service.ZoneQuery.IZoneQueryService zoneQueryService;

        //*[start] instances
        private List<UIBuildingModeToggle> toggles;
        /// <summary>
        /// One entry per input resource shown in any column, created with amount 0. UpdateUI fills
        /// in the zone amount and fill ratio, so the list must be complete before the first update.
        /// </summary>
        private List<UIResourceOutput> resourceOutputs;

        /// <summary>
        /// One column per layer, in left-to-right order. ClearCurrentChain destroys them.
        /// </summary>
        private List<RectTransform> layerContainers;

        private int initialBuildingID;
        //*[end] instances

        //*[start] - instances not preserved between pooling
        private Service.Data.IUnsubscribable zoneInventorySubscription;
        /// <summary>
        /// Each zone change unsubscribes both of these before subscribing again. This way only the
        /// current zone's inventory and limits trigger refreshes.
        /// </summary>
        private Service.Data.IUnsubscribable zoneLimitsSubscription;

        /// <summary>
        /// The toggles share this group, so at most one building can be selected for building mode.
        /// OnDispose removes its listener and destroys it.
        /// </summary>
        private GMToggleGroup toggleGroup;
        //*[end]

        private int recipeID;

        /// <summary>
        /// A list of input resources together with the toggle they feed. The toggle of the building
        /// picked to produce each resource draws its line to connectionTarget.
        /// </summary>
        public struct LayerResourceData
        {
            public RectTransform connectionTarget;
            public int[] resources;
        }

        /// <summary>
        /// The plain prefab is used for producer toggles. The highlight prefab at 61 is used only
        /// for the chain's starting building.
        /// </summary>
        private string buildModeTogglePath = Path.Join("UI", "Elements", "toggle_buildMenu");
        private string buildModeToggleHighlightPath = Path.Join("UI", "Elements", "toggle_buildMenu_highlight");

        public UIDef_ProductionChain(UIDefinitionContainer container, object data = null) : base(container, data) {}

        /// <summary>
        /// Lays the chain out in layers from left to right: first the building itself with the
        /// recipe's inputs, then for each input of the layer before the zone's stock of it and the
        /// building that best produces it, linked to the building it feeds, whose own inputs make
        /// the next layer. A resource no building produces, or a building already in the chain,
        /// ends its branch.
        /// </summary>
        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            toggles = new List<UIBuildingModeToggle>();
            resourceOutputs = new List<UIResourceOutput>();
            layerContainers = new List<RectTransform>();
            // The group must exist before any toggle is added, because AddBuildingToggle assigns
            // it to every toggle.
            toggleGroup = rootContainer.AddToggleGroup();

            var productionChainData = (UIDef_ProductionChainData)data;
            initialBuildingID = productionChainData.buildingID;
            recipeID = productionChainData.recipeID;

            // Holds the resources of the column being processed. When it is empty, the loop below
            // never runs.
            var layer = new List<LayerResourceData>();
            // The first column holds only the starting building's toggle.
            AddLayer();
            var buildingToggle = AddBuildingToggle(buildModeToggleHighlightPath, initialBuildingID);
            // If no inputs are found for this building, output and recipe, the layer stays empty
            // and the view shows the building alone.
            if (uiDataService.GetInputResourcesForResource(initialBuildingID, productionChainData.outputResourceID, out var startPoint, recipeID))
            {
                layer.Add(new LayerResourceData() { connectionTarget = buildingToggle.RectTransform, resources = startPoint.inputResources });
            }

            // Each pass adds one column of resources and producers and collects the inputs of the
            // newly expanded producers for the next pass. The loop ends when no producer is
            // expanded.
            while (layer.Count > 0)
            {
                AddLayer();
                var nextLayer = new List<LayerResourceData>();
                foreach (var layerResourceData in layer)
                {
                    foreach (int resourceID in layerResourceData.resources)
                    {
                        // The output is listed even when no building produces the resource, so raw
                        // inputs still show their stock.
                        resourceOutputs.Add(AddResourceOutput(new Data.ResourceAmount(resourceID, 0)));

                        var buildings = uiDataService.GetProductionBuildingsForResource(resourceID);
                        // A null list ends this branch: the resource appears but gets no producer
                        // toggle.
                        if (buildings == null)
                        {
                            continue;
                        }

                        // For example, a resource made by buildings whose uiSorting values are 30,
                        // 10 and 10 is assigned the second building.
                        int buildingID = GetBestMatchingBuildingIDFromCollection(buildings);
                        // This check runs before the new toggle is added so the toggle cannot
                        // match itself. A building already in the chain is still drawn but not
                        // expanded again, which keeps a loop of buildings from repeating forever.
                        bool inChain = toggles.Exists(_toggle => _toggle.EntityID == buildingID);
                        var toggle = AddBuildingToggle(buildModeTogglePath, buildingID);
                        toggle.LineConnection.SetConnection(layerResourceData.connectionTarget);

                        // No recipe is passed here, so the producer's inputs come from the
                        // method's default recipe argument, not from this view's recipeID.
                        if (!inChain && uiDataService.HasResourceProductionChains(buildingID) && uiDataService.GetInputResourcesForResource(buildingID, resourceID, out startPoint))
                        {
                            nextLayer.Add(new LayerResourceData() { connectionTarget = toggle.RectTransform, resources = startPoint.inputResources });
                        }
                    }
                }
                layer = nextLayer;
            }
        }

        /// <summary>
        /// A column of one cell per output or toggle, placed after the layers before it; it is the
        /// current container until the next layer is added.
        /// </summary>
        private void AddLayer()
        {
            // The first column has no previous container to leave.
            if (layerContainers.Count > 0)
            {
                LeaveCurrentContainer();
            }

            var layerContainer = (RectTransform)new GameObject("Layer", typeof(RectTransform)).transform;
            layerContainer.SetParent(rootContainer.RectTransform, false);
            var grid = layerContainer.gameObject.AddComponent<FlexibleGridLayout>();
            // Each cell is 75 by 75 with 4 units of vertical spacing between the entries of a
            // column.
            grid.cellWidth = grid.cellHeight = 75f;
            grid.spacing = new Vector2(0f, 4f);

            layerContainers.Add(layerContainer);
            SetCurrentContainer(layerContainer);
        }

        /// <summary>
        /// Spawns into currentContainer, so the caller must have called AddLayer first. The toggle
        /// joins the shared group and is recorded in toggles for chain lookups, building counts and
        /// pooled return.
        /// </summary>
        private UIBuildingModeToggle AddBuildingToggle(string prefabPath, int buildingID)
        {
            var toggle = UISpawner<UIBuildingModeToggle>.SpawnUI(prefabPath, currentContainer);
            toggle.Setup(assetService.GetEntityDefinition(buildingID), false, null, uiDataService.GetIconForBuilding(buildingID));
            toggle.Group = toggleGroup;
            toggles.Add(toggle);
            return toggle;
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);

            ((UnityEngine.Events.UnityEvent<GMToggle>)toggleGroup.OnActiveToggleChanged).AddListener(ToggleBuildingMode); 

            // When building mode ends elsewhere, all toggles are switched off so the selection
            // matches the service state.
            buildingService.GetBuildingModeActiveObservable().SubscribeTo(this, (_isActive) =>
            {
                if(! _isActive)
                {
                    toggleGroup.SetAllTogglesOff();
                }
            });

            // Building counts are pushed for CurrentZoneID as it stands when the UI is created.
            zoneQueryService.GetBuildingsPerTypes(CurrentZoneID).SubscribeTo(this, OnBuildingAmountsChanged);
        }

        /// <summary>
        /// A building absent from the dictionary shows 0. Otherwise its count is the length of its
        /// list, for example {5: [12, 40]} gives building 5 a count of 2. Repeated toggles of the
        /// same building show the same count.
        /// </summary>
        private void OnBuildingAmountsChanged(Dictionary<int, List<int>> buildingAmounts)
        {
            for (int i = 0, c = toggles.Count; i < c; i++)
            {
                var toggle = toggles[i];
                if (buildingAmounts.ContainsKey(toggle.EntityID))
                {
                    toggle.UpdateBuildingCount(buildingAmounts[toggle.EntityID].Count);
                }
                else
                {
                    toggle.UpdateBuildingCount(0);
                }
            }
        }

        /// <summary>
        /// A null active toggle means none is on, which stops building mode. Turning one on starts
        /// building mode for that building and closes the dynamic window.
        /// </summary>
        private void ToggleBuildingMode(GMToggle activeToggle)
        {
            if (activeToggle != null)
            {
                var buildingModeToggle = (UIBuildingModeToggle) activeToggle;
                buildingService.StartBuildingMode(buildingModeToggle.EntityID, recipeID);
                uiService.CloseView(CanvasType.Ingame, "DynamicWindow");
            }
            else
            {
                buildingService.StopBuildingMode();
            }
        }

        /// <summary>
        /// Returns the building with the lowest uiSorting. A tie keeps the earlier entry. Buildings
        /// without an EntityInfoComponent are skipped, and the first entry is returned when none
        /// has one. The list must hold at least one id.
        /// </summary>
        private int GetBestMatchingBuildingIDFromCollection(List<int> buildings)
        {
            int uiSorting = int.MaxValue;
            int bestMatch = buildings[0];

            for (int i = 0, c = buildings.Count; i < c; i++)
            {
                int buildingID = buildings[i];

                EntityInfoComponent entityInfo;
                if (assetService.GetEntityDefinition(buildingID).GetComponent(out entityInfo) && entityInfo.uiSorting < uiSorting)
                {
                    uiSorting = entityInfo.uiSorting;
                    bestMatch = buildingID;
                }
            }

            return bestMatch;
        }

        /// <summary>
        /// Toggles go back to the spawner pool and their list is emptied. The column objects are
        /// destroyed outright.
        /// </summary>
        private void ClearCurrentChain()
        {
            for (int i = 0, c = toggles.Count; i < c; i++)
            {
                UISpawner<UIBuildingModeToggle>.ReturnUI(toggles[i]);
            }

            toggles.Clear();

            for (int i = 0, c = layerContainers.Count; i < c; i++)
            {
                UnityEngine.Object.Destroy(layerContainers[i].gameObject);
            }

            layerContainers.Clear();
        }

        /// <summary>
        /// The listener is removed before the group is destroyed, and the field is nulled so a
        /// repeated dispose skips this block.
        /// </summary>
        public override void OnDispose()
        {
            base.OnDispose();

            ClearCurrentChain();

            if(toggleGroup != null)
            {
                ((UnityEngine.Events.UnityEvent<GMToggle>)toggleGroup.OnActiveToggleChanged).RemoveListener(ToggleBuildingMode);
                UnityEngine.Object.DestroyImmediate(toggleGroup);
                toggleGroup = null;
            }
        }

        /// <summary>
        /// Runs on each zone change. Subscriptions are made only when there are outputs to refresh;
        /// both callbacks only schedule UpdateUI.
        /// </summary>
        protected override void OnZoneChanged()
        {
            if(zoneInventorySubscription != null)
            {
                zoneInventorySubscription.Unsubscribe();
                zoneInventorySubscription = null;
            }
            if(zoneLimitsSubscription != null)
            {
                zoneLimitsSubscription.Unsubscribe();
                zoneLimitsSubscription = null;
            }

            if (resourceOutputs.Count > 0)
            {
                zoneInventorySubscription = zoneInventoryService._GetZoneInventory(CurrentZoneID).SubscribeTo(this, 
                    (_inventory) =>
                {
                    StartUpdateUI();
                });
                zoneLimitsSubscription = zoneInventoryService._GetZoneCategoryLimits(CurrentZoneID).SubscribeTo(this, 
                    (_inventory) =>
                {
                    StartUpdateUI();
                });
            }
        }

        /// <summary>
        /// Capacity is the amount divided by the zone limit for the resource. For example, 30 units
        /// with a limit of 120 sets 0.25.
        /// </summary>
        protected override void UpdateUI()
        {
            base.UpdateUI();

            for(int i = 0, c = resourceOutputs.Count; i < c; i++)
            {
                var resourceOutput = resourceOutputs[i];

                int amount = zoneInventoryService.GetResourceAmount(CurrentZoneID, resourceOutput.ResourceID);
                resourceOutput.SetResourceAmount(amount);

                resourceOutput.SetCapacity(((float)amount) / zoneInventoryService.GetLimitForResource(CurrentZoneID, resourceOutput.ResourceID));
            }
        }
    }
}
