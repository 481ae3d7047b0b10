/*
 * Builds the cheats page of the debug menu and the helpers that move resources. CreateUI adds
 * buttons for fog, settlement branches, technologies and tech points. It then adds a target
 * dropdown and an amount slider that every resource button reads when clicked. Each resource
 * button sends its amount to TransferResourceToPOI when an expedition is active, to
 * TransferResourceToEntity when a selected entity has a slot-based inventory, and to
 * TransferResourceToZone otherwise; the cheat-all button skips the entity case. The field
 * transferResourceTarget is shared between CreateUI and the helpers, so it must be assigned before
 * any of these buttons can be clicked.
 */
using Service.Asset;
using Service.Expedition;
using Service.FogOfWar;
using Service.GameTime;
using Service.Zone;
using Service.IngameUI;
using Service.ZoneSpecialization;
using Service.EntityManager;
using Service.SelectEntity;
using System.Collections.Generic;
using Service.Technology;
using Data;
using Data.Technology;
using Service.ZoneInventory;
using Service.Statistics;
using UnityEngine;
using UnityEngine.Events;
using Service.UIData;
using GentlyUI.UIElements;
using TMPro;
using GentlyUI.ModularUI;

namespace UserInterface.DebugUI
{
    public class UIDef_DebugMenu_Cheats : UIDebugMenu
    {
        [Framework.Services.InjectService]
        private IZoneService zoneService;
        [Framework.Services.InjectService]
        private IZoneInventoryService zoneInventoryService;
        [Framework.Services.InjectService]
        private IIngameUIService ingameUIService;
        [Framework.Services.InjectService]
        private IAssetService assetService;
        [Framework.Services.InjectService]
        private IUIDataService uiDataService;
        [Framework.Services.InjectService]
        private IExpeditionService expeditionService;
        [Framework.Services.InjectService]
        private IGameTimeService gameTimeService;
        [Framework.Services.InjectService]
        private IZoneSpecializationService zoneSpecializationService;
        [Framework.Services.InjectService]
        private IFogOfWarService fogOfWarService;
        [Framework.Services.InjectService]
        private IEntityManagerService entityManager;
        [Framework.Services.InjectService]
        private ITechnologyService technologyService;
        [Framework.Services.InjectService]
        private ISelectEntityService selectEntityService;

        /// <summary>
        /// Index 0 means the zone the HUD currently shows, and index n above 0 means zone n-1. It
        /// is set once in CreateUI and read by the transfer helpers.
        /// </summary>
        private GMDropdown transferResourceTarget;

