/*
 * Builds the tooltip for a point of interest. ParseData takes the expedition metadata from
 * UIDef_POITooltipData and caches the entity, icon and title hash, which CreateTooltipHeader then
 * uses. CreateTooltipContent reads the POI component from the inter-world and picks a status text
 * by state. While the interaction target is active, it also adds a rewards section and a
 * requirements section. It then subscribes to the production and inventory components, so
 * OnProductionUpdated drives the production bar and UpdateInventory refreshes a pooled list of
 * resource outputs on each change. OnDispose returns the pooled outputs and drops the cached UI
 * references.
 */
using System;
using System.Collections.Generic;
using Components;
using Data;
using Framework;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using Graph.POIGraph.Events;
using TMPro;
using UnityEngine;
using GentlyUI.UIElements;
using Service.Asset;
using Service.EntityManager;
using Service.Technology;
using Service.UIData;

namespace UserInterface
{
    public class UIDef_POITooltip : UIDef_TooltipBase
    {
        #region INJECTED SERVICES

        [Framework.Services.InjectService]
        protected Service.UIData.IUIDataService uiDataService;
        [Framework.Services.InjectService]
        protected Service.POI.IPOIService poiService;
        [Framework.Services.InjectService]
        protected Service.EntityManager.IEntityManagerService entityManagerService;
        [Framework.Services.InjectService]
        protected Service.Technology.ITechnologyService technologyService;
        [Framework.Services.InjectService]
        protected Service.Asset.IAssetService assetService;

        #endregion


        /// <summary>
        /// Wrapper of the requirements section, kept so the section can be hidden when the
        /// requirements sub-definition adds nothing to its grid.
        /// </summary>
        private GMContent requirementsContent;

        /// <summary>
        /// Created only when the POI has a production component and null otherwise, which
        /// UpdateInventory checks before passing the stored amount on.
        /// </summary>
        private UIProductionProgressOutput productionProgress;

        /// <summary>
        /// Inventory section, built lazily by the first UpdateInventory call; null means it has not
        /// been built yet.
        /// </summary>
        private GMContent inventoryContent;
        /// <summary>
        /// Grid transform that newly spawned inventory outputs are parented to.
        /// </summary>
        private RectTransform inventoryContainer;
        private string resourceOutputPath = System.IO.Path.Join("UI", "Elements", "resourceOutput");
        /// <summary>
        /// Pool of inventory outputs reused by index across updates and handed back to the spawner
        /// in OnDispose.
        /// </summary>
        private List<UIResourceOutput> inventoryOutputs = new List<UIResourceOutput>();

        /// <summary>
        /// First filled through the out argument of HasPOIResourceProductionComponent, then
        /// replaced by every production callback.
        /// </summary>
        private POIResourceProductionComponent poiResourceProductionComponent;
        private POIInventoryComponent poiInventory;

        private UIHeader header;
        private Sprite icon;
        private int nameLocaHash;
        /// <summary>
        /// Entity id copied from the expedition metadata in ParseData; every component lookup and
        /// subscription here is keyed by it.
        /// </summary>
        private int poiEntity;
        private Service.POI.ExpeditionMetaData expeditionMeta;

