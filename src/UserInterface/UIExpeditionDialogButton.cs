/*
 * Expedition dialog button that lists the resource requirements of an interaction point.
 * OutputRequirements first returns all previously spawned elements to their pools, then walks each
 * resource requirement's packages: a package with several resources becomes a set of toggles where
 * choosing one sets the active expedition's cost index, and a package with one resource becomes a
 * plain resource output. Each resource is flagged by comparing the amount the active expedition
 * holds with the amount required. Spawned elements are kept in three lists so ResetAllRequirements
 * can return them, on every new output and on pool reset.
 */
using Data;
using Framework;
using Framework.Services;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Graph.POIGraph.Data;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIExpeditionDialogButton : UIButton
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Expedition.IExpeditionService expeditionService;

        // Requirements
        [SerializeField] private RectTransform requirementsContent;
        [SerializeField] private RectTransform requirementsContainer;

        [SerializeField] private GMToggleGroup resourceSelectionGroup;
        /// <summary>
        /// Spawn paths are built with Path.Join, so they use the platform's directory separator.
        /// </summary>
        private string resourceSelectionOutputPath = Path.Join("UI", "Elements", "resourceOutput_selectableExpedition");
        /// <summary>
        /// Every spawned element is tracked in one of these lists so that ResetAllRequirements can
        /// return it to its pool.
        /// </summary>
        private List<UISelectableResource> resourceSelectionOutputs = new List<UISelectableResource>();

        private string resourceOutputPath = Path.Join("UI", "Elements", "resourceOutput");
        private List<UIResourceOutput> resourceOutputs = new List<UIResourceOutput>();

        private string textOutputPath = Path.Join("UI", "Elements", "text");
        private List<UITextComponent> textOutputs = new List<UITextComponent>();
        /// <summary>
        /// Services are injected only if a Core instance exists when the button is constructed;
        /// otherwise the service fields stay unassigned.
        /// </summary>
        public UIExpeditionDialogButton()
        {
            Core core = Core.GetInstance();
            if(core!= null)
            {
                core.InjectServicesFor(this);
            }
        }

        public void OutputRequirements(Graph.POIGraph.InteractionPoint interactionPoint)
        {
            // Resetting first keeps repeated calls from adding to the elements already shown.
            ResetAllRequirements();

            // Total number of resources across all packages; it decides whether the requirements
            // section is shown at all.
            int resourcesCounter = 0;

            Service.Expedition.ActiveExpedition activeExpedition = expeditionService.GetActiveExpedition();

            for (int requirementIndex = 0, imax = interactionPoint.requirements.Count; requirementIndex < imax; requirementIndex++)
            {
                // Requirements of any other type are skipped.
                Graph.POIGraph.Requirements.ResourceRequirement resourceRequirement = interactionPoint.requirements[requirementIndex] as Graph.POIGraph.Requirements.ResourceRequirement;
                if (resourceRequirement != null)
                {
                    for (int packageIndex = 0, jmax = resourceRequirement.resourcePackages.Count; packageIndex < jmax; packageIndex++)
                    {
                        // A copy is captured by the toggle callback below; a for-loop variable is
                        // shared across iterations, so capturing it directly would see its final
                        // value.
                        int finalPackageIndex = packageIndex;
                        ResourcePackage resourcePackage = resourceRequirement.resourcePackages[finalPackageIndex];

                        int resourcesCount = resourcePackage.resources.Count;
                        // More than one resource means the player picks one of them; one resource,
                        // or none, falls through to fixed outputs.
                        if (resourcesCount > 1)
                        {
                            //Multiple Choice
                            UISelectableResource firstAvailableChoice = null;

                            bool resetCurrentSelction = true;
                            // Switch-off is allowed while new toggles are set off, then replaced
                            // by resetCurrentSelction, which is false once an affordable choice
                            // exists.
                            resourceSelectionGroup.allowSwitchOff = true;

                            for (int ressourceCostIndex = 0, kxmax = resourcesCount; ressourceCostIndex < kxmax; ressourceCostIndex++)
                            {
                                // A text element is inserted before each choice except the first
                                // spawned in this call, because the list collects choices from all
                                // packages.
                                if(resourceSelectionOutputs.Count > 0)
                                {
                                    UITextComponent textOutput = UISpawner<UITextComponent>.SpawnUI(textOutputPath, resourceSelectionGroup.container);
                                    textOutput.SetTextByLocaHash(1587039117);
                                    textOutput.alignment = TMPro.TextAlignmentOptions.Center;
                                    textOutputs.Add(textOutput);
                                }

                                int finalRessourceCostIndex = ressourceCostIndex;
                                ResourceAmount costByIndex = resourcePackage.resources[finalRessourceCostIndex];

                                UISelectableResource resourceSelectionOutput = UISpawner<UISelectableResource>.SpawnUI(resourceSelectionOutputPath, resourceSelectionGroup.container);
                                // The amount is shown only when more than one unit is needed.
                                resourceSelectionOutput.Setup(costByIndex, 
                                    showAmount: costByIndex.Amount > 1, 
                                    maxCapacity: -1);
                                resourceSelectionOutput.IsOn = false;
                                // A choice is available when the expedition holds at least the
                                // required amount; holding 2 of a required 3 gives a warning and a
                                // non-clickable toggle.
                                bool resourceExists = activeExpedition.expeditionMetaData.GetResourceAmount(costByIndex.ResourceID) >= costByIndex.Amount;
                                resourceSelectionOutput.ToggleWarning(!resourceExists);
                                resourceSelectionOutput.SetInteractable(resourceExists);

                                // The first affordable choice becomes the default selection for
                                // this package.
                                if (resourceExists && firstAvailableChoice == null)
                                {
                                    firstAvailableChoice = resourceSelectionOutput;
                                    resetCurrentSelction = false;
                                }


                                resourceSelectionOutputs.Add(resourceSelectionOutput);
                                resourceSelectionOutput.Group = resourceSelectionGroup;
                                // Only switching on reports a choice, as package index and
                                // resource index, to the active expedition.
                                resourceSelectionOutput.SetToggleCallback((_isOn) =>
                                {
                                    if (_isOn)
                                    {
                                        activeExpedition.SetResourceCostIndex(finalPackageIndex, finalRessourceCostIndex);
                                    }
                                });
                            }

                            if (firstAvailableChoice != null)
                            {
                                // The default is switched on after all choices of the package are
                                // spawned and wired.
                                firstAvailableChoice.IsOn = true;
                            }
                            else
                            {
                                // Without any affordable choice the package's cost index is set to
                                // null.
                                activeExpedition.SetResourceCostIndex(finalPackageIndex, null);
                            }

                            resourceSelectionGroup.gameObject.SetActive(true);
                            resourceSelectionGroup.allowSwitchOff = resetCurrentSelction;
                        }
                        else
                        {
                            for (int ressourceCostIndex = 0, kxmax = resourcesCount; ressourceCostIndex < kxmax; ressourceCostIndex++)
                            {
                                ResourceAmount costByIndex = resourcePackage.resources[ressourceCostIndex];
                                UIResourceOutput resourceOutput = UISpawner<UIResourceOutput>.SpawnUI(resourceOutputPath, requirementsContainer);
                                resourceOutput.Setup(costByIndex, 
                                    showAmount: costByIndex.Amount > 1, 
                                    maxCapacity: -1, 
                                    trend: UIResourceOutput.TrendType.HideTrend, 
                                    width: 0,
                                    resourceDataType: UIResourceOutput.ResourceDataType.Default,
                                    highlightOnDecrease: false);
                                // The warning shows when the expedition holds less than the
                                // required amount.
                                resourceOutput.ToggleWarning(activeExpedition.expeditionMetaData.GetResourceAmount(costByIndex.ResourceID) < costByIndex.Amount);
                                resourceOutputs.Add(resourceOutput);
                            }
                            requirementsContainer.gameObject.SetActive(true);
                        }

                        resourcesCounter += resourcesCount;
                    }
                }
            }
            requirementsContent.gameObject.SetActive(resourcesCounter > 0);
            // Forces the layout to rebuild right away, so the content's size reflects the elements
            // spawned in this call.
            LayoutRebuilder.ForceRebuildLayoutImmediate(requirementsContent);
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            ResetAllRequirements();
        }

        private void ResetAllRequirements()
        {
            // Each list is passed by reference and its elements are returned without an animation.
            UISpawner<UISelectableResource>.ReturnCollection(ref resourceSelectionOutputs, useAnimator: false);
            UISpawner<UIResourceOutput>.ReturnCollection(ref resourceOutputs, useAnimator: false);
            UISpawner<UITextComponent>.ReturnCollection(ref textOutputs, useAnimator: false);

            // The tooltip and all three sections are cleared as well, so an empty button shows no
            // requirements.
            SetTooltipData(null);
            resourceSelectionGroup.gameObject.SetActive(false);
            requirementsContainer.gameObject.SetActive(false);
            requirementsContent.gameObject.SetActive(false);
        }
    }
}
