/*
 * Shows a tooltip for a resource conversion recipe taken from UIDef_RecipeTooltipData. ParseData
 * resolves the output resource and takes the icon, name and description from the recipe's
 * technology if it has one, or else from the output resource. It also checks whether that
 * technology is unlocked and reads the HUD's current zone. CreateTooltipContent then lists the
 * inputs with the work time, the outputs, and the output resource's stock and turnover in that
 * zone. Subscriptions to the zone's inventory, category limits and per-minute rates call
 * StartUpdateUI, after which UpdateUI rewrites the stock and turnover texts.
 */
using Data;
using Framework;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using SharedData.Data;
using TMPro;
using UnityEngine;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Technology;
using Components;
using Service.IngameUI;
using Service.ZoneInventory;
using System.Collections.Generic;


namespace UserInterface
{

    public class UIDef_RecipeTooltipData : UITooltipDataBase
    {
        /// <summary>
        /// The recipe the tooltip describes.
        /// </summary>
        public ConvertResourceRecipe recipe;
    }
    
    
    public class UIDef_RecipeTooltip : UIDef_TooltipBase
    {
        [Framework.Services.InjectService] private IAssetService assetService;
        [Framework.Services.InjectService] private IIngameUIService ingameUIService;
        [Framework.Services.InjectService] private ITechnologyService technologyService;
        [Framework.Services.InjectService] private IZoneInventoryService zoneInventoryService;

        private ConvertResourceRecipe convertResourceRecipe;

        /// <summary>
        /// Icon, name hash, description hash and unlocked flag, in that order, as filled by
        /// ParseData.
        /// </summary>
        private (Sprite, int, int, bool) unpackedData;
        /// <summary>
        /// Warning headline for a locked recipe. It is kept between builds so it is toggled rather
        /// than added a second time.
        /// </summary>
        private UIHeadline unlockInfo;

        private UITextComponent amountOutput;
        private UITextComponent rpmOutput;

        /// <summary>
        /// HUD zone read in ParseData; stock, capacity and rate are all looked up for this zone.
        /// </summary>
        private int currentZoneID;
        /// <summary>
        /// Resource of the recipe's UI output amount. Its resource id and category id index the
        /// zone lookups.
        /// </summary>
        private IngameResource outputResource;
        
        public UIDef_RecipeTooltip(UIDefinitionContainer container, object data = null) : base(container, data) {}

        protected override void CreateTooltipHeader(object data = null)
        {
            AddLocalizedHeader(unpackedData.Item2)
                .SetIcon(unpackedData.Item1);
        }

        protected override void CreateTooltipContent(object data = null)
        {
            // If the recipe is locked and there is no headline yet, one is created. If a headline
            // exists, it is shown only while the recipe is locked. If the recipe is unlocked and
            // no headline was ever made, nothing is added.
            if (!unpackedData.Item4 && unlockInfo == null)
            {
                unlockInfo = AddHeadline("tooltipHeadline", -1354839720, 
                    UIData.UIIcons.GetIconSprite("warnings"), true);
            }
            else if (unlockInfo != null)
            {
                unlockInfo.gameObject.SetActive(!unpackedData.Item4);
            }

            AddLocalizedText(unpackedData.Item3, TextAlignmentOptions.Left);
            
            AddHeadline("tooltipHeadline", 220381760);
            AddContent_GridFixedColumns(3, 40f, Vector2.one * 5f);
            // Inputs and the work time share one three-column grid, which the EndContent after the
            // time output closes.
            for (int i = 0, count = convertResourceRecipe.inputResources.Length; i < count; i++)
            {
                AddResourceOutput(convertResourceRecipe.inputResources[i], true, -1, 
                    UIResourceOutput.TrendType.HideTrend, 0f, UIResourceOutput.ResourceDataType.ZoneInventory);
            }
            
            Sprite sprite = UIData.UIIcons.GetIconSprite("time");
            // Adds the work time as formatted time text, together with a simple tooltip type and
            // its data.
            AddValueOutput(ingameUIService.FormatSecondsToTimeOutput(convertResourceRecipe.workTime),
                sprite, typeof(UIDef_SimpleTooltip), 
                new UIDef_SimpleTooltipData
                {
                    icon = sprite, 
                    title = 670294858,
                    description = -1034607954
                }, 670294858, TextAnchor.MiddleLeft);
            EndContent();
            
            AddHeadline("tooltipHeadline", 40863339);
            AddContent_GridFixedColumns(3, 40f, Vector2.one * 5f);
            // Outputs get a separate three-column grid.
            for (int i = 0, count = convertResourceRecipe.outputResources.Length; i < count; i++)
            {
                AddResourceOutput(convertResourceRecipe.outputResources[i], true, -1, 
                    UIResourceOutput.TrendType.HideTrend, 0f, UIResourceOutput.ResourceDataType.ZoneInventory);
            }
            EndContent();
            
            //current resource amount of the output resource + Turnover per minute(rpm)
            AddHeadline("tooltipHeadline", 2114910553);
            AddContent("verticalLayout");
            // Both text components are kept so UpdateUI can rewrite them in place.
            amountOutput = AddText(CreateInStockAmountText()) as UITextComponent;
            
            rpmOutput = AddText(CreateTurnoverText()) as UITextComponent;
            EndContent();
            
            // All three observables only trigger StartUpdateUI. Their values are ignored, because
            // the text builders read the current values again.
            zoneInventoryService._GetZoneInventory(currentZoneID).SubscribeTo(this, 
                (Dictionary<int, int> _inventory) =>
                {
                    StartUpdateUI();
                });

            zoneInventoryService._GetZoneCategoryLimits(currentZoneID).SubscribeTo(this, 
                (Dictionary<int, int> _limits) =>
                {
                    StartUpdateUI();
                });
            
            zoneInventoryService._GetZoneRPM(currentZoneID).SubscribeTo(this, 
                (Dictionary<int, float> _rpm) =>
                {
                    StartUpdateUI();
                });
        }

