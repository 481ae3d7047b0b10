using System;
using UnityEngine;

namespace GentlyUI.Animation
{
    /// <summary>
    /// How a GMAnimatedContainer looks while hidden (offset from its shown position, scale and
    /// alpha) and how long the transition between hidden and shown takes.
    /// </summary>
    [Serializable]
    public class ContainerAnimationPreset
    {
        public Vector2 hiddenOffset = Vector2.zero;
        public float hiddenScale = 1f;
        public float hiddenAlpha = 0f;
        public float showDuration = 0.2f;
        public float hideDuration = 0.15f;

        public ContainerAnimationPreset() { }

        public ContainerAnimationPreset(Vector2 hiddenOffset, float hiddenScale, float hiddenAlpha, float showDuration, float hideDuration)
        {
            this.hiddenOffset = hiddenOffset;
            this.hiddenScale = hiddenScale;
            this.hiddenAlpha = hiddenAlpha;
            this.showDuration = showDuration;
            this.hideDuration = hideDuration;
        }
    }
}
