/*
 * Runs the resource transfer screen at the end of an expedition, between the expedition vehicle
 * and the POI inventory. When it opens with UIView_TransferResources_POIData, it first refills the
 * vehicle from the POI with what the vehicle carried at the start, leaving out settlers. It then
 * spawns a vehicle inventory and a POI inventory that point at each other, fills both headers, and
 * watches the vehicle inventory to toggle the settler warning. The end button sets expeditionEnded
 * and ends the expedition. When the close finishes, any other exit first sends every non-settler
 * vehicle slot back to the POI, and then both spawned definitions are despawned.
 */
using Components;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Graph.POIGraph.Data;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.Expedition;
using Service.InventoryTransfer;
using Service.UIData;
using UnityEngine;

namespace UserInterface
{
   public class UIView_EndExpedition : UIView
   {
      /*******************************  SERVICES  ********************************/
      [InjectService] private IEntityManagerService entityManagerService;
      [InjectService] private IExpeditionService expeditionService;
      [InjectService] private IInventoryTransferService inventoryTransferService;
      [InjectService] private IAssetService assetService;
      [InjectService] private IUIDataService uiDataService;

      /*******************************  VARIABLES  *******************************/
      [SerializeField]
      private UIHeader header;

      [SerializeField, Header("Main Containers")]
      private RectTransform vehicleInventoryContainer;

      [SerializeField]
      private UIResourceDropZone expeditionInventoryContainer;

      [SerializeField, Header("Sub Header Vehicle")]
      private UITextComponent vehicleTitleOutput;

      [SerializeField]
      private GentlyUI.UIElements.GMImageComponent vehicleIconOutput; 
      
      [Header("Sub Header POI")]
      [SerializeField]
      private UITextComponent poiTitleOutput;

      [SerializeField]
      private GentlyUI.UIElements.GMImageComponent poiIconOutput;


      [SerializeField, Space]
      private UIButton endExpedition;

      [SerializeField, Space]
      private GameObject settlerConsumptionWarning;

      /// <summary>
      /// Number of columns in the spawned vehicle inventory grid.
      /// </summary>
      private const int SLOTS_PER_ROW = 5;

      /// <summary>
      /// Reset on each open and set only by the end button. OnCloseViewFinished reads it to decide
      /// whether the vehicle contents go back to the POI.
      /// </summary>
      private bool expeditionEnded;
      /// <summary>
      /// Captured once per open. It supplies the initial vehicle load, the POI entity and the POI
      /// header title.
      /// </summary>
      private ActiveExpedition activeExpedition;

      /// <summary>
      /// Assigned only after the vehicle inventory has been spawned with its change callback, and
      /// nulled on close, which is why UpdatePOIInventory uses a null-conditional call.
      /// </summary>
      private UIDef_POIInventory poiInventoryDefinition;

      /*********************************  METHODS  *******************************/
      public override string ViewType
      {
         get { return "ENDEXPEDITION"; }
      }

      protected override void OnInitialize()
      {
         base.OnInitialize();

         endExpedition.SetClickCallback(EndExpedition);
      }

      /// <summary>
      /// The flag is set before the expedition ends so that the close handling skips returning the
      /// vehicle contents to the POI.
      /// </summary>
      private void EndExpedition()
      {
         expeditionEnded = true;
         expeditionService.EndCurrentExpedition();
      }