        /// <summary>
        /// Rewrites only the stock and turnover texts; all other content stays as first built.
        /// </summary>
        protected override void UpdateUI()
        {
            base.UpdateUI();
            amountOutput.SetText(CreateInStockAmountText());
            rpmOutput.SetText(CreateTurnoverText()); 
        }

        /// <summary>
        /// Stock is indexed by the output's resource id and capacity by its category id. For
        /// example, 120 in stock with a category limit of 500 gives the label, then 120/500, with
        /// the numbers formatted by ingameUIService.
        /// </summary>
        private string CreateInStockAmountText()
        {
            var zoneInventory = zoneInventoryService._GetZoneInventory(currentZoneID).Value;
            var zoneCapacities = zoneInventoryService._GetZoneCategoryLimits(currentZoneID).Value;
            
            return localizationService.GetLocalization(827748543) + ": " + 
                   ingameUIService.FormatNumberToString(zoneInventory[outputResource.resourceID], false, false) + "/" + 
                   ingameUIService.FormatNumberToString(zoneCapacities[outputResource.categoryID], false, false);
        }

        private string CreateTurnoverText()
        {
            // Turnover per minute of the output resource in the zone, formatted by the UI service.
            float rpm = zoneInventoryService.GetRPM(currentZoneID, outputResource.resourceID);
            return localizationService.GetLocalization(-806590512) 
                   + ": " 
                   + ingameUIService.FormatRPMToString(rpm, true);
        }

        /// <summary>
        /// Returns false for any other data type.
        /// </summary>
        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_RecipeTooltipData recipeData)
            {
                convertResourceRecipe = recipeData.recipe;

                Sprite sprite;
                int nameLocaHash;
                int descriptionLocaHash;
                bool recipeUnlocked = true;
                
                outputResource = 
                    assetService.GetResourceByRandomID(convertResourceRecipe.GetOutputAmountForUI().ResourceID);
                
                // With a technology id of 0, the recipe stays unlocked and uses the output
                // resource's icon and texts.
                if (convertResourceRecipe.technologyID != 0)
                {
                    var technology = assetService.GetTechnology(convertResourceRecipe.technologyID);
                    sprite = assetService.GetSprite(convertResourceRecipe.technologyID);
                    nameLocaHash = technology.ui.nameLocaHash;
                    descriptionLocaHash = technology.ui.descriptionLocaHash;
                    recipeUnlocked = technologyService.IsTechnologyUnlocked(convertResourceRecipe.technologyID);
                }
                else
                {
                    sprite = assetService.GetSprite(outputResource.resourceID);
                    nameLocaHash = outputResource.ui.nameLocaHash;
                    descriptionLocaHash = outputResource.ui.descriptionLocaHash;
                }

                // The zone is read once here and used for every later lookup and subscription.
                currentZoneID = ingameUIService.GetCurrentZoneForHUD().Value;

                unpackedData = (sprite, nameLocaHash, descriptionLocaHash, recipeUnlocked);
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clearing unlockInfo makes the next CreateTooltipContent create the headline again if the
        /// recipe is locked.
        /// </summary>
        public override void OnDispose()
        {
            base.OnDispose();
            unlockInfo = null;
        }
    }
}
