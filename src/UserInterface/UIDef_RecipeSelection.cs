/*
 * Lists the recipes of a converter entity as icon buttons in a four-column grid, each with a
 * recipe tooltip. Clicking a button changes the entity to that recipe unless it is already the
 * current one, then closes the dynamic window. Recipes that need a technology show that
 * technology's sprite and are clickable only once it is unlocked. Other recipes show the sprite of
 * their first output resource.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Components;
using Framework;
using Framework.Services;

namespace UserInterface
{
    public class UIDef_RecipeSelection : UIDefinitionEZ2
    {
        [InjectService]
        private Service.Building.IBuildingService buildingService;

        [InjectService]
        private Service.Asset.IAssetService assetService;

        [InjectService]
        private Service.UI.IUIService uiService;
        
        [InjectService]
        private Service.Technology.ITechnologyService technologyService;

        //*[start] instances
        private ConvertResourcesComponent convertResourcesComponent;
        //*[end]

        public UIDef_RecipeSelection(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Data that is not an int, or an entity without a ConvertResourcesComponent, leaves
            // only the base UI.
            if (data is int)
            {
                int entity = (int)data;

                // The world is looked up from the packed entity id and captured by every button
                // callback below.
                Components.EZEcsWorld world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<Components.EZEcsWorld>(entity);
                if (world.HasConvertResourcesComponent(entity))
                {
                    convertResourcesComponent = world.GetConvertResourcesComponent(entity);
                    AddLocalizedHeader(199302234);

                    AddContent("content_footer");
                    ((LayoutGroup)AddContent_GridFixedColumns(4, 90, 90, Vector2.zero)).childAlignment = TextAnchor.MiddleCenter;
                    
                    for (int i = 0, c = convertResourcesComponent.recipes.Length; i < c; i++)
                    {
                        ConvertResourceRecipe recipe = convertResourcesComponent.recipes[i];

                        // The icon uses only the first output resource, so each recipe needs at
                        // least one output.
                        var resource = assetService.GetResourceByRandomID(recipe.outputResources[0].ResourceID);

                        Sprite buttonSprite;
                        if(recipe.technologyID == 0)
                        {
                            buttonSprite = assetService.GetSprite(resource.resourceID);
                        }
                        else
                        {
                            buttonSprite = assetService.GetSprite(recipe.technologyID);
                        }

                        // A local copy so each button passes its own recipe index to ChangeRecipe.
                        var recipeIdxLocal = i;
                        var button = AddButton("button_icon_floating",
                            () =>
                            {
                                // The current recipe is read from the component fetched when the
                                // view was built.
                                if (! convertResourcesComponent.currentRecipe.Equals(recipe))
                                {
                                    buildingService.ChangeRecipe(entity, recipeIdxLocal, world);
                                }
                                uiService.CloseView(CanvasType.Ingame, "DynamicWindow");
                            }, null, buttonSprite) as UIButton;

                        if(recipe.technologyID != 0)
                        {
                            Framework.Logger.Log("Recipe needs technology " + recipe.technologyID);
                            button.SetInteractable(technologyService.IsTechnologyUnlocked(recipe.technologyID)); 
                        }
                        else
                        {
                            button.SetInteractable(true);
                        }
                         

                        button.SetTooltipData(new TooltipData(
                            button.transform as RectTransform, typeof(UIDef_RecipeTooltip), new UIDef_RecipeTooltipData()
                            {
                                recipe = recipe
                            }
                        ));
                    }
                    
                    // The first call closes the grid; the second, at 719, closes the footer
                    // content.
                    EndContent();

                    EndContent();
                }
            }
        }
    }
}
