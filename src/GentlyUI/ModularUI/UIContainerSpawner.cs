using GentlyUI.UIElements;
using UnityEngine;

namespace GentlyUI.ModularUI
{
    /// <summary>
    /// Gives containers the show/hide animation that belongs to the screen edge they sit at.
    /// </summary>
    public static class UIContainerSpawner
    {
        public enum Anchor
        {
            Middle,
            Top,
            Bottom,
            Left,
            Right
        }

        /// <summary>
        /// Adds (or reuses) the GMAnimatedContainer of the rect and applies the UISettings preset for
        /// the anchor.
        /// </summary>
        public static GMAnimatedContainer AddAnimationPresetForAnchor(this RectTransform rectTransform, Anchor anchor)
        {
            GMAnimatedContainer animatedContainer = rectTransform.GetComponent<GMAnimatedContainer>();
            if (animatedContainer == null)
            {
                animatedContainer = rectTransform.gameObject.AddComponent<GMAnimatedContainer>();
            }
            animatedContainer.ApplyStatePreset(UIManager.UISettings.GetContainerAnimationPresetForAnchor(anchor), true);
            return animatedContainer;
        }
    }
}
