/*
 * Shows a tooltip about radiation protection clothing for the one zone named by the zone id in
 * UIDef_ProtectionClothingTooltipData. ParseData stores that data, and the header and content
 * methods then add a fixed title, a description, a grid of every radiation protection buff
 * resource and a warning headline. A subscription to the zone's no-consumption observable toggles
 * the warning whenever a buff resource may not be consumed there. OnUpdateTooltip reuses the
 * existing header, text and grid for new data and moves the subscription to the new zone.
 */
using Framework;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using TMPro;
using UnityEngine;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Data;
using Service.ZoneConsumption;
using Service.UIData;


namespace UserInterface
{
    public class UIDef_ProtectionClothingTooltipData : UITooltipDataBase
    {
        public int zoneId;
    }
    
    public class UIDef_ProtectionClothingTooltip : UIDef_TooltipBase
    {
        [Framework.Services.InjectService]
        private IUIDataService uiDataService;
        [Framework.Services.InjectService]
        private IZoneConsumptionService zoneConsumptionService;
        [Framework.Services.InjectService]
        private IAssetService assetService;

        private UIHeader header;
        private UITextComponent description;
        
        /// <summary>
        /// Set by ParseData. Its zoneId feeds the grid data, the subscription and the warning
        /// check.
        /// </summary>
        private UIDef_ProtectionClothingTooltipData tooltipData;

        private UIHeadline warningHeadline;
        private UIDefData_ResourceOutput_Resources protectionClothingData;
        
        /// <summary>
        /// Kept so OnUpdateTooltip can drop the old zone's subscription before it subscribes again.
        /// </summary>
        private IUnsubscribable subscription;
        
        private FlexibleGridLayout clothingContent;

        public UIDef_ProtectionClothingTooltip(UIDefinitionContainer container, object data = null) : base(container, data) {}
        
        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_ProtectionClothingTooltipData pData)
            {
                tooltipData = pData;
                return true;
            }
            return false;
        }
        
        protected override void CreateTooltipHeader(object data = null)
        {
            header = AddLocalizedHeader("header_tooltip", -1788492525);
            header.SetIcon(UIData.UIIcons.GetIconSprite("radiationProtection"));
        }

        protected override void CreateTooltipContent(object data = null)
        {
            description = AddLocalizedText(-1159771086, TextAlignmentOptions.Left);
            
            SpawnProtectionClothingsOutput();
            
            warningHeadline = AddHeadline("tooltipHeadline", 1883498618,
                UIData.UIIcons.GetIconSprite("warnings"), true);
            
            // Reads the zone from tooltipData, so ParseData must have run before this.
            subscription = zoneConsumptionService._GetZoneData(tooltipData.zoneId).resourceNoConsumptionChangedObservable
                .SubscribeTo(this, OnResourceNoConsumptionUpdated, true);
        }

        /// <summary>
        /// Builds fresh resource data for the current zone on every call, then spawns the resource
        /// output sub-definition into the grid.
        /// </summary>
        private void SpawnProtectionClothingsOutput()
        {
            var resourceIds = uiDataService.GetAllRadiationProtectionBuffResources();
            protectionClothingData = new UIDefData_ResourceOutput_Resources() 
            {
                resources = resourceIds,
                showAmounts = true, 
                showCapacities = true,
                numberOfSlots = 4,
                highlightOnDecrease = false,
                customizable = false,
                zoneID = tooltipData.zoneId
            };
            
            var padding = UIManager.UISettings.GetPadding("layout_defaultSpacing");
            
            // The grid is created only on the first call, so a call from OnUpdateTooltip spawns
            // into the existing grid instead of adding another one.
            if (clothingContent == null)
            {
                clothingContent = AddContent_GridFixedColumns(3, 40, Vector2.one * padding);
                EndContent();
            }

            SpawnSubDefinition<UIDef_ResourceOutput>(clothingContent.transform as RectTransform, protectionClothingData);
        }

        public override void OnUpdateTooltip(object data)
        {
            // Data of another type leaves the tooltip unchanged.
            if (ParseData(data))
            {
                header.SetLocalizedTitle(-1788492525);
                header.SetIcon(UIData.UIIcons.GetIconSprite("radiationProtection"));
                
                description.SetTextByLocaHash(-1159771086);
                SpawnProtectionClothingsOutput();

                // The old subscription is dropped first so the previous zone no longer toggles the
                // warning.
                dataService.UnsubscribeAndSetNull(ref subscription);
                subscription = zoneConsumptionService._GetZoneData(tooltipData.zoneId).resourceNoConsumptionChangedObservable
                    .SubscribeTo(this, OnResourceNoConsumptionUpdated, true);
            }
        }

        /// <summary>
        /// Ignores its argument and checks each buff resource from the settings again, stopping at
        /// the first one the zone may not consume. With buffs A and B where only B is disallowed,
        /// the loop stops at B and the warning shows.
        /// </summary>
        private void OnResourceNoConsumptionUpdated(bool changed)
        {
            bool anyNoConsumptionAllowed = false; 
            
            var list = assetService.GetSettings().radiation.resourceBuffs;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                var resourceId = list[i].resourceID;

                if (!zoneConsumptionService.IsResourceConsumptionAllowed(tooltipData.zoneId, resourceId))
                {
                    anyNoConsumptionAllowed = true;
                    break;
                }
            }

            // The warning is visible only when at least one buff resource is disallowed in the
            // zone.
            warningHeadline.ToggleUI(anyNoConsumptionAllowed);
        }
    }
}
