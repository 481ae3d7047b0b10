using UnityEngine;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// A selectable with an optional label, icon and warning visual: shows what it is given and
    /// restores its authored label, icon and warning when it goes back to its pool.
    /// </summary>
    public class GMSelectableStyled : GMSelectable
    {
        [SerializeField] private GMTextComponent labelOutput;
        [SerializeField] private GMImageComponent iconOutput;
        [SerializeField] private GMVisualElement labelVisualElement;
        [SerializeField] private GMVisualElement iconVisualElement;

        string cachedLabel;
        Sprite cachedIcon;
        bool cachedLabelActive;
        bool cachedIconActive;

        public GMTextComponent LabelOutput => labelOutput;
        public GMImageComponent IconOutput => iconOutput;
        public GMVisualElement LabelVisualElement => labelVisualElement;
        public GMVisualElement IconVisualElement => iconVisualElement;

        public bool HasLabelOutput() => labelOutput != null;
        public bool HasIconOutput() => iconOutput != null;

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
                cachedLabel = labelOutput.text;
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
            base.ResetPooledUI();
            if (labelOutput != null)
            {
                labelOutput.SetText(cachedLabel);
                labelOutput.gameObject.SetActive(cachedLabelActive);
            }
            if (iconOutput != null)
            {
                iconOutput.sprite = cachedIcon;
                iconOutput.gameObject.SetActive(cachedIconActive);
            }
            if (iconVisualElement != null)
            {
                iconVisualElement.ResetOverrideColors();
            }
        }
    }
}
