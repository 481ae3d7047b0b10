/*
 * Moves resources between a vehicle and a partner, picked by the runtime type of the open data: a
 * zone, a POI, or another entity with a slot inventory. Each branch sets the title and spawns the
 * vehicle's slot inventory UI plus a partner UI in the drop zone. It also links their drag targets
 * and fills both sub headers. In-game and camera input are turned off on open and back on after
 * close. Inventory subscriptions toggle the settler warnings and, for a POI, refresh its inventory
 * UI. On close, a POI without metadata whose inventory is empty is marked completed.
 */
using UnityEngine;
using UnityEngine.UI;
using GentlyUI;
using GentlyUI.UIElements;
using GentlyUI.ModularUI;
using Service.EntityManager;
using Service.Asset;
using Service.Input;
using Service.Zone;
using Service.POI;
using SharedData.Data.POIs;
using Service.Data;
using Data;
using static UserInterface.UIData;
using Service.Building;
using Components;

namespace UserInterface
{
    public class UIView_TransferResources : UIView_PauseGameTime
    {
        [Framework.Services.InjectService] private IEntityManagerService entityManagerService;
        [Framework.Services.InjectService] private IAssetService assetService;
        [Framework.Services.InjectService] private IInputService inputService;
        [Framework.Services.InjectService] private IZoneService zoneService;
        [Framework.Services.InjectService] private IPOIService poiService;

        [SerializeField] private UIHeader header;

        [Header("Main Containers")]
        [SerializeField] private RectTransform vehicleInventoryContainer;
        [SerializeField] private UIResourceDropZone otherInventoryContainer;

        [Header("Sub Header Vehicle")]
        [SerializeField] private UITextComponent vehicleTitleOutput;
        [SerializeField] private GMImageComponent vehicleIconOutput;

        [Header("Sub Header Other")]
        [SerializeField] private UITextComponent otherTitleOutput;
        [SerializeField] private GMImageComponent otherIconOutput;

        [Space]
        [SerializeField] private GameObject settlerConsumptionWarning;
        /// <summary>
        /// Used only when the partner is another slot inventory entity, which can also carry
        /// settlers.
        /// </summary>
        [SerializeField] private GameObject otherSettlerConsumptionWarning;

        private const int SLOTS_PER_ROW = 5;

        /// <summary>
        /// Set only by POI opens and read on close to decide whether the POI is finished.
        /// </summary>
        private UIView_TransferResources_POIData poiTransferData;
        /// <summary>
        /// Set by every valid branch; its entity drives the vehicle subscription at the end of
        /// OnOpenViewStarted.
        /// </summary>
        private UIDef_SlotBasedInventory vehicleInventoryDefinition;
        /// <summary>
        /// Stays null except in the POI branch, so OnVehicleInventoryChanged refreshes a POI UI
        /// only then.
        /// </summary>
        private UIDef_POIInventory poiInventoryDefinition;

        public override string ViewType => "TransferResources";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // Both warnings start hidden; the subscriptions below fire on an inventory that
            // already exists and show them again if needed.
            settlerConsumptionWarning.SetActive(false);
            otherSettlerConsumptionWarning.SetActive(false);

            // Input is turned off before the data is checked, so even on invalid data it comes
            // back only in OnCloseViewFinished.
            inputService.DeactivateIngameInputMap();
            inputService.DeactivateCameraInputMap();

