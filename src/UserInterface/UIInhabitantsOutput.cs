/*
 * Shows a building's inhabitant count, health and happiness in one panel. Initialize sets up the
 * two buff outputs and the settler tooltip once. After that, the caller pushes fresh component
 * data through the three Update methods whenever it wants. The settler capacity is read from the
 * building's storage settings rather than from the inhabitants component.
 */
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.UI;
using Data;
using Framework;
using Framework.Services;
using Service.Asset;
using Components;
using Uween;
using static UserInterface.UIData;

namespace UserInterface
{
    public class UIInhabitantsOutput : UIBaseEZ2
    {
        // ------------------------------------------------------------ //
        // INJECTED SERVICES ------------------------------------------ //
        // ------------------------------------------------------------ //
        [InjectService]
        private IAssetService assetService;

        // ------------------------------------------------------------ //
        // SERIALIZED FIELDS ------------------------------------------ //
        // ------------------------------------------------------------ //
        [SerializeField] private UIValueOutput settlerAmountOutput;
        [SerializeField] private GMImageComponent amountFill;

        [SerializeField]
        [Space]
        private UIBuffValueOutput happinessOutput;

        [SerializeField] private UIBuffValueOutput healthOutput;

        // ------------------------------------------------------------ //
        // PRIVATE AUTOPROPERTIES ------------------------------------- //
        // ------------------------------------------------------------ //
        private Sprite healthIcon;
        private Sprite happinessIcon;

        // ------------------------------------------------------------ //
        // PUBLIC METHODS --------------------------------------------- //
        // ------------------------------------------------------------ //
        public override void Initialize()
        {
            // The base setup runs first so that the serialized child outputs are ready before they
            // are configured.
            base.Initialize();

            healthIcon = UIIcons.GetIconSprite("health");
            // The hash arguments are passed through unchanged to the buff output, and 0 is its
            // starting value.
            healthOutput.Setup(healthIcon, 0f, 1080984643, 329830878);

            happinessIcon = UIIcons.GetIconSprite("happiness");
            happinessOutput.Setup(happinessIcon, 0f, -338845318, 710425349);
            
            // The tooltip is anchored to the settler output's own rect, so it appears over the
            // count label.
            settlerAmountOutput.SetTooltipData(new TooltipData(settlerAmountOutput.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
            {
                locaHash = 1889168910, 
            }));
        }

        /// <summary>
        /// Both components must describe the same building, because the count comes from one and
        /// the capacity from the other.
        /// </summary>
        public void UpdateInhabitants(BuildingInhabitantsComponent inhabitantsComponent, StorageComponent storageComponent)
        {
            var maxInhabitants = GetMaxInhabitants(storageComponent);

            // Adults and children both count as inhabitants. For example, 5 adults and 2 children
            // against a capacity of 10 give the label "7/10" and a fill of 0.7.
            var currentSettlers = inhabitantsComponent.adultSettlerCount + inhabitantsComponent.childSettlerCount;
            var normalizedAmount = (float)currentSettlers / (float)maxInhabitants;

            // The fill moves toward the new ratio as a 0.2-second tween instead of jumping there.
            TweenFillAmount.Add(amountFill.gameObject, 0.2f, normalizedAmount);

            var settlerAmount = $"{currentSettlers}/{maxInhabitants}";
            settlerAmountOutput.SetLabel(settlerAmount);
        }

        public void UpdateHealth(ZoneBuffComponent zoneBuffComponent)
        {
            healthOutput.UpdateBuffValue(zoneBuffComponent.CurrentHealth);
        }

        public void UpdateHappiness(ZoneBuffComponent zoneBuffComponent)
        {
            happinessOutput.UpdateBuffValue(zoneBuffComponent.CurrentHappiness);
        }

        // ------------------------------------------------------------ //
        // PRIVATE METHODS -------------------------------------------- //
        // ------------------------------------------------------------ //
        private int GetMaxInhabitants(StorageComponent storageComponent)
        {
            var resourceCategoryIDSettler = assetService.GetResourceByRandomID(ModIndexAccess.res_adult).categoryID;

            var maxSettlers = 0;

            // The first override whose category matches wins, and any later entries are ignored.
            // For example, overrides [{category 3, amount 20}] with settler category 3 give 20.
            for (int i = 0, length = storageComponent.overrideBaseValue.Length; i < length; i++)
            {
                var amount = storageComponent.overrideBaseValue[i];
                if (amount.categoryID == resourceCategoryIDSettler)
                {
                    maxSettlers = amount.amount;
                    break;
                }
            }

            // Falls back to the shared base value when no override matched or the matched override
            // is 0. If the base value is not positive either, the result stays 0.
            if (maxSettlers == 0 && storageComponent.baseValueForAllCategories > 0)
            {
                maxSettlers = storageComponent.baseValueForAllCategories;
            }

            return maxSettlers;
        }
    }
}
