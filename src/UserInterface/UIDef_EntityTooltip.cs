/*
 * Builds and refreshes the tooltip for an entity definition, which may also be tied to a live
 * entity. ParseData turns the incoming UIDef_EntityTooltipData into a tuple through
 * UnpackEntityTooltipData. OnUpdateTooltip reads that tuple to show, hide or refresh each section:
 * unlock warning, building count, description, inventory slots, speed, unit state, costs and the
 * component-driven sub-definitions. A section is built the first time it is needed, then kept and
 * toggled, so one instance can serve different entities, and SortUI restores a fixed order. Two
 * subscriptions, for the building count and the unit's tags, are held between updates and released
 * on dispose.
 */
using System.Collections.Generic;
using Components;
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.IngameUI;
using Service.Localization;
using Service.Technology;
using Service.TradeRoute;
using Service.UIData;
using Service.ZoneQuery;
using TMPro;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.UI;
using IAssetService = Service.Asset.IAssetService;

namespace UserInterface
{
    /// <summary>
    /// Expects UIDef_EntityTooltipData as data; with anything else ParseData fails and
    /// OnUpdateTooltip changes nothing but the section order.
    /// </summary>
    public class UIDef_EntityTooltip : UIDef_TooltipBase
    {
        /// <summary>
        /// These services supply the definition lookups, per-zone building lists, the HUD zone,
        /// icons and produced resources, unlock checks, the inter world and trade route names.
        /// </summary>
        [InjectService] private IAssetService assetService;
        [InjectService] private IZoneQueryService zoneQueryService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IUIDataService uiDataService;
        [InjectService] private ITechnologyService technologyService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private ITradeRouteService tradeRouteService;
        
        /// <summary>
        /// Each element stays null until the first tooltip that needs its section. After that it is
        /// only hidden, never destroyed, so null means the section was never built.
        /// </summary>
        private UIHeader header;
        private UITextComponent description;
        private GMTextComponent producedResourcesOutput;
        private GMTextComponent amountOutput;
        private UIHeadline unlockInfo;
        private GMContent inventoryContent;
        private GMContent unitSpeedContent;

        private UITooltipEntry slotsEntry;
        private UITooltipEntry itemSlotsEntry;
        private UITooltipEntry unitSpeedEntry;
        private UITooltipEntry unitStateOutput;
        
        /// <summary>
        /// Content roots that OnUpdateTooltip toggles with SetActive and SortUI orders; the
        /// sub-definitions below are spawned inside them.
        /// </summary>
        private GMContent amountContent;
        private GMContent constructionCostsContent;
        private GMContent resourceDepositRequirementContent;
        private GMContent producedResourcesContent;
        private GMContent unitStateContent;
        private GMContent zoneSpecializationContent;
        private GMContent efficiencyContent;
        private GMContent storageContent;
        private GMContent groundRequirementContent;
        private GMContent groundRequirementInRadiusContent;
        private GMContent zoneStateInfluenceContent;
        private GMContent buffTriggerContent;

        /// <summary>
        /// Null whenever no subscription is active; UnsubscribeAndSetNull resets them, so the null
        /// checks in OnUpdateTooltip decide whether to subscribe again.
        /// </summary>
        private IUnsubscribable amountSubscription;
        private IUnsubscribable unitStateSubscription;
        
        /// <summary>
        /// SpawnSubDefinition takes these by ref, so it can assign them.
        /// </summary>
        private UIDef_ConstructionCosts constructionCostsDefinition;
        private UIDef_ResourceDepositRequirement resourceDepositRequirementDefinition;
        private UIDef_ZoneSpecializationChange zoneSpecializationDefinition;
        private UIDef_BuildingEfficiency efficiencyDefinition;
        private UIDef_Storage storageDefinition;
        private UIDef_GroundRequirements groundRequirements;
        private UIDef_GroundRequirements groundRequirementsInRadius;
        private UIDef_BuildingZoneStateInfluence zoneStateInfluenceDefinition;
        private UIDef_BuffTrigger buffTriggerDefinition;
        
