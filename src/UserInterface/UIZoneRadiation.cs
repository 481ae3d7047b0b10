/*
 * Shows a zone's radiation as a fill bar coloured from the "levels" gradient, with a tooltip, and
 * can show a marker for the highest global radiation. Setup clears earlier subscriptions, builds
 * the tooltip, places or hides the marker, then subscribes to the zone's radiation and settler
 * protection values. ResetUI releases both subscriptions through the data service.
 */
using Data;
using Framework.Services;
using GentlyUI;
using Modsettings;
using Service.Asset;
using Service.Data;
using Service.GameDirector;
using Service.Radiation;
using Service.SessionOptions;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public partial class UIZoneRadiation : UIBaseEZ2, ITooltip
    {
        [InjectService]
        private IRadiationService radiationService;

        [InjectService]
        private IDataService dataService;

        [InjectService]
        private IGameDirectorService gameDirectorService;

        [InjectService]
        private IAssetService assetService;

        [InjectService]
        private ISessionOptionsService sessionOptionsService;

        [SerializeField]
        private GMSlicedFilledImage radiationFill;

        [SerializeField]
        private UIValueOutput protectionOutput;

        [SerializeField]
        private RectTransform globalFactorBorder;
        
        /// <summary>
        /// Both subscriptions are stored so ResetUI can release them before a rebind or reuse.
        /// </summary>
        private IUnsubscribable radiationSubscription;

        private IUnsubscribable protectionSubscription;
        
        private Gradient levelsGradient;

        private TooltipData tooltipData;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            levelsGradient = UIManager.UISettings.GetGradient("levels");
        }

        /// <summary>
        /// Safe to call again for another zone, because ResetUI runs first.
        /// </summary>
        public void Setup(int zoneID)
        {
            ResetUI();


            tooltipData = new TooltipData(RectTransform, typeof(UIDef_ZoneRadiationTooltip),
                                          new UIDef_ZoneRadiationTooltipData {zoneID = zoneID});


            // The marker appears only while the current global radiation factor is below 1.
            if (gameDirectorService.GetCurrentGlobalRadiationFactor() < 1)
            {
                float globalFillAmount = GetMaxGlobalRadiation();
                // Setting both horizontal anchors to the same fraction pins the marker at that
                // point of the bar's width. A width of 5 units is then applied around it.
                globalFactorBorder.anchorMin = new Vector2(globalFillAmount, globalFactorBorder.anchorMin.y);
                globalFactorBorder.anchorMax = new Vector2(globalFillAmount, globalFactorBorder.anchorMax.y);
                globalFactorBorder.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 5);
                globalFactorBorder.gameObject.SetActive(true);
            }
            else
            {
                globalFactorBorder.gameObject.SetActive(false);
            }


            radiationSubscription =
                radiationService._GetZoneRadiationData(zoneID).radiation.SubscribeTo(this, OnRadiationUpdate);

            protectionSubscription = radiationService._GetZoneRadiationData(zoneID)
                                                     .settlerProtection.SubscribeTo(
                                                         this, OnSettlerRadiationProtectionUpdated);
        }

        /// <summary>
        /// The gradient is sampled inverted, so a full bar of 1.0 takes the colour at position 0.
        /// MarkDirty makes the tooltip pick up the new value.
        /// </summary>
        private void OnRadiationUpdate(float radiationValue)
        {
            radiationFill.fillAmount = radiationValue;
            radiationFill.color = levelsGradient.Evaluate(1.0f - radiationValue);

            tooltipData.MarkDirty();
        }

        public void ResetUI()
        {
            dataService.UnsubscribeAndSetNull(ref radiationSubscription);
            dataService.UnsubscribeAndSetNull(ref protectionSubscription);
        }

        /// <summary>
        /// Multiplies the last key of the play-time radiation curve by the difficulty factor for
        /// the session's radiation difficulty and by the current global factor. For example, 0.8 ×
        /// 1.0 × 0.5 = 0.4, which puts the marker at 40% of the bar.
        /// </summary>
        private float GetMaxGlobalRadiation()
        {
            var settings = assetService.GetSettings();
            ModDirectorSettings.RadiationEventSettings radiationSettings = settings.directorSettings.radiationEventSettings;
            // Takes the value of the curve's final key; a curve with no keys would make the index
            // negative.
            float radiationTarget = radiationSettings.radiationTargetForPlayTime.keys[radiationSettings.radiationTargetForPlayTime.keys.Length - 1].value;
            DifficultyOrOff difficulty = sessionOptionsService.GetSessionOptions().difficultyRadiation;
            float difficultyFactor = radiationSettings.GetDifficultyFactor(difficulty);

            return radiationTarget * difficultyFactor * gameDirectorService.GetCurrentGlobalRadiationFactor();
        }

        public TooltipData GetTooltipData() { return tooltipData; }
    }
}