      protected override void OnOpenViewStarted(object data = null)
      {
         base.OnOpenViewStarted(data);
         endExpedition.LabelOutput.SetTextByLocaHash(-240191103);
         activeExpedition = expeditionService.GetActiveExpedition();
         expeditionEnded = false;

         // Any other data, null included, skips all setup below. Only the button label,
         // activeExpedition and the flag are refreshed.
         UIView_TransferResources_POIData transferResourceData = data as UIView_TransferResources_POIData;
         if(transferResourceData != null)
         {
            // Runs before either inventory definition is spawned.
            TransferInitialResourcesToVehicle();

            header.SetLocalizedTitle(424048913);
            // Provide POI to the output;
            expeditionInventoryContainer.SetupForPOI(transferResourceData.poiEntity);

            // Settlers are locked in the vehicle grid. Each change there calls UpdatePOIInventory
            // so the POI list refreshes.
            UIDef_SlotBasedInventory vehicleInventory = UIDefinitionSpawner.SpawnDefinition<UIDef_SlotBasedInventory>(vehicleInventoryContainer, new UIDef_SlotBasedInventoryData {
               entity = transferResourceData.vehicleEntity,
               slotsPerRow = SLOTS_PER_ROW,
               lockSettlers = true,
               onInventoryChangedCallback = UpdatePOIInventory
            });

            // Links the two inventories both ways. The vehicle grid drops into the POI zone, and
            // the POI definition below targets the vehicle grid.
            vehicleInventory.SetTargetDropzone(expeditionInventoryContainer);

            poiInventoryDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_POIInventory>(expeditionInventoryContainer.DropContainer,
               new UIDef_POIInventoryData
               {
                  poiEntity = transferResourceData.poiEntity,
                  targetInventory = vehicleInventory
               });


            OutputVehicleHeader(transferResourceData.vehicleEntity, vehicleTitleOutput, vehicleIconOutput);
            OutputPOIHeader(transferResourceData.poiEntity, poiTitleOutput, poiIconOutput);
            // With fireCreationIfAlreadyPresent, the warning is evaluated right away on open, and
            // every later change runs the same handler.
            dataService.SubscribeToComponent<SlotBasedInventoryComponent>(this, transferResourceData.vehicleEntity,
               OptionsComponentSubscription.fireCreationIfAlreadyPresent,
               OnVehicleInventoryChanged, OnVehicleInventoryChanged);
         }
      }

      private void UpdatePOIInventory()
      {
         poiInventoryDefinition?.OnTargetInventoryChanged();
      }

      /// <summary>
      /// Scans indices below slotCount and shows the warning at the first slot that holds a
      /// positive amount of a settler. If no slot matches, the warning is hidden.
      /// </summary>
      void OnVehicleInventoryChanged(int entity, SlotBasedInventoryComponent inventory)
      {
         for (int i = 0; i < inventory.slotCount; i++)
         {
            var slot = inventory.GetSlotData(i);
            if (slot.Amount > 0 && ModIndexAccess.IsSettler(slot.ResourceID))
            {
               settlerConsumptionWarning.SetActive(true);
               return;
            }
         }
         settlerConsumptionWarning.SetActive(false);
      }

     private void OutputVehicleHeader(int entity, UITextComponent titleOutput, GentlyUI.UIElements.GMImageComponent iconOutput)
      {
         EntityDefinitionComponent entityDefinitionComponent = entityManagerService.GetInterWorld().GetEntityDefinitionComponent(entity);

         // The title and icon are set only when the entity's definition has an
         // EntityInfoComponent. Otherwise they keep their previous values.
         if (assetService.GetEntityDefinition(entityDefinitionComponent.entityDefinitionID).GetComponent(out EntityInfoComponent entityInfoComponent))
         {
            titleOutput.SetTextByLocaHash(entityInfoComponent.nameLocaHash);
             
            var sprite = assetService.GetSprite(entityDefinitionComponent.entityDefinitionID);
             
            iconOutput.sprite = sprite;
            iconOutput.color = Color.white;
         }
      }

      private void OutputPOIHeader(int entity, UITextComponent titleOutput, GentlyUI.UIElements.GMImageComponent iconOutput)
      {
         // The title comes from the active expedition's event container, while the icon comes from
         // the POI entity itself.
         titleOutput.SetTextByLocaHash(this.activeExpedition.expeditionMetaData.eventContainer.title);
         iconOutput.sprite = uiDataService.GetPOIIcon(entity, false);
         iconOutput.color = Color.white;
      }

