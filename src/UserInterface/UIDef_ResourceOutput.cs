using System.Collections.Generic;
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using Service.Asset;
using Service.CustomizableUI;
using Service.Data;
using Service.IngameUI;
using Service.UI;
using Service.ZoneInventory;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Data of a row of zone resource outputs (UIDef_ResourceOutput).
    /// </summary>
    public class UIDefData_ResourceOutput_Resources
    {
        /// <summary>
        /// The resources shown, in this order. A customizable row reads the list again whenever
        /// the customization changes, so it may be the zone's customized list itself.
        /// </summary>
        public List<int> resources;

        public bool showAmounts;

        /// <summary>
        /// Shows how full the zone's storage of the resource's category is, and its trend.
        /// </summary>
        public bool showCapacities;

        /// <summary>
        /// The width of each output; 0 keeps the prefab's width.
        /// </summary>
        public int resourceOutputWidth;

        public bool highlightOnDecrease;

        /// <summary>
        /// The outputs are slots the player fills: clicking one opens the resource picker for it.
        /// </summary>
        public bool customizable;

        /// <summary>
        /// The most slots a customizable row shows; each slot shows one resource of the list, as
        /// a slot takes a resource only by a swap within the list.
        /// </summary>
        public int numberOfSlots;

        /// <summary>
        /// The zone whose stock is shown; without one the row follows the zone shown in the HUD.
        /// </summary>
        public int? zoneID;
    }

    /// <summary>
    /// A row of resource outputs with the stock a zone has of each resource, updated while the
    /// stock, the storage limits or the production rates change.
    /// </summary>
    public class UIDef_ResourceOutput : UIDefinitionEZ2
    {
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IZoneInventoryService zoneInventoryService;
        [InjectService] private IAssetService assetService;
        [InjectService] private ICustomizableUIService customizableUIService;
        [InjectService] private IUIService uiService;

        private UIDefData_ResourceOutput_Resources resourceData;
        private readonly List<UIResourceOutput> outputs = new();

        private int zoneID = -1;
        private ObservableDictionary<int, int> zoneInventory;
        private ObservableDictionary<int, int> zoneCategoryLimits;
        private ObservableDictionary<int, float> zoneRPM;
        private IUnsubscribable inventorySubscription;
        private IUnsubscribable limitsSubscription;
        private IUnsubscribable rpmSubscription;

        public UIDef_ResourceOutput(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDefData_ResourceOutput_Resources outputData)
            {
                resourceData = outputData;

                int count = outputData.customizable ? Mathf.Min(outputData.numberOfSlots, outputData.resources.Count) : outputData.resources.Count;
                for (int i = 0; i < count; i++)
                {
                    UIResourceOutput output = AddResourceOutput(new ResourceAmount(GetResourceID(i), 0), outputData.showAmounts,
                        outputData.showCapacities ? 0 : -1,
                        outputData.showCapacities ? UIResourceOutput.TrendType.Steady : UIResourceOutput.TrendType.HideTrend,
                        outputData.resourceOutputWidth, UIResourceOutput.ResourceDataType.ZoneInventory, outputData.highlightOnDecrease);

                    if (outputData.customizable)
                    {
                        int slotID = i;
                        output.SetClickCallback(() => OpenCustomization(slotID, output));
                    }

                    outputs.Add(output);
                }

                if (outputData.customizable)
                {
                    customizableUIService.GetCustomizedUIData().SubscribeTo(this, _ => UpdateOutputs(), false);
                }

                if (outputData.zoneID.HasValue)
                {
                    OnZoneChanged(outputData.zoneID.Value);
                }
                else
                {
                    ingameUIService.GetCurrentZoneForHUD().SubscribeTo(this, OnZoneChanged, true);
                }
            }
        }

        /// <summary>
        /// The resource of an output. Resource IDs are hashes and may be negative.
        /// </summary>
        private int GetResourceID(int index)
        {
            return resourceData.resources[index];
        }

        private void OnZoneChanged(int newZoneID)
        {
            zoneID = newZoneID;

            dataService.UnsubscribeAndSetNull(ref inventorySubscription);
            dataService.UnsubscribeAndSetNull(ref limitsSubscription);
            dataService.UnsubscribeAndSetNull(ref rpmSubscription);

            zoneInventory = zoneInventoryService._GetZoneInventory(zoneID);
            zoneCategoryLimits = zoneInventoryService._GetZoneCategoryLimits(zoneID);
            zoneRPM = zoneInventoryService._GetZoneRPM(zoneID);

            inventorySubscription = zoneInventory.SubscribeTo(this, _ => UpdateOutputs(), false);
            if (resourceData.showCapacities)
            {
                limitsSubscription = zoneCategoryLimits.SubscribeTo(this, _ => UpdateOutputs(), false);
                rpmSubscription = zoneRPM.SubscribeTo(this, _ => UpdateOutputs(), false);
            }

            UpdateOutputs();
        }

        private void UpdateOutputs()
        {
            if (zoneInventory == null)
                return;

            for (int i = 0, count = outputs.Count; i < count; i++)
            {
                UIResourceOutput output = outputs[i];
                int resourceID = GetResourceID(i);
                zoneInventory.Value.TryGetValue(resourceID, out int amount);

                if (resourceData.showCapacities)
                {
                    int categoryID = assetService.GetResourceByRandomID(resourceID).categoryID;
                    zoneCategoryLimits.Value.TryGetValue(categoryID, out int capacity);
                    zoneRPM.Value.TryGetValue(resourceID, out float rpm);

                    output.Setup(new ResourceAmount(resourceID, amount), resourceData.showAmounts, capacity, UIResourceOutput.TrendType.Steady,
                        resourceData.resourceOutputWidth, UIResourceOutput.ResourceDataType.ZoneInventory, resourceData.highlightOnDecrease);
                    output.SetCapacity(capacity > 0 ? (float)amount / capacity : 0f);
                    output.SetTrendByRPM(rpm);
                }
                else
                {
                    output.Setup(new ResourceAmount(resourceID, amount), resourceData.showAmounts, -1, UIResourceOutput.TrendType.HideTrend,
                        resourceData.resourceOutputWidth, UIResourceOutput.ResourceDataType.ZoneInventory, resourceData.highlightOnDecrease);
                }
            }
        }

        /// <summary>
        /// Opens the resource picker for one slot of a customizable row; the picked resource is put
        /// into the slot of the zone's customized bar.
        /// </summary>
        private void OpenCustomization(int slotID, UIResourceOutput slot)
        {
            uiService.OpenView(CanvasType.Ingame, UIHelper.UIViewNames.DynamicWindow,
                new UIView_DynamicWindowData((RectTransform)slot.transform, typeof(UIDef_CustomizeResourceBar),
                    new UICustomizeResourceData { SlotID = slotID }, new Vector2(380, 0), false, true));
        }

        public override void OnDispose()
        {
            base.OnDispose();

            outputs.Clear();
            zoneInventory = null;
            zoneCategoryLimits = null;
            zoneRPM = null;
            inventorySubscription = null;
            limitsSubscription = null;
            rpmSubscription = null;
        }
    }
}
