/*
 * Tracks hover and press state for an interactive UI element from the event system's pointer
 * callbacks, and maps that state plus the interactable flag onto its visual elements. Every state
 * change calls UpdateVisualState, which asks CurrentVisualState for a single state and hands it to
 * each visual element. Tick advances the transitions those calls start. For pooling,
 * CreatePooledUICache records the interactable flag, and ResetPooledUI restores it and clears the
 * transient state.
 */
using System.Collections.Generic;
using GentlyUI.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// Base of the interactive elements: follows the pointer events of the event system (hover,
    /// press, click), knows whether it is interactable and puts its visual elements into the
    /// matching visual state. Ticked by the UIManager to advance the visual transitions.
    /// </summary>
    public class GMSelectable : UIBase, IUITickable, IPooledUIResetter,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>
        /// The interactable element the pointer is over, if any.
        /// </summary>
        public static GMSelectable CurrentHovered { get; private set; }

        [SerializeField] private bool interactable = true;
        [SerializeField] protected List<GMVisualElement> visualElements = new List<GMVisualElement>();
        [SerializeField] private GMVisualElement warningVisualElement;

        /// <summary>
        /// Defaults to true, so a reset with no earlier CreatePooledUICache makes the element
        /// interactable.
        /// </summary>
        bool cachedInteractable = true;
        bool warningActive;
        protected bool isHovered;
        protected bool isPressed;

        public virtual bool Interactable
        {
            get => interactable;
            set => SetInteractable(value);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            for (int i = 0; i < visualElements.Count; i++)
            {
                if (visualElements[i] != null)
                {
                    // Each visual element is initialized with this owner before the first state is
                    // applied immediately, with no transition.
                    visualElements[i].Initialize(this);
                }
            }

            UpdateVisualState(true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Clears the pointer state and releases the shared hover reference if it points here.
            // The visuals are left as they are until the next update.
            isHovered = false;
            isPressed = false;
            if (CurrentHovered == this)
            {
                CurrentHovered = null;
            }
        }

        /// <summary>
        /// Does nothing when the state is unchanged, unless forced. doHighlightTransition false
        /// switches the visuals without a transition.
        /// </summary>
        public virtual void SetInteractable(bool interactable, bool forced = false, bool doHighlightTransition = true)
        {
            // forced reapplies the visuals for an unchanged state. Disabling also drops the
            // pressed state, so a later enable does not show the element pressed.
            if (!forced && this.interactable == interactable)
                return;

            this.interactable = interactable;
            if (!interactable)
            {
                isPressed = false;
            }
            UpdateVisualState(!doHighlightTransition);
        }

        /// <summary>
        /// The state the visual elements show: disabled, pressed, highlighted (hovered), selected
        /// or normal.
        /// </summary>
        protected virtual GMVisualElement.VisualState CurrentVisualState
        {
            get
            {
                // States are checked in priority order: a hovered and pressed element shows
                // Pressed, and a disabled one shows Disabled whatever the pointer does.
                if (!interactable) return GMVisualElement.VisualState.Disabled;
                if (isPressed) return GMVisualElement.VisualState.Pressed;
                if (isHovered) return GMVisualElement.VisualState.Highlighted;
                if (IsSelected) return GMVisualElement.VisualState.Selected;
                return GMVisualElement.VisualState.Normal;
            }
        }

        protected virtual bool IsSelected => false;

        protected void UpdateVisualState(bool setImmediately)
        {
            for (int i = 0; i < visualElements.Count; i++)
            {
                if (visualElements[i] != null)
                {
                    UpdateVisualElement(visualElements[i], setImmediately);
                }
            }
        }

        protected virtual void UpdateVisualElement(GMVisualElement visualElement, bool setImmediately)
        {
            visualElement.SetState(CurrentVisualState, setImmediately);
        }

        /// <summary>
        /// Advances the transitions of the visual elements.
        /// </summary>
        public virtual void Tick(float unscaledDeltaTime)
        {
            for (int i = 0; i < visualElements.Count; i++)
            {
                GMVisualElement visualElement = visualElements[i];
                // Only elements that report UpdateTweens are advanced on each tick.
                if (visualElement != null && visualElement.UpdateTweens)
                {
                    visualElement.DoTweenUpdate();
                }
            }
        }

        // ------------------------------------------------------------------
        // Pointer events

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isHovered = true;
            // CurrentHovered is shared by all instances and is set on every enter, interactable or
            // not. Exits and disables clear it only while it still points at this element, so they
            // never undo a later enter elsewhere.
            CurrentHovered = this;
            UpdateVisualState(false);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isHovered = false;
            // Leaving also ends the press, so releasing the button outside the element leaves no
            // pressed look behind.
            isPressed = false;
            if (CurrentHovered == this)
            {
                CurrentHovered = null;
            }
            UpdateVisualState(false);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Only a left press on an interactable element counts; subclasses can change how it
            // looks by overriding SetPressedState.
            if (interactable && eventData.button == PointerEventData.InputButton.Left)
            {
                SetPressedState();
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (isPressed)
            {
                isPressed = false;
                UpdateVisualState(false);
            }
        }

        /// <summary>
        /// Does nothing here; subclasses such as the dropdown act on clicks.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }

        protected virtual void SetPressedState()
        {
            isPressed = true;
            UpdateVisualState(false);
        }

        /// <summary>
        /// Shows or hides the warning visual.
        /// </summary>
        public virtual void ToggleWarning(bool activateWarning)
        {
            // The flag is kept even without a warning visual, and it decides whether ResetPooledUI
            // switches the warning off.
            warningActive = activateWarning;
            if (warningVisualElement != null)
            {
                warningVisualElement.EnableVisualElement(activateWarning);
            }
        }

        // ------------------------------------------------------------------
        // Pooling

        public virtual void CreatePooledUICache()
        {
            cachedInteractable = interactable;
        }

        public virtual void ResetPooledUI()
        {
            isHovered = false;
            isPressed = false;
            // Writes the field directly instead of going through SetInteractable, then reapplies
            // the visuals at once. A pooled element therefore comes back in its cached state with
            // no transition.
            interactable = cachedInteractable;
            UpdateVisualState(true);
            if (warningActive)
            {
                ToggleWarning(false);
            }
        }
    }
}
