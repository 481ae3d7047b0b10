/*
 * Expedition list button with a separate highlight element and a focus indicator. The highlight is
 * left out of the base visual updates and follows only the interactable state, Normal when
 * interactable and Disabled otherwise, changing only when Interactable actually changes. Tick
 * advances the highlight's tweens.
 */
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIExpeditionItem : UIButton
    {
        [SerializeField] private GMVisualElement highlight;

        [SerializeField] private GameObject focusIndicator;

        #region Properties
        public override bool Interactable
        {
            get => base.Interactable;
            set
            {
                // The change is measured before the base setter runs, so assigning the same value
                // does not restart the highlight transition.
                bool changedState = Interactable != value;
                base.Interactable = value;
                if (changedState)
                {
                    UpdateIndicator();
                }
            }
        }
        #endregion Properties

        #region Base
        public override void Initialize()
        {
            base.Initialize();

            highlight.Initialize(this);
        }

        protected override void UpdateVisualElement(GMVisualElement visualElement, bool setImmediately)
        {
            // Skipping the highlight keeps base state changes, such as hover or press, from
            // overriding its Normal or Disabled state.
            if (visualElement != highlight)
            {
                base.UpdateVisualElement(visualElement, setImmediately);
            }
        }

        private void UpdateIndicator(bool setImmediately = false)
        {
            if (Interactable)
            {
                highlight.SetState(GMVisualElement.VisualState.Normal, setImmediately);
            }
            else
            {
                highlight.SetState(GMVisualElement.VisualState.Disabled, setImmediately);
            }
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);
            // The highlight's tweens are advanced here, and only while UpdateTweens is set.
            if (highlight.UpdateTweens)
            {
                highlight.DoTweenUpdate();
            }
        }
        #endregion Base

        public void ShowFocusIndicator(bool show)
        {
            focusIndicator.SetActive(show);
        }
    }
}
