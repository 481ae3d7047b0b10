/*
 * Shows one zone's header: a button with the zone's name, icon and colours, plus indicators for
 * settler health, happiness, radiation and radiation protection. Setup stores the zone and the
 * click mode, fills the health and happiness indicators, then calls UpdateInfo. UpdateInfo clears
 * earlier subscriptions and the click callback, picks one of three looks from the zone's state,
 * and for a player-occupied zone subscribes to service observables so the indicators follow live
 * values. The callbacks turn those values into fill levels, trend arrows and protection levels.
 * ResetUI detaches everything and is also called by owners that pool this element.
 */
using System.Collections.Generic;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;
using Modsettings;
using Service.Asset;
using Service.Data;
using Service.GameDirector;
using Service.Localization;
using Service.IngameUI;
using Service.Radiation;
using Service.UI;
using Service.UIData;
using Service.Zone;
using Service.ZoneConsumption;
using Service.ZoneHappiness;
using Service.ZoneHealth;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIZoneInfo : UIBaseEZ2
    {
        [InjectService]
        private IAssetService assetService;

        [InjectService]
        private ILocalizationService localizationService;

        [InjectService]
        private IZoneHealthService zoneHealthService;

        [InjectService]
        private IZoneHappinessService zoneHappinessService;

        [InjectService]
        private IRadiationService radiationService;

        [InjectService]
        private IUIDataService uiDataService;

        [InjectService]
        private IIngameUIService ingameUIService;

        [InjectService]
        private IDataService dataService;

        [InjectService]
        private IZoneService zoneService;

        [InjectService]
        private IUIService uiService;
        
        [InjectService]
        private IZoneConsumptionService zoneConsumptionService;

        [SerializeField]
        private GMImageComponent zoneNameBackground;

        [SerializeField]
        private UIButton zoneButton;

        [SerializeField]
        [Header("Zone Key Indicators")]
        private UIZoneKeyIndicator settlerRadiationOutput;

        [SerializeField]
        private UIZoneKeyIndicator settlerHealthOutput;

        [SerializeField]
        private UIZoneKeyIndicator settlerHappinessOutput;

        [SerializeField]
        private UILevelsOutput radiationProtectionOutput;

        /// <summary>
        /// Chooses which click action UpdateInfo attaches to the zone button for an occupied zone.
        /// </summary>
        private bool focusZoneOnClick;

        /// <summary>
        /// Read by every observable callback and by the click lambdas. Until Setup runs it holds
        /// the default 0.
        /// </summary>
        private int currentZoneID;

        private Color warningColor;

        /// <summary>
        /// Must run before Setup uses the button and indicators. The radiation indicator is
        /// configured only here, while health and happiness are configured in Setup.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            zoneButton.Initialize();
            SetupResourceProtectionOutput();

            var icon = UIIcons.GetIconSprite("radiation");
            // Uses currentZoneID as it stands when Initialize runs. Later radiation values reach
            // the indicator only through the subscription made in UpdateZoneKeyIndicators.
            float radiation = radiationService.GetSettlerRadiation(currentZoneID);
            // The final true inverts the colour gradient, so high radiation gets the colour that
            // low health or low happiness gets.
            settlerRadiationOutput.Setup(
                icon,
                radiation,
                typeof(UIDef_ZoneKeyIndicatorTooltip),
                new UIDef_ZoneKeyIndicatorTooltipData
                {
                    titleIcon = icon,
                    titleLoca = 342006729,
                    descriptionLoca = 663259162,
                    initialNormalizedValue = radiation
                },
                true);
        }

        /// <summary>
        /// Rebinds the element to a zone. Calling it again on a reused element is fine, because
        /// UpdateInfo first drops everything bound to the previous zone.
        /// </summary>
        public void Setup(int zoneID, bool focusZoneOnClick)
        {
            this.focusZoneOnClick = focusZoneOnClick;
            currentZoneID = zoneID;
            warningColor = UIManager.UISettings.GetColor("notification-warning");

            var sprite = UIIcons.GetIconSprite("happiness");
            float happiness = zoneHappinessService.GetCurrentHappiness(currentZoneID);
            // Happiness and health pass false, so a high value maps directly to the high end of
            // the levels gradient.
            settlerHappinessOutput.Setup(
                sprite,
                happiness,
                typeof(UIDef_HappinessTooltip),
                new UIDef_HappinessTooltipData
                {
                    zoneID = currentZoneID,
                    initialNormalizedValue = happiness
                },
                false);

            var spriteHealth = UIIcons.GetIconSprite("health");
            float health = zoneHealthService.GetCurrentHealth(currentZoneID);
            settlerHealthOutput.Setup(
                spriteHealth,
                health,
                typeof(UIDef_HealthTooltip),
                new UIDef_HealthTooltipData
                {
                    zoneID = currentZoneID,
                    initialNormalizedValue = health
                },
                false);
            // The values passed above are shown only briefly: UpdateZoneKeyIndicators zeroes every
            // indicator, and afterwards only the subscribed callbacks change them.
            UpdateInfo();
        }

        /// <summary>
        /// Rebuilds the whole display from the zone metadata for currentZoneID.
        /// </summary>
        private void UpdateInfo()
        {
            // Clearing first stops a repeated Setup from leaving callbacks for an old zone or
            // stacking a second click callback on the button.
            ResetUI();
            var zoneMeta = zoneService.GetZoneMetaData(currentZoneID);

            // Rebuilt here so the protection tooltip carries the current zone id rather than the
            // one in effect when Initialize ran.
            SetupResourceProtectionOutput();

            // There are three looks: the player occupies the zone; the fog of war is gone but the
            // zone is not the player's; or the zone is still hidden. Only the first keeps the
            // button interactable and subscribes to live data.
            if (zoneMeta.IsZoneOccupiedByPlayer())
            {
                // Occupied Zone
                zoneButton.SetLabel(zoneMeta.ZoneName);
                zoneButton.Interactable = true;

                zoneButton.SetIcon(assetService.GetZoneIcon(zoneMeta.IconID));
                zoneButton.IconVisualElement.SetDefaultColor(zoneMeta.Color);
                UpdateBackgroundColors(zoneMeta.SecondaryColor);
                UpdateZoneKeyIndicators(true);

                // With focusZoneOnClick set, a click moves to this zone's town centre and opens
                // the ingame UI; otherwise it opens the zone customization window.
                if (focusZoneOnClick)
                {
                    zoneButton.SetClickCallback(
                        () =>
                        {
                            ingameUIService.FocusTownCenter(currentZoneID);
                            ingameUIService.OpenIngameUI();
                        });
                }
                else
                {
                    zoneButton.SetClickCallback(
                        () =>
                        {
                            // The window is built for the zone the HUD shows at click time, which
                            // can differ from currentZoneID.
                            var meta = zoneService.GetZoneMetaData(ingameUIService.GetCurrentZoneForHUD().Value);
                            // The dynamic window is anchored to the zone button and opened with an
                            // offset of (480, 0).
                            uiService.OpenView(
                                CanvasType.Ingame,
                                "DynamicWindow",
                                new UIView_DynamicWindowData(
                                    zoneButton.transform as RectTransform,
                                    typeof(UIDef_ZoneCustomization),
                                    meta,
                                    new Vector2(480, 0),
                                    false,
                                    false));
                        });
                }
            }
            else if (zoneMeta.IsFogOfWarRemoved())
            {
                // Accessible Zone
                zoneButton.SetLabel(localizationService.GetLocalization(915499476));
                zoneButton.Interactable = false;

                zoneButton.SetIcon(UIIcons.GetIconSprite("close"));
                zoneButton.IconVisualElement.SetDefaultColor(Color.grey);
                // Unity's grey is (0.5, 0.5, 0.5, 1), and scaling by 0.6 gives (0.3, 0.3, 0.3,
                // 0.6), so the alpha is reduced as well.
                UpdateBackgroundColors(Color.grey * 0.6f);
                UpdateZoneKeyIndicators(false);
            }
            else
            {
                // Inaccessible Zone
                zoneButton.SetLabel(localizationService.GetLocalization(1732806321));

                // This case differs from the accessible one only in its localized label: both
                // disable the button and grey out the icon and the background.
                zoneButton.SetIcon(UIIcons.GetIconSprite("close"));

                zoneButton.Interactable = false;

                zoneButton.IconVisualElement.SetDefaultColor(Color.grey);

                UpdateBackgroundColors(Color.grey * 0.6f);
                UpdateZoneKeyIndicators(false);
            }
        }

        /// <summary>
        /// Always resets all four indicators to zero with no trend and applies the interactable
        /// flag. Subscriptions are made only for an active zone. Each SubscribeTo is given this as
        /// owner, so the dataService.UnsubscribeAll(this) call in ResetUI releases all of them at
        /// once.
        /// </summary>
        private void UpdateZoneKeyIndicators(bool active)
        {
            settlerHealthOutput.SetInteractable(active);
            settlerHealthOutput.SetTrend(0);
            settlerHealthOutput.UpdateUI(0);

            settlerRadiationOutput.SetInteractable(active);
            settlerRadiationOutput.SetTrend(0);
            settlerRadiationOutput.UpdateUI(0);

            settlerHappinessOutput.SetInteractable(active);
            settlerHappinessOutput.SetTrend(0);
            settlerHappinessOutput.UpdateUI(0);

            radiationProtectionOutput.SetInteractable(active);
            // The protection output starts with both its active and disabled levels at 0, until
            // the protection and consumption callbacks fire.
            radiationProtectionOutput.SetActiveLevel(0);
            radiationProtectionOutput.SetDisabledLevel(0);


            // Inactive zones stay at zero, since nothing is subscribed for them.
            if (active)
            {
                // Health and happiness each need two streams, because the trend arrow depends on
                // both the target and the current value.
                zoneHealthService.GetTargetHealthObservable(currentZoneID)
                                 .SubscribeTo(this, OnTargetHealthUpdated);

                zoneHealthService.GetCurrentHealthObservable(currentZoneID)
                                 .SubscribeTo(this, OnCurrentHealthUpdated);

                zoneHappinessService.GetTargetHappinessObservable(currentZoneID)
                                    .SubscribeTo(this, OnTargetHappinessUpdated);

                zoneHappinessService.GetCurrentHappinessObservable(currentZoneID)
                                    .SubscribeTo(this, OnCurrentHappinessUpdated);

                // Radiation uses the zone's settlerRadiation field plus a separate trend
                // observable, unlike health and happiness, which derive their trend locally.
                radiationService._GetZoneRadiationData(currentZoneID)
                               .settlerRadiation.SubscribeTo(this, OnSettlerRadiationUpdated);

                radiationService.GetSettlerRadiationTrendObservable(currentZoneID)
                               .SubscribeTo(this, OnSettlerRadiationTrendUpdated);

                radiationService._GetZoneRadiationData(currentZoneID)
                               .settlerProtection.SubscribeTo(this, OnSettlerRadiationProtectionUpdated);

                // Any change in which resources may be consumed triggers a recount of missing
                // protection resources.
                zoneConsumptionService._GetZoneData(currentZoneID)
                                     .resourceNoConsumptionChangedObservable.SubscribeTo(this, OnResourceNoConsumptionUpdated);
            }
        }

        private void OnSettlerRadiationUpdated(float settlerRadiation) { settlerRadiationOutput.UpdateUI(settlerRadiation); }

        private void OnSettlerRadiationTrendUpdated(float trend) { settlerRadiationOutput.SetTrend(trend); }

        /// <summary>
        /// The trend is the target minus the current value. For example, a target of 0.7 with a
        /// current value of 0.5 gives 0.2 and an up arrow, while equal values show no arrow.
        /// </summary>
        private void OnTargetHappinessUpdated(float targetHappiness)
        {
            float trend = targetHappiness - zoneHappinessService.GetCurrentHappiness(currentZoneID);
            settlerHappinessOutput.SetTrend(trend);
        }

        /// <summary>
        /// A change to the current value changes the gap to the target, so the trend is recomputed
        /// using the latest target.
        /// </summary>
        private void OnCurrentHappinessUpdated(float currentHappiness)
        {
            settlerHappinessOutput.UpdateUI(currentHappiness);
            OnTargetHappinessUpdated(zoneHappinessService.GetTargetHappiness(currentZoneID));
        }

        private void OnTargetHealthUpdated(float targetHealth)
        {
            float trend = targetHealth - zoneHealthService.GetCurrentHealth(currentZoneID);
            settlerHealthOutput.SetTrend(trend);
        }

        private void OnCurrentHealthUpdated(float currentHealth)
        {
            settlerHealthOutput.UpdateUI(currentHealth);
            OnTargetHealthUpdated(zoneHealthService.GetTargetHealth(currentZoneID));
        }

        /// <summary>
        /// Scales protection into a 0–1 level. For example, a value of 3 with a maximum of 6 gives
        /// 0.5.
        /// </summary>
        private void OnSettlerRadiationProtectionUpdated(float protectionValue)
        {
            radiationProtectionOutput.SetActiveLevel(protectionValue / uiDataService.MaxRadiationProtectionValue);
        }

        /// <summary>
        /// The bool argument is ignored. The method counts the radiation buff resources whose
        /// consumption this zone does not allow; with three buffs and one of them disallowed, the
        /// disabled level becomes 1.
        /// </summary>
        private void OnResourceNoConsumptionUpdated(bool a)
        {
            List<Modsettings.Radiation.AntiRadiationResources> resources = assetService.GetSettings().radiation.resourceBuffs;
            int numberOfMissingResources = 0;
            for (int i = 0, iMax = resources.Count; i < iMax; i++)
            {
                var resourceId = resources[i].resourceID;
                if (!zoneConsumptionService.IsResourceConsumptionAllowed(currentZoneID, resourceId))
                {
                    numberOfMissingResources++;
                }
            }
            radiationProtectionOutput.SetDisabledLevel(numberOfMissingResources);
        }

        private void UpdateBackgroundColors(Color color) { zoneNameBackground.color = color; }

        /// <summary>
        /// Public so pooling owners can detach the element: it drops every data subscription owned
        /// by this element and clears the button's click callback.
        /// </summary>
        public void ResetUI()
        {
            dataService.UnsubscribeAll(this);
            zoneButton.RemoveCurrentClickCallback();
        }

        /// <summary>
        /// Sets up the protection output with a "0" label and a starting level of 0. Its tooltip
        /// data is tied to the current zone id.
        /// </summary>
        private void SetupResourceProtectionOutput()
        {
            var icon = UIIcons.GetIconSprite("radiationProtection");
            radiationProtectionOutput.Setup(
                icon, 
                "0",
                new TooltipData(radiationProtectionOutput.transform as RectTransform, 
                                typeof(UIDef_ProtectionClothingTooltip), 
                                new UIDef_ProtectionClothingTooltipData { zoneId = currentZoneID }), 
                0);
        }
    }
}
