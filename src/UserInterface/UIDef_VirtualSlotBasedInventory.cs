/*
 * Shows a list of resource amounts as a slot inventory. It creates a temporary entity in either
 * the inter world or the misc world, adds a SlotBasedInventoryComponent filled from the data, and
 * spawns a UIDef_SlotBasedInventory sub-definition pointed at that entity. The surrounding
 * vertical layout is top-centred while the view is open and gets its old alignment back on
 * dispose. On dispose the temporary entity is also tagged MarkedForCleanupWorld in the same world
 * it was created in.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Components;
using Data;
using Service.Asset;
using Service.EntityManager;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_VirtualSlotBasedInventory : UIDefinitionEZ2
    {
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IAssetService assetService;
        
        /// <summary>
        /// Entity that exists only to hold the displayed inventory; which world owns it follows
        /// virtualInvData.useInterWorld.
        /// </summary>
        private int tempEntity;
        private UIDef_SlotBasedInventory slotBasedInventoryDef;
        private VerticalLayoutGroup verticalLayout;
        /// <summary>
        /// Alignment the layout had before CreateUI changed it, put back in OnDispose.
        /// </summary>
        private TextAnchor defaultAlignment;
        private UIDef_VirtualSlotBasedInventoryData virtualInvData;
        private GMContent content;

        public UIDef_VirtualSlotBasedInventory(UIDefinitionContainer container, object data = null)
            : base(container, data) { }

        public int TempEntity => tempEntity;
        public UIDef_SlotBasedInventory SlotBasedInventoryDef => slotBasedInventoryDef;

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_VirtualSlotBasedInventoryData virtualInvData)
            {
                this.virtualInvData = virtualInvData;
                
                if (virtualInvData.useInterWorld)
                {
                    EZInterWorld ecs = entityManagerService.GetInterWorld();
                    tempEntity = ecs.NewEntity();
                    // Taken by ref, so SetupInventory fills the component held by the world rather
                    // than a local copy.
                    ref SlotBasedInventoryComponent tempInventory = ref ecs.AddSlotBasedInventoryComponent(tempEntity);
                    SetupInventory(ref tempInventory);
                }
                else
                {
                    EZMiscWorld ecs = entityManagerService.GetMiscWorld();
                    tempEntity = ecs.NewEntity();
                    ref SlotBasedInventoryComponent tempInventory = ref ecs.AddSlotBasedInventoryComponent(tempEntity);
                    SetupInventory(ref tempInventory);
                }
                
                content = AddContent("verticalLayout");
                
                slotBasedInventoryDef = SpawnSubDefinition<UIDef_SlotBasedInventory>(currentContainer,
                    new UIDef_SlotBasedInventoryData()
                    {
                        entity = tempEntity,
                        slotsPerRow = 5,
                        hideSlotLimit = !virtualInvData.considerSlotLimits
                    });
                EndContent();
                // The VerticalLayoutGroup is read from the content after it is closed, and its
                // original alignment is saved before being replaced.
                verticalLayout = content.GetComponent<VerticalLayoutGroup>();
                defaultAlignment = verticalLayout.childAlignment;
                verticalLayout.childAlignment = TextAnchor.UpperCenter;
            }
        }

        /// <summary>
        /// One slot per positive amount, or as many as the per-slot maximum needs when slot limits
        /// are on, for example amounts {5, 0, 3} give 2 slots without limits. slotCount must
        /// be set before Init.
        /// </summary>
        private void SetupInventory(ref SlotBasedInventoryComponent tempInventory)
        {
            int actualSlotCount = 0;
            // First pass: count the slots needed. With slot limits, an amount of 250 and a
            // per-slot maximum of 100 give CeilToInt(2.5) = 3 slots; a maximum of zero or less
            // falls back to 1 slot.
            for (int i = virtualInvData.resourceAmounts.Length - 1; i >= 0; i--)
            {
                ResourceAmount resAmount = virtualInvData.resourceAmounts[i];
                if (resAmount.Amount > 0)
                {
                    int slotsNeeded = 1;
                    if (virtualInvData.considerSlotLimits)
                    {
                        int maxPerSlot = assetService.GetResourceByRandomID(resAmount.ResourceID).maxAmountPerInventorySlot;
                        if (maxPerSlot > 0)
                        {
                            slotsNeeded = Mathf.CeilToInt((float)resAmount.Amount / maxPerSlot);
                        }
                    }
                    actualSlotCount += slotsNeeded;
                }
            }

            tempInventory.slotCount = actualSlotCount;
            
            tempInventory.Init();

            // Second pass: add each non-zero amount. Without slot limits the per-slot maximum is
            // int.MaxValue, so each resource goes into a single slot, matching the count above.
            for (int i = 0; i < virtualInvData.resourceAmounts.Length; i++)
            {
                ResourceAmount resourceAmount = virtualInvData.resourceAmounts[i];
                
                if (resourceAmount.Amount != 0)
                {
                    int maxAmountPerSlot = int.MaxValue;
                    if (virtualInvData.considerSlotLimits)
                    {
                        maxAmountPerSlot = assetService.GetResourceByRandomID(resourceAmount.ResourceID).maxAmountPerInventorySlot;    
                    }
                    
                    tempInventory.AddResource(resourceAmount, maxAmountPerSlot, false);
                }
            }
        }

        public void ToggleContent(bool showContent)
        {
            // Hides or shows the whole content, including the inventory sub-definition.
            content.gameObject.SetActive(showContent);
        }

        public override void OnDispose()
        {
            // The null check covers a CreateUI that never reached the layout setup.
            if (verticalLayout != null)
            {
                verticalLayout.childAlignment = defaultAlignment;
                verticalLayout = null;
            }
            
            base.OnDispose();
            
            slotBasedInventoryDef = null;
            
            // The entity is only tagged here; it is removed by whatever processes
            // MarkedForCleanupWorld, in the same world CreateUI used.
            if (virtualInvData.useInterWorld)
            {
                entityManagerService.GetInterWorld().AddTag(tempEntity, EntityTags.MarkedForCleanupWorld);
            }
            else
            {
                entityManagerService.GetMiscWorld().AddTag(tempEntity, EntityTags.MarkedForCleanupWorld);
            }
        }
    }
}
