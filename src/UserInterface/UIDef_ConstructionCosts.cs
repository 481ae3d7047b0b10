/*
 * Lists the resource costs and the construction time for a build, and flags each cost that the
 * available stock cannot cover. Available amounts come from a unit entity's slot-based inventory
 * when bData.unitEntity is set, and otherwise from the inventory of the HUD's current zone. The
 * order of calls matters. PreCreateUI takes a pooled output list and binds the current zone's
 * inventory. CreateUI stores the data and builds the headline, grid and outputs. PostCreateUI then
 * subscribes to the matching source, so its changes schedule a refresh. UpdateUI only toggles
 * warnings, while Update swaps in new costs and reuses the existing outputs. OnDispose returns the
 * list to the pool.
 */
using Data;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.IngameUI;
using Service.EntityManager;
using Service.Data;
using Service.ZoneInventory;
using UnityEngine;
using UnityEngine.Pool;
using Components;

namespace UserInterface
{
    public class UIDef_ConstructionCosts : UIDefinitionEZ2
    {
        [Framework.Services.InjectService]
        private IIngameUIService ingameUIService;
        [Framework.Services.InjectService]
        private IZoneInventoryService zoneInventoryService;
        [Framework.Services.InjectService]
        private IEntityManagerService entityManagerService;

        private UIDef_ConstructionCostsData bData;
        private UIHeadline headline;
        private UIHeadline warningHeadline;
        private FlexibleGridLayout resourceCostsContainer;
        private System.Collections.Generic.List<UIResourceOutput> resourceOutputs;
        private UIValueOutput constructionTimeOutput;
        private ObservableDictionary<int, int> zoneInventory;
        private ObservableData<int> currentZoneID;

        public UIDef_ConstructionCosts(UIDefinitionContainer container, object data = null) : base(container, data)
        { }

        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);

