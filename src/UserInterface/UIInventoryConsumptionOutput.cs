/*
 * Shows how long a vehicle's settlers can be supplied from its inventory. The time left is shown
 * as a progress bar, and a warning element appears when time runs short. Initialize must run
 * before anything else, because it injects services, reads the adult and child resource IDs and
 * hides the warning. Setup provides the consumption rates, and UpdateTimeLeft then recomputes the
 * bar from a given inventory. Tick only advances the warning's tweens.
 */
using Components;
using Data;
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;
using Service.Asset;
using Service.EntityManager;
using static UserInterface.UIData;
using UnityEngine;

namespace UserInterface
{
    public class UIInventoryConsumptionOutput : GMSelectable, ITooltip
    {
        // ------------------------------------------------------------ //
        // INJECTED SERVICES ------------------------------------------ //
        // ------------------------------------------------------------ //
        [InjectService] private IAssetService assetService;

        // ------------------------------------------------------------ //
        // SERIALIZED FIELDS ------------------------------------------ //
        // ------------------------------------------------------------ //
        [SerializeField] private UIProgressBar progress;
        [SerializeField] private GMVisualElement progressWarning; 

        // ------------------------------------------------------------ //
        // PRIVATE FIELDS --------------------------------------------- //
        // ------------------------------------------------------------ //
        private SettlerInventoryConsumptionComponent.Consumption[] consumptionData;

        /// <summary>
        /// Resource IDs for adult and child settlers, read from the settings. They let settlers in
        /// inventory slots be told apart from supplies.
        /// </summary>
        private int adultID;
        private int childID;
        
        /// <summary>
        /// The time span that corresponds to a full bar. Any result of this size or larger reaches
        /// the value 1, at which point the warning is hidden.
        /// </summary>
        private int MaxTime = 300;

        /// <summary>
        /// Built once in Initialize, so every call returns the same tooltip.
        /// </summary>
        private TooltipData tooltipData;

        // ------------------------------------------------------------ //
        // PUBLIC METHODS --------------------------------------------- //
        // ------------------------------------------------------------ //
        public override void Initialize()
        {
            base.Initialize();

            Framework.Core.GetInstance().InjectServicesFor(this);
            
            var modSettings = assetService.GetSettings();

            adultID = modSettings.resources.resourceID.adult.resourceID;
            childID = modSettings.resources.resourceID.child.resourceID;
            
            tooltipData = new TooltipData(RectTransform, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData()
            {
                icon        = UIIcons.GetIconSprite("vehicleWithSettlers"),
                title       = 610011761,
                description = -1617024537,
            });
            
            progressWarning.Initialize();
            // The warning starts hidden, and the true argument applies that state immediately.
            progressWarning.SetState(GMVisualElement.VisualState.Disabled, true);
        }

        /// <summary>
        /// Must be called before UpdateTimeLeft, because the calculation reads this array.
        /// </summary>
        public void Setup(SettlerInventoryConsumptionComponent.Consumption[] consumptionData)
        {
            this.consumptionData = consumptionData;
        }

        public void UpdateTimeLeft(SlotBasedInventoryComponent inventory)
        {
            float normalizedTimeLeft = CalculateNormalizedTimeLeftForSettlers(inventory);
            progress.SetProgress(normalizedTimeLeft);

            // A bar below full means less than MaxTime of supply is left for at least one consumed
            // resource, so the warning fades in.
            if (normalizedTimeLeft < 1f)
            {
                progressWarning.SetState(GMVisualElement.VisualState.Normal, false);
            }
            else
            {
                progressWarning.SetState(GMVisualElement.VisualState.Disabled, false);
            }
        }

        /// <summary>
        /// Returns the shortest supply time across all consumed resources, divided by MaxTime. With
        /// an empty consumption array the loop is skipped and the result is 0.
        /// </summary>
        private float CalculateNormalizedTimeLeftForSettlers(SlotBasedInventoryComponent inventory)
        {
            // Zero until the first resource's time is computed, which always replaces it.
            float shortestTime = 0;

            for (int i = 0, length = consumptionData.Length; i < length; i++)
            {
                var data = consumptionData[i];
                
                // Loop through inventory and calculate how long the resource 
                // from the consumption data will last given the current
                // settlers.
                
                int resourceAmount = 0;
                int amountChild = 0;
                int amountAdult = 0;

                // The settler counts are rebuilt for every consumption entry by scanning all slots
                // again. A slot holding the consumed resource is counted as supply before it is
                // checked against the settler IDs.
                for (int j = 0, length2 = inventory.slotCount; j < length2; j++)
                {
                    var resAmount = inventory.GetSlotData(j);

                    if (resAmount.ResourceID == data.resourceID)
                    {
                        resourceAmount += resAmount.Amount;
                        continue;
                    }

                    if (resAmount.ResourceID == adultID)
                    {
                        amountAdult += resAmount.Amount;
                        continue;
                    }

                    if (resAmount.ResourceID == childID)
                    {
                        amountChild += resAmount.Amount;
                        continue;
                    }
                }

                // The result is the stored amount divided by the combined drain of all adults and
                // children. For example, 600 units with 2 adults and 1 child, each at rate 1, give
                // 200. The final division gives 200 / 300 ≈ 0.67, which shows the warning.
                float normalizedTimeLeft = resourceAmount / ((data.amountPerSecondAdult * amountAdult) + (data.amountPerSecondChild * amountChild));
                
                // The i == 0 test makes the first entry replace the initial zero. Otherwise a zero
                // start could never be undercut by a positive time.
                if (normalizedTimeLeft < shortestTime || i == 0)
                {
                    shortestTime = normalizedTimeLeft;
                }
            }

            return shortestTime / MaxTime;
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            // The warning's state changes are tweened, so they only progress while this component
            // is ticked.
            if (progressWarning.UpdateTweens)
            {
                progressWarning.DoTweenUpdate();
            }
        }

        public TooltipData GetTooltipData()
        {
            return tooltipData;
        }
    }
}
