/*
 * Shows the production chains a building can run, with a header and a content area into which a
 * UIDef_ProductionChain view is spawned. When the building produces more than one resource, a row
 * of recipe toggles lets the player pick one. Locked technology recipes are disabled, and the
 * first unlocked recipe is turned on and shown at creation. Toggles producing the same resource
 * are grouped so they can be told apart by Roman numeral labels. With a single produced resource,
 * recipe 0 is shown directly. OnDispose restores the content area's alignment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using SharedData.Data;
using Components;
using Framework;
using Framework.Services;

namespace UserInterface
{
    public class UIDef_ProductionChainMenu : UIDefinitionEZ2
    {
        [InjectService]
        private Service.UIData.IUIDataService uiDataService;

        [InjectService]
        private Service.Asset.IAssetService assetService;
        
        [InjectService]
        private Service.Technology.ITechnologyService technologyService;

        private GMContent chainContent;

        /// <summary>
        /// Groups recipe toggles by the resource they produce. It is filled only when there is more
        /// than one resource, so it is empty in the single-recipe case.
        /// </summary>
        private Dictionary<int, List<UIToggle>> resourceToggleMapping;
        
        public UIDef_ProductionChainMenu(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            // Any other data type, or a building without production chains, leaves the view with
            // only the base UI.
            if (data is UIDef_ProductionChainMenuData)
            {
                var productionChainMenuData = (UIDef_ProductionChainMenuData)data;
                if (uiDataService.HasResourceProductionChains(productionChainMenuData.buildingID))
                {
                    resourceToggleMapping = new Dictionary<int, List<UIToggle>>();

                    AddLocalizedHeader(-2005541487);

                    List<Data.ResourceAmount> resources;
                    // Position i in this list is used as recipe index i into
                    // convertResourcesComponent.recipes below, so the two must be in the same
                    // order.
                    uiDataService.GetProducedResourcesForBuilding(productionChainMenuData.buildingID, out resources);

                    ConvertResourcesComponent convertResourcesComponent;
                    assetService.GetEntityDefinition(productionChainMenuData.buildingID).GetComponent<ConvertResourcesComponent>(out convertResourcesComponent);

                    // The content area is created and closed before the selection row, so chain
                    // views spawned into it later appear above the toggles.
                    chainContent = AddContent(resources.Count > 1 ? "content_horizontal"
                        : "content_footer_horizontal");
                    EndContent();
                    ((LayoutGroup)chainContent.GetComponent<HorizontalOrVerticalLayoutGroup>()).childAlignment = TextAnchor.MiddleCenter;

                    // -1 means no recipe has been chosen yet. It stays -1 if every recipe is
                    // locked, and then no chain is shown.
                    int initiallyActiveChain = -1;

                    // Only need to create a selection, if more than 1 recipes are available
                    if (resources.Count > 1)
                    {
                        AddContent("content_footer");
                        bool recipeUnlocked;
                        var resourceIconsContainer = AddContent_GridFixedRows(1, 75, 75, Vector2.zero);
                        var resourceSelectionToggleGroup = resourceIconsContainer.AddToggleGroup(false);
                        for (int i = 0, c = resources.Count; i < c; i++)
                        {
                            // Copied into locals so each toggle's callback captures its own recipe
                            // index and resource, not the loop variable.
                            var recipeID = i;
                            var currentResource = resources[recipeID].ResourceID;

                            recipeUnlocked = true;
                            var recipe = convertResourcesComponent.recipes[recipeID];
                            Sprite toggleSprite;
                            // A recipe that needs a technology shows that technology's sprite and
                            // is usable only once the technology is unlocked. Other recipes show
                            // the produced resource's sprite.
                            if(recipe.technologyID != 0)
                            {
                                toggleSprite = assetService.GetSprite(recipe.technologyID);
                                recipeUnlocked = technologyService.IsTechnologyUnlocked(recipe.technologyID);
                            }
                            else
                            {
                                toggleSprite = assetService.GetSprite(currentResource);
                            }

                            // Only the first unlocked recipe starts on. For example, with recipes
                            // locked, unlocked, unlocked, index 1 starts on and becomes the
                            // initial chain.
                            var toggle = AddToggle("toggle_icon_floating_subInfo", recipeUnlocked && initiallyActiveChain < 0,
                                _isOn =>
                                {
                                    ShowProductionChain(_isOn, currentResource, productionChainMenuData.buildingID, recipeID);
                                }, null, toggleSprite) as UIToggle;

                            if (initiallyActiveChain < 0 && toggle.IsOn)
                            {
                                initiallyActiveChain = recipeID;
                            }

                            toggle.SetTooltipData(new TooltipData(
                                toggle.transform as RectTransform, typeof(UIDef_RecipeTooltip), new UIDef_RecipeTooltipData()
                                {
                                    recipe = recipe
                                }
                            ));
                            // Locked recipes stay visible with their tooltip but cannot be
                            // selected.
                            toggle.SetInteractable(recipeUnlocked);
                            toggle.Group = resourceSelectionToggleGroup;
                            
                            if(! resourceToggleMapping.ContainsKey(currentResource))
                            {
                                resourceToggleMapping.Add(currentResource, new List<UIToggle>());
                            }
                            resourceToggleMapping[currentResource].Add(toggle);
                        }

                        EndContent();
                        resourceIconsContainer.childAlignment = TextAnchor.MiddleCenter;

                        EndContent();
                    }
                    // No need for the selection container, manually set the one giving output
                    else
                    {
                        // A single produced resource needs no selection, so recipe 0 is shown
                        // directly.
                        initiallyActiveChain = 0;
                    }

                    foreach(var toggleList in resourceToggleMapping.Values)
                    {
                        // Set the label on the toggle depending on which recipe is currently unlocked
                        if(toggleList.Count > 1)
                        {
                            // Technology recipes have their label hidden, and the other recipes
                            // are numbered skipping them. For example, technology ids 0, 7, 0 give
                            // labels I, hidden, II. Index i serves both as the position in the
                            // group and as the recipe index.
                            int technologyModifier = 0;
                            for (int i = 0, c = toggleList.Count; i < c; i++)
                            {
                                var toggle = toggleList[i];

                                if(convertResourcesComponent.recipes[i].technologyID != 0)
                                {
                                    technologyModifier++;
                                    toggle.LabelVisualElement.transform.parent.gameObject.SetActive(false);
                                }
                                else
                                {
                                    toggle.SetLabel(GetLabelForRecipeIndex(i - technologyModifier));
                                    toggle.LabelVisualElement.transform.parent.gameObject.SetActive(true);
                                }
                            }
                        }
                        // No need to have a label, if only 1 recipe
                        else
                        {
                            // A resource produced by only one recipe needs no numeral, so its
                            // label is hidden.
                            toggleList[0].LabelVisualElement.transform.parent.gameObject.SetActive(false);
                        }
                    }

                    // The initial chain is spawned directly rather than through the toggle
                    // callback.
                    if (initiallyActiveChain >= 0)
                    {
                        ShowProductionChain(true, resources[initiallyActiveChain].ResourceID, productionChainMenuData.buildingID, initiallyActiveChain);
                    }
                }
            }
        }

        /// <summary>
        /// Only turning a toggle on spawns a chain view into chainContent. Turning one off spawns
        /// nothing here.
        /// </summary>
        private void ShowProductionChain(bool show, int outputResource, int buildingID, int recipeID)
        {
            if(show)
            {
                SpawnSubDefinition(chainContent.container, typeof(UIDef_ProductionChain), new UIDef_ProductionChainData()
                {
                    outputResourceID = outputResource,
                    buildingID = buildingID,
                    recipeID = recipeID
                });
            }
        }

        /// <summary>
        /// The alignment was set to MiddleCenter in CreateUI and is reset to UpperLeft here.
        /// </summary>
        public override void OnDispose()
        {
            if (chainContent != null)
            {
                ((LayoutGroup)chainContent.GetComponent<HorizontalOrVerticalLayoutGroup>()).childAlignment = TextAnchor.UpperLeft;
            }
            chainContent = null;
            base.OnDispose();
        }

        /// <summary>
        /// Maps 0 to 9 to Roman numerals, for example 3 gives IV. Any other index, including
        /// negative ones, gives "?".
        /// </summary>
        private string GetLabelForRecipeIndex(int recipeIndex)
        {
            switch(recipeIndex)
            {
                case 0: return "I";
                case 1: return "II";
                case 2: return "III";
                case 3: return "IV";
                case 4: return "V";
                case 5: return "VI";
                case 6: return "VII";
                case 7: return "VIII";
                case 8: return "IX";
                case 9: return "X";
                default: return "?";
            }
        }
    }
}