            if (data is UIView_TransferResources_ZoneData _zoneData)
            {
                header.SetLocalizedTitle(-1377760979);

                // Zone branch: the drop zone accepts items for the zone, and the partner is a
                // detailed resource list of the zone world that moves items into the vehicle UI.
                otherInventoryContainer.SetupForZone(_zoneData.zoneID);
                EZEcsWorld _zoneWorld = entityManagerService.GetZoneWorld(_zoneData.zoneID);

                vehicleInventoryDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_SlotBasedInventory>(vehicleInventoryContainer, new UIDef_SlotBasedInventoryData
                {
                    entity = _zoneData.vehicleEntity,
                    slotsPerRow = SLOTS_PER_ROW
                });
                vehicleInventoryDefinition.SetTargetDropzone(otherInventoryContainer);

                UIDefinitionSpawner.SpawnDefinition<UIDef_DetailedResourceList>(otherInventoryContainer.DropContainer, new UIDetailedResourceListData
                {
                    world = _zoneWorld,
                    targetInventory = vehicleInventoryDefinition,
                    isResourceTransfer = true,
                    showItemTab = true,
                    tabbarType = "inspectorTabbar_view",
                });

                OutputVehicleHeader(_zoneData.vehicleEntity, vehicleTitleOutput, vehicleIconOutput);
                OutputZoneHeader(_zoneData.zoneID, otherTitleOutput, otherIconOutput);
                // Zone and POI partners get no vertical padding; the slot inventory case uses the
                // default layout spacing.
                SetOtherPadding(0);
            }
            else if (data is UIView_TransferResources_POIData _poiData)
            {
                poiTransferData = _poiData;

                header.SetLocalizedTitle(424048913);

                otherInventoryContainer.SetupForPOI(_poiData.poiEntity);

                // Settlers are locked in the vehicle only in the POI branch.
                vehicleInventoryDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_SlotBasedInventory>(vehicleInventoryContainer, new UIDef_SlotBasedInventoryData
                {
                    entity = _poiData.vehicleEntity,
                    slotsPerRow = SLOTS_PER_ROW,
                    lockSettlers = true
                });
                vehicleInventoryDefinition.SetTargetDropzone(otherInventoryContainer);

                poiInventoryDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_POIInventory>(otherInventoryContainer.DropContainer, new UIDef_POIInventoryData
                {
                    poiEntity = _poiData.poiEntity,
                    targetInventory = vehicleInventoryDefinition
                });

                OutputVehicleHeader(_poiData.vehicleEntity, vehicleTitleOutput, vehicleIconOutput);
                OutputPOIHeader(_poiData.poiEntity, otherTitleOutput, otherIconOutput);
                SetOtherPadding(0);
            }
            else if (data is UIView_TransferResources_SlotInventoryData _inventoryData)
            {
                header.SetLocalizedTitle(1030944183);

                // The drop zone is cleared because this partner is a plain slot inventory linked
                // directly to the vehicle UI in both directions.
                otherInventoryContainer.ClearDropzone();
                var _otherInventory = UIDefinitionSpawner.SpawnDefinition<UIDef_SlotBasedInventory>(otherInventoryContainer.DropContainer, new UIDef_SlotBasedInventoryData
                {
                    entity = _inventoryData.otherEntity,
                    slotsPerRow = SLOTS_PER_ROW
                });

                vehicleInventoryDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_SlotBasedInventory>(vehicleInventoryContainer, new UIDef_SlotBasedInventoryData
                {
                    entity = _inventoryData.vehicleEntity,
                    slotsPerRow = SLOTS_PER_ROW
                });

                _otherInventory.SetTargetInventory(vehicleInventoryDefinition);
                vehicleInventoryDefinition.SetTargetInventory(_otherInventory);

                OutputVehicleHeader(_inventoryData.vehicleEntity, vehicleTitleOutput, vehicleIconOutput);
                // The partner entity's header is built the same way as the vehicle's, from its
                // entity definition.
                OutputVehicleHeader(_inventoryData.otherEntity, otherTitleOutput, otherIconOutput);
                // The same handler serves both the creation and the change callback, driving the
                // partner's own settler warning.
                dataService.SubscribeToComponent<SlotBasedInventoryComponent>(this, _inventoryData.otherEntity,
                    OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                    (_entity, _inventory) => OnVehicleInventoryChanged(_entity, _inventory, otherSettlerConsumptionWarning),
                    (_entity, _inventory) => OnVehicleInventoryChanged(_entity, _inventory, otherSettlerConsumptionWarning));
                SetOtherPadding(UIManager.UISettings.GetPadding("layout_defaultSpacing"));
            }
            else
            {
                // Returning here skips the vehicle subscription, which needs
                // vehicleInventoryDefinition from one of the branches.
                Debug.LogError("No valid data was passed to transfer resources view.");
                return;
            }

            // The vehicle subscription is shared by all three branches; the entity is read back
            // from the spawned definition.
            dataService.SubscribeToComponent<SlotBasedInventoryComponent>(this, vehicleInventoryDefinition.GetEntity(),
                    OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                    (_entity, _inventory) => OnVehicleInventoryChanged(_entity, _inventory, settlerConsumptionWarning),
                    (_entity, _inventory) => OnVehicleInventoryChanged(_entity, _inventory, settlerConsumptionWarning));
        }

        private void SetOtherPadding(int padding)
        {
            var layout = otherInventoryContainer.GetComponent<HorizontalOrVerticalLayoutGroup>();
            // Only top and bottom padding change; left and right keep their prefab values.
            layout.padding.top = layout.padding.bottom = padding;
        }

        /// <summary>
        /// Shows the warning if any slot holds a settler with an amount above 0. On the first hit
        /// it returns early, after refreshing the POI inventory as well.
        /// </summary>
        private void OnVehicleInventoryChanged(int entity, SlotBasedInventoryComponent inventory, GameObject warning)
        {
            for (int i = 0; i < inventory.slotCount; i++)
            {
                var _resource = inventory.GetSlotData(i);
                // An empty slot never counts, even if its resource ID is a settler.
                if (_resource.Amount > 0 && ModIndexAccess.IsSettler(_resource.ResourceID))
                {
                    warning.SetActive(true);
                    if (poiInventoryDefinition != null)
                        poiInventoryDefinition.OnTargetInventoryChanged();
                    return;
                }
            }
            // No settler was found: the warning is hidden, and the POI UI is still refreshed, just
            // as on the early-return path.
            warning.SetActive(false);
            if (poiInventoryDefinition != null)
                poiInventoryDefinition.OnTargetInventoryChanged();
        }

