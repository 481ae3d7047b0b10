/*
 * A selectable indicator for one normalized zone value, drawn as a fill bar coloured from the
 * "levels" gradient, with optional up and down trend arrows and a tooltip. Setup stores the
 * gradient direction and builds the tooltip from a definition object. After that, every UpdateUI
 * writes the new value into the bar and, for three known tooltip data types, into that object
 * before marking the tooltip dirty.
 */
using System;
using GentlyUI;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIZoneKeyIndicator : GMSelectableStyled, ITooltip
    {
        [SerializeField]
        private GMImageComponent uptrendIcon;
        [SerializeField]
        private GMImageComponent downtrendIcon;
        [SerializeField]
        private GameObject trendContainer;
        [SerializeField]
        [Space]
        private GMSlicedFilledImage valueOutput;

        private TooltipData tooltipData;
        /// <summary>
        /// Kept alongside tooltipData so UpdateUI can write the latest value into it.
        /// </summary>
        private object tooltipDefinitionData;

        private Gradient levelsGradient;

        /// <summary>
        /// When true, the gradient is sampled at 1 minus the value, so a value of 0.8 is coloured
        /// as 0.2 would be.
        /// </summary>
        private bool inverseGradient;

        public override void Initialize()
        {
            base.Initialize();
            levelsGradient = UIManager.UISettings.GetGradient("levels");
        }

        public void Setup(Sprite icon, float normalizedValue, Type tooltipType, object tooltipDefinitionData, bool inverseGradient)
        {
            // Setup can run before Initialize, so the gradient is fetched here if it is still
            // missing. Otherwise UpdateUI would have no gradient to evaluate.
            if (levelsGradient == null)
            {
                levelsGradient = UIManager.UISettings.GetGradient("levels");
            }
            this.inverseGradient = inverseGradient;
            // A null icon keeps the icon already set.
            if (icon != null)
            {
                SetIcon(icon);
            }

            this.tooltipDefinitionData = tooltipDefinitionData;
            tooltipData = new TooltipData(RectTransform, tooltipType, tooltipDefinitionData);
            UpdateUI(normalizedValue);
        }

        public void UpdateUI(float normalizedValue)
        {
            // The value is expected to lie between 0 and 1, since it is used directly both as the
            // fill fraction and as the gradient position.
            valueOutput.fillAmount = normalizedValue;
            valueOutput.color = levelsGradient.Evaluate(inverseGradient ? 1f - normalizedValue : normalizedValue);

            // Only these three tooltip data types receive the live value; any other type is passed
            // to the tooltip unchanged.
            if (tooltipDefinitionData is UIDef_ZoneKeyIndicatorTooltipData zoneData)
            {
                zoneData.initialNormalizedValue = normalizedValue;
            }
            else if (tooltipDefinitionData is UIDef_HappinessTooltipData happinessData)
            {
                happinessData.initialNormalizedValue = normalizedValue;
            }
            else if (tooltipDefinitionData is UIDef_HealthTooltipData healthData)
            {
                healthData.initialNormalizedValue = normalizedValue;
            }
            tooltipData.UpdateData(tooltipDefinitionData);
            tooltipData.MarkDirty();
        }

        /// <summary>
        /// A positive trend shows the up arrow and a negative one shows the down arrow. Zero shows
        /// neither arrow and also hides the container.
        /// </summary>
        public void SetTrend(float trend)
        {
            uptrendIcon.gameObject.SetActive(trend > 0);
            downtrendIcon.gameObject.SetActive(trend < 0);
            trendContainer.SetActive(uptrendIcon.gameObject.activeSelf || downtrendIcon.gameObject.activeSelf);
        }

        public TooltipData GetTooltipData()
        {
            return tooltipData;
        }
    }
}
