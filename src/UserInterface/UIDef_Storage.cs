/*
 * Builds a tooltip that lists how much storage a StorageComponent adds for each resource category,
 * split into a stock capacity section and a living space section. CreateUI first creates both
 * sections, then merges the component's per-category overrides with its shared base value and adds
 * one value row per category into the matching grid. ToggleLayout runs last and hides any section
 * that received no rows.
 */
using System.Collections.Generic;
using Components;
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Modsettings;
using Service.Asset;
using Service.IngameUI;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_Storage : UIDefinitionEZ2
    {
        [InjectService] private IAssetService assetService;
        [InjectService] private IIngameUIService ingameUIService;
        
        /// <summary>
        /// Headline and grid references are kept so CreateUI can switch the target container per
        /// category and ToggleLayout can hide a whole section.
        /// </summary>
        private UIHeadline stockCapacityHeadline;
        private FlexibleGridLayout stockCapacityContent;
        private UIHeadline livingSpaceHeadline;
        private FlexibleGridLayout livingSpaceContent;
        
        public UIDef_Storage(UIDefinitionContainer container, object data = null)
            : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            
            // Any other data leaves the tooltip with only what base.CreateUI built.
            if (data is StorageComponent storageComponent)
            {
                // Both sections are created before any rows, so stock capacity always appears
                // above living space, whatever the category order.
                CreateLayout();

                List<int> resourceCategories = assetService.GetResourceCategories();
                // The capacity is a sizing hint only: every category when a shared base value
                // applies, otherwise just the override count.
                var actualAmounts = new Dictionary<int, int>(
                    storageComponent.baseValueForAllCategories > 0 ? resourceCategories.Count : storageComponent.overrideBaseValue.Length);
                UISettings uiSettings = assetService.GetSettings().uiSettings;

                for (int i = 0, length = storageComponent.overrideBaseValue.Length; i < length; i++)
                {
                    CategoryAmount categoryAmount = storageComponent.overrideBaseValue[i];
                    // Overrides are keyed by category, so two overrides with the same categoryID
                    // make Dictionary.Add throw.
                    actualAmounts.Add(categoryAmount.categoryID, categoryAmount.amount);
                }
                
                for (int i = 0, length = resourceCategories.Count; i < length; i++)
                {
                    int resCat = resourceCategories[i];
                    int resCatID = resCat;
                    Sprite icon = assetService.GetSprite(resCatID);
                    UISettings.UIDataPack catUIData = uiSettings.GetResourceCategoryUIDataPack(resCatID);

                    // The settler category is listed under living space and every other category
                    // under stock capacity.
                    if (resCat == _ResCategoryID.resourceSettler)
                    {
                        SetCurrentContainer(livingSpaceContent.transform as RectTransform);
                    }
                    else
                    {
                        SetCurrentContainer(stockCapacityContent.transform as RectTransform);
                    }
                    // An override wins over the base value even when it is zero or negative, and
                    // then no row is shown. For example, with base 50 and an override of 0 for one
                    // category, that category is skipped and every other category shows "+"
                    // followed by 50 as formatted by the UI service.
                    if (actualAmounts.TryGetValue(resCat, out var amount))
                    {
                        if (amount > 0)
                        {
                            AddValueOutput("+" + ingameUIService.FormatNumberToString(amount), icon, null, null, catUIData.nameLocaHash, TextAnchor.MiddleLeft);
                        }
                    }
                    else if (storageComponent.baseValueForAllCategories > 0)
                    {
                        AddValueOutput("+" + ingameUIService.FormatNumberToString(storageComponent.baseValueForAllCategories), icon, null, null, catUIData.nameLocaHash, TextAnchor.MiddleLeft);
                    }
                }

                // This must run after all rows are added, because it counts the children of each
                // grid.
                ToggleLayout();
            }
        }

        private void CreateLayout()
        {
            stockCapacityHeadline = AddHeadline("tooltipHeadline", 1764361395);
            stockCapacityContent = AddContent_GridFixedColumns(3, 40f, Vector2.one * 5f);
            EndContent();

            livingSpaceHeadline = AddHeadline("tooltipHeadline", -531223930);
            livingSpaceContent = AddContent_GridFixedColumns(3, 40f, Vector2.one * 5f);
            EndContent();
        }

        /// <summary>
        /// A storage that only adds living space ends up showing just the living space headline and
        /// grid.
        /// </summary>
        private void ToggleLayout()
        {
            bool showStockCapacity = stockCapacityContent.transform.childCount > 0;
            stockCapacityHeadline.gameObject.SetActive(showStockCapacity);
            stockCapacityContent.gameObject.SetActive(showStockCapacity);
            
            bool showLivingSpace = livingSpaceContent.transform.childCount > 0;
            livingSpaceHeadline.gameObject.SetActive(showLivingSpace);
            livingSpaceContent.gameObject.SetActive(showLivingSpace);
        }
    }
}
