/*
 * Builds the inspector for a point of interest found through its ruin visual parent. If the POI
 * lookup fails, only a message is shown. Otherwise the inspector shows expedition progress and a
 * status text. A completed POI also gets a rewards grid (remaining tech points, tech unlocks still
 * available, placed interaction items) and a requirements section. Subscriptions drive a
 * production progress bar and an inventory grid that is built lazily and reuses pooled resource
 * views.
 */
using Components;
using Data;
using GentlyUI.ModularUI;
using Graph.POIGraph.Events;
using Service;
using Service.Data;
using Service.POI;
using SharedData.Data;
using SharedData.Data.POIs;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;

namespace UserInterface
{
    public partial class UIDef_InspectorPOI : UIDef_Inspector<EZInterWorld>
    {
        public UIDef_InspectorPOI(UIDefinitionContainer container, object data = null)
           : base(container, data)
        {
            resourceOutputPath = Path.Join("UI", "Elements", "resourceOutput");
            inventoryOutputs = new List<UIResourceOutput>();
        }
        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Everything below runs only for entities with a RuinVisualParentComponent. Other
            // entities get only the base UI.
            var poiComp = this.world.HasRuinVisualParentComponent(entity);
            if (poiComp)
            {
                expeditionMetaData = this.poiService.GetPOI(entity);
                if (expeditionMetaData == null)
                {
                    AddLocalizedText(1628014055, alignment: TextAlignmentOptions.Center);
                    // Returning here skips every section and subscription below, so a missing POI
                    // leaves only this text.
                    return;
                }

                // The POI state is read from the entity stored on the metadata, which need not be
                // the inspected entity.
                POIComponent poiComponent = this.world.GetPOIComponent(expeditionMetaData.entity);

                //poi progress
                AddExpeditionProgress(expeditionMetaData);

                if (poiComponent.poiState != POIState.COMPLETED)
                {
                    //uncompleted expedition - info
                    AddLocalizedText(-1239859314,
                        alignment: TextAlignmentOptions.Center);
                }
                else
                {
                    //completed expedition - info
                    AddLocalizedText(-1190120724,
                        alignment: TextAlignmentOptions.Center);
                }

                //completed expedition - rewards
                if (poiComponent.poiState == POIState.COMPLETED && expeditionMetaData != null)
                {
                    // Only tech points not yet collected count. Example: 10 available minus 4
                    // collected shows 6.
                    var availableTechPoints = expeditionMetaData.eventContainer.availableTechPoints - expeditionMetaData.collectedTechPoints;
                    var availableTechTreeUnlocks = 0;

                    var maxUnlocks = expeditionMetaData.eventContainer.unlockableTechnologies.Count;
                    for (int i = 0, imax = maxUnlocks; i < imax; i++)
                    {
                        var toUnlock = expeditionMetaData.eventContainer.unlockableTechnologies[i];
                        // Values below RandomTechnologyType.End are read as random-technology
                        // categories and checked with CanUnlockRandomTechnology. Larger values are
                        // technology IDs, which count only while still locked. Example: one
                        // unlockable random category plus two IDs, one already unlocked, gives 2.
                        bool isFlagValue = toUnlock < (int)RandomTechnologyRewardEvent.RandomTechnologyType.End;

                        if (isFlagValue)
                        {
                            if (this.technologyService.CanUnlockRandomTechnology((RandomTechnologyRewardEvent.RandomTechnologyType)toUnlock))
                            {
                                availableTechTreeUnlocks++;
                            }
                        }
                        else
                        {
                            if (!this.technologyService.IsTechnologyUnlocked(toUnlock))
                            {
                                availableTechTreeUnlocks++;
                            }
                        }
                    }

                    var availableInteractions = expeditionMetaData.interactableFloatingUIData.Count;

                    // The whole rewards block, headline included, is created only when at least
                    // one of the three counts is positive.
                    if (availableTechTreeUnlocks > 0 || availableTechPoints > 0 || availableInteractions > 0)
                    {
                        AddContent("verticalLayout");

                        AddHeadline(432240860);

                        var gridOutputsContainer = AddContent_GridFixedColumns(4, 40, Vector2.one * 15);


                        if (availableTechTreeUnlocks > 0)
                        {
                            Sprite sprite = UIData.UIIcons.GetIconSprite("expedition");

                            AddValueOutput("valueOutput_resource", availableTechTreeUnlocks.ToString(),
                                                                                    sprite, typeof(UIDef_SimpleTooltip),
                                                                                    new UIDef_SimpleTooltipData()
                                                                                    {
                                                                                        icon = sprite,
                                                                                        title = -103002237,
                                                                                        description = -319655171
                                                                                    },
                                                                                    0,
                                                                                    TextAnchor.MiddleCenter
                                                                                    );
                        }

                        if (availableTechPoints > 0)
                        {
                            Sprite sprite = UIData.UIIcons.GetIconSprite("techPoint");

                            AddValueOutput("valueOutput_resource", availableTechPoints.ToString(),
                                                                                    sprite, typeof(UIDef_SimpleTooltip),
                                                                                    new UIDef_SimpleTooltipData()
                                                                                    {
                                                                                        icon = sprite,
                                                                                        title = -589017368,
                                                                                        description = -1259934280
                                                                                    },
                                                                                    0,
                                                                                    TextAnchor.MiddleCenter
                                                                                    );
                        }

                        if (availableInteractions > 0)
                        {
                            // Every placed resource item of every interactable entry gets its own
                            // output in the same grid.
                            foreach (var uiData in expeditionMetaData.interactableFloatingUIData.Values)
                            {
                                for (int i = 0, imax = uiData.placedResourceItems.Count; i < imax; i++)
                                {
                                    var itemAmount = uiData.placedResourceItems[i];
                                    AddResourceOutput(itemAmount, true);
                                }
                            }
                        }

                        gridOutputsContainer.childAlignment = TextAnchor.MiddleCenter;
                        // The two EndContent calls close the grid and then the vertical layout
                        // opened above.
                        EndContent();
                        EndContent();
                    }

                    //if the POI is completed, create a container to hold the requirements portraits UI
                    this.requirementsContent = AddContent("verticalLayout");
                    AddHeadline(1620745751);
                    var contentRequirements = AddContent_GridFixedColumns(7, 40, Vector2.one * 5);

                    this.SpawnSubDefinition(this.currentContainer, typeof(UIDef_POIRequirements), this.expeditionMetaData);
                    EndContent();

                    contentRequirements.childAlignment = TextAnchor.MiddleCenter;

                    // The requirements section stays visible only when the sub-definition put at
                    // least one child into the grid.
                    requirementsContent.gameObject.SetActive((contentRequirements.transform.childCount > 0));
                    EndContent();
                }

                // The out parameter fills the cached component, so OnProductionUpdated and the bar
                // start from the same data.
                if (this.world.HasPOIResourceProductionComponent(entity, out poiResourceProductionComponent))
                {
                    productionProgress = AddPOIProductionProgress(this.entity, expeditionMetaData);

                    this.dataService.SubscribeToComponent<POIResourceProductionComponent>(this, this.entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                        OnProductionUpdated, OnProductionUpdated);
                }

                //inventory
                this.dataService.SubscribeToComponent<POIInventoryComponent>(this, this.entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, delegate (int _entity, POIInventoryComponent _poiInventory)
                {
                    this.poiInventory = _poiInventory;
                    UpdateInventory();
                }, delegate (int _entity, POIInventoryComponent _poiInventory)
                {
                    this.poiInventory = _poiInventory;
                    UpdateInventory();
                }, null);
            }
        }

