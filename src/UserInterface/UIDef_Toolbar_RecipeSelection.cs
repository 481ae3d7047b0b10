/*
 * Builds one floating toggle per recipe of the building currently in build mode. The toolbar stays
 * empty when no building mode data is available or the building definition has no
 * ConvertResourcesComponent. Each toggle's icon comes from the recipe's technology when it has
 * one, otherwise from its first output resource. The toggle matching the current recipe index
 * starts on. Switching any toggle on sets that recipe index in the building service. Recipes whose
 * technology is still locked are shown but not interactable.
 */
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Service.Asset;
using Service.Building;
using Service.Technology;
using static UserInterface.UIData;

namespace UserInterface
{
    public class UIDef_Toolbar_RecipeSelection : UIDefinitionEZ2
    {
        [InjectService] private IBuildingService buildingService;
        [InjectService] private IAssetService assetService;
        [InjectService] private ITechnologyService technologyService;

        BuildingModeData buildModeData;

        public UIDef_Toolbar_RecipeSelection(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Fills buildModeData by reference. A false result leaves the toolbar without toggles.
            if (buildingService.GetBuildingModeData(ref buildModeData))
            {
                EntityDefinition buildingBlueprint = assetService.GetEntityDefinition(buildModeData.buildingDefinitionID);

                if (buildingBlueprint.GetComponent(out ConvertResourcesComponent convertResources))
                {
                    for (int i = 0, n = convertResources.recipes.Length; i < n; i++)
                    {
                        // A for-loop variable is a single variable shared by all iterations, so
                        // each local handler needs its own copy. Without the copy, every toggle
                        // would capture the final value of i.
                        int recipeIndex = i;
                        ConvertResourceRecipe recipe = convertResources.recipes[i];
                        int assetID;
                        // A technologyID of 0 marks a recipe with no technology requirement, so it
                        // shows its first output resource instead.
                        if (recipe.technologyID != 0)
                        {
                            assetID = recipe.technologyID;
                        }
                        else
                        {
                            assetID = convertResources.recipes[recipeIndex].outputResources[0].ResourceID;
                        }

                        UnityEngine.Sprite assetSprite = assetService.GetSprite(assetID);

                        void RecipeSelectionChanged(bool _isOn)
                        {
                            if (_isOn)
                            {
                                // Only switching on calls the service, so turning a toggle off
                                // leaves the current recipe unchanged.
                                buildingService.SetRecipeIndexForCurrentBuildMode(recipeIndex);
                            }
                        }

                        UIToggle toggle = (UIToggle)AddToggle("toggle_icon_floating", buildModeData.currentRecipeIndex == recipeIndex, RecipeSelectionChanged, icon: assetSprite);
                        toggle.SetTooltipData(new TooltipData(toggle.transform as UnityEngine.RectTransform, typeof(UIDef_RecipeTooltip), new UIDef_RecipeTooltipData()
                        {
                            recipe = recipe,
                        }));
                        // Example: a recipe whose technologyID is 0 is always interactable. One
                        // with a nonzero ID becomes interactable only once that technology is
                        // unlocked.
                        toggle.SetInteractable(recipe.technologyID == 0 || technologyService.IsTechnologyUnlocked(recipe.technologyID), false);
                    }
                }
            }
        }
    }
}
