/*
 * Adds optional label and icon outputs to a selectable and restores them for pooling.
 * CreatePooledUICache records whether each output is shown and which sprite the icon holds, and
 * ResetPooledUI puts those back after the base reset. Label text is never recorded or restored.
 */
using UnityEngine;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// A selectable with an optional label, icon and warning visual: shows what it is given and
    /// restores its authored icon, warning and shown or hidden label when it goes back to its pool.
    /// The label's text stays: an owner may set it once, when it is initialized.
    /// </summary>
    public class GMSelectableStyled : GMSelectable
    {
        [SerializeField] private GMTextComponent labelOutput;
        [SerializeField] private GMImageComponent iconOutput;
        [SerializeField] private GMVisualElement labelVisualElement;
        [SerializeField] private GMVisualElement iconVisualElement;

        Sprite cachedIcon;
        /// <summary>
        /// Both default to false, so a reset with no earlier CreatePooledUICache hides the label
        /// and icon outputs and sets the icon sprite to null.
        /// </summary>
        bool cachedLabelActive;
        bool cachedIconActive;

        public GMTextComponent LabelOutput => labelOutput;
        public GMImageComponent IconOutput => iconOutput;
        public GMVisualElement LabelVisualElement => labelVisualElement;
        public GMVisualElement IconVisualElement => iconVisualElement;

        public bool HasLabelOutput() => labelOutput != null;
        public bool HasIconOutput() => iconOutput != null;

        /// <summary>
        /// The setters and toggles do nothing when the matching output is not assigned, so callers
        /// need not check HasLabelOutput or HasIconOutput first.
        /// </summary>
        public virtual void SetLabel(string label)
        {
            if (labelOutput != null)
            {
                labelOutput.SetText(label);
            }
        }

        public virtual void SetIcon(Sprite icon)
        {
            if (iconOutput != null)
            {
                iconOutput.sprite = icon;
            }
        }

        public void ToggleLabelOutput(bool show)
        {
            if (labelOutput != null)
            {
                labelOutput.gameObject.SetActive(show);
            }
        }

        public void ToggleIconOutput(bool show)
        {
            if (iconOutput != null)
            {
                iconOutput.gameObject.SetActive(show);
            }
        }

        public override void CreatePooledUICache()
        {
            base.CreatePooledUICache();
            if (labelOutput != null)
            {
                cachedLabelActive = labelOutput.gameObject.activeSelf;
            }
            if (iconOutput != null)
            {
                cachedIcon = iconOutput.sprite;
                cachedIconActive = iconOutput.gameObject.activeSelf;
            }
        }

        public override void ResetPooledUI()
        {
            // The base reset runs first and restores the interactable state and visuals; the
            // outputs then get their cached sprite and visibility.
            base.ResetPooledUI();
            if (labelOutput != null)
            {
                labelOutput.gameObject.SetActive(cachedLabelActive);
            }
            if (iconOutput != null)
            {
                iconOutput.sprite = cachedIcon;
                iconOutput.gameObject.SetActive(cachedIconActive);
            }
            if (iconVisualElement != null)
            {
                // Override colors on the icon's visual element are cleared here; the label's
                // visual element has no such reset.
                iconVisualElement.ResetOverrideColors();
            }
        }
    }
}
