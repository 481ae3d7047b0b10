/*
 * A highlight whose pause flag follows a toggle: every Tick pauses it while the linked UIToggle is
 * on. SetHighlightIdentifier stores the identifier and links the toggle only when the given
 * selectable is a UIToggle, clearing any earlier link otherwise. SetCustomHighlight sets a flag
 * that is read through CustomHighlight.
 */
using GentlyUI.UIElements;
using Service.UIHighlighting;
using UnityEngine;

namespace UserInterface
{
    public class UIHighlightGeneric : UIHighlight
    {
        private int highlightIdentifier;
        private UIToggle toggle;

        private bool customHighlight;

        public bool CustomHighlight => customHighlight;
        
        public void SetHighlightIdentifier(int highlightIdentifier, GMSelectable interactable)
        {
            this.highlightIdentifier = highlightIdentifier;

            if (interactable is UIToggle asToggle)
            {
                toggle = asToggle;
            }
            else
            {
                toggle = null;
            }
        }

        public void SetCustomHighlight()
        {
            customHighlight = true;
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            isHighlightPaused.Value = toggle != null && toggle.IsOn;
        }
    }
}
