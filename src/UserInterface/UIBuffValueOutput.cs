/*
 * Shows a normalized buff value as a percentage label and a bar. The bar fill and its colour both
 * come from the same value, and the colour is sampled from a "levels" gradient in the UI settings.
 * Setup also attaches a simple tooltip built from the icon and two loca hashes.
 */
using GentlyUI.UIElements;
using Service.IngameUI;
using Framework.Services;
using UnityEngine;

namespace UserInterface
{
    public class UIBuffValueOutput : UIValueOutput
    {
        [InjectService] private IIngameUIService ingameUIservice = null;
        [SerializeField] private GMImageComponent bar = null;

        private Gradient levelsGradient = null;
        /// <summary>
        /// Loads the gradient on first use and caches it for later calls.
        /// </summary>
        private Gradient LevelsGradient
        {
            get
            {
                if (levelsGradient == null) levelsGradient = GentlyUI.UIManager.UISettings.GetGradient("levels");
                return levelsGradient;
            }
        }

        public void Setup(Sprite icon, float percentageNormalized, int titleLocaHash, int descriptionLocaHash)
        {
            SetIcon(icon);
            UpdateBuffValue(percentageNormalized);
            SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData()
            {
                icon = icon,
                title = titleLocaHash,
                description = descriptionLocaHash
            }));
        }

        public void UpdateBuffValue(float percentageNormalized)
        {
            SetLabel(ingameUIservice.FormatNormalizedValueToPercentage(percentageNormalized));
            SetBarValue(percentageNormalized);
        }

        /// <summary>
        /// A value of 0.75 fills three quarters of the bar and takes the colour 75% along the
        /// levels gradient.
        /// </summary>
        private void SetBarValue(float percentageNormalized)
        {
            bar.fillAmount = percentageNormalized;
            bar.color = LevelsGradient.Evaluate(percentageNormalized);
        }
    }
}
