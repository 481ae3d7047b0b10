/*
 * A highlight that registers itself with the highlighting service during initialization, using its
 * serialized highlight type, and that picks up a UIToggle on the same object if there is one.
 */
using GentlyUI.UIElements;
using Service.UIHighlighting;
using UnityEngine;

namespace UserInterface
{
    [RequireComponent(typeof(GMSelectable))]
    public class UIHighlightSpecific : UIHighlight
    {
        [SerializeField] private IUIHighlightingService.UIHighlightType highlightingType;
        private UIToggle toggle;

        public IUIHighlightingService.UIHighlightType HighlightingType => highlightingType;
        private bool allowHighlight = true;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            uiHighlightingService.RegisterSpecificUIHighlight(this);
            toggle = GetComponent<UIToggle>();
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            // Example: with allowHighlight true and no toggle or the toggle off, the highlight is
            // not paused; ToggleHighlight(false) or the toggle being on pauses it.
            isHighlightPaused.Value = !allowHighlight || (toggle != null && toggle.IsOn);
        }

        public void SetHighlightingType(IUIHighlightingService.UIHighlightType type)
        {
            highlightingType = type;
        }

        public void ToggleHighlight(bool allowHighlight)
        {
            this.allowHighlight = allowHighlight;
        }
    }
}