        public UIDef_DebugMenu_Cheats(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            AddButton(() =>
            {
                // Clears fog in a circle of radius 10000 around the world origin.
                fogOfWarService._RemoveFogOfWarForCircle(Vector3.zero, 10000, .01f);
            }, "Remove Fog of War");

            AddCheatButton(() =>
            {
                // Sets branch indices 0, 1 and 2 to 9999 in the zone the HUD shows. The zone is
                // looked up again for each of the three calls.
                zoneSpecializationService.ChangeSpecializationAmount(ingameUIService.GetCurrentZoneForHUD().Value, 0, 9999);
                zoneSpecializationService.ChangeSpecializationAmount(ingameUIService.GetCurrentZoneForHUD().Value, 1, 9999);
                zoneSpecializationService.ChangeSpecializationAmount(ingameUIService.GetCurrentZoneForHUD().Value, 2, 9999);
            }, "Cheat Settlement Branches (9999)");

            AddCheatButton(() =>
            {
                // Walks every list in the category map and unlocks each technology in it
                // immediately.
                foreach (KeyValuePair<int, List<TechnologyBase>> techCategory in assetService.GetAllTechnologies())
                {
                    foreach (TechnologyBase tech in techCategory.Value)
                    {
                        technologyService.UnlockTechnologyImmediately(tech.technologyID);
                    }
                }
            }, "Unlock all technologies");

            AddCheatButton(() =>
            {
                // Unlocks only the building technologies the asset service returns.
                foreach (TechnologyBuilding tech in assetService.GetAllBuildingTechnologies())
                {
                    technologyService.UnlockTechnologyImmediately(tech.technologyID);
                }
            }, "Unlock all buildings");

            AddCheatButton(() =>
            {
                technologyService.ChangeTechpoints(1);
            }, "+1 Tech Points");

            List<GMDropdown.DropdownOptionData> options = new List<GMDropdown.DropdownOptionData>();
            // The loop runs zone count plus one times so that option 0 can be the current zone.
            // For example, with 3 zones it adds the current-zone entry and then zones 0, 1 and 2
            // at dropdown indices 1 to 3, which matches the minus one in the transfer helpers.
            for (int i = 0, end = zoneService.GetZoneCount(); i <= end; i++)
            {
                if (i == 0)
                {
                    options.Add(new GMDropdown.DropdownOptionData("Spawn in current zone", null));
                }
                else
                {
                    IZoneService.ZoneMetaData meta = zoneService.GetZoneMetaData(i - 1);
                    options.Add(new GMDropdown.DropdownOptionData("Try transfer to zone " + meta.ZoneName, null));
                }
            }

            // The initial selection is 0, so transfers go to the current zone until another entry
            // is picked. The change callback only logs.
            transferResourceTarget = AddDropdown(0, (value) => { Debug.Log("Transfer Resource Target set to " + value); }, options);

            AddText("Resource Cheats");

            // The slider value is read, truncated to int, each time a resource button is clicked,
            // so moving it changes later transfers without rebuilding the menu.
            GMSlider slider = AddSlider(50, -50, 500, true, (_newValue) => { });



            // The button lambdas below capture this array and the settings, so the values read
            // here are the ones used at click time.
            IngameResource[] allResources = uiDataService.GetAllResourcesSorted();
            ModSettings settings = assetService.GetSettings();

            //Cheat all except Children and Settlers

            AddCheatButton("button_label", () =>
            {
                foreach (IngameResource resource in allResources)
                {
                    // Adults, children and corpses are skipped; every other resource receives the
                    // slider amount.
                    if (resource.resourceID != settings.resources.resourceID.adult.resourceID &&
                        resource.resourceID != settings.resources.resourceID.child.resourceID &&
                        resource.resourceID != settings.resources.resourceID.corpse.resourceID)
                    {
                        // The active expedition is fetched for each resource. During an expedition
                        // the whole batch goes to its POI data; otherwise every resource takes the
                        // zone path.
                        ActiveExpedition expedition = expeditionService.GetActiveExpedition();
                        if (expedition != null)
                            TransferResourceToPOI(resource.resourceID, (int)slider.Value, expedition);
                        else
                            TransferResourceToZone(resource.resourceID, (int)slider.Value);
                    }
                }
            }, "Cheat all (Except Settlers)");

            // Opens a grid container that holds one icon button per resource until EndContent
            // closes it.
            AddContent_GridFixedColumns(6, 70, Vector2.zero, null);
            foreach (IngameResource resource in allResources)
            {
                // The label text is built once from the slider value at the moment the menu is
                // created.
                UIButton btn = AddCheatButton("button_icon_floating", () =>
                {
                    // Order of preference: an active expedition first, then a selected entity that
                    // is valid and has a slot-based inventory, then the zone path. The early
                    // returns ensure only one of these targets receives the amount.
                    bool isExpeditionActive = expeditionService.IsExpeditionActive().Value;
                    if (isExpeditionActive)
                    {
                        TransferResourceToPOI(resource.resourceID, (int)slider.Value, expeditionService.GetActiveExpedition());
                        return;
                    }
                    else
                    {
                        if (selectEntityService.GetCurrentSelectedEntity(out int selectedEntity))
                        {
                            if (entityManager.GetInterWorld().IsEntityValid(selectedEntity) && entityManager.GetInterWorld().HasSlotBasedInventoryComponent(selectedEntity))
                            {
                                TransferResourceToEntity(resource.resourceID, (int)slider.Value, selectedEntity);
                                return;
                            }
                        }
                    }

                    TransferResourceToZone(resource.resourceID, (int)slider.Value);

                }, null, assetService.GetSprite(resource.resourceID), Debugging.DEBUGONLY_Resources.GetStringFromId(resource.resourceID) + " : " + (int)slider.Value) as UIButton;
                // The tooltip shows the resource's localised name through the short tooltip
                // definition.
                btn.SetTooltipData(new TooltipData(btn.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
                {
                    locaHash = resource.ui.nameLocaHash,
                }));
            }
            EndContent();

            AddContent("row");
            AddText("Toggle Fast Game Time (x25)", TextAlignmentOptions.Left);
            // The toggle starts checked only if the game already runs at EDITOR_VERYFAST.
            // Unchecking it sets the speed to Paused.
            AddToggle("toggle_checkmark", gameTimeService.GetGameSpeed() == GameSpeedEnum.EDITOR_VERYFAST, (_isOn) =>
            {
                if (_isOn)
                    gameTimeService.SetGameSpeed(GameSpeedEnum.EDITOR_VERYFAST, false);
                else
                    gameTimeService.SetGameSpeed(GameSpeedEnum.Paused, false);
            });
            EndContent();
        }