        /// <summary>
        /// Example: 15 seconds until the next spawn in a 60-second interval gives 0.75. Once all
        /// maximum caps are reached, the bar reads 0 whatever the timer holds.
        /// </summary>
        private void OnProductionUpdated(int entity, POIResourceProductionComponent _productionComp)
        {
            poiResourceProductionComponent = _productionComp;

            //update progress
            float progress;
            if (poiResourceProductionComponent.allMaxCapsReached)
            {
                progress = 0;
            }
            else
            {
                progress = (1 - (poiResourceProductionComponent.timeUntilNextSpawn
                                    / expeditionMetaData.GetCurrentResourceProductionInterval()));
            }
            productionProgress.SetNormalizedProgress(progress);
        }


        protected override UIHeaderInspectorZone SetupHeader()
        {
            // The base header is built first, and SetupHeaderInfo then overwrites its text with
            // the POI's localized title and subtitle.
            base.SetupHeader();

            SetupHeaderInfo();


            return this.headerContent;
        }
        private void SetupHeaderInfo()
        {
            this.headerContent.SetupUI(-1, this.entity, localizationService.GetLocalization(-1656063959,
                                                            null), localizationService.GetLocalization(1313491465,
                                                            null));
        }

        /// <summary>
        /// The body is empty, so this override builds no footer content.
        /// </summary>
        protected override void SetupFooter()
        {
        }