        /// <summary>
        /// Holds, in order: definition, icon, display name, description loca hash, construction
        /// costs (null when not shown), construction time and tooltip type. Rest.Item1 holds the
        /// unlock flag and the live entity id. A C# value tuple with eight elements nests the last
        /// one in Rest, hence the Rest.Item1.Item1 and Rest.Item1.Item2 accesses.
        /// </summary>
        private (EntityDefinition, Sprite, string, int, ResourceAmount[], float, EntityTooltipType, (bool, int)) unpackedData;
        /// <summary>
        /// Kept alongside the tuple because OnBuildingAmountChanged needs its id and the building
        /// section reads skipZoneInfo.
        /// </summary>
        private UIDef_EntityTooltipData entityTooltipData;

        public UIDef_EntityTooltip(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        /// <summary>
        /// Returns false for null or any other type and then leaves both stored fields as they
        /// were, so a failed parse keeps the previous contents.
        /// </summary>
        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_EntityTooltipData entityTooltipData)
            {
                this.entityTooltipData = entityTooltipData;
                unpackedData = UnpackEntityTooltipData(entityTooltipData);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Needs unpackedData already filled by ParseData. The header is created with hash 0 and
        /// its title is then set directly from the unpacked display name, which may be a custom
        /// name rather than a localized one.
        /// </summary>
        protected override void CreateTooltipHeader(object data = null)
        {
            header = AddLocalizedHeader("header_tooltip", 0);
            header.SetTitle(unpackedData.Item3);
            header.SetIcon(unpackedData.Item2);
        }

        /// <summary>
        /// Delegates to OnUpdateTooltip, so first creation and later refreshes share one path, and
        /// ParseData runs again with the same data.
        /// </summary>
        protected override void CreateTooltipContent(object data = null)
        {
            OnUpdateTooltip(data);
        }

        /// <summary>
        /// Walks the sections in a fixed sequence. Each section is built (AddContent to
        /// EndContent), or reused with refreshed values and reactivated, or hidden when the entity
        /// lacks the matching component. Hidden sections keep their objects for later tooltips.
        /// </summary>
        public override void OnUpdateTooltip(object data)
        {
            if (ParseData(data))
            {
                header.SetTitle(unpackedData.Item3);
                header.SetIcon(unpackedData.Item2);
                
                // Resets the insertion target, so each update starts adding from the main content
                // no matter where a previous update left the current container.
                SetCurrentContainer(mainContent.container);

                // Rest.Item1.Item1 is the unlock flag. The warning headline is shown only for locked
                // entities, with a different text for buildings.
                if (!unpackedData.Rest.Item1.Item1)
                {
                    int hash = 0;
                    
                    if (unpackedData.Item7 != EntityTooltipType.Building)
                    {
                        hash = 401647075;
                    }
                    else
                    {
                        hash = 136150071;
                    }
                    
                    if (unlockInfo == null)
                    {
                        // The headline is created only once; later locked tooltips reuse it
                        // through Setup with the hash chosen above and reactivate it.
                        unlockInfo = AddHeadline("tooltipHeadline", hash, UIIcons.GetIconSprite("warnings"), true);
                    }
                    else if (unlockInfo != null)
                    {
                        unlockInfo.Setup(hash, UIIcons.GetIconSprite("warnings"), true);
                        unlockInfo.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (unlockInfo != null)
                    {
                        unlockInfo.gameObject.SetActive(false);
                    }
                }

                // The count is shown only for buildings, and only when the caller did not set
                // skipZoneInfo. It counts buildings of this definition in the zone the HUD
                // currently shows.
                if (unpackedData.Item7 == EntityTooltipType.Building && !entityTooltipData.skipZoneInfo)
                {
                    var buildingAmount = zoneQueryService.GetBuildingsPerTypes(ingameUIService.GetCurrentZoneForHUD().Value);
                    
                    if (amountContent == null)
                    {
                        amountContent = AddContent("verticalLayout");
                        
                        // Starts empty; OnBuildingAmountChanged writes the count text.
                        amountOutput = AddText("", TextAlignmentOptions.Center);
                    
                        EndContent();
                    }
                    else
                    {
                        amountContent.gameObject.SetActive(true);
                    }

                    // A new subscription is made only when none is held; otherwise the handler
                    // runs directly with the current dictionary, so the text reflects the current
                    // entity's id.
                    if (amountSubscription == null)
                    {
                        amountSubscription = buildingAmount.SubscribeTo(this, OnBuildingAmountChanged, true);
                    }
                    else
                    {
                        OnBuildingAmountChanged(buildingAmount.Value);
                    }
                }
                else
                {
                    if (amountContent != null)
                    {
                        amountContent.gameObject.SetActive(false);

                        // Dropping the subscription here means the next building tooltip
                        // subscribes afresh instead of taking the direct-call path.
                        RemoveAmountSubscription();
                    }
                }
                
                if (description == null)
                {
                    description = AddLocalizedText(unpackedData.Item4, TextAlignmentOptions.Center);
                }
                else
                {
                    description.SetTextByLocaHash(unpackedData.Item4);
                }

                // Shown for any definition with a SlotBasedInventoryComponent. On reuse both
                // values are rewritten, because the entity may differ from the one that built the
                // section.
                if (unpackedData.Item1.GetComponent(out SlotBasedInventoryComponent inventoryComponent))
                {
                    if (inventoryContent == null)
                    {
                        inventoryContent = AddContent("verticalLayout");

                        slotsEntry = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(953209126), UIIcons.GetIconSprite("slots"));
                        slotsEntry.SetValueOutputText(ingameUIService.PutStringIntoQuotes(inventoryComponent.slotCount.ToString()));
                        
                        itemSlotsEntry = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(-1231880349), UIIcons.GetIconSprite("itemSlots"));
                        itemSlotsEntry.SetValueOutputText(ingameUIService.PutStringIntoQuotes(inventoryComponent.itemSlotCount.ToString()));

                        EndContent();
                    }
                    else
                    {
                        slotsEntry.SetValueOutputText(ingameUIService.PutStringIntoQuotes(inventoryComponent.slotCount.ToString()));
                        itemSlotsEntry.SetValueOutputText(ingameUIService.PutStringIntoQuotes(inventoryComponent.itemSlotCount.ToString()));
                        
                        inventoryContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (inventoryContent != null)
                    {
                        inventoryContent.gameObject.SetActive(false);
                    }
                }

                if (unpackedData.Item1.GetComponent(out PathfinderComponent pathfinderComponent))
                {
                    if (unitSpeedContent == null)
                    {
                        unitSpeedContent = AddContent("verticalLayout");

                        unitSpeedEntry = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(1123632935),
                            UIIcons.GetIconSprite("efficiency"));
                        // The speed is scaled by 3.6 before display, so a speed of 10 shows as 36,
                        // and PutStringIntoQuotes wraps it in quotes.
                        unitSpeedEntry.SetValueOutputText(ingameUIService.PutStringIntoQuotes((pathfinderComponent.speed * 3.6f).ToString()));
                        
                        EndContent();
                    }
                    else
                    {
                        unitSpeedEntry.SetValueOutputText(ingameUIService.PutStringIntoQuotes((pathfinderComponent.speed * 3.6f).ToString()));
                        unitSpeedContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (unitSpeedContent != null)
                    {
                        unitSpeedContent.gameObject.SetActive(false);
                    }
                }

                // Unit state needs a live entity (Rest.Item1.Item2 is not 0), not only a definition.
                if (unpackedData.Rest.Item1.Item2 != 0 && unpackedData.Item1.HasComponent<UnitComponent>())
                {
                    // Drops any tag subscription for a previously shown unit before subscribing
                    // for this entity, so this tooltip observes at most one unit.
                    RemoveUnitStateSubscription();
                    
                    if (unitStateContent == null)
                    {
                        unitStateContent = AddContent("verticalLayout");
                        
                        AddHeadline("tooltipHeadline", 948966390);

                        // Created with one loca hash; UpdateUnitState overwrites the entry through
                        // Setup right after.
                        unitStateOutput = AddTooltipEntry(1434304120, null, true);
                        
                        EndContent();
                    }
                    else
                    {
                        unitStateContent.gameObject.SetActive(true);
                    }
                    
                    // The handler ignores which tags were set or unset and re-reads the whole
                    // state. The direct call below fills the entry without waiting for the first
                    // tag change.
                    unitStateSubscription = dataService.SubscribeToTags(this, unpackedData.Rest.Item1.Item2, 2147487749ul, (taggedEntity, setTags, unsetTags) => UpdateUnitState(taggedEntity));
                    UpdateUnitState(unpackedData.Rest.Item1.Item2);
                }
                else
                {
                    if (unitStateContent != null)
                    {
                        RemoveUnitStateSubscription();
                        
                        unitStateContent.gameObject.SetActive(false);
                    }
                }
                
                // Costs are non-null only when the caller asked for costs and the definition has a
                // BuildingCostsComponent.
                if (unpackedData.Item5 != null)
                {
                    if (constructionCostsContent == null)
                    {
                        constructionCostsContent = AddContent("verticalLayout");
                        
                        // Costs are laid out in three columns together with the construction time.
                        SpawnSubDefinition(currentContainer, ref constructionCostsDefinition, new UIDef_ConstructionCostsData()
                        {
                            constructionCosts = unpackedData.Item5,
                            constructionTime = unpackedData.Item6,
                            columnCount = 3
                        });
                        
                        EndContent();
                    }
                    else
                    {
                        constructionCostsContent.gameObject.SetActive(true);
                        constructionCostsDefinition.Update(unpackedData.Item5, unpackedData.Item6);
                    }
                }
                else
                {
                    if (constructionCostsContent != null)
                    {
                        constructionCostsContent.gameObject.SetActive(false);
                    }
                }

                if (unpackedData.Item1.HasComponent<ResourceSlotRequirementComponent>())
                {
                    if (resourceDepositRequirementContent == null)
                    {
                        resourceDepositRequirementContent = AddContent("verticalLayout");
                        
                        SpawnSubDefinition(resourceDepositRequirementContent.container, ref resourceDepositRequirementDefinition, new UIDef_ResourceDepositRequirementData()
                        {
                            entityDefinition = unpackedData.Item1
                        });
                        
                        EndContent();
                    }
                    else
                    {
                        // On reuse the sub-definition is spawned again with the current
                        // definition, whereas later sections call Update on the existing one.
                        SpawnSubDefinition(resourceDepositRequirementContent.container, ref resourceDepositRequirementDefinition, new UIDef_ResourceDepositRequirementData()
                        {
                            entityDefinition = unpackedData.Item1
                        });
                        
                        resourceDepositRequirementContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (resourceDepositRequirementContent != null)
                    {
                        resourceDepositRequirementContent.gameObject.SetActive(false);
                    }
                }
                
                if (unpackedData.Item1.GetComponent(out StorageComponent storageComponent))
                {
                    // Creation here is keyed on the sub-definition field rather than the content
                    // root; the field is assigned through the ref parameter.
                    if (storageDefinition == null)
                    {
                        storageContent = AddContent("verticalLayout");
                        
                        SpawnSubDefinition(storageContent.container, ref storageDefinition, storageComponent);
                        
                        EndContent();
                    }
                    else
                    {
                        SpawnSubDefinition(storageContent.container, ref storageDefinition, storageComponent);
                        
                        storageContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (storageContent != null)
                    {
                        storageContent.gameObject.SetActive(false);
                    }
                }
                
                if (unpackedData.Item1.GetComponent(out GroundRequirmentComponent groundRequirmentComponent))
                {
                    if (groundRequirements == null)
                    {
                        groundRequirementContent = AddContent("verticalLayout");
                        
                        SpawnSubDefinition(groundRequirementContent.container, ref groundRequirements, groundRequirmentComponent);
                        
                        EndContent();
                    }
                    else
                    {
                        SpawnSubDefinition(groundRequirementContent.container, ref groundRequirements, groundRequirmentComponent);
                        
                        groundRequirementContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (groundRequirementContent != null)
                    {
                        groundRequirementContent.gameObject.SetActive(false);
                    }
                }
                
                // Cell production gets its own ground requirement sub-definition, separate from
                // the one driven by GroundRequirmentComponent above.
                if (unpackedData.Item1.GetComponent(out CellProductionComponent cellProductionComponent))
                {
                    if (groundRequirementsInRadius == null)
                    {
                        groundRequirementInRadiusContent = AddContent("verticalLayout");
                        
                        SpawnSubDefinition(groundRequirementInRadiusContent.container, ref groundRequirementsInRadius, cellProductionComponent);
                        
                        EndContent();
                    }
                    else
                    {
                        SpawnSubDefinition(groundRequirementInRadiusContent.container, ref groundRequirementsInRadius, cellProductionComponent);
                        
                        groundRequirementInRadiusContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (groundRequirementInRadiusContent != null)
                    {
                        groundRequirementInRadiusContent.gameObject.SetActive(false);
                    }
                }

                // Resource ids already listed in this update; used to skip duplicates, to place
                // separators and to decide visibility.
                List<int> producedResourcesInTooltip = new List<int>();
                
                // The section is considered only when the lookup succeeds with a non-empty list;
                // otherwise it is hidden.
                if (uiDataService.GetProducedResourcesForBuilding(unpackedData.Item1.ID, out List<ResourceAmount> producedResources) && producedResources.Count > 0)
                {
                    if (producedResourcesContent == null)
                    {
                        producedResourcesContent = AddContent("verticalLayout");
                        
                        // The headline is added only when the content root is first built; later
                        // updates keep it and only rewrite the text below.
                        AddHeadline("tooltipHeadline", 2058259942);
                    }
                    
                    SetCurrentContainer(producedResourcesContent.container);

                    string resources = "";
                    
                    // Entries whose id was already shown, or whose amount is zero or less, are
                    // skipped, and a separator is added only after a shown entry. For example,
                    // A:2, B:0, A:1, C:3 yields A and C with one comma between them and no stray
                    // comma for B.
                    for (int i = 0, length = producedResources.Count; i < length; i++)
                    {
                        ResourceAmount producedResourceAmount = producedResources[i];

                        if (producedResourcesInTooltip.Contains(producedResourceAmount.ResourceID))
                        {
                            continue;
                        }

                        if (producedResourceAmount.Amount <= 0)
                        {
                            continue;
                        }
                        
                        if (producedResourcesInTooltip.Count > 0)
                        {
                            resources += ", ";
                        }

                        IngameResource resource = assetService.GetResourceByRandomID(producedResourceAmount.ResourceID);
                        // Each entry pairs the resource's text sprite with its localized name
                        // inside a TextMeshPro nobr tag, so icon and name stay on one line.
                        resources += $"<nobr>{assetService.GetTextSprite(resource.resourceID, true)} {localizationService.GetLocalization(resource.ui.nameLocaHash)}</nobr>";
                        
                        producedResourcesInTooltip.Add(producedResourceAmount.ResourceID);
                    }
                    
                    if (producedResourcesOutput != null)
                    {
                        producedResourcesOutput.SetText(resources);
                    }
                    else
                    {
                        producedResourcesOutput = AddText(resources, TextAlignmentOptions.Left);
                    }
                    
                    EndContent();
                    
                    // The root stays hidden when every entry was skipped, for example when all
                    // amounts are zero, even though the list itself was not empty.
                    producedResourcesContent.gameObject.SetActive(producedResourcesInTooltip.Count > 0);
                }
                else
                {
                    if (producedResourcesContent != null)
                    {
                        producedResourcesContent.gameObject.SetActive(false);
                    }
                }

                if (unpackedData.Item1.GetComponent(out ZoneSpecializationComponent zoneSpecializationComponent))
                {
                    if (zoneSpecializationContent == null)
                    {
                        zoneSpecializationContent = AddContent("verticalLayout");
                        
                        SpawnSubDefinition(zoneSpecializationContent.container, ref zoneSpecializationDefinition, zoneSpecializationComponent);
                        
                        EndContent();
                    }
                    else
                    {
                        zoneSpecializationDefinition.Update(zoneSpecializationComponent);
                        zoneSpecializationContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (zoneSpecializationContent != null)
                    {
                        zoneSpecializationContent.gameObject.SetActive(false);
                    }
                }

                // A DeBuffComponent drives the efficiency sub-definition. From here on, reuse
                // calls Update on the existing sub-definition instead of spawning it again.
                if (unpackedData.Item1.GetComponent(out DeBuffComponent deBuffComponent))
                {
                    if (efficiencyDefinition == null)
                    {
                        efficiencyContent = AddContent("verticalLayout");
                        
                        SpawnSubDefinition(efficiencyContent.container, ref efficiencyDefinition, deBuffComponent);
                        
                        EndContent();
                    }
                    else
                    {
                        efficiencyDefinition.Update(deBuffComponent);
                        efficiencyContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (efficiencyContent != null)
                    {
                        efficiencyContent.gameObject.SetActive(false);
                    }
                }
                
                if (unpackedData.Item1.GetComponent(out ZoneStateInfluenceComponent zoneStateInfluenceComponent))
                {
                    if (zoneStateInfluenceDefinition == null)
                    {
                        zoneStateInfluenceContent = AddContent("verticalLayout");
                        
                        SpawnSubDefinition(zoneStateInfluenceContent.container, ref zoneStateInfluenceDefinition, zoneStateInfluenceComponent);
                        
                        EndContent();
                    }
                    else
                    {
                        zoneStateInfluenceDefinition.Update(zoneStateInfluenceComponent);
                        zoneStateInfluenceContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (zoneStateInfluenceContent != null)
                    {
                        zoneStateInfluenceContent.gameObject.SetActive(false);
                    }
                }

                if (unpackedData.Item1.GetComponent(out BuffTriggerComponent buffTriggerComponent))
                {
                    if (buffTriggerDefinition == null)
                    {
                        buffTriggerContent = AddContent("verticalLayout");
                        
                        SpawnSubDefinition(buffTriggerContent.container, ref buffTriggerDefinition, buffTriggerComponent);
                        
                        EndContent();
                    }
                    else
                    {
                        buffTriggerDefinition.Update(buffTriggerComponent);
                        buffTriggerContent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (buffTriggerContent != null)
                    {
                        buffTriggerContent.gameObject.SetActive(false);
                    }
                }
            }
            
            // Runs after every update, including when ParseData fails, so sections created this
            // time are moved into place.
            SortUI();
        }

        /// <summary>
        /// Moving each element to the last sibling slot in turn leaves them in exactly this call
        /// order, whatever order they were created in; the conditional access skips null elements.
        /// Sections are appended when first needed, so without this their order would depend on
        /// which entities were shown before.
        /// </summary>
        private void SortUI()
        {
            unlockInfo?.transform.SetAsLastSibling();
            amountContent?.transform.SetAsLastSibling();
            description?.transform.SetAsLastSibling();
            inventoryContent?.transform.SetAsLastSibling();
            producedResourcesContent?.transform.SetAsLastSibling();
            storageContent?.transform.SetAsLastSibling();
            unitSpeedContent?.transform.SetAsLastSibling();
            constructionCostsContent?.transform.SetAsLastSibling();
            resourceDepositRequirementContent?.transform.SetAsLastSibling();
            groundRequirementContent?.transform.SetAsLastSibling();
            groundRequirementInRadiusContent?.transform.SetAsLastSibling();
            zoneSpecializationContent?.transform.SetAsLastSibling();
            efficiencyContent?.transform.SetAsLastSibling();
            zoneStateInfluenceContent?.transform.SetAsLastSibling();
            unitStateContent?.transform.SetAsLastSibling();
            buffTriggerContent?.transform.SetAsLastSibling();
        }

        /// <summary>
        /// The dictionary maps a definition id to a list whose length is the count. An id mapped to
        /// a list of three entries shows 3, and a missing id shows 0. The id is read from
        /// entityTooltipData at call time, so it is whatever definition is current when the
        /// subscription fires.
        /// </summary>
        private void OnBuildingAmountChanged(Dictionary<int, List<int>> buildingAmounts)
        {
            int amount = 0;
            
            if (buildingAmounts.ContainsKey(entityTooltipData.id))
            {
                amount = buildingAmounts[entityTooltipData.id].Count;
            }

            amountOutput.SetText($"{localizationService.GetLocalization(272054631)}: {ingameUIService.FormatNumberToString(amount)}");
        }

        /// <summary>
        /// Reads the moving, trade route and paused state from the inter world and picks one of
        /// four lines, checked in order. A unit with a route that is not paused shows the route
        /// line even while moving. A paused unit that is still moving falls through to the moving
        /// line. The route name stays empty without a TradeRouteComponent.
        /// </summary>
        private void UpdateUnitState(int entity)
        {
            var interWorld = entityManagerService.GetInterWorld();
            bool isMoving = interWorld.HasTagAll(entity, EntityTagBits.MOVING);
            bool hasRoute = interWorld.HasTradeRouteComponent(entity);
            bool isPaused = interWorld.HasTagAll(entity, 2147483653ul);

            string tradeRouteName = "";

            if (interWorld.HasTradeRouteComponent(entity, out TradeRouteComponent tradeRouteComponent))
            {
                tradeRouteName = tradeRouteService.GetTradeRouteData(tradeRouteComponent.tradeRouteID).name;
            }
            
            if (hasRoute && !isPaused)
            {
                unitStateOutput.Setup($"{localizationService.GetLocalization(-233033223)}: {ingameUIService.PutStringIntoQuotes(tradeRouteName)}",
                    UIIcons.GetIconSprite("tradeRoute"));
            }
            else if (isPaused && !isMoving)
            {
                unitStateOutput.Setup($"{localizationService.GetLocalization(1972375775)}: {ingameUIService.PutStringIntoQuotes(tradeRouteName)}",
                    UIIcons.GetIconSprite("pausedOnTradeRoute"));
            }
            else if (isMoving)
            {
                unitStateOutput.Setup(localizationService.GetLocalization(1729884319), UIIcons.GetIconSprite("vehicleStateMoving"));
            }
            else
            {
                // Fallback when nothing above matched, using the same loca hash the entry was
                // created with.
                unitStateOutput.Setup(localizationService.GetLocalization(1434304120), UIIcons.GetIconSprite("vehicleWaiting"));
            }
        }

        /// <summary>
        /// Loads the definition by data.id and reads its EntityInfoComponent, which supplies the
        /// name, the description and the icon of non-building entities.
        /// </summary>
        private (EntityDefinition, Sprite, string, int, ResourceAmount[], float, EntityTooltipType, (bool, int)) UnpackEntityTooltipData(UIDef_EntityTooltipData data)
        {
            Sprite icon;
            string name;
            int description;

            ResourceAmount[] constructionCosts = null;
            float constructionTime = 0;
            
            EntityTooltipType entityTooltipType = EntityTooltipType.Default;

            bool isUnlocked = true;
            int entity = data.entity;

            EntityInfoComponent infoComponent;
            EntityDefinition entityDefinition = assetService.GetEntityDefinition(data.id);
            
            entityDefinition.GetComponent(out infoComponent);

            // Costs and time stay null and 0 unless the caller set showCosts and the definition
            // has a BuildingCostsComponent.
            if (data.showCosts)
            {
                if (entityDefinition.GetComponent(out BuildingCostsComponent buildingCostsComponent))
                {
                    constructionCosts = buildingCostsComponent.buildingCosts;
                    constructionTime = buildingCostsComponent.workTime;
                }
            }

            // A BuildingCategoryComponent makes the entity a building with a building-specific
            // icon; otherwise a UnitComponent makes it a unit, and anything else keeps the Default
            // type.
            if (entityDefinition.HasComponent<BuildingCategoryComponent>())
            {
                entityTooltipType = EntityTooltipType.Building;
                
                icon = uiDataService.GetIconForBuilding(entityDefinition.ID, entityDefinition);
            }
            else
            {
                icon = uiDataService.GetIconByEntityInfoComponent(entityDefinition.ID, infoComponent);

                if (entityDefinition.HasComponent<UnitComponent>())
                {
                    entityTooltipType = EntityTooltipType.Unit;
                }
            }

            name = localizationService.GetLocalization(infoComponent.nameLocaHash);
            
            // A non-zero live entity id lets a custom name replace the localized one. Its world is
            // checked as either of the two world types that can hold a CustomNameComponent.
            if (data.entity != 0)
            {
                EcsWorld world = EcsWorld.GetPackedWorld(data.entity, true);

                if (world is EZEcsWorld ecsWorld && ecsWorld.HasCustomNameComponent(data.entity, out var customNameComponent))
                {
                    name = customNameComponent.customName;
                }
                else if (world is EZInterWorld interWorld && interWorld.HasCustomNameComponent(data.entity, out var customNameInterComponent))
                {
                    name = customNameInterComponent.customName;
                }
            }
            
            description = infoComponent.descriptionLocaHash;

            // Buildings check their own unlock state by definition id, while other entities use
            // techID. With techID 0 they stay unlocked, so the warning headline never appears for
            // them.
            if (entityTooltipType == EntityTooltipType.Building)
            {
                isUnlocked = technologyService.IsBuildingUnlocked(data.id);
            }
            else if (data.techID != 0)
            {
                isUnlocked = technologyService.IsTechnologyUnlocked(data.techID);
            }
            
            return (entityDefinition, icon, name, description, constructionCosts, constructionTime, entityTooltipType, (isUnlocked, entity));
        }

        private void RemoveAmountSubscription()
        {
            dataService.UnsubscribeAndSetNull(ref amountSubscription);
        }

        private void RemoveUnitStateSubscription()
        {
            dataService.UnsubscribeAndSetNull(ref unitStateSubscription);
        }

        /// <summary>
        /// Releases both subscriptions before the base disposes the UI, so neither handler stays
        /// registered after the tooltip is gone.
        /// </summary>
        public override void OnDispose()
        {
            RemoveAmountSubscription();
            RemoveUnitStateSubscription();
            
            base.OnDispose();
        }
    }
}