      /// <summary>
      /// For each slot of the initial vehicle load that is not a settler and not empty, this moves
      /// the smaller of the original amount and what the POI holds back into the same vehicle slot
      /// index. Example: slot 2 started with 10 of a resource and the POI holds 4, so 4 go to slot
      /// 2.
      /// </summary>
      private void TransferInitialResourcesToVehicle()
      {
         ResourceAmount resourceAmount;
         for(int i = 0, length = activeExpedition.initialVehicleResources.TotalSlotCount; i < length; i++ )
         {
            resourceAmount = activeExpedition.initialVehicleResources.GetSlotData(i);

            if (ModIndexAccess.IsSettler(resourceAmount.ResourceID))
               continue;

            if (resourceAmount.Amount == 0)
               continue;

            int amountToTransfer = GetAvailableResourceAmountFromPOI(resourceAmount.ResourceID, resourceAmount.Amount);

            if (amountToTransfer <= 0)
               continue;

            inventoryTransferService.POIToSlot(activeExpedition.expeditionMetaData.entity, activeExpedition.vehicle,
               i, resourceAmount.ResourceID, amountToTransfer);
         }
      }

      /// <summary>
      /// Adds up every POI entry with a matching resource ID and stops as soon as the running total
      /// reaches the request. Example: a request of 10 against entries of 6 and 7 returns 10 after
      /// the second entry. Against only a 6 it returns 6, and with no match it returns 0.
      /// </summary>
      private int GetAvailableResourceAmountFromPOI(int resourceID, int requestedAmount)
      {
         ResourceAmount[] resourceAmounts = entityManagerService.GetInterWorld().GetPOIInventoryComponent(this.activeExpedition.expeditionMetaData.entity).inventory;
         int availableAmount = 0;
         ResourceAmount data;
         for(int i = 0, length = resourceAmounts.Length; i < length; i++)
         {
            data = resourceAmounts[i];
            
            if(data.ResourceID == resourceID)
               availableAmount += data.Amount;

            if(availableAmount >= requestedAmount)
               return requestedAmount;
         }

         return availableAmount;
      }

       /// <summary>
       /// Reads the vehicle's current inventory afresh and sends each non-empty, non-settler slot
       /// in full to the POI. Settlers stay in the vehicle.
       /// </summary>
       private void TransferAllToPOI()
       {
           EZInterWorld interWorld = entityManagerService.GetInterWorld();
           ActiveExpedition activeExpe = expeditionService.GetActiveExpedition();

           SlotBasedInventoryComponent slotBasedInventoryComponent = interWorld.GetSlotBasedInventoryComponent(activeExpe.vehicle);

           // Transfer every slot
           for (int i = 0; i < slotBasedInventoryComponent.TotalSlotCount; i++)
           {
               ResourceAmount resourceData = slotBasedInventoryComponent.GetSlotData(i);

               if (ModIndexAccess.IsSettler(resourceData.ResourceID))
                 continue;

               if (resourceData.Amount == 0)
                  continue;

               inventoryTransferService.SlotToPOI(activeExpe.vehicle, i, activeExpe.expeditionMetaData.entity, resourceData.ResourceID,
                                                   resourceData.Amount);
           }
       }

       protected override void OnCloseViewFinished()
       {

           base.OnCloseViewFinished();

           // Only transfer remaining resources if not exited via home (end) button 
           if (!expeditionEnded)
               TransferAllToPOI();


           UIDefinitionSpawner.DespawnDefinition(vehicleInventoryContainer);
           UIDefinitionSpawner.DespawnDefinition(expeditionInventoryContainer.DropContainer);
           // With this cleared, UpdatePOIInventory does nothing until the next open spawns a new
           // POI inventory.
           this.poiInventoryDefinition = null;
       }
   }
}
