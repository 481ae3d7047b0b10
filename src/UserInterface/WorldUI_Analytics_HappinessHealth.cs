/*
 * Displays a zone entity's health and happiness from its ZoneBuffComponent, optionally shifted by
 * preview overrides. The component subscription caches the current values, and SetOverrides and
 * ResetOverrides store offsets. Every path ends in UpdateVisuals, which writes the sums and sets
 * one sign indicator per value. The subscription is dropped on a new Setup, on ResetPooledUI and
 * on OnReturn.
 */
using System.Dynamic;
using Components;
using GentlyUI.UIElements;
using Service.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class WorldUI_Analytics_HappinessHealth : WorldUI
    {
        [SerializeField]
        private UIBuffValueOutput buffHealth;
        [SerializeField]
        private UIBuffValueOutput happinessOutput;

        [SerializeField]
        private GMImageComponent overrideIndicatorHealth;
        [SerializeField]
        private GMImageComponent overrideIndicatorHappiness;

        private IUnsubscribable zoneBuffComponentSubscription;

        private float currentHappiness;
        private float currentHealth;

        private float healthOverride;
        private float happinessOverride;

        public override void Setup(int? entity, Vector3 worldPosition, Sprite icon, Bounds bounds, bool subscribeToTransform = false)
        {
            // The subscription is released before base.Setup so a reused instance stops listening
            // to its previous entity.
            dataService.UnsubscribeAndSetNull(ref zoneBuffComponentSubscription);
            
            base.Setup(entity, worldPosition, icon, bounds, subscribeToTransform);
            
            AllowToShow(true, true);

            zoneBuffComponentSubscription = dataService.SubscribeToComponent<ZoneBuffComponent>(this, entity.Value,
                OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnZoneBuffUpdated, OnZoneBuffUpdated);
        }

        private void OnZoneBuffUpdated(int entity, ZoneBuffComponent zoneBuffComponent)
        {
            // Only the cached values change here, so any override set earlier stays applied on top
            // of new component values.
            currentHappiness = zoneBuffComponent.CurrentHappiness;
            currentHealth = zoneBuffComponent.CurrentHealth;
            UpdateVisuals();
        }

        public void SetOverrides(float health, float happiness)
        {
            // Overrides are offsets added to the live values, not replacements: a health of 10
            // with an override of -3 shows 7.
            healthOverride = health;
            happinessOverride = happiness;
            UpdateVisuals();
        }
        
        public void ResetOverrides()
        {
            // Zero overrides make UpdateIndicator hide both indicators.
            healthOverride = 0f;
            happinessOverride = 0f;
            UpdateVisuals();
        }

        private void UpdateVisuals()
        {
            buffHealth.UpdateBuffValue(currentHealth + healthOverride);
            happinessOutput.UpdateBuffValue(currentHappiness + happinessOverride);
            UpdateOverridesIndicator();
        }
        
        private void UpdateOverridesIndicator()
        {
            UpdateIndicator(overrideIndicatorHealth, healthOverride);
            UpdateIndicator(overrideIndicatorHappiness, happinessOverride);
        }

        /// <summary>
        /// The sign picks the state. Above zero shows the parent with the positive color and a y
        /// scale of 1. Below zero shows it with the negative color and a y scale of -1, which
        /// mirrors it vertically. Exactly zero hides the parent.
        /// </summary>
        private void UpdateIndicator(GMImageComponent indicator, float value)
        {
            if (value > 0f)
            {
                indicator.transform.parent.gameObject.SetActive(true);
                indicator.color = GentlyUI.UIManager.UISettings.GetColor("positive");
                indicator.transform.localScale = new Vector3(indicator.transform.localScale.x,1f,indicator.transform.localScale.z);
            }
            else if (value < 0f)
            {
                indicator.transform.parent.gameObject.SetActive(true);
                indicator.color = GentlyUI.UIManager.UISettings.GetColor("negative");
                indicator.transform.localScale = new Vector3(indicator.transform.localScale.x, -1f,indicator.transform.localScale.z);
            }
            else
            {
                indicator.transform.parent.gameObject.SetActive(false);
            }
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            
            dataService.UnsubscribeAndSetNull(ref zoneBuffComponentSubscription);
        }
        
        public override void OnReturn()
        {
            dataService.UnsubscribeAndSetNull(ref zoneBuffComponentSubscription);
        }
    }
}