        /// <summary>
        /// With the dropdown at 0, a positive amount is added to the HUD zone, a negative amount
        /// has its absolute value removed without writing statistics, and zero does nothing. With
        /// another entry, for example index 3, the target is zone 2. The amount then moves from the
        /// HUD zone only if the HUD zone holds all of it and zone 2 can take all of it; otherwise
        /// nothing changes.
        /// </summary>
        private void TransferResourceToZone(int resourceID, int amount)
        {
            int currentZone = ingameUIService.GetCurrentZoneForHUD().Value;
            int target = transferResourceTarget.Value - 1;
            if (target < 0)
            {
                if (amount > 0)
                    zoneInventoryService.AddResourceAmount(ingameUIService.GetCurrentZoneForHUD().Value, resourceID, amount);
                else if (amount < 0)
                    zoneInventoryService.RemoveResourceAmount(ingameUIService.GetCurrentZoneForHUD().Value, resourceID, -amount, IStatisticsService.StatisticsRemoveType.DontWrite);
            }
            else
            {
                //From current zone to selected
                ResourceAmount[] req = new ResourceAmount[1]
                {
                    new ResourceAmount(resourceID, amount)
                };
                // Both checks come before TryToRemove and TryToAdd, so neither step is attempted
                // unless both sides pass.
                if (zoneInventoryService.HasAllResources(currentZone, req) && zoneInventoryService.CanAdd(target, req))
                {
                    zoneInventoryService.TryToRemove(currentZone, req, IStatisticsService.StatisticsRemoveType.DontWrite);
                    zoneInventoryService.TryToAdd(target, req);
                }
            }
        }

        /// <summary>
        /// Changes the active expedition's POI resources only while the dropdown is on its
        /// current-zone entry; any zone entry makes this do nothing. An amount of zero also changes
        /// nothing.
        /// </summary>
        private void TransferResourceToPOI(int resourceID, int amount, ActiveExpedition activeExpedition)
        {
            if (transferResourceTarget.Value - 1 < 0)
            {
                var meta = activeExpedition.expeditionMetaData;
                if (amount > 0)
                    meta.AddResource(new ResourceAmount(resourceID, amount), true);
                else if (amount < 0)
                    meta.RemoveResource(new ResourceAmount(resourceID, amount), true);

                // Cleared after the resource change so that later requirement checks do not reuse
                // results from before it.
                activeExpedition.InvalidateRequirementFulfillmentCache();
            }
        }

        /// <summary>
        /// Adds at most one slot's worth of a resource to the entity's slot-based inventory. The
        /// caller has already checked that the entity is valid and has that component.
        /// </summary>
        private void TransferResourceToEntity(int resourceID, int amount, int entity)
        {
            //we only support the player inventory to be selected
            var world = entityManager.GetInterWorld();

            // only player inventory has slots for now -> access by slot inventory is possible
            ref var inventoryComponent = ref world.GetSlotBasedInventoryComponent(entity);
            // The resource record decides which slot range is searched and supplies the per-slot
            // cap.
            var resource = assetService.GetResourceByRandomID(resourceID);
            int maxAmountPerSlot = assetService.GetResourceByRandomID(resourceID).maxAmountPerInventorySlot;

            //clamp incoming
            amount = Mathf.Min(amount, maxAmountPerSlot);

            //stack if possible
            int slotToFill= -1;
            int fillAmount= 0;
            // Items are searched from ItemStartSlot up to TotalSlotCount; other resources are
            // searched from slot 0 up to slotCount.
            int start = resource.isItem ? inventoryComponent.ItemStartSlot : 0;
            int end = resource.isItem ? inventoryComponent.TotalSlotCount : inventoryComponent.slotCount;
            // Stops at the first slot in range that holds the same resource and is not yet full.
            for(int i= start; i<end; i++)
            {
                var slotData=inventoryComponent.GetSlotData(i);
                if(slotData.ResourceID==resourceID && slotData.Amount < maxAmountPerSlot)
                {
                    slotToFill = i;
                    fillAmount = slotData.Amount;
                    break;
                }
            }

            //stack into existing slot if found
            if(slotToFill>-1)
            {
                // Fills only up to the cap. For example, with a cap of 100, a slot holding 80 and
                // an amount of 50, 20 is added and the other 30 is not placed anywhere.
                inventoryComponent.AddToSlot(slotToFill, resourceID, Mathf.Min(amount, maxAmountPerSlot-fillAmount));
            }
            //try to add into free space
            else
            {
                // When there is no partial stack, the clamped amount is added only if CanAddAmount
                // allows it; otherwise nothing is added.
                if (inventoryComponent.CanAddAmount(resourceID, amount, maxAmountPerSlot, resource.isItem))
                {
                    inventoryComponent.AddResource(resourceID, amount, maxAmountPerSlot, resource.isItem);
                }
            }

            // Runs on both paths, including when nothing was added.
            world.MarkDirtySlotBasedInventoryComponent(entity);
        }
    }
}
