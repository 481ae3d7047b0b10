/*
 * Builds an inspector panel for a manual-production building, with a horizontal pooled scroll view
 * holding one start button per possible spawn and a grid of output slots. Slot 0 shows the item
 * being produced and slots 1 to maxQueueElements mirror the production queue. Data-service
 * subscriptions drive the slots: tag and SpawnEntityComponent changes refresh slot 0,
 * TimerComponent changes set its progress, and ProductionQueueComponent changes rewrite the queued
 * slots. Button and slot clicks go to buildingService, and the resulting queue change flows back
 * through those subscriptions. The zone inventory cached in PreCreateUI decides which buttons can
 * start production.
 */
using Components;
using Data;
using UnityEngine.Events;
using GentlyUI.UIElements;
using System.Collections.Generic;
using UnityEngine;
using GentlyUI.ModularUI;

namespace UserInterface
{
   public partial class UIDef_Inspector_ManualProduction : UIDef_InspectorWorkforceBuilding
   {
        #region Constructor

        /// <summary>
        /// The slot list starts empty and is filled in CreateUI. MAXCOLUMNS caps the grid's column
        /// count.
        /// </summary>
        public UIDef_Inspector_ManualProduction(UIDefinitionContainer container, object data = null) : base(container, data)
        {
            MAXCOLUMNS = 4;
            queuedEntitiesOutput = System.IO.Path.Join("UI", "Elements", "entitySlot");
            queuedEntitiesOutputs = new List<UIEntityDefinitionSlot>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Loads the prefab on first access, then returns the cached component on every later call.
        /// </summary>
        private UIEntityTechButton StartProductionButtonPrefab
        {
            get
            {
                if (startProductionButtonPrefab == null)
                {
                    startProductionButtonPrefab = UIPrefabLoader.LoadUIElement("button_entityTech").GetComponent<UIEntityTechButton>();
                }
                return startProductionButtonPrefab;
            }
        }
        #endregion

        #region PublicMethods
        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);
            // Taken before CreateUI, so buttons set up while the UI is being created can already
            // check costs against it.
            currentInventory = zoneInventoryService._GetZoneInventory(ingameUIService.GetCurrentZoneForHUD().Value).Value;
        }
        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            // The production UI is built only when both components exist. The out parameters store
            // them in the fields that every later handler reads.
            if (world.HasManualProductionComponent(entity, out manualProduction) &&
                world.HasSpawnEntityComponent(entity, out spawnEntityComponent))
            {
                // The scroll view has one pooled item per possible spawn, and OnUpdateItem fills
                // an item from its data index.
                scrollView = AddHorizontalPooledScrollView<UIEntityTechButton>
                    (StartProductionButtonPrefab,
                     spawnEntityComponent.possibleEntitySpawns.Length,
                     OnUpdateItem,
                     1);
                scrollView.SetCellSize(105,105);
                scrollView.AutoAdjustToScrollviewSettings();

                // The grid holds maxQueueElements + 1 slots: the current production plus the
                // queue. For example, with maxQueueElements 5 there are 6 slots, Min(4, 6) gives 4
                // columns, and the slots wrap onto two rows.
                FlexibleGridLayout fixedProdTimerLayout = AddContent_GridFixedColumns(Mathf.Min(MAXCOLUMNS, manualProduction.maxQueueElements + 1), 90, 90, Vector2.one * 5);
                for (int i = 0; i < manualProduction.maxQueueElements + 1; i++)
                {
                    UIEntityDefinitionSlot outputSlot = UISpawner<UIEntityDefinitionSlot>.SpawnUI(queuedEntitiesOutput, currentContainer);
                    queuedEntitiesOutputs.Add(outputSlot);
                    outputSlot.ClearSlot();
                    // The first slot is kept separately because the tag, spawn and timer handlers
                    // all write to it.
                    if(i == 0)
                    {
                        currentProductionOutput = outputSlot;
                    }
                }

                EndContent();
                fixedProdTimerLayout.childAlignment = TextAnchor.MiddleCenter;

                // A change to either tag re-evaluates the current-production slot. The tag
                // arguments are ignored and the world is queried again.
                dataService.SubscribeToTags(this, entity, Bitmask.ProductionActive | Bitmask.NeedsEnergyProduction, delegate (int _entity, Bitmask _setTags, Bitmask _unsetTags)
                {
                    OnCurrentProductionUpdated();
                });

                // The same handler serves creation and change. fireCreationIfAlreadyPresent calls
                // it at once if the component already exists.
                dataService.SubscribeToComponent<SpawnEntityComponent>(this, entity, Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                                                                        OnSpawnEntityComponentUpdated,
                                                                        OnSpawnEntityComponentUpdated);
                dataService.SubscribeToComponent<TimerComponent>(this, entity, Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                                                                (int entity, TimerComponent productionTimerComp) =>
                                                                {
                                                                    // Progress always goes to index 0, the same slot as
                                                                    // currentProductionOutput.
                                                                    queuedEntitiesOutputs[0].SetProgress(productionTimerComp.Progress);
                                                                },
                                                                (int entity, TimerComponent productionTimerComp) =>
                                                                {
                                                                    queuedEntitiesOutputs[0].SetProgress(productionTimerComp.Progress);
                                                                });
            }
        }

        private void OnSpawnEntityComponentUpdated(int entity, SpawnEntityComponent spawnEntityComponent)
        {
            this.spawnEntityComponent = spawnEntityComponent;
            OnCurrentProductionUpdated();
        }

        private void OnCurrentProductionUpdated()
        {
            // HasTagAll needs both tags, so with only ProductionActive set the slot is cleared.
            if (world.HasTagAll(entity, Bitmask.ProductionActive | Bitmask.NeedsEnergyProduction))
            {
                currentProductionOutput.SetEntity(spawnEntityComponent.possibleEntitySpawns[spawnEntityComponent.currentDefintionID].entityDefinitionID);
                // Progress restarts at 0 and is then advanced by the TimerComponent subscription.
                currentProductionOutput.SetProgress(0);
            }
            else
            {
                currentProductionOutput.ClearSlot();
            }
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // The third handler runs when the component is removed, which ends the queue.
            dataService.SubscribeToComponent<ProductionQueueComponent>(this, entity, Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                                                                        OnProductionQueueChanged,
                                                                        OnProductionQueueChanged,
                                                                        OnProductionQueueFinished);
        }
        private void OnProductionQueueFinished(int entity)
        {
            // Only the queued slots are cleared; slot 0 follows the tags instead. StartUpdateUI
            // refreshes the buttons, because the free queue slots have changed.
            ClearQueue();
            StartUpdateUI();
        }
        private void OnProductionQueueChanged(int entity, ProductionQueueComponent comp)
        {
            UpdateCurrentQueue(comp.productionIndices);
            StartUpdateUI();
        }

        #endregion
        #region Privates
        private void UpdateCurrentQueue(List<int> productionIndices)
        {
            // Slot i shows queue entry i - 1. For example, with queue [2, 0] and 4 slots, slot 1
            // shows spawn 2, slot 2 shows spawn 0, and slot 3 is cleared.
            for (int i = 1, c = queuedEntitiesOutputs.Count; i < c; i++)
            {
                UIEntityDefinitionSlot outputSlot = queuedEntitiesOutputs[i];

                // queueIndex is declared inside the loop, so each click delegate captures its own
                // value. Clicking slot 1 removes queue index 0.
                int queueIndex = i - 1;

                if(queueIndex < productionIndices.Count)
                {
                    outputSlot.SetEntity(spawnEntityComponent.possibleEntitySpawns[productionIndices[queueIndex]].entityDefinitionID, delegate
                    {
                        RemoveSlotFromQueue(queueIndex); 
                    });
                }
                else
                {
                    outputSlot.ClearSlot();
                }
            }
        }

        private void RemoveSlotFromQueue(int removeSlot)
        {
            // The UI is not changed here. It updates when the resulting ProductionQueueComponent
            // change fires OnProductionQueueChanged.
            buildingService.ProductionQueueRemoveIdx(world, entity, removeSlot);
        }

        private void ClearQueue()
        {
            for (int i = 1, c = queuedEntitiesOutputs.Count; i < c; i++)
            {
                queuedEntitiesOutputs[i].ClearSlot();
            }

        }

        private void OnUpdateItem(UnityEngine.EventSystems.UIBehaviour item, int dataIndex)
        {
            var prodButton = (UIEntityTechButton)item;
            var productionData = spawnEntityComponent.possibleEntitySpawns[dataIndex];
            // Whether the button is enabled is decided when the item is set up. UpdateUI re-runs
            // this for every displayed item after queue or inventory changes.
            prodButton.Setup(productionData.entityDefinitionID, productionData.neededTechnology, CanProductionBeStarted(productionData.entityDefinitionID), delegate
            {
                AddToProductionQueue(dataIndex);
            });
        }

        private void AddToProductionQueue(int idx)
        {
            // As with removal, the new queue entry appears only through the component
            // subscription.
            buildingService.ProductionQueueAddIdx(world, entity, idx);
        }

        protected override void OnZoneInventoryChanged(Dictionary<int, int> inventory)
        {
            base.OnZoneInventoryChanged(inventory);
            // Keeps the cached inventory current so that the next button update checks against it.
            currentInventory = inventory;
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            scrollView.UpdateAllDisplayedItems();
        }

        /// <summary>
        /// Returns false when the queue has no slots left, when the definition has no
        /// BuildingCostsComponent, or when any cost exceeds the stock. Without a queue component,
        /// the slot check is skipped.
        /// </summary>
        private bool CanProductionBeStarted(int entityDefinitionID)
        {
            if (world.HasProductionQueueComponent(entity))
            {
                var prodQueue = world.GetProductionQueueComponent(entity);
                if(prodQueue.SlotsLeft == 0)
                {
                    return false;
                }
            }
            if (assetService.GetEntityDefinition(entityDefinitionID).GetComponent(out BuildingCostsComponent buildingCosts))
            {
                for (int i = 0, c = buildingCosts.buildingCosts.Length; i < c; i++)
                {
                    ResourceAmount resourceCost = buildingCosts.buildingCosts[i];

                    // A resource missing from the inventory leaves invAmount at 0. For example, a
                    // cost of 10 against a stock of 7 or an absent entry fails the check.
                    currentInventory.TryGetValue(resourceCost.ResourceID, out int invAmount);

                    if (resourceCost.Amount > invAmount)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        public override void OnDispose()
        {
            base.OnDispose();
            // Every spawned slot goes back to the spawner pool, including slot 0. The list is then
            // dropped.
            for (int i = 0, c = queuedEntitiesOutputs.Count; i < c; i++)
            {
                UISpawner<UIEntityDefinitionSlot>.ReturnUI(queuedEntitiesOutputs[i]);
            }
            queuedEntitiesOutputs = null;
        }

        #endregion

    }
}