        /// <summary>
        /// Builds the container lazily on the first inventory update, then reuses pooled views in
        /// draw order.
        /// </summary>
        private void UpdateInventory()
        {
            // The container is created only on the first inventory update. Later calls reuse
            // inventoryContainer, and OnDispose clears both fields.
            if (inventoryContent == null)
            {
                //create container
                inventoryContent = AddContent("verticalLayout");
                AddHeadline(1982654508);

                var grid = AddContent_GridFixedColumns(4, 40, Vector2.one * 15);
                grid.childAlignment = TextAnchor.MiddleCenter;
                inventoryContainer = grid.transform as RectTransform;
                EndContent();
                EndContent();
            }

            //loop through inventory
            int overallDrawn = 0;
            for (int i = 0, imax = poiInventory.inventory.Length; i < imax; i++)
            {
                var resourceAmount = poiInventory.inventory[i];
                // Slots with zero or negative amounts are skipped and use no view.
                if (resourceAmount.Amount > 0)
                {
                    UIResourceOutput resourceView;
                    // Views are reused in draw order, so a view is spawned only when more slots are
                    // drawn than views exist; views left over after the loop are hidden.
                    if (overallDrawn < inventoryOutputs.Count)
                    {
                        resourceView = inventoryOutputs[overallDrawn];
                        resourceView.gameObject.SetActive(true);
                    }
                    else
                    {
                        resourceView = UISpawner<UIResourceOutput>.SpawnUI(resourceOutputPath, inventoryContainer);
                        inventoryOutputs.Add(resourceView);
                    }

                    //Move items to the front of the UI
                    bool resourceIsItem = assetService.GetResourceByRandomID(resourceAmount.ResourceID).isItem;
                    // Items are moved to the front, so they come before plain resources in the
                    // grid. The sibling order can then differ from the order of inventoryOutputs.
                    if (resourceIsItem) resourceView.transform.SetAsFirstSibling();

                    resourceView.Setup(resourceAmount, showAmount: true);
                    ++overallDrawn;
                }
            }

            // Example: with five views left from an earlier update and three non-empty slots now,
            // views 0 to 2 are reused and views 3 and 4 are hidden, not returned to the pool.
            for (int i = overallDrawn; i < inventoryOutputs.Count; i++)
            {
                inventoryOutputs[i].gameObject.SetActive(false);
            }

            //if there is no inventory, remove the empty container
            inventoryContent.gameObject.SetActive(overallDrawn > 0);

            //update resource capacity for the output
            if (productionProgress != null)
            {
                // The production bar gets the stored amount of its own output resource, so it
                // updates with every inventory change.
                productionProgress.UpdatedStoredCapacity(poiInventory.GetResourceAmount(productionProgress.OutputResourceID));
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // The pooled views go back to their spawner, and the container fields are cleared, so
            // a later UpdateInventory would build a new section.
            UISpawner<UIResourceOutput>.ReturnCollection(ref inventoryOutputs, true);
            inventoryContainer = null;
            inventoryContent = null;

            productionProgress = null;
        }
    }
}