            // The list comes from a collection pool and is cleared and released in OnDispose.
            resourceOutputs = CollectionPool<System.Collections.Generic.List<UIResourceOutput>, UIResourceOutput>.Get();
            currentZoneID = ingameUIService.GetCurrentZoneForHUD();
            // The constructor's first UpdateUI reads the zone inventory, before PostCreateUI runs.
            OnZoneIDUpdate(currentZoneID.Value);
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_ConstructionCostsData def_ConstructionCostsData)
            {
                // bData is only assigned here, yet PostCreateUI, SpawnResourceCosts and UpdateUI
                // all read it, so the data passed in is expected to be a
                // UIDef_ConstructionCostsData.
                bData = def_ConstructionCostsData;

                headline = AddHeadline("tooltipHeadline", -1041790967);
                resourceCostsContainer = AddContent_GridFixedColumns(def_ConstructionCostsData.columnCount, 40, Vector2.one * 5);

                SpawnResourceCosts();

                EndContent();

                // The warning headline exists only when this flag is set, which is why UpdateUI
                // checks both the flag and null.
                if (def_ConstructionCostsData.showMissingResourcesWarning)
                {
                    warningHeadline = AddHeadline("tooltipHeadline", -487918817, UIData.UIIcons.GetIconSprite(UIHelper.UIIconNames.warnings), true);
                }
            }
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);

            // With a unit entity, refreshes are driven by changes to that entity's
            // SlotBasedInventoryComponent. Otherwise they are driven by changes to the current
            // zone ID.
            if (bData.unitEntity != null)
            {
                dataService.SubscribeToComponent<SlotBasedInventoryComponent>(this, bData.unitEntity.Value, (int _entity, SlotBasedInventoryComponent _inventory) =>
                {
                    StartUpdateUI();
                });
            }
            else
            {
                // The zone observable fires immediately and subscribes to the zone's inventory.
                currentZoneID.SubscribeTo(this, OnZoneIDUpdate, true);
            }
        }
        
        /// <summary>
        /// Replaces the costs and time in the stored data and rebuilds the outputs in place. It
        /// then runs UpdateUI directly instead of scheduling it, so warnings match the new costs
        /// right away.
        /// </summary>
        public void Update(ResourceAmount[] buildingCosts, float constructionTime)
        {
            bData.constructionCosts = buildingCosts;
            bData.constructionTime = constructionTime;

            SpawnResourceCosts();

            UpdateUI();
        }

        /// <summary>
        /// Matches outputs to costs by index: existing outputs are set up again, missing ones are
        /// added, and extra ones are removed. Example: with 4 outputs and 2 costs, indices 0 and 1
        /// are reused and indices 3 and 2 are removed.
        /// </summary>
        private void SpawnResourceCosts()
        {
            SetCurrentContainer((RectTransform)resourceCostsContainer.transform);
            for (int i = 0; i < bData.constructionCosts.Length; i++)
            {
                var resourceCost = bData.constructionCosts[i];

                UIResourceOutput output;

                if (i < resourceOutputs.Count)
                {
                    output = resourceOutputs[i];
                }
                else
                {
                    output = AddResourceOutput(resourceCost, true, -1, UIResourceOutput.TrendType.HideTrend, 0f, UIResourceOutput.ResourceDataType.ZoneInventory);
                    resourceOutputs.Add(output);
                }

                output.Setup(resourceCost, true, -1, resourceDataType: UIResourceOutput.ResourceDataType.Default);
            }

            // Walking backwards from the end means removing an entry never shifts the indices
            // still to be visited.
            for (int i = resourceOutputs.Count - 1; i >= bData.constructionCosts.Length; i--)
            {
                var trash = resourceOutputs[i];
                RemoveUIElement(trash.gameObject);
                resourceOutputs.Remove(trash);
            }

            // The time output is created once and only relabeled on later calls.
            if (constructionTimeOutput == null)
            {
                Sprite icon = UIData.UIIcons.GetIconSprite(UIHelper.UIIconNames.construct);
                constructionTimeOutput = AddValueOutput(ingameUIService.FormatSecondsToTimeOutput(bData.constructionTime), icon, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData() { icon = icon, title = -1265679580, description = 651026024 }, -1265679580, TextAnchor.MiddleLeft);
            }
            else
            {
                constructionTimeOutput.SetLabel(ingameUIService.FormatSecondsToTimeOutput(bData.constructionTime));
            }

            // Moving it to the last sibling keeps the time after any resource outputs added in
            // this pass.
            constructionTimeOutput.transform.SetAsLastSibling();
            // A construction time of zero or less hides the time output.
            constructionTimeOutput.gameObject.SetActive(bData.constructionTime > 0);

            LeaveCurrentContainer();

            // An empty cost array hides both the headline and the grid.
            headline.gameObject.SetActive(bData.constructionCosts != null && bData.constructionCosts.Length != 0);
            resourceCostsContainer.gameObject.SetActive(bData.constructionCosts != null && bData.constructionCosts.Length != 0);
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            bool newMissingResources = false;
            for (int i = 0, c = resourceOutputs.Count; i < c; i++)
            {
                UIResourceOutput resourceOutput = resourceOutputs[i];

                // Example: a cost of 10 against 7 available turns the warning on and marks the
                // build as missing resources.
                if (GetAvailableResourceAmount(resourceOutput.ResourceID) < resourceOutput.ResourceAmount.Amount)
                {
                    resourceOutput.ToggleWarning(true);
                    newMissingResources = true;
                }
                else
                {
                    resourceOutput.ToggleWarning(false);
                }
            }

            // The warning headline is shown when at least one cost is short, and hidden when none
            // is.
            if (bData.showMissingResourcesWarning && warningHeadline != null)
            {
                warningHeadline.ToggleUI(newMissingResources);
            }
        }

        /// <summary>
        /// With a unit entity, the total comes from that entity's inventory read through the inter
        /// world. Otherwise it comes from the zone inventory, indexed by resource ID.
        /// </summary>
        private int GetAvailableResourceAmount(int resourceID)
        {
            var inter_world = entityManagerService.GetInterWorld();

            if (bData.unitEntity != null)
            {
                var inventory = inter_world.GetSlotBasedInventoryComponent(bData.unitEntity.Value);
                return inventory.GetTotalResourceAmountInInventory(resourceID);
            }

            return zoneInventory[resourceID];
        }

        private void OnZoneIDUpdate(int newZoneID)
        {
            // Cancels any update already scheduled before switching sources.
            CancelUIUpdate();

            if (zoneInventory != null)
            {
                // Unsubscribing from the previous zone's inventory stops that zone's changes from
                // triggering refreshes after the switch.
                zoneInventory.Unsubscribe(this);
            }

            zoneInventory = zoneInventoryService._GetZoneInventory(newZoneID);
            // The subscription asks for no immediate callback; the explicit StartUpdateUI below
            // schedules the refresh once.
            zoneInventory.SubscribeTo(this, _ => StartUpdateUI(), false);

            StartUpdateUI();
        }

        public override void OnDispose()
        {
            base.OnDispose();
            
            // Clearing before release leaves the pooled list holding no references to this
            // definition's outputs.
            resourceOutputs.Clear();
            CollectionPool<System.Collections.Generic.List<UIResourceOutput>, UIResourceOutput>.Release(resourceOutputs);
            resourceOutputs = null;

            zoneInventory = null;
            currentZoneID = null;
        }
    }
}
