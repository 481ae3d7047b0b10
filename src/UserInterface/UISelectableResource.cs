/*
 * Selectable toggle for a resource amount with an optional capacity bar. Setup stores the amount
 * and sets the label according to the icon and showAmount flags: a number, a text sprite followed
 * by a number, or the text sprite alone. It then sets the capacity fill and attaches a
 * Default-type resource tooltip.
 */
using Components;
using Data;
using Framework;
using Framework.Services;
using Service.Asset;
using Service.EntityManager;
using Service.IngameUI;
using UnityEngine;

namespace UserInterface
{
    public class UISelectableResource : UIToggle
    {
        [InjectService] protected IAssetService assetService;
        [InjectService] protected IIngameUIService ingameUIService;

        [SerializeField] private GentlyUI.GMSlicedFilledImage capacityOutput;
        [SerializeField] private GameObject capacityContainer;

        protected ResourceAmount resourceAmount;

        private bool showAmount = true;
        private bool showCapacity = true;

        public int ResourceID => resourceAmount.ResourceID;
        
        /// <summary>
        /// Services are injected before the base initialization runs; Setup injects them again on
        /// every call.
        /// </summary>
        protected override void OnInitialize()
        {
            Core.GetInstance().InjectServicesFor(this, true);
            base.OnInitialize();
        }

        /// <summary>
        /// Numbers are never shortened here. Without an icon output, the resource's text sprite and
        /// a space come before the amount.
        /// </summary>
        public void SetResourceAmount(int amount)
        {
            if (showAmount)
            {
                if (HasIconOutput())
                {
                   SetLabel(ingameUIService.FormatNumberToString(amount, false, false));
                }
                else
                {
                    SetLabel(assetService.GetTextSprite(resourceAmount.ResourceID) + " " + ingameUIService.FormatNumberToString(amount, false, false));
                }
            }
        }

        public void SetCapacity(float normalizedCapacity)
        {
            if (capacityOutput != null)
            {
                capacityOutput.fillAmount = normalizedCapacity;
            }
        }
        
        public void Setup(ResourceAmount resourceAmount, bool showAmount, int maxCapacity = -1)
        {
            this.resourceAmount = resourceAmount;

            Core.GetInstance().InjectServicesFor(this, true);
        
            this.showAmount = showAmount;
            showCapacity = maxCapacity >= 0;
            
            Enable();
        
            if (HasIconOutput())
            {
                SetIcon(assetService.GetSprite(resourceAmount.ResourceID));
                if (showAmount)
                {
                    SetResourceAmount(resourceAmount.Amount);
                }
            }
            else if (showAmount)
            {
                SetResourceAmount(resourceAmount.Amount);
            }
            else
            {
                SetLabel(assetService.GetTextSprite(resourceAmount.ResourceID));
            }
            
            // The label is hidden only when there is an icon and no amount to show.
            if (HasLabelOutput())
            {
                LabelVisualElement.EnableVisualElement(!HasIconOutput() || showAmount);
            }

            // showCapacity follows maxCapacity >= 0, so the default -1 hides the container.
            if (showCapacity)
            {
                ToggleCapacity(true);
                if (maxCapacity > 0)
                {
                    // Negative amounts are clamped to 0, so -5 of 100 gives 0 and 40 of 100 gives
                    // 0.4. A maxCapacity of 0 gives an empty bar.
                    SetCapacity((float)Mathf.Max(resourceAmount.Amount, 0) / (float) maxCapacity);
                }
                else
                {
                    SetCapacity(0.0f);
                }
            }
            else
            {
                ToggleCapacity(false);
            }

            
            SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_ResourceTooltip),
                new UIDef_ResourceTooltipData
                {
                    resourceID = resourceAmount.ResourceID,
                    resourceDataType = UIResourceOutput.ResourceDataType.Default
                })
            );
        }
    
        public void ToggleCapacity(bool show)
        {
            if (capacityContainer != null)
            {
                capacityContainer.SetActive(show);
            }
        }
    }
}
