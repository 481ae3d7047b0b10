/*
 * Renders one row of a statistics list: a building, or the settlers as a whole, with its icon, its
 * name and its rate for one chosen resource. Setup takes one of two paths. The building path reads
 * the debuff, definition and info components from the zone world, plus the production or
 * conversion recipe. The settler path takes a zone-wide rate from the consumption service.
 * Clicking the row focuses the stored entity, or the zone's town center for settlers, then opens
 * the ingame UI, so Setup must run before a click.
 */
using Components;
using Data;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.IngameUI;
using Service.Localization;
using Service.SelectEntity;
using Service.UIData;
using Service.ZoneConsumption;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIStatisticsBuildingOutput : UIButton
    {
        [SerializeField] private GMImageComponent resourceIconOutput;

        [SerializeField] private UITextComponent rpmOutput;

        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IAssetService assetService; 
        [InjectService] private ILocalizationService localizationService;
        [InjectService] private IUIDataService uiDataService;
        [InjectService] private ISelectEntityService selectEntityService;
        [InjectService] private IZoneConsumptionService zoneConsumptionService;

        private ResourceAmount rAmount;
        private float productionTime;

        private int entity;
        private int zoneID;

        public override void Initialize()
        {
            base.Initialize();
            SetClickCallback(FocusEntity);
        }

        private void FocusEntity()
        {
            // Settler rows have no single building to select, so the zone stored in Setup is used
            // to focus the town center instead.
            if (entity == ModIndexAccess.res_adult)
            {
                // For now, focus the Town Center on Settlers
                ingameUIService.FocusTownCenter(zoneID);
            }
            else
            {
                selectEntityService.SelectEntity(entity, true, false, true);
            }

            ingameUIService.OpenIngameUI();
        }

        /// <summary>
        /// In the building path the found amount is negated when showing consumption: a recipe
        /// input of 2 is passed to CalculateRPMValue as -2, together with the production time and
        /// the debuff's current factor.
        /// </summary>
        public void Setup(int entity, EZEcsWorld zoneWorld, int relevantResourceID, bool showConsumption)
        {
            this.entity = entity;
            this.zoneID = zoneWorld.ZoneID;

            // Settlers in consumption mode skip the component lookups entirely; their row is
            // filled from the zone-wide consumption figures.
            if (showConsumption && entity == ModIndexAccess.res_adult)
            {
                OutputSettlerConsumption(zoneWorld, relevantResourceID);
                return;
            }

            DeBuffComponent debuff = zoneWorld.GetDeBuffComponent(entity);
            EntityDefinitionComponent entityDefinition = zoneWorld.GetEntityDefinitionComponent(entity);
            EntityInfoComponent entityInfo = zoneWorld.GetEntityInfoComponent(entity);

            SetIcon(uiDataService.GetIconForBuilding(entityDefinition.entityDefinitionID));

            SetLabel(localizationService.GetLocalization(entityInfo.nameLocaHash));

            // Show consumption instead of production
            if (showConsumption)
            {
                // For consumption the recipe's inputs are searched and its work time is used as
                // the cycle length; for production the output list and production time are used
                // instead.
                if (zoneWorld.HasConvertResourcesComponent(entity, out ConvertResourcesComponent convertResourcesComponent))
                {
                    FindResourceAmount(convertResourcesComponent.currentRecipe.inputResources, relevantResourceID);
                    productionTime = convertResourcesComponent.currentRecipe.workTime;
                }
            }
            else
            {
                if (zoneWorld.HasProductionComponent(entity, out ProductionComponent productionComponent))
                {
                    FindResourceAmount(productionComponent.outputResources, relevantResourceID);
                    productionTime = productionComponent.productionTime;
                }
            }

            // Icon is shared between both/all entries
            resourceIconOutput.sprite = assetService.GetSprite(relevantResourceID);

            // Display the RPM value
            rpmOutput.SetText(ingameUIService.FormatRPMToString(ingameUIService.CalculateRPMValue(productionTime, showConsumption ? -rAmount.Amount : rAmount.Amount, debuff.CurrentFactor)));
        }

        /// <summary>
        /// Scans the array in order and leaves the matching entry in rAmount, returning true on the
        /// first match.
        /// </summary>
        private bool FindResourceAmount(ResourceAmount[] amounts, int relevantResourceID)
        {
            for (int i = 0, iMax = amounts.Length; i < iMax; i++)
            {
                rAmount = amounts[i];
                if (rAmount.ResourceID == relevantResourceID)
                    return true;
            }

            return false;
        }

        private void OutputSettlerConsumption(EZEcsWorld zoneWorld, int resourceID)
        {
            // A resource absent from the zone's rate map is shown as a literal "0" rather than a
            // formatted rate.
            if (zoneConsumptionService.GetRPM(zoneWorld.ZoneID).TryGetValue(resourceID, out float rpm))
            {
                rpmOutput.SetText(ingameUIService.FormatRPMToString(rpm));
            }
            else
            {
                rpmOutput.SetText("0");
            }

            resourceIconOutput.sprite = assetService.GetSprite(resourceID);

            // The row icon is the settler resource sprite, and the label joins two localized
            // strings with " & ".
            SetIcon(assetService.GetSprite(ModIndexAccess.res_adult));

            SetLabel(localizationService.GetLocalization(158192613) + " & " + localizationService.GetLocalization(-812332301));
        }
    }
}