        private void OutputVehicleHeader(int entity, UITextComponent titleOutput, GMImageComponent iconOutput)
        {
            var _entityDef = entityManagerService.GetInterWorld().GetEntityDefinitionComponent(entity);
            // If the entity definition has no EntityInfoComponent, the title and icon keep
            // whatever they showed before.
            if (assetService.GetEntityDefinition(_entityDef.entityDefinitionID).GetComponent<EntityInfoComponent>(out var _entityInfo))
            {
                titleOutput.SetTextByLocaHash(_entityInfo.nameLocaHash);

                var _resSprite = assetService.GetSprite(_entityDef.entityDefinitionID);
                iconOutput.sprite = _resSprite;
                iconOutput.color = Color.white;
            }
        }

        private void OutputZoneHeader(int zoneID, UITextComponent titleOutput, GMImageComponent iconOutput)
        {
            var _zoneData = zoneService.GetZoneMetaData(zoneID);
            titleOutput.SetText(_zoneData.ZoneName);
            iconOutput.sprite = assetService.GetZoneIcon(_zoneData.IconID);
            // The zone icon is tinted with the zone's own colour, while the other headers use
            // white.
            iconOutput.color = _zoneData.Color;
        }

        private void OutputPOIHeader(int entity, UITextComponent titleOutput, GMImageComponent iconOutput)
        {
            // The title comes from the POI's event container only when the POI has metadata; a
            // bridge ruin set gets the bridge icon, and other ruin sets get the expedition icon.
            if (entityManagerService.GetInterWorld().HasPOIComponent(entity, out var poiComponent) && poiComponent.hasMetadata)
            {
                var _poiData = poiService.GetPOI(entity);
                titleOutput.SetTextByLocaHash(_poiData.eventContainer.title);
                if (assetService.GetRuinSet(_poiData.ruinSetId).IsBridge)
                {
                    iconOutput.sprite = UIIcons.GetIconSprite("bridge");
                }
                else if (poiComponent.hasMetadata)
                {
                    iconOutput.sprite = UIIcons.GetIconSprite("expedition");
                }
                else
                {
                    iconOutput.sprite = UIIcons.GetIconSprite("loadVehicle");
                }
                iconOutput.color = Color.white;
            }

            else
            {
                // With no POI component or no metadata, a fixed localized title and the
                // loadVehicle icon are shown.
                titleOutput.SetTextByLocaHash(-318584988);
                iconOutput.sprite = UIIcons.GetIconSprite("loadVehicle");
                iconOutput.color = Color.white;
            }
        }

        private void ResetDefinitions()
        {
            UIDefinitionSpawner.DespawnDefinition(vehicleInventoryContainer);
            UIDefinitionSpawner.DespawnDefinition(otherInventoryContainer.DropContainer);

            // Nulling both references keeps the next open and the inventory handler from reaching
            // despawned UIs.
            vehicleInventoryDefinition = null;
            poiInventoryDefinition = null;
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            // Only POI opens need the completion check.
            if (poiTransferData != null)
            {
                EZInterWorld _interWorld = entityManagerService.GetInterWorld();
                if (_interWorld.HasPOIInventoryComponent(poiTransferData.poiEntity, out var _poiInventoryComponent))
                {
                    // A ref to the stored component, so the state change below lands in the world
                    // and not in a copy.
                    ref POIComponent _poiComponent = ref _interWorld.GetPOIComponent(poiTransferData.poiEntity);
                    // A POI without metadata is finished once its inventory is empty: it is set to
                    // COMPLETED, marked dirty so the change is picked up, and loses its
                    // unit-relevant component.
                    if (!_poiComponent.hasMetadata && !_poiInventoryComponent.HasResources())
                    {
                        _poiComponent.poiState = POIState.COMPLETED;
                        _interWorld.MarkDirtyPOIComponent(poiTransferData.poiEntity);
                        _interWorld.DelUnitRelevantComponent(poiTransferData.poiEntity);
                    }
                }

                // Cleared so that the next close after a zone or slot-inventory open skips the
                // check.
                poiTransferData = null;
            }

            ResetDefinitions();

            // Restores the input that OnOpenViewStarted turned off.
            inputService.ActivateIngameInputMap();
            inputService.ActivateCameraInputMap();
        }
    }

    /// <summary>
    /// Base open data shared by all transfer views, including the trade window's data; only the
    /// partner field differs between the subclasses.
    /// </summary>
    public class UIView_TransferResources_BaseData
    {
        [Tooltip("The entity of the vehicle transferring resources.")]
        public int vehicleEntity;
    }

    public class UIView_TransferResources_ZoneData : UIView_TransferResources_BaseData
    {
        [Tooltip("The zone to transfer resources from and to.")]
        public int zoneID;
    }

    public class UIView_TransferResources_POIData : UIView_TransferResources_BaseData
    {
        [Tooltip("The poi entity to transfer resources from and to.")]
        public int poiEntity;
    }

    public class UIView_TransferResources_SlotInventoryData : UIView_TransferResources_BaseData
    {
        [Tooltip("The entity of the other entity invovled in the resources transfer.")]
        public int otherEntity;
    }
}