        public UIDef_POITooltip(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }
        /// <summary>
        /// Needs ParseData to have set poiEntity and expeditionMeta first. Each AddContent or grid
        /// call is paired with a later EndContent, so the outputs added between them land inside
        /// that container.
        /// </summary>
        protected override void CreateTooltipContent(object data = null)
        {
            EZInterWorld interWorld = entityManagerService.GetInterWorld();
            
            POIComponent poiComp = interWorld.GetPOIComponent(poiEntity);
            
            // Every state other than UNLOCKED gets the first text, InteractionTargetActive
            // included; only UNLOCKED gets the second.
            if (poiComp.poiState != SharedData.Data.POIs.POIState.UNLOCKED) 
                AddLocalizedText(-1239859314, TextAlignmentOptions.Center);
            else
                AddLocalizedText(-1190120724, TextAlignmentOptions.Center);

            // The rewards and requirements sections are built only in this state, and only when
            // metadata is present.
            if (poiComp.poiState == SharedData.Data.POIs.POIState.InteractionTargetActive)
            {
                if (expeditionMeta != null)
                {
                    // Tech points still left to collect: 5 available and 2 collected gives 3. Zero
                    // or less means no tech point output.
                    int techPointAmount = expeditionMeta.eventContainer.availableTechPoints - expeditionMeta.collectedTechPoints;
                    int unlockableTechAmount = 0;
                    
                    // Counts floating entries, not items; it only decides whether the item loop
                    // below runs.
                    int floatingItemsCount = expeditionMeta.interactableFloatingUIData.Count;

                    for (int i = 0, count = expeditionMeta.eventContainer.unlockableTechnologies.Count; i < count; i++)
                    {
                        int tech = expeditionMeta.eventContainer.unlockableTechnologies[i];

                        // Values below End are random technology categories and are
                        // checked by whether one can still be unlocked. Values from there up are
                        // concrete technology ids and count only while still locked.
                        if (tech < (int)RandomTechnologyRewardEvent.RandomTechnologyType.End)
                        {
                            if (technologyService.CanUnlockRandomTechnology((RandomTechnologyRewardEvent.RandomTechnologyType)tech))
                                unlockableTechAmount++;
                        }
                        else if (!technologyService.IsTechnologyUnlocked(tech)) 
                            unlockableTechAmount++;
                        
                    }

                    // The rewards section, headline included, is built only if at least one of the
                    // three counts is positive.
                    if (unlockableTechAmount > 0 || techPointAmount > 0 || floatingItemsCount > 0)
                    {
                        AddContent("verticalLayout");

                        AddHeadline(432240860); 
                        
                        // All reward outputs below go into this four-column grid.
                        var grid = AddContent_GridFixedColumns(4, 40f, Vector2.one * 15f);
                        
                        if (unlockableTechAmount > 0)
                        {
                            Sprite sprite = UIData.UIIcons.GetIconSprite("expedition");
                            // Shows the count as text and passes a simple tooltip type with its
                            // data, reusing the same icon and title hash.
                            AddValueOutput("valueOutput_resource", unlockableTechAmount.ToString(), sprite,
                                typeof(UIDef_SimpleTooltip),
                                new UIDef_SimpleTooltipData
                                {
                                    icon = sprite,
                                    title = -103002237,
                                    description = -319655171
                                }, -103002237, TextAnchor.MiddleCenter);
                        }

                        if (techPointAmount > 0)
                        {
                            Sprite sprite = UIData.UIIcons.GetIconSprite("techPoint");
                            AddValueOutput("valueOutput_resource", techPointAmount.ToString(), sprite,
                                typeof(UIDef_SimpleTooltip),
                                new UIDef_SimpleTooltipData
                                {
                                    icon = sprite,
                                    title = -589017368,
                                    description = -1259934280
                                }, -589017368, TextAnchor.MiddleCenter);
                        }

                        if (floatingItemsCount > 0)
                        {
                            // Adds one output per placed item across all floating entries.
                            foreach (var floatingData in expeditionMeta.interactableFloatingUIData.Values)
                            {
                                for (int i = 0, count = floatingData.placedResourceItems.Count; i < count; i++)
                                {
                                    AddResourceOutput(floatingData.placedResourceItems[i], true);
                                }
                            }
                        }

                        // Alignment is set after the children are added. The first EndContent
                        // closes the grid and the second closes the vertical layout.
                        grid.childAlignment = TextAnchor.MiddleCenter;
                        EndContent();
                        
                        EndContent();
                    }

                    requirementsContent = AddContent("verticalLayout");
                    
                    AddHeadline(1620745751);

                    {
                        var grid = AddContent_GridFixedColumns(7, 40f, Vector2.one * 5f);
                    
                        // The requirements sub-definition spawns into the current container, which
                        // is the grid opened just above, and gets the metadata.
                        SpawnSubDefinition(currentContainer, typeof(UIDef_POIRequirements), expeditionMeta);
                    
                        EndContent();
                        grid.childAlignment = TextAnchor.MiddleCenter;
                        // Headline and grid are hidden together when the sub-definition added no
                        // children.
                        requirementsContent.gameObject.SetActive(grid.transform.childCount > 0);
                        EndContent();
                    }
                }
            }

            // Production UI is added only for POIs that have a production component.
            if (interWorld.HasPOIResourceProductionComponent(poiEntity, out poiResourceProductionComponent))
            {
                productionProgress = AddPOIProductionProgress(poiEntity, expeditionMeta);
                // The same handler serves both the creation callback and the change callback.
                dataService.SubscribeToComponent<POIResourceProductionComponent>(this, 
                    poiEntity, 
                    Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent, 
                    OnProductionUpdated,
                    OnProductionUpdated);
            }
            
            // Subscribed for every POI, producing or not. Both callbacks store the new component
            // and refresh the inventory view.
            dataService.SubscribeToComponent<POIInventoryComponent>(this, 
                poiEntity, 
                Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                (_entity, _poiInventory) =>
                {
                    poiInventory = _poiInventory;
                    UpdateInventory();
                },
                (_entity, _poiInventory) =>
                {
                    poiInventory = _poiInventory;


                    UpdateInventory();
                });
        }

