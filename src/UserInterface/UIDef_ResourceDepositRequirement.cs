/*
 * Builds a tooltip that lists the deposit resources a building can use as a grid of resource
 * outputs, and can add a build mode warning. GetDepositResources takes these resources from the
 * settings' resource slot mappings and narrows them to what the definition's recipes and
 * production output. When the warning is on, the tooltip takes the resource slot query that is
 * current at CreateUI and listens to it. It shows or hides the warning according to whether the
 * closest deposit is occupied. OnDispose must remove that listener, because the query comes from
 * the area query service.
 */
using System.Collections.Generic;
using Components;
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.Asset;
using Service.UIBuildingAreaQuery;

namespace UserInterface
{
    /// <summary>
    /// Data of the resource deposit requirement of a building (UIDef_ResourceDepositRequirement).
    /// </summary>
    public class UIDef_ResourceDepositRequirementData
    {
        public EntityDefinition entityDefinition;

        /// <summary>
        /// While placing the building, a warning shows when no free deposit lies in its area.
        /// </summary>
        public bool showBuildModeWarning;
    }

    /// <summary>
    /// Shows that a building must be placed on a resource deposit, with the deposit resources it
    /// can work (those of its products that come from deposits, or every deposit resource when
    /// none of them does).
    /// </summary>
    public class UIDef_ResourceDepositRequirement : UIDefinitionEZ2
    {
        [InjectService] private IAssetService assetService;
        [InjectService] private IUIBuildingAreaQueryService buildingAreaQueryService;

        /// <summary>
        /// Stays null unless the build mode warning was asked for; the listener that uses this
        /// field is registered only in that case.
        /// </summary>
        private UIHeadline warningHeadline;
        /// <summary>
        /// Kept so OnDispose can remove the same listener. It is null when no warning was built or
        /// the service had no resource slot query.
        /// </summary>
        private IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData resourceSlotQuery;

        public UIDef_ResourceDepositRequirement(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // With null data, or data of another type, only the base UI is built and no listener
            // is registered.
            if (data is UIDef_ResourceDepositRequirementData requirementData)
            {
                AddHeadline("tooltipHeadline", GarreTo.Runtime.LocalizationKeys.ui_requiredResourceDeposit);

                List<int> depositResources = GetDepositResources(requirementData.entityDefinition);
                AddContent_GridFixedColumns(4, 40, UnityEngine.Vector2.one * 5);
                for (int i = 0, count = depositResources.Count; i < count; i++)
                {
                    // Each resource is added with an amount of 0, so the grid names resources, not
                    // quantities.
                    AddResourceOutput(new ResourceAmount(depositResources[i], 0), false);
                }
                EndContent();

                if (requirementData.showBuildModeWarning)
                {
                    warningHeadline = AddHeadline("tooltipHeadline", GarreTo.Runtime.LocalizationKeys.ui_noResourceSlot,
                        UIData.UIIcons.GetIconSprite(UIHelper.UIIconNames.warnings), true);

                    // Read once here; a query that the service starts later is not followed by
                    // this tooltip.
                    resourceSlotQuery = buildingAreaQueryService.GetCurrentQueryData().resourceSlotQuery;
                    if (resourceSlotQuery != null)
                    {
                        // No first check runs here, so the warning stays visible until the query
                        // first reports a change.
                        resourceSlotQuery.AddListener(OnResourceSlotQueryChanged);
                    }
                    else
                    {
                        // Without a query nothing can update the warning, so it is hidden for
                        // good.
                        warningHeadline.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Example: mappings for resources 3, 5, 3 and 8 give [3, 5, 8]. Products [5, 9] narrow
        /// this to [5]. Products [9] match nothing, so all of [3, 5, 8] are returned.
        /// </summary>
        private List<int> GetDepositResources(EntityDefinition entityDefinition)
        {
            var allDepositResources = new List<int>();
            foreach (var mapping in assetService.GetSettings().resourceSlots.resourceSlots)
            {
                // Drops repeated mappings and keeps the settings' order, which the result keeps
                // too.
                if (!allDepositResources.Contains(mapping.resource))
                    allDepositResources.Add(mapping.resource);
            }

            var products = new List<int>();
            // Both components may add products; a missing recipe list, or a recipe without
            // outputs, is skipped rather than treated as an error.
            if (entityDefinition.GetComponent(out ConvertResourcesComponent convertResources) && convertResources.recipes != null)
            {
                foreach (var recipe in convertResources.recipes)
                {
                    if (recipe.outputResources == null)
                        continue;
                    foreach (var output in recipe.outputResources)
                        products.Add(output.ResourceID);
                }
            }
            if (entityDefinition.GetComponent(out ProductionComponent production) && production.outputResources != null)
            {
                foreach (var output in production.outputResources)
                    products.Add(output.ResourceID);
            }

            // Filters the deposit list rather than the products, so a product listed twice never
            // repeats a resource.
            var workedDeposits = allDepositResources.FindAll(products.Contains);
            return workedDeposits.Count > 0 ? workedDeposits : allDepositResources;
        }

        /// <summary>
        /// The warning shows while the nearest deposit in the area is missing or already taken.
        /// </summary>
        private void OnResourceSlotQueryChanged()
        {
            bool hasFreeDeposit = false;
            // No deposit in the area counts as no free deposit, so the warning shows.
            if (resourceSlotQuery.ClosestResult.HasValue)
            {
                int deposit = resourceSlotQuery.ClosestResult.Value.entity;
                // The deposit's world is looked up from its entity value; an occupied deposit
                // counts as taken.
                hasFreeDeposit = !EcsWorld.GetPackedWorld<EZEcsWorld>(deposit).HasEntityOccupiedByComponent(deposit);
            }

            warningHeadline.gameObject.SetActive(!hasFreeDeposit);
        }

        public override void OnDispose()
        {
            // Removed before the field is cleared, so the service's query no longer calls into
            // this disposed tooltip.
            if (resourceSlotQuery != null)
            {
                resourceSlotQuery.RemoveListener(OnResourceSlotQueryChanged);
                resourceSlotQuery = null;
            }
            warningHeadline = null;

            base.OnDispose();
        }
    }
}