        /// <summary>
        /// Stores the latest component and sets the bar to the elapsed fraction of the current
        /// production interval.
        /// </summary>
        private void OnProductionUpdated(int entity, POIResourceProductionComponent _productionComp)
        {
            poiResourceProductionComponent = _productionComp;

            float progress;
            // Once all caps are reached, the bar is set to 0 instead of a timer fraction.
            if (poiResourceProductionComponent.allMaxCapsReached)
            {
                progress = 0f;
            }
            else
            {
                // With a 30 s interval and 12 s left until the next spawn: 1 - 12/30 = 0.6.
                progress = 1f - poiResourceProductionComponent.timeUntilNextSpawn / expeditionMeta.GetCurrentResourceProductionInterval();
            }
            
            productionProgress.SetNormalizedProgress(progress);
        }

        /// <summary>
        /// Runs from both inventory callbacks. The first call builds the section; later calls only
        /// refresh it.
        /// </summary>
        private void UpdateInventory()
        {
            if (inventoryContent == null)
            {
                inventoryContent = AddContent("verticalLayout");
                
                AddHeadline(1982654508);
                
                FlexibleGridLayout grid = AddContent_GridFixedColumns(4, 40f, Vector2.one * 15f);
                EndContent();
                grid.childAlignment = TextAnchor.MiddleCenter;
                inventoryContainer = grid.transform as RectTransform;
                EndContent();
            }
            
            // Counts the outputs shown so far and also serves as the next pool index.
            int amount = 0;
            for (int i = 0, count = poiInventory.inventory.Length; i < count; i++)
            {
                ResourceAmount resourceAmount = poiInventory.inventory[i];
                
                // Slots with zero or negative amounts get no output.
                if (resourceAmount.Amount <= 0)
                    continue;
                
                UIResourceOutput resourceOutput;
                
                // Outputs are reused by index and new ones are spawned only when the pool is too
                // small. Outputs left over from a larger earlier inventory are hidden after the loop.
                if (amount < inventoryOutputs.Count)
                {
                    resourceOutput = inventoryOutputs[amount];
                }
                else
                {
                    resourceOutput = UISpawner<UIResourceOutput>.SpawnUI(resourceOutputPath, inventoryContainer);
                    inventoryOutputs.Add(resourceOutput);
                }

                // Each item output is moved to the front of the grid, so an item handled later
                // ends up before earlier ones; other outputs keep their place.
                if (assetService.GetResourceByRandomID(resourceAmount.ResourceID).isItem)
                {
                    resourceOutput.transform.SetAsFirstSibling();
                }

                resourceOutput.Setup(resourceAmount, true);
                resourceOutput.gameObject.SetActive(true);
                amount++;
            }

            // Hides pool entries beyond this update's count: 5 outputs from before and 3 now
            // leaves indices 3 and 4 hidden.
            for (int i = amount; i < inventoryOutputs.Count; i++)
                inventoryOutputs[i].gameObject.SetActive(false);
            
            // The whole section, headline included, is hidden when nothing is stored.
            inventoryContent.gameObject.SetActive(amount > 0);

            // Passes the stored amount of the produced resource to the production bar.
            if (productionProgress != null)
            {
                productionProgress.UpdatedStoredCapacity(poiInventory.GetResourceAmount(productionProgress.OutputResourceID));
            }
        }
        
        /// <summary>
        /// Uses the title hash and icon cached by ParseData.
        /// </summary>
        protected override void CreateTooltipHeader(object data = null)
        {
            header = AddLocalizedHeader("header_tooltip", nameLocaHash);
            
            header.SetIcon(icon);
        }
        /// <summary>
        /// Returns false for any other data type and leaves state as it was. The metadata inside
        /// the data must be non-null, because its entity and title are read.
        /// </summary>
        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_POITooltipData pData)
            {
                expeditionMeta = pData.expeditionMeta;
                poiEntity = pData.expeditionMeta.entity;
                icon = uiDataService.GetPOIIcon(poiEntity, false);
                nameLocaHash = pData.expeditionMeta.eventContainer.title;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Base disposal runs first. Clearing inventoryContent makes a later UpdateInventory build
        /// the section again.
        /// </summary>
        public override void OnDispose()
        {
            base.OnDispose();
            UISpawner<UIResourceOutput>.ReturnCollection(ref inventoryOutputs);
            inventoryContainer = null;
            inventoryContent = null;
            productionProgress = null;
        }
    }
}
